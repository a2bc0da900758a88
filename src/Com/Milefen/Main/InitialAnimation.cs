/*
 * Keeps one lazily created instance of this WPF window. GetInstance builds it on the first call
 * and hands back the same object afterwards. The private constructor only loads the window's
 * markup through InitializeComponent. The Loaded handler has an empty body.
 */
using Com.Milefen.IController;
using Com.Milefen.Common;
using System;
using System.Windows.Threading;
using System.Windows;
using Main.ImplController;
using System.Timers;
using System.Windows.Shell;
using System.ServiceModel;
using Com.Milefen.Service;
using Main.ImplViewHandle;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;
using Action = System.Action;
using Microsoft.WindowsAPICodePack.Shell;
using Com.Milefen.Common.Model;



namespace Com.Milefen.Main
{
    public partial class InitialAnimation : Window
    {
        private static InitialAnimation instance;
        private static object _lock = new object();

        public static InitialAnimation GetInstance()
        {
            if (instance == null)
            {
                // This is double-checked locking. The outer null test skips the lock once the
                // window exists. The inner test stops two threads that both saw null from each
                // building a window.
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new InitialAnimation();
                    }
                }
            }
            return instance;
        }

        private InitialAnimation()
        {
            InitializeComponent();
        }

        private void InitStart_Loaded(object sender, RoutedEventArgs e)
        {           
        }
    }
}
