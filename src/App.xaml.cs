using Com.Milefen.Common;
using Com.Milefen.Common.Interface;
using Com.Milefen.Common.Model;
using Com.Milefen.Main.ImplViewHandle;
using Com.Milefen.Main.Interface;
using Com.Milefen.Main.ViewHandle;
using Com.Milefen.Service;
using Com.Milefen.Service.Impl;
using Com.Milefen.Service.Interface;
using Com.Milefen.Service.IServiceProvider;
using System.Windows;

namespace Main
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
