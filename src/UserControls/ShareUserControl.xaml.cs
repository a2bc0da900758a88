/*
 * Offers three share buttons. Each one changes the play image and stops recognition through
 * EngineView, then opens a microblog share page in the default browser. The page URL carries title
 * and pic, public fields the host sets before a click. Both are URL-encoded, so spaces, ampersands
 * and non-ASCII text survive as query values, and empty fields give empty parameters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Com.Milefen.Common;
using System.Web;
using System.Diagnostics;


using Com.Milefen.Main.ImplViewHandle;

namespace Main.UserControls
{
    /// <summary>
    /// ShareUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShareUserControl : UserControl
    {
        /// <summary>
        /// 分享的标题内容
        /// </summary>
        public string title = string.Empty;
        /// <summary>
        /// 分享内容的图片路径
        /// </summary>
        public string pic = string.Empty;
        /// <summary>
        /// 构造方法
        /// </summary>
        public ShareUserControl()
        {
            InitializeComponent();
        }

        //分享到微博  
        private void imgXinLang_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The same two engine calls, in the same order, come before every share link.
            EngineView.GetInstance().ChangePlayImage();
            EngineView.GetInstance().StopRecognize();

            // The app key comes from Const; encoding makes a title such as A & B become A+%26+B
            // instead of splitting the query.
            Process.Start("http://service.weibo.com/share/share.php?appkey=" + Const.sinaAppKey + "&pic=" + HttpUtility.UrlEncode(pic) + "&title=" + HttpUtility.UrlEncode(title));
        }
        //分享到腾讯微博  
        private void imgTengXun_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            EngineView.GetInstance().ChangePlayImage();
            EngineView.GetInstance().StopRecognize();

            // Besides title and pic, this service gets a fixed page address as its url parameter,
            // encoded the same way, and an empty assname.
            Process.Start("http://share.v.t.qq.com/index.php?c=share&a=index&url=" + HttpUtility.UrlEncode("http://assistant.example/") + "&appkey=" + Const.qqAppKey + "&pic=" + HttpUtility.UrlEncode(pic) + "&assname=&title=" + HttpUtility.UrlEncode(title));
        }
        //分享到网易微博
        private void imgWangYi_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            EngineView.GetInstance().ChangePlayImage();
            EngineView.GetInstance().StopRecognize();
            // As above, title and pic go through UrlEncode; title is both source and info.
            Process.Start("http://t.163.com/article/user/checkLogin.do?link=&source=" + HttpUtility.UrlEncode(title) + "&info=" + HttpUtility.UrlEncode(title) + "&images=" + HttpUtility.UrlEncode(pic) + "&togImg=true");
        }
    }
}
