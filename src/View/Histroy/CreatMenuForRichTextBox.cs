/*
 * A static helper gives a RichTextBox a right-click menu with a single copy item. Each CreatMenu
 * call builds a new menu, so every box owns its own menu. A click finds the box by following the
 * item's Parent to its menu and the menu's PlacementTarget, then runs the command named by the
 * item's header. Finally it refocuses the box and closes the menu. Execute also knows cut, paste
 * and select all, but only copy is added.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Main.View.Histroy
{
    public static class CreatMenuForRichTextBox
    {

        /// <summary>
        /// Shared by every box that gets a menu; the click handler resets both fields before
        /// running a command.
        /// </summary>
        private static ContextMenu menu;

        private static RichTextBox richTextBox;

        /// <summary>
        /// 创建一个右键菜单 
        /// </summary>
        public static void CreatMenu(RichTextBox rTextBox)
        {
            menu = new ContextMenu();
            menu.Items.Add(getItem("复制", "../../Images/history/copy.png"));
            ContextMenuService.SetContextMenu(rTextBox, menu); //给该textbox控件添加右键菜单
            // Each call replaces the tracked box; a menu click then tracks the box whose menu it is.
            richTextBox = rTextBox;
        }
        /// <summary>
        ///  创建菜单中的每一项
        /// </summary>
        private static MenuItem getItem(string header, string imagePath)
        {
            MenuItem item = new MenuItem();
            item.Header = header;  /// 菜单项的标题 
            // A null path gives an item with no icon.
            if (imagePath != null)
            {
                Image icon = new Image();
                icon.Source = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute));
                item.Icon = icon; ///菜单项的图标
            }
            item.Click += new RoutedEventHandler(item_Click);///菜单项的Click事件
            return item;
        }
        /// <summary>
        /// 菜单项的执行代码
        /// </summary>
        private static void item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // 命令作用于被点菜单所属的文本框（菜单打开时PlacementTarget设为该文本框）
            menu = (ContextMenu)item.Parent;
            richTextBox = (RichTextBox)menu.PlacementTarget;
            // Any exception from the command is caught and discarded, so focus is still returned
            // and the menu still closes.
            try
            {
                execute(item.Header.ToString());
            }
            catch (Exception ex)
            {

            }
            richTextBox.Focus();
            menu.IsOpen = false;
        }
        /// <summary>
        /// 右键菜单的命令执行 
        /// </summary>
        /// <param name="selected"></param>
        private static void execute(string selected)
        {
            // Headers are matched as exact text, so a header must equal its case label; any other
            // header does nothing. For example, the "复制" header copies Selection.Text to the
            // clipboard.
            switch (selected)
            {
                case "剪切":
                    Clipboard.SetText(richTextBox.Selection.Text);
                    // Cut copies the selection first and then clears it from the document.
                    richTextBox.Selection.Text = "";
                    break;
                case "复制":

                    Clipboard.SetText(richTextBox.Selection.Text);
                    break;
                case "粘贴":
                    // Paste replaces the current selection with the clipboard text.
                    richTextBox.Selection.Text = Clipboard.GetText();
                    break;
                case "选择全部":
                    richTextBox.SelectAll();
                    break;
            }

        }
    }
}
