/*
 * Handles a microblog account panel with an account text box that shows a grey placeholder, a
 * password box, and a clear button. Every text or password change reruns SetShowClearBtn, which
 * decides whether the clear button shows, and then cuts the input to 50 characters. The clear
 * button opens a modal confirmation dialog owned by the main window. On confirm, it resets both
 * fields to their empty state and tells the shared set view to remove the stored account. Both
 * view handles are static and fetched when the type is first used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Com.Milefen.ViewHandle;
using Main.ImplViewHandle;
using Com.Milefen.Main;
namespace Main.View.Setput
{
    /// <summary>
    /// WeiBoSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class WeiBoSetPage : UserControl
    {
        private static ISetView setView = SetView.GetInstance();
        private static IWeiBoView weiBoView = WeiBoView.GetInstance();

        public string saveFlag = string.Empty;
        private static WeiBoSetPage instance;
        private static object _lock = new Object();
        /// <summary>
        /// Lazily creates the shared page with double-checked locking, so concurrent first calls
        /// still produce only one page.
        /// </summary>
        public static WeiBoSetPage GetInstance()
        {

            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new WeiBoSetPage();
                    }
                }
            }
            return instance;
        }
        public WeiBoSetPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// 显示clear按钮
        /// </summary>
        private void SetShowClearBtn()
        {
            // The three tests run in order, and the later ones override the first. For example,
            // account "abc" with no password shows the button; the placeholder with no password is
            // first shown and then hidden by the second test; both fields empty are hidden by the
            // third.
            if (!string.IsNullOrEmpty(this.txtMicroBlogAccount.Text) || !string.IsNullOrEmpty(this.pwdMicroBlogPwd.Password))
            {
                btnClear.Visibility = System.Windows.Visibility.Visible;
            }
            if (string.IsNullOrEmpty(this.pwdMicroBlogPwd.Password) && this.txtMicroBlogAccount.Text.Equals("邮箱/会员帐号/手机号"))
            {
                btnClear.Visibility = System.Windows.Visibility.Hidden;
            }
            if (string.IsNullOrEmpty(this.pwdMicroBlogPwd.Password) && string.IsNullOrEmpty(this.txtMicroBlogAccount.Text))
            {
                btnClear.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #region 微博帐号


        private void txtMicroBlogAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.accountBorder.Visibility == Visibility.Visible)
            {
                this.accountBorder.Visibility = Visibility.Collapsed;
            }
            // The placeholder is cleared only when this box truly holds focus and still shows it,
            // so typed text survives refocusing.
            if (txtMicroBlogAccount.IsFocused && txtMicroBlogAccount.Text.Equals("邮箱/会员帐号/手机号"))
            {
                txtMicroBlogAccount.Text = string.Empty;
                txtMicroBlogAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        private void txtMicroBlogAccount_MouseEnter(object sender, MouseEventArgs e)
        {
            if (txtMicroBlogAccount.Text.Equals("邮箱/会员帐号/手机号"))
            {
                txtMicroBlogAccount.Text = string.Empty;
                txtMicroBlogAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        private void txtMicroBlogAccount_MouseLeave(object sender, MouseEventArgs e)
        {
            // The placeholder comes back only when the box is blank and not focused, so moving the
            // mouse out while typing keeps the box empty.
            if (string.IsNullOrEmpty(txtMicroBlogAccount.Text.Trim()) && !txtMicroBlogAccount.IsFocused)
            {
                txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
                txtMicroBlogAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }

        private void txtMicroBlogAccount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtMicroBlogAccount.Text.Trim()))
            {
                txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
                txtMicroBlogAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
        }

        private void txtMicroBlogAccount_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetShowClearBtn();
            // Assigning Text raises TextChanged again; on that second pass the length is exactly
            // 50, so the handler stops. SetShowClearBtn runs before the cut on both passes.
            if (txtMicroBlogAccount.Text.Length > 50)//限制输入
            {
                txtMicroBlogAccount.Text = txtMicroBlogAccount.Text.Substring(0, 50);
            }
        }
        #endregion


        private void pwdMicroBlogPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            SetShowClearBtn();
            // As with the account, assigning Password raises PasswordChanged again, and that pass
            // stops at 50 characters.
            if (pwdMicroBlogPwd.Password.Length > 50)//限制输入
            {
                pwdMicroBlogPwd.Password = pwdMicroBlogPwd.Password.Substring(0, 50);
            }
        }


        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is built on every click but shown only when the account text or the
            // password is non-blank; the placeholder text counts as non-blank here.
            AlertMessageBox alert = new AlertMessageBox("关闭", "", "是否确定清空微博帐号信息？", "", "确定", "取消");
            // With the main window as Owner, the dialog stays tied to the main window and above
            // it.
            alert.Owner = MainView.GetInstance();
            if (!string.IsNullOrEmpty(this.txtMicroBlogAccount.Text.Trim()) || !string.IsNullOrEmpty(this.pwdMicroBlogPwd.Password.Trim()))
            {
                // The handlers go on a fresh dialog each time, so they never pile up across
                // clicks.
                alert.btnYes.Click += (s, ev) =>
                {
                    // The account goes back to the placeholder in grey, the same state that
                    // LostFocus produces. These assignments fire the change handlers, and the
                    // explicit hide below settles the button's visibility.
                    this.txtMicroBlogAccount.Text = "邮箱/会员帐号/手机号";
                    this.pwdMicroBlogPwd.Password = string.Empty;
                    btnClear.Visibility = System.Windows.Visibility.Hidden;
                    txtMicroBlogAccount.Foreground = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
                    setView.RemoveSinaWeiBo();//本地重置账户信息
                    alert.Close();
                };
                alert.btnNo.Click += (s, ev) => { alert.Close(); };
                // ShowDialog blocks until one of the two buttons closes the dialog.
                alert.ShowDialog();
            }
        }
        
    }
}
