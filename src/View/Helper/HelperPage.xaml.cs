/*
 * Runs a help page that shows three pages side by side: two grids of paired, resizable panels and
 * a third page with neither grid. The static currentHelpPage string holds which page is showing.
 * Mouse clicks and touch taps widen one panel of a pair and shrink its neighbour. The selector
 * images and horizontal swipes both go through PageOver, which slides and fades the grids and then
 * updates currentHelpPage. The touch handlers replay a tap as a mouse press, using the sender and
 * event saved by the last stylus-originated mouse press.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Main.View.Helper
{
    /// <summary>
    /// HelperPage.xaml 的交互逻辑
    /// </summary>
    public partial class HelperPage : UserControl
    {
        /// <summary>
        /// Guards the lazy creation in GetInstance; the page itself is shared through the static
        /// instance field.
        /// </summary>
        private static object _lock = new object();
        private static HelperPage instance = null;

        /// <summary>
        /// Private, so GetInstance is the only way to get the page and every caller gets the same
        /// control.
        /// </summary>
        private HelperPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first null check skips the lock once the page exists. The second check, inside the
        /// lock, stops a thread that waited on the lock from building a second page.
        /// </summary>
        public static HelperPage GetInstance()
        {
            if (null == instance)
            {
                lock (_lock)
                {
                    if (null == instance)
                    {
                        instance = new HelperPage();
                    }
                }
            }
            return instance;

        }

        /// <summary>
        /// Static, so the page state is shared by the class rather than by the instance. It starts
        /// on the first page, which the XAML shows, so a panel click finds its row before any page
        /// switch.
        /// </summary>
        public static String currentHelpPage = "FirstPage";
        private Canvas preRightCanvas = null;
        private Canvas preLeftCanvas = null;
        /// <summary>
        /// Child collection of whichever grid is current, filled by SetCanvasHelps. It stays null
        /// until the first panel click, so ClearEffect must accept null.
        /// </summary>
        private UIElementCollection canvasHelps = null;
        /// <summary>
        /// A stylus-originated mouse press only stores its sender and args here, and
        /// app_help_TouchUp replays them as a tap. The mouse path clears both after use.
        /// </summary>
        private object mySender;
        private MouseButtonEventArgs myE;


        private void lbl_BBS_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://forum.example/bbs/forum.php?mod=forumdisplay&fid=2");
        }

        /// <summary>
        /// Keyed by touch device id; each press overwrites its entry and nothing removes it.
        /// </summary>
        Dictionary<int, TouchPoint> startPoints = new Dictionary<int, TouchPoint>();
        Dictionary<int, TouchPoint> endPoints = new Dictionary<int, TouchPoint>();
        /// <summary>
        /// False from a touch down until the end of the matching touch up, and reset to true there
        /// even when that handler's body throws.
        /// </summary>
        public bool isMoveByTouchHelp = true;

        /// <summary>
        /// Panels come in pairs: an even index is the left one and the next odd index is its right
        /// neighbour.
        /// </summary>
        private void help_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mySender = sender;
            myE = e;
            // A press promoted from a stylus or touch is not laid out here; it is left for
            // app_help_TouchUp to replay.
            if (e.StylusDevice == null)
            {
                Canvas canvas = sender as Canvas;
                // Defaults collapse an expanded panel from 408 back to 200 and restore its
                // neighbour from 0 to 200.
                double panelFrom = 6 + 69 + 333;
                double panelTo = 200;
                double neighbourFrom = 0;
                double neighbourTo = 200;
                // A panel at the resting width of 200 is expanded to 408 and its neighbour shrinks
                // to 0. The width is read before ClearEffect runs, so it still reflects the
                // earlier click.
                if (canvas.Width == 200)
                {
                    panelFrom = 200;
                    panelTo = 6 + 69 + 333;
                    neighbourFrom = 200;
                    neighbourTo = 0;

                }
                // ClearEffect first returns every panel to 200, so expanding a new pair also
                // closes any other pair that was open.
                SetCanvasHelps();
                ClearEffect(canvasHelps);

                for (int i = 0; i < canvasHelps.Count; i++)
                {
                    Canvas c = canvasHelps[i] as Canvas;
                    if (c.Name == canvas.Name)
                    {
                        StartAnimation(canvas, panelFrom, panelTo);
                        if (i % 2 == 0)
                        {
                            StartAnimation(canvasHelps[i + 1] as Canvas, neighbourFrom, neighbourTo);
                            preLeftCanvas = canvas;
                        }
                        else
                        {
                            StartAnimation(canvasHelps[i - 1] as Canvas, neighbourFrom, neighbourTo);
                            preRightCanvas = canvas;
                        }
                        break;
                    }
                }
                mySender = null;
                myE = null;
            }
            // A mouse press is marked handled. A stylus-promoted one is left unhandled so it keeps
            // routing.
            e.Handled = e.StylusDevice != null ? false : true;
        }
        public void HelpSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClearHelpSelect();
            Image image = e.Source as Image;

            // Turns the chosen selector white after ClearHelpSelect has turned every selector
            // grey, and the image name then picks the page.
            image.Source = new BitmapImage(new Uri("../../Images/Main/help_whiteicon.png", UriKind.RelativeOrAbsolute));
            PageOver(image.Name);
        }

        private List<int> touchDeviceIds = new List<int>();

        private void app_help_TouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                // Only the first device in this list is acted on at touch up, so a second finger
                // is ignored.
                touchDeviceIds.Add(e.TouchDevice.Id);
                isMoveByTouchHelp = false;
                startPoints[e.TouchDevice.Id] = e.GetTouchPoint(app_help);
                e.Handled = true;
            }
            catch (Exception)
            {

            }
        }



        private void app_help_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                // Only the finger that touched down first ends the gesture; clearing the list lets
                // the next touch start fresh.
                if (touchDeviceIds.FirstOrDefault() != e.TouchDevice.Id)
                {
                    return;
                }
                touchDeviceIds.Clear();

                endPoints[e.TouchDevice.Id] = e.GetTouchPoint(app_help);
                Point startPoint = startPoints[e.TouchDevice.Id].Position;
                Point endPoint = endPoints[e.TouchDevice.Id].Position;

                double offsetX = endPoint.X - startPoint.X;
                double offsetXabs = Math.Abs(offsetX);
                // Movement under 2 units counts as a tap. It is replayed through
                // help_MouseLeftButtonDown with a mouse event that has no stylus device, so the
                // panel logic runs on the stored sender.
                if (offsetXabs < 2)
                {
                    MouseButtonEventArgs mbea = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent, Source = myE.Source };
                    help_MouseLeftButtonDown(mySender, mbea);
                }
                else
                {
                    // A larger offset counts as a swipe. For example, an offset of -50 on
                    // SecondPage yields LastSelect and moves on to the third page.
                    ClearHelpSelect();
                    string imageName = GetImageNameByOffsetX(offsetX);
                    Image image = GetShowImageByName(imageName);

                    image.Source = new BitmapImage(new Uri("../../Images/Main/help_whiteicon.png", UriKind.RelativeOrAbsolute));
                    PageOver(imageName);
                }
                e.Handled = true;
            }
            catch (Exception)
            {

            }
            isMoveByTouchHelp = true;
        }

        /// <summary>
        /// Any currentHelpPage value other than the first two, such as ThirdPage, leaves the
        /// previous collection in place.
        /// </summary>
        private void SetCanvasHelps()
        {
            if (currentHelpPage == "FirstPage")
            {
                canvasHelps = help_first.Children;
            }
            if (currentHelpPage == "SecondPage")
            {
                canvasHelps = help_all.Children;
            }
        }

        private void ClearEffect(UIElementCollection canvasHelps)
        {
            if (null == canvasHelps)
            {
                return;
            }
            for (int i = 0; i < canvasHelps.Count; i++)
            {
                // Animating from 200 to 200 holds the width at 200 and replaces any running width
                // animation.
                StartAnimation(canvasHelps[i] as Canvas, 200, 200);
            }
        }



        /// <summary>
        /// Each key-frame run replaces the Width animation on that canvas and takes half a second
        /// to go from the start width to the end width.
        /// </summary>
        private void StartAnimation(Canvas canvas, double from, double to)
        {
            DoubleAnimationUsingKeyFrames widthFrames = new DoubleAnimationUsingKeyFrames();
            widthFrames.KeyFrames.Add(new LinearDoubleKeyFrame(from, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
            widthFrames.KeyFrames.Add(new LinearDoubleKeyFrame(to, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5))));
            widthFrames.BeginTime = TimeSpan.FromSeconds(0);
            canvas.BeginAnimation(Canvas.WidthProperty, widthFrames);
        }

        /// <summary>
        /// The grids slide 439 units and fade over one second. FirstPage is at X 0 and SecondPage
        /// enters from the right. On the third page both grids sit off to the left, so returning
        /// slides them in from -439.
        /// </summary>
        private void PageOver(string imageName)
        {
            if (imageName == "FirstSelect")
            {
                switch (currentHelpPage)
                {
                    case "SecondPage":
                        help_first.Visibility = Visibility.Visible;
                        // Second to first: help_all slides right and fades out while help_first
                        // slides in from the left and fades in.
                        StartHelpAnimation(help_all, 0, 439, 1, 1, 0);
                        StartHelpAnimation(help_first, -439, 0, 1, 0, 1);
                        break;
                    case "ThirdPage":
                        // 第三页时两页都已向左滑出，首页从左边滑回
                        StartHelpAnimation(help_first, -439, 0, 1, 0, 1);
                        break;
                    default:
                        break;
                }
                // Set after the animations start; choosing the page already shown matches the
                // default case and animates nothing.
                currentHelpPage = "FirstPage";
            }
            else if (imageName == "CenterSelect")
            {
                switch (currentHelpPage)
                {
                    case "FirstPage":
                        // help_all is made visible before it slides in, because a collapsed grid
                        // would not show the animation.
                        help_all.Visibility = Visibility.Visible;
                        StartHelpAnimation(help_first, 0, -439, 1, 1, 0);
                        StartHelpAnimation(help_all, 439, 0, 1, 0, 1);
                        break;
                    case "ThirdPage":
                        // 从首页直接到第三页时 help_all 仍是 Collapsed
                        help_all.Visibility = Visibility.Visible;
                        StartHelpAnimation(help_all, -439, 0, 1, 0, 1);
                        break;
                    default:
                        break;
                }
                currentHelpPage = "SecondPage";
            }
            else
            {
                switch (currentHelpPage)
                {
                    case "FirstPage":
                        // Only the grid currently shown slides out left and fades, which leaves no
                        // grid in view.
                        StartHelpAnimation(help_first, 0, -439, 1, 1, 0);
                        break;
                    case "SecondPage":
                        StartHelpAnimation(help_all, 0, -439, 1, 1, 0);
                        break;
                    default:
                        break;
                }
                currentHelpPage = "ThirdPage";
            }
        }

        //开始动画，速度交互
        private void StartHelpAnimation(Grid grid, double fromX, double toX, double time, double fromOpacity, double toOpacity)
        {
            Storyboard storyboard = new Storyboard();

            DoubleAnimation opactityAnimation = new DoubleAnimation();
            opactityAnimation.From = fromOpacity;
            opactityAnimation.To = toOpacity;
            opactityAnimation.Duration = new Duration(TimeSpan.FromSeconds(time));
            Storyboard.SetTargetName(opactityAnimation, grid.Name);
            Storyboard.SetTargetProperty(opactityAnimation, new PropertyPath(Grid.OpacityProperty));
            // A fresh TranslateTransform replaces the old one on each call, so the explicit From
            // values give the starting position.
            grid.RenderTransform = new TranslateTransform();
            DependencyProperty[] propertyChainTranslateX = new DependencyProperty[]
            {
                Grid.RenderTransformProperty,
                TranslateTransform.XProperty
            };
            DoubleAnimation translateAnimationX = new DoubleAnimation();
            translateAnimationX.From = fromX;
            translateAnimationX.To = toX;
            translateAnimationX.Duration = new Duration(TimeSpan.FromSeconds(time));
            Storyboard.SetTargetName(translateAnimationX, grid.Name);
            Storyboard.SetTargetProperty(translateAnimationX, new PropertyPath("(0).(1)", propertyChainTranslateX));


            storyboard.Children.Add(opactityAnimation);
            storyboard.Children.Add(translateAnimationX);
            // Starting the storyboard on this page lets the target names resolve in the page's
            // name scope.
            storyboard.Begin(this);
        }


        private void ClearHelpSelect()
        {
            UIElementCollection selects = HelpSelect.Children;
            for (int i = 0; i < selects.Count; i++)
            {
                Image image = selects[i] as Image;
                image.Source = new BitmapImage(new Uri("../../Images/Main/help_greyicon.png", UriKind.RelativeOrAbsolute));
            }
            // Also closes any expanded panel pair on the current grid.
            ClearEffect(canvasHelps);
        }

        private string GetImageNameByOffsetX(double offsetX)
        {
            // A positive offset is a rightward swipe and goes back a page, but never before the
            // first page. A leftward swipe goes forward, but never past the third page.
            if (offsetX > 0)
            {
                switch (currentHelpPage)
                {
                    case "FirstPage":
                        return "FirstSelect";
                    case "SecondPage":
                        return "FirstSelect";
                    case "ThirdPage":
                        return "CenterSelect";
                    default:
                        break;
                }
            }
            else
            {
                switch (currentHelpPage)
                {
                    case "FirstPage":
                        return "CenterSelect";
                    case "SecondPage":
                        return "LastSelect";
                    case "ThirdPage":
                        return "LastSelect";
                    default:
                        break;
                }
            }
            return "CenterSelect";

        }
        private Image GetShowImageByName(string imageName)
        {
            switch (imageName)
            {
                case "FirstSelect":
                    return FirstSelect;
                case "CenterSelect":
                    return CenterSelect;
                default:
                    return CenterSelect;
            }
        }

    }
}
