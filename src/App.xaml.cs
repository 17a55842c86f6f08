/*
 * Sets up the app at startup. The constructor hooks suspension and limits pointer-style input. On
 * launch the code sets a language override and adjusts the view for Xbox or other devices. It then
 * makes sure one root Frame exists and navigates it to HomeController, unless the launch is a
 * prelaunch.
 */
using System;
using UWPAdvance.Tools;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Globalization;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance
{
    /// <summary>
    /// 提供特定于应用程序的行为，以补充默认的应用程序类。
    /// </summary>
    sealed partial class App : Application
    {
        /// <summary>
        /// 初始化单一实例应用程序对象。这是执行的创作代码的第一行，
        /// 已执行，逻辑上等同于 main() 或 WinMain()。
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            this.Suspending += OnSuspending;
            // WhenRequested turns the mouse-like cursor off unless a page asks for it, so on Xbox
            // a gamepad moves focus between controls instead of driving a pointer.
            this.RequiresPointerMode = ApplicationRequiresPointerMode.WhenRequested;
        }

        /// <summary>
        /// 在应用程序由最终用户正常启动时进行调用。
        /// 将在启动应用程序以打开特定文件等情况下使用。
        /// </summary>
        /// <param name="e">有关启动请求和过程的详细信息。</param>
        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
			if(UWPAdvance.Tools.Language.isCN()){
				ApplicationLanguages.PrimaryLanguageOverride = "zh-CN";
			}else{
				ApplicationLanguages.PrimaryLanguageOverride = "en-US";
			}
			//预览
			ApplicationLanguages.PrimaryLanguageOverride = "en-US";
            
            // Devices other than Xbox get a 500x500 minimum window size.
            if (DeviceTypeHelper.IsXbox() == false)
            {
                ApplicationView.GetForCurrentView().SetPreferredMinSize(new Size(500, 500));
            }
            else
            {
                // On Xbox, UseCoreWindow lets content fill the whole screen, including the TV-safe
                // margins, instead of being inset.
                ApplicationView.GetForCurrentView().SetDesiredBoundsMode(ApplicationViewBoundsMode.UseCoreWindow);
            }

            // If the window already holds a Frame, it is reused, so activating again keeps its
            // navigation stack. A new Frame is created only on the first launch.
            if (!(Window.Current.Content is Frame rootFrame))
            {
                // 创建要充当导航上下文的框架，并导航到第一页
                rootFrame = new Frame();

                rootFrame.NavigationFailed += OnNavigationFailed;

                // 将框架放在当前窗口中
                Window.Current.Content = rootFrame;
            }

            // During a prelaunch the system starts the app in the background, so navigation and
            // window activation wait for a real launch.
            if (e.PrelaunchActivated == false)
            {
                //HomeController页面，初始启动界面
                if (rootFrame.Content == null)
                {
                    // 当导航堆栈尚未还原时，导航到第一页，
                    // 并通过将所需信息作为导航参数传入来配置
                    // 参数
                    rootFrame.Navigate(typeof(HomeController), e.Arguments);
                }
                // 确保当前窗口处于活动状态
                Window.Current.Activate();
            }
        }

        /// <summary>
        /// 导航到特定页失败时调用
        /// </summary>
        ///<param name="sender">导航失败的框架</param>
        ///<param name="e">有关导航失败的详细信息</param>
        void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Any failed page load becomes an unhandled exception that carries the page type's
            // full name.
            throw new Exception("Failed to load Page " + e.SourcePageType.FullName);
        }

        /// <summary>
        /// 在将要挂起应用程序执行时调用。  在不知道应用程序
        /// 无需知道应用程序会被终止还是会恢复，
        /// 并让内存内容保持不变。
        /// </summary>
        /// <param name="sender">挂起的请求的源。</param>
        /// <param name="e">有关挂起请求的详细信息。</param>
        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // The deferral is completed at once with no state saved, so suspension goes ahead
            // without waiting.
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }
    }
}
