/*
 * A feedback window that moves the user through three pages held as grids: choosing a category,
 * writing content with optional contact details and one picture, and showing the submit result.
 * Clicking a category image stores a category key and a gray hint text, and the content box treats
 * that hint as if it were empty. Submitting reads the form values on the UI thread and passes them
 * to a worker thread, which builds an XML body, POSTs it and sends each page update back through
 * the Dispatcher. Leaving the edit page or closing the window asks for confirmation when there is
 * unsent content or a picture, and closing calls ResetSuggestWindow on the shared main view
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Main {
    /// <summary>
    /// SuggestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SuggestWindow : Window {
        /// <summary>
        /// Category key: the clicked image's name without its first three characters. It is sent as
        /// the type element and stays empty until a category is picked.
        /// </summary>
        private string suggestType = "";
        /// <summary>
        /// Hint text for the current category. Content equal to this text counts as no content in
        /// TextChanged, IsCancelSubmit and the focus handlers.
        /// </summary>
        private string suggestContentTip = "";
        /// <summary>
        /// Full path of the one attached picture, or empty when there is none. GetSubmitInfo reads
        /// it on the worker thread.
        /// </summary>
        private string picPath = "";
        private ImplViewHandle.MainViewHandle mainViewHandle;
        /// <summary>
        /// True only after the server has accepted a submission. ResetPage(3) clears it, so every
        /// new submission starts unconfirmed.
        /// </summary>
        private bool submitResult;
        /// <summary>
        /// Set by the close image just before it calls Close, so Window_Closing neither asks a
        /// second time nor resets a second time.
        /// </summary>
        private bool isExitByImgClose;
        /// <summary>
        /// Stores the contact box's original border brush, so the box can go back to it after
        /// validation has marked it red.
        /// </summary>
        private Border tbxContactNumberBorder = new Border();
        public SuggestWindow() {
            InitializeComponent();
            mainViewHandle = ImplViewHandle.MainViewHandle.GetInstance();
            isExitByImgClose = false;
            // This line must follow InitializeComponent, because txtContanctNumber exists only
            // after that call.
            this.tbxContactNumberBorder.BorderBrush = this.txtContanctNumber.BorderBrush;
        }
        #region event
        /// <summary>
        /// Runs for close requests that did not come from the close image. Closing goes ahead after
        /// a successful submission, or when the user confirms discarding their input. In any other
        /// case the window stays open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (isExitByImgClose) {
                return;
            }
            if (gridSubmitResult.Visibility == System.Windows.Visibility.Visible && submitResult) {
                mainViewHandle.ResetSuggestWindow();
            } else if (IsCancelSubmit()) {
                mainViewHandle.ResetSuggestWindow();
            } else {
                // Cancelling here keeps the window open when the user declines to discard what
                // they have entered.
                e.Cancel = true;
            }
        }
        private void main_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // DragMove throws unless the left button is pressed, so the state is checked first.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) {
                this.DragMove();
            }
        }
        private void imgMin_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// Makes the same checks as Window_Closing. If the user declines to discard, nothing
        /// happens and the window stays open.
        /// </summary>
        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (gridSubmitResult.Visibility == System.Windows.Visibility.Visible && submitResult) {
                isExitByImgClose = true;
                mainViewHandle.ResetSuggestWindow();
                this.Close();
            } else if (IsCancelSubmit()) {
                isExitByImgClose = true;
                mainViewHandle.ResetSuggestWindow();
                this.Close();
            }
        }
        private void imgType_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            string sourceType = e.Source.GetType().Name;
            if (sourceType == "Image") {
                Image img = e.Source as Image;
                // For example, a name made of a three-character prefix followed by CanNotRecognize
                // gives the key CanNotRecognize, which selects the matching hint below.
                suggestType = img.Name.Substring(3);
                switch (suggestType) {
                    case "CanNotRecognize":
                        suggestContentTip = "\n请您详细的描述不能识别的相关信息，以便我们快速解决问题。比如:\n1、是文本不能识别还是语音不能识别？\n2、不能识别的语句有哪些？\n3、不能识别后是否有提示信息？";
                        break;
                    case "RecognizeMuchErr":
                        suggestContentTip = "\n请您详细的描述识别错误的相关信息，以便我们快速解决问题。比如:\n1、是文本不能识别还是语音不能识别？\n2、识别错误的语句有哪些？\n3、识别错误的概率有多大？";
                        break;
                    case "CanNotUse":
                        suggestContentTip = "\n请您详细的描述不会用的相关信息，以便我们快速解决问题。比如:\n1、您是哪一块不会用？\n2、不会用的原因是因为操作过于复杂还是缺少引导或是其它？\n3、您希望怎么才能会用、好用？";
                        break;
                    case "ErrAndExcep":
                        suggestContentTip = "\n请您详细的描述错误和异常的相关信息，以便我们快速解决问题。比如:\n1、哪些地方出现错误或是异常？\n2、出现错误或异常后有什么提示吗？\n3、这种错误或是异常出现的几率有多大？";
                        break;
                    case "ProductSuggest":
                        suggestContentTip = "\n请您详细的描述产品建议的相关信息，以便我们快速解决问题。比如:\n1、您认为语点哪些地方做的不够好或不够理想？\n2、您的建议是什么？\n3、您理想中的语点是什么样子的？";
                        break;
                    case "OtherQuestion":
                        suggestContentTip = "\n请您详细的描述其它相关信息，以便我们快速解决问题。比如:\n1、您有什么其它方面的问题或是意见建议吗？\n2、您想对语点说点什么吗？";
                        break;
                    // An unknown key leaves the previous hint in place, but suggestType still
                    // takes the new key.
                    default:
                        break;
                }
                txtSuggestContent.Text = suggestContentTip;
                txtSuggestContent.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                // Page 2 is shown without clearing data. Focus goes to the contact box so that the
                // content box does not get focus and clear its gray hint straight away.
                ResetPage(2, false);
                txtContanctNumber.Focus();
            }
        }
        private void lblReturn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Returns to page 1 and clears the content and the picture, but only if nothing would
            // be lost or the user confirms.
            if (IsCancelSubmit()) {
                ResetPage(1, true);
            }
        }
        private void lblBBS_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Diagnostics.Process.Start("http://forum.example/bbs/forum.php?mod=forumdisplay&fid=2");
        }
        private void imgAddPic_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Only one picture is allowed, so a shown picture name sends the click to the limit
            // message instead. For stylus input, the click counts only when the stylus is directly
            // over the add image.
            if (tblPicName.Text == "") {
                if (e.StylusDevice != null) {
                    if (e.StylusDevice == null || e.StylusDevice.DirectlyOver != imgAddPic) {
                        return;
                    }
                }
                System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Title = "选择图片";
                fileDialog.Filter = "图片文件(*.png;*.jpg;*.bmp;*.gif)|*.png;*.jpg;*.bmp;*.gif";
                fileDialog.FileName = string.Empty;
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;
                fileDialog.DefaultExt = "png";
                System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.Cancel) {
                    return;
                }
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileDialog.FileName);
                // 2097152 bytes is 2 MB, which matches the error message. A file of exactly that
                // size is accepted.
                if (fileInfo.Length <= 2097152) {
                    picPath = fileDialog.FileName;
                    stkPhoto.Visibility = System.Windows.Visibility.Visible;
                    imgAddedPic.Source = Main.View.Photos.SystemThumbnail.GetLocalFileThumbnail(picPath);
                    // The file name is the text after the last backslash of the full path.
                    string picFileName = picPath.Substring(picPath.LastIndexOf('\\') + 1);
                    // Names longer than nine characters are cut to six characters plus an
                    // ellipsis. For example, screenshot.png at 51200 bytes shows "screen...
                    // (50KB)". Sizes use integer division, so a 1000-byte file shows 0KB.
                    if (picFileName.Length > 9) {
                        tblPicName.Text = picFileName.Substring(0, 6) + "... (" + fileInfo.Length / 1024 + "KB)";
                    } else {
                        tblPicName.Text = picFileName + " (" + fileInfo.Length / 1024 + "KB)";
                    }
                    tblPicName.ToolTip = "图片名称：" + picFileName;
                } else {
                    AlertError("图片必须小于2MB");
                }
            } else {
                if (e.StylusDevice != null) {
                    if (e.StylusDevice == null || e.StylusDevice.DirectlyOver != imgAddPic) {
                        return;
                    }
                }
                AlertError("只能添加一张图片");
            }
        }
        private void imgDel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Clears the same picture state that ResetPage clears when isResetSuggestInfo is true.
            stkPhoto.Visibility = System.Windows.Visibility.Hidden;
            tblPicName.Text = "";
            tblPicName.ToolTip = "";
            imgAddedPic.Source = null;
            picPath = "";
        }

        private void txtSuggestContent_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            // Removes the hint and switches to black text for typing. Text typed by the user that
            // exactly matches the hint would also be removed.
            if (txtSuggestContent.Text == suggestContentTip) {
                txtSuggestContent.Text = "";
                txtSuggestContent.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }
        private void txtSuggestContent_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            // Puts the gray hint back when only whitespace is left.
            if (txtSuggestContent.Text.Trim().Length == 0) {
                txtSuggestContent.Text = suggestContentTip;
                txtSuggestContent.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
        }

        private void SuggestInfo_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            // Submit is enabled only for content that is neither blank nor the hint. The contact
            // box is checked on every change, and a blank contact box simply gets its original
            // border back.
            if (txtSuggestContent.Text.Trim().Length > 0 && txtSuggestContent.Text != suggestContentTip) {
                btnSubmit.IsEnabled = true;
            } else {
                btnSubmit.IsEnabled = false;
            }
            if (txtContanctNumber.Text.Trim().Length > 0) {
                CheckContactNumber();
            } else {
                txtContanctNumber.BorderBrush = tbxContactNumberBorder.BorderBrush;
            }
        }

        private void btnSubmit_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Submission stops only when a contact value has been entered and fails validation. An
            // empty contact value is allowed.
            if (txtContanctNumber.Text.Trim().Length > 0 && CheckContactNumber() == false) {
                return;
            }
            txtContanctNumber.BorderBrush = tbxContactNumberBorder.BorderBrush;
            string content = txtSuggestContent.Text;
            string contactType = cboContactType.Text;
            string contactNumber = txtContanctNumber.Text;
            // Controls are read here on the UI thread because the worker thread cannot touch them.
            // The list order (content, contact type, number) must match the indexes read in
            // GetSubmitInfo. The retry button also calls this method, passing null for both
            // arguments, which are not used.
            System.Threading.Thread thread = new System.Threading.Thread(PostSuggestData);
            List<object> argsList = new List<object>();
            argsList.Add(content);
            argsList.Add(contactType);
            argsList.Add(contactNumber);
            thread.Start(argsList);
        }

        private void img_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            string sourceType = e.Source.GetType().Name;
            if (sourceType == "Image") {
                Image img = e.Source as Image;
                string imgSourceUri = img.Source.ToString();
                // Hover swaps in a second image by inserting "2" before the extension dot, so
                // "btn.png" becomes "btn2.png". MouseLeave reverses this by removing the character
                // just before the dot.
                string modifyUri = imgSourceUri.Insert(imgSourceUri.LastIndexOf('.'), "2");
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(modifyUri, System.UriKind.RelativeOrAbsolute));
            }
        }
        private void img_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            string sourceType = e.Source.GetType().Name;
            if (sourceType == "Image") {
                Image img = e.Source as Image;
                string imgSourceUri = img.Source.ToString();
                string modifyUri = imgSourceUri.Remove(imgSourceUri.LastIndexOf('.') - 1, 1);
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(modifyUri, System.UriKind.RelativeOrAbsolute));
            }
        }

        private void imgLeftBtn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // On the result page, this button returns to editing and keeps the entered data.
            if (imgLeftBtn.Visibility == System.Windows.Visibility.Visible && imgLeftBtn.Tag.ToString() == "返回") {
                ResetPage(2, false);
            }
        }

        private void imgRightBtn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // The button's action depends on the Tag that ShowSubmitResult set. After success,
            // "返回" goes to page 1 and clears the form. While waiting, "取消" returns to editing once
            // the user confirms. After a failure, "重新提交" runs the submit handler again with the
            // current field values.
            if (imgRightBtn.Tag.ToString() == "返回") {
                ResetPage(1, true);
            } else if (imgRightBtn.Tag.ToString() == "取消") {
                if (IsCancelSubmit()) {
                    ResetPage(2, false);
                }
            } else if (imgRightBtn.Tag.ToString() == "重新提交") {
                btnSubmit_Click(null, null);
            }
        }
        #endregion

        #region alert
        private void AlertError(string message) {
            // A modal message owned by this window. The method returns once the OK button has
            // closed it.
            Com.Milefen.Main.AlertMessageBox failMessageBox = new Com.Milefen.Main.AlertMessageBox("提示框", "", message, null, "确定", null);
            failMessageBox.Owner = this;
            failMessageBox.btnYes.Click += (sender, e) => { failMessageBox.Close(); };
            failMessageBox.ShowDialog();
        }
        /// <summary>
        /// Returns true without asking when there is no real content and no picture. Otherwise it
        /// shows a modal confirmation, and only its No button sets the result to false.
        /// </summary>
        private bool IsCancelSubmit() {
            bool isCancel = true;
            if ((txtSuggestContent.Text.Trim().Length > 0 && txtSuggestContent.Text != suggestContentTip) || tblPicName.Text != "") {
                Com.Milefen.Main.AlertMessageBox cancelMessageBox = new Com.Milefen.Main.AlertMessageBox("提示框", "", "确认放弃本次建议提交？", null, "确定", "取消");
                cancelMessageBox.Owner = this;
                cancelMessageBox.btnYes.Click += (s, ev) => { cancelMessageBox.Close(); };
                cancelMessageBox.btnNo.Click += (s, ev) => { isCancel = false; cancelMessageBox.Close(); };
                cancelMessageBox.ShowDialog();
            }
            return isCancel;
        }
        #endregion

        /// <summary>
        /// Validates the contact value against the selected contact type. QQ needs 5 to 10 digits
        /// with no leading zero, so "10001" passes and "01234" fails. 邮箱 uses an email pattern, and
        /// 手机 needs exactly 11 digits. Other types and empty text pass. The border turns red on
        /// failure and goes back to the original brush otherwise.
        /// </summary>
        private bool CheckContactNumber() {
            bool checkResult = true;
            if (txtContanctNumber.Text != "") {
                switch (cboContactType.Text.ToString()) {
                    case "QQ":
                        checkResult = System.Text.RegularExpressions.Regex.IsMatch(txtContanctNumber.Text, "^[1-9]\\d{4,9}$");
                        break;
                    case "邮箱":
                        checkResult = System.Text.RegularExpressions.Regex.IsMatch(txtContanctNumber.Text, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                        break;
                    case "手机":
                        checkResult = System.Text.RegularExpressions.Regex.IsMatch(txtContanctNumber.Text, "^\\d{11}$");
                        break;
                    default:
                        break;
                }
            }
            if (checkResult == false) {
                txtContanctNumber.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            } else {
                txtContanctNumber.BorderBrush = tbxContactNumberBorder.BorderBrush;
            }
            return checkResult;
        }
        private void ResetPage(int pageIndex, bool isResetSuggestInfo) {
            // All three grids are hidden first, then only the requested one is shown: 1 for
            // choosing, 2 for editing, 3 for the result. Any other index leaves all three hidden.
            gridChooseType.Visibility = System.Windows.Visibility.Hidden;
            gridEditContent.Visibility = System.Windows.Visibility.Hidden;
            gridSubmitResult.Visibility = System.Windows.Visibility.Hidden;
            switch (pageIndex) {
                case 1:
                    gridChooseType.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 2:
                    gridEditContent.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 3:
                    gridSubmitResult.Visibility = System.Windows.Visibility.Visible;
                    submitResult = false;
                    break;
                default:
                    break;
            }
            // Clears the content and the picture only. The contact fields and suggestType keep
            // their values.
            if (isResetSuggestInfo) {
                txtSuggestContent.Text = "";
                stkPhoto.Visibility = System.Windows.Visibility.Hidden;
                tblPicName.Text = "";
                tblPicName.ToolTip = "";
                imgAddedPic.Source = null;
                picPath = "";
            }
        }

        /// <summary>
        /// This runs on a worker thread, so every UI change goes through this window's Dispatcher (the
        /// window has its own thread, see MainViewHandle.OpenSuggestWindow). The result
        /// page and its waiting state are shown before the request is built.
        /// </summary>
        private void PostSuggestData(object argsListObj) {
            try {
                // Invoke is synchronous, so the waiting state is already on screen before the
                // picture file is read. Any exception from reading the file or from the request
                // ends on the fail page. This includes timeouts and HTTP error statuses, which
                // GetResponse throws as WebException.
                this.Dispatcher.Invoke(new Action(() => {
                    ResetPage(3, false);
                    ShowSubmitResult("waiting");
                }));
                System.IO.FileInfo fileInfo;
                System.Text.StringBuilder paramStrBuilder;
                GetSubmitInfo(argsListObj, out fileInfo, out paramStrBuilder);
                ConnectServer(fileInfo, paramStrBuilder);
            } catch (Exception) {
                this.Dispatcher.Invoke(new Action(() => {
                    ShowSubmitResult("fail");
                }));
            }
        }

        private void ConnectServer(System.IO.FileInfo fileInfo, System.Text.StringBuilder paramStrBuilder) {
            System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Com.Milefen.Common.Const.SuggestSubmitUrl);
            httpRequest.Method = "POST";
            httpRequest.ContentType = "text/xml";
            // With a picture, the timeout is its byte length divided by 20, in milliseconds, and
            // never under the 5000 ms used without one. A 2097152-byte file gets 104857 ms, and a
            // 10240-byte file gets 5000 ms.
            if (fileInfo != null) {
                httpRequest.Timeout = (int)System.Math.Max(5000, fileInfo.Length / 20);
            } else {
                httpRequest.Timeout = 5000;
            }
            // Disposing the writer closes the request stream, which has to happen before
            // GetResponse is called. StreamWriter writes UTF-8 by default, which matches the
            // encoding the XML declaration states.
            using (System.IO.StreamWriter requestStream = new System.IO.StreamWriter(httpRequest.GetRequestStream())) {
                requestStream.Write(paramStrBuilder);
            }
            using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)httpRequest.GetResponse()) {
                // Success needs a 200 status and a final response URI equal to the configured URL,
                // so a redirected response is treated as a failure. submitResult is set in the
                // same Dispatcher call as the success page, so Window_Closing sees both changes
                // together.
                if (response.StatusCode == System.Net.HttpStatusCode.OK && response.ResponseUri.ToString() == Com.Milefen.Common.Const.SuggestSubmitUrl) {
                    this.Dispatcher.Invoke(new Action(() => {
                        ShowSubmitResult("success");
                        submitResult = true;
                    }));
                } else {
                    this.Dispatcher.Invoke(new Action(() => {
                        ShowSubmitResult("fail");
                    }));
                }
            }
        }

        /// <summary>
        /// Unpacks the argument list by index. If there is no picture path, or the file no longer
        /// exists, fileInfo stays null, which gives ConnectServer its 5000 ms timeout, and the pic
        /// element is sent with no data.
        /// </summary>
        private void GetSubmitInfo(object argsListObj, out System.IO.FileInfo fileInfo, out System.Text.StringBuilder paramStrBuilder) {
            List<object> argsList = (List<object>)argsListObj;
            string content = argsList[0].ToString();
            string contactType = argsList[1].ToString();
            string contactNumber = argsList[2].ToString();
            byte[] imagedata = new byte[0];
            fileInfo = null;
            if (!string.IsNullOrEmpty(picPath) && System.IO.File.Exists(picPath)) {
                System.IO.BinaryReader reader = new System.IO.BinaryReader(System.IO.File.OpenRead(picPath));
                fileInfo = new System.IO.FileInfo(picPath);
                imagedata = reader.ReadBytes((int)fileInfo.Length);
                reader.Close();
            }
            string pic = System.Convert.ToBase64String(imagedata);
            paramStrBuilder = new System.Text.StringBuilder();
            paramStrBuilder.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><request>");
            paramStrBuilder.Append("<appid>" + Com.Milefen.Common.Const.AppID + "</appid>");
            // The user and device ids are always sent as empty elements.
            paramStrBuilder.Append("<usrid></usrid><deviceid></deviceid>");
            paramStrBuilder.Append("<type>" + suggestType + "</type>");
            // Escape replaces XML special characters in the user-entered fields. The type key and
            // the Base64 text are inserted as they are; Base64 output uses only letters, digits,
            // plus, slash and equals.
            paramStrBuilder.Append("<content>" + System.Security.SecurityElement.Escape(content) + "</content>");
            paramStrBuilder.Append("<contactType>" + System.Security.SecurityElement.Escape(contactType) + "</contactType>");
            paramStrBuilder.Append("<contactNumber>" + System.Security.SecurityElement.Escape(contactNumber) + "</contactNumber>");
            paramStrBuilder.Append("<pic>" + pic + "</pic></request>");
        }

        /// <summary>
        /// Sets the status image, the tip text and the right button's Tag, which
        /// imgRightBtn_MouseLeftButtonDown reads to choose its action. It must run on the UI
        /// thread. Success leaves the left button as the waiting state left it, and an unknown
        /// status changes nothing.
        /// </summary>
        private void ShowSubmitResult(string status) {
            switch (status) {
                case "waiting":
                    imgStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/waiting.png", System.UriKind.RelativeOrAbsolute));
                    tblSubmitTip.Text = "正在提交，请稍候。。。";
                    imgLeftBtn.Visibility = System.Windows.Visibility.Hidden;
                    imgRightBtn.Tag = "取消";
                    imgRightBtn.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/btn_cancel.png", System.UriKind.RelativeOrAbsolute));
                    break;
                case "success":
                    imgStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/success.png", System.UriKind.RelativeOrAbsolute));
                    tblSubmitTip.Text = "你的问题已提交成功！我们会尽快分析处理。";
                    imgRightBtn.Tag = "返回";
                    imgRightBtn.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/btn_return.png", System.UriKind.RelativeOrAbsolute));
                    break;
                case "fail":
                    imgStatus.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/fail.png", System.UriKind.RelativeOrAbsolute));
                    tblSubmitTip.Text = "糟糕，出错了！请检查你的网络连接。";
                    imgLeftBtn.Visibility = System.Windows.Visibility.Visible;
                    imgRightBtn.Tag = "重新提交";
                    imgRightBtn.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"./Images/Suggest/btn_resubmit.png", System.UriKind.RelativeOrAbsolute));
                    break;
                default:
                    break;
            }
        }
    }
}
