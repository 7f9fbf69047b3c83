/*
 * At startup the constructor loads the XAML, creates the phone frame and sets up XNA content
 * loading, in that order. The frame becomes the root visual only after its first navigation. The
 * Activated handler flags a tombstone resume so that pages send the user to the main page.
 */
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    public partial class App : Application
    {
        /// <summary>
        /// 提供对电话应用程序的根框架的轻松访问。
        /// </summary>
        /// <returns>电话应用程序的根框架。</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Application 对象的构造函数。
        /// </summary>
        public App()
        {
            // 标准 Silverlight 初始化
            InitializeComponent();

            // 特定于电话的初始化
            InitializePhoneApplication();

            // XNA 初始化
            InitializeXnaApplication();
        }

        // 激活应用程序(置于前台)时执行的代码
        // 此代码在首次启动应用程序时不执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // 从墓碑状态恢复时，页面回到主页面
            if (!e.IsApplicationInstancePreserved)
            {
                // Pages check this flag in OnNavigatedTo and clear it in OnNavigatedFrom; a resume
                // that keeps the instance also keeps its in-memory state, so the flag stays unset.
                GlobalPhoneResource.IsTombBack = true;
            }
        }

        #region 电话应用程序初始化

        // 请勿向此方法中添加任何其他代码
        private void InitializePhoneApplication()
        {
            // 创建框架但先不将它设置为 RootVisual；这允许初始
            // 屏幕保持活动状态，直到准备呈现应用程序时。
            RootFrame = new PhoneApplicationFrame();
            // Keeping the frame out of RootVisual until its first navigation lets the splash
            // screen remain until the first page is ready.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
        }

        // 请勿向此方法中添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置根视觉效果以允许应用程序呈现
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 删除此处理程序，因为不再需要它
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

        #region XNA 应用程序初始化

        // 执行 XNA 应用程序所需的初始化
        private void InitializeXnaApplication()
        {
            // 创建服务提供程序
            GameServiceContainer services = new GameServiceContainer();

            // 将 SharedGraphicsDeviceManager 作为 IGraphicsDeviceService 添加到应用程序的服务
            foreach (object obj in ApplicationLifetimeObjects)
            {
                // ApplicationLifetimeObjects are filled from App.xaml by InitializeComponent, so
                // this must run after it; the service registered here is the one ContentManager
                // uses to reach the graphics device when it loads assets from the Content folder.
                if (obj is IGraphicsDeviceService)
                    services.AddService(typeof(IGraphicsDeviceService), obj);
            }

            // 创建 ContentManager，以便应用程序能够加载预编译的资产
            GlobalXNAResource.Content = new ContentManager(services, "Content");
        }

        #endregion
    }
}
