/*
 * Drives the controller connection flow through notifications from NoticeTools. The constructor
 * registers this page's handler methods and stacks a search view under a hidden main page. When a
 * device is found, reports are turned off with enableReportID(0). When that completes, a config
 * read is chosen by the current PID. After the config is read, gamepad state is refreshed, the
 * main page is shown, reports are turned back on and the version is read. The version read leads
 * to an HTTP firmware check, and a new-firmware notification shows updateController. Boot devices
 * follow a separate path: their PID is read, then a version check and a boot version read follow.
 */
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Ohter;
using UWPAdvance.StatusBar;
using UWPAdvance.Tools;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace UWPAdvance
{
    /// <summary>
    /// 可用于自身或导航至 Frame 内部的空白页。
    /// </summary>
    public sealed partial class HomeController : Page
    {
        #region 主界面
        /// <summary>
        /// Stays collapsed until readCustomConfigDone shows it, and removeDevice collapses it
        /// again.
        /// </summary>
        private MainPage mainPage;
        private SearchController searchController;
        #endregion

        public HomeController()
        {
            this.InitializeComponent();
            Loaded += HomeController_Loaded;

            // The handlers are registered by name, and nameof keeps these strings matched to the
            // method names below.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_FindDevice, this, nameof(findDevice));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_RemoveDevice, this, nameof(removeDevice));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_EnableReport, this, nameof(enableReportIDDone));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, this, nameof(readCustomConfigDone));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadVersion, this, nameof(readVersion));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_NewFirmwareUpdate, this, nameof(newFirmwareUpdate));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_findBootDevice, this, nameof(findBootDevice));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_GetPID, this, nameof(getPIDDone));

            //搜索界面在下，主界面连接后盖在上面，升级界面在最上
            searchController = new SearchController();
            mainPage = new MainPage();
            mainPage.Visibility = Visibility.Collapsed;
            // Fixed indexes 0 and 1 put both views ahead of the children declared in XAML, such as
            // updateController.
            Root.Children.Insert(0, searchController);
            Root.Children.Insert(1, mainPage);
        }

        private void HomeController_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Runs on Loaded, after the constructor has registered every handler, so notifications
            // raised by these calls can reach this page.
            XControllerTools.XControllerToolsInit();
            HIDControllerTools.addBootDevice();
            XControllerUpdate.addBootDevice();
        }

        public void findBootDevice(object parameter)
        {
            // While the update screen is visible, a boot device that is found does not trigger a
            // PID query.
            if (updateController.Visibility == Visibility.Collapsed)
            {
                SHBootChannel.getPid();
            }
        }

        public void getPIDDone(object parameter)
        {
            // The PID is built little-endian: byte 0 is the low byte and byte 1 the high byte. For
            // example, bytes 0x34, 0x12 give 0x1234.
            PIDVID.current_PID = SHChannelEngineer.BootPID[0] + ((uint)SHChannelEngineer.BootPID[1] << 8);
            System.Diagnostics.Debug.WriteLine("getPIDDone : " + PIDVID.current_PID.ToString());
            loadNewVersion();
            SHBootChannel.read_Version_InBoot();
        }

        public void findDevice(object parameter)
        {
            System.Diagnostics.Debug.WriteLine("findDevice");
            System.Diagnostics.Debug.WriteLine("发送关闭按键值");
            // Completion of this call arrives as enableReportIDDone, which starts the config read.
            SHCustomChannel.enableReportID(0);
        }

        public void removeDevice(object parameter)
        {
            System.Diagnostics.Debug.WriteLine("removeDevice");
            mainPage.Visibility = Visibility.Collapsed;
        }

        public void enableReportIDDone(object parameter)
        {
            // While StatusBarView.isSync is true, no config read is started.
            if (StatusBarView.isSync)
            {
                return;
            }
            System.Diagnostics.Debug.WriteLine("发送读取配置");

            // The PID picks which config to read. UltimateWired also requests its version first.
            // Any other PID starts no read.
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                SHCustomChannel.read_XboxWiredCustomConfig();
            }
            else if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                SHCustomChannel.read_Version();
                SHCustomChannel.read_UltimateWiredCustomConfig();
            }
            else if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1) {
                SHCustomChannel.read_JiejiCustomConfig();
            }
        }

        public void readCustomConfigDone(object parameter)
        {
            // The gamepad state is prepared in this order, and the mapping is refreshed before the
            // page becomes visible.
            GamepadManager.InitCurslot();
            System.Diagnostics.Debug.WriteLine("配置读取完毕");
            GamepadManager.PrepareRefreshUI();
            GamepadManager.PrepareWrite();
            GamepadManager.saveReset();
            UltimateWiredAdvanceUI.Instance.isSync();
            mainPage.RefreshMapping();
            mainPage.Visibility = Visibility.Visible;

            // Reports are turned back on only after the config has loaded, reversing the 0 sent in
            // findDevice.
            SHCustomChannel.enableReportID(1);

            // cur_index is copied only when it is 0, 1 or 2. Any other value leaves
            // Const.cur_index unchanged.
            if (Advances.UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 0)
                Tools.Const.cur_index = 0;
            if (Advances.UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 1)
                Tools.Const.cur_index = 1;
            if (Advances.UltimateWiredAdvance.Instance.ultimatewired_record.cur_index == 2)
                Tools.Const.cur_index = 2;

            // For the jieJi PIDs, this path skips the version read and so the firmware check after
            // it.
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1) {
                return;
            }
            SHCustomChannel.read_Version();
        }

        public void newFirmwareUpdate(object parameter)
        {
            // The parameter must be a Firmware; any other type throws InvalidCastException.
            Firmware firmware = (Firmware)parameter;
            System.Diagnostics.Debug.WriteLine("获取到新固件");
            BasicAdvanceUI.version = 1.0f;
            updateController.setFirmware(firmware);
            updateController.Visibility = Visibility.Visible;
        }

        public void readVersion(object parameter)
        {
            System.Diagnostics.Debug.WriteLine("readVersion");
            // The version is refreshed first, so loadNewVersion checks against the value the
            // gamepad just reported.
            BasicAdvanceUI.RefreshGamepadVersion();
            loadNewVersion();
        }

        private void loadNewVersion()
        {
            DeviceTypeHelper.IsXbox();
            var httpTools = new HttpTools(Const.loadVersionAddress);
            // The check is made with the current BasicAdvanceUI version and beta flag.
            httpTools.loadNewFirmwareVersion(BasicAdvanceUI.version, BasicAdvanceUI.beta);
        }
    }
}
