/*
 * Keeps a status bar's sync and restore-factory buttons in step with the connected controller and
 * runs the sync handshake. A periodic thread-pool timer polls controller state each tick and
 * enables or disables both buttons on the UI thread. A sync click sets the static isSync and turns
 * report ID off. The EnableReport notice then reaches enableReportIDDone, which writes advance
 * data (or, for the Xbox wired PID, first asks for the profile flag, answered in readProfileFlag).
 * The save-finished notice ends the sequence in writeConfigDone, which turns report ID back on and
 * may show a tip on the MainPage captured in OnNavigatedTo.
 */
using System;
using System.Diagnostics;
using UWPAdvance.Advances;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Mode;
using UWPAdvance.Strings;
using UWPAdvance.Tools;
using Windows.Storage;
using Windows.System.Threading;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance.StatusBar
{
    public sealed partial class StatusBarView : Page
    {
        public Button getSyncButton => syncButton;

        public Button getFactorybutton => restoreFactorybutton;

        private MainPage mainPage;
        /// <summary>
        /// Static, so it is shared by every instance; set true by syncButton_Click and read by the
        /// notice handlers to tell a sync-triggered write from other notices.
        /// </summary>
        public static bool isSync;

        /// <summary>
        /// Seconds between timer ticks; it is read only in the constructor, so changing it later
        /// does not change the running timer.
        /// </summary>
        public int outTimer = 1;
        private ThreadPoolTimer Timer;

        public StatusBarView()
        {
            this.InitializeComponent();
            initFont();
            //创建计时器
            TimeSpan timerInterval = TimeSpan.FromSeconds(outTimer);
            // The callback runs on a thread-pool thread, which is why Timer_Tick hands its work to
            // MainThread before touching any control.
            Timer = ThreadPoolTimer.CreatePeriodicTimer(new TimerElapsedHandler(Timer_Tick), timerInterval);
            Debug.WriteLine("添加存储通知");
            // Handlers are bound by method-name string, so renaming writeConfigDone or
            // enableReportIDDone silently stops them being called.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_Write_SaveCustomConfig_Onfinished, this, "writeConfigDone");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_EnableReport, this, "enableReportIDDone");
            if (Tools.Language.isCN())
            {
                StatusBarDirectionImage.Margin = new Thickness(0, 0, 0, 0);
                StatusBarDirectionText.Margin = new Thickness(8, 1, 0, 0);
            }

        }


        protected sealed override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The page is linked only when navigated to with a MainPage parameter; otherwise
            // mainPage stays null and restoreFactorybutton_Click returns early.
            if (e.Parameter.GetType().Equals(typeof(MainPage)))
            {
                mainPage =(MainPage) e.Parameter;
                mainPage.statusBarView = this;
            }
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Ultimate wired and both arcade PIDs write advance data straight away during a sync. Xbox
        /// wired instead requests the profile flag, and the write happens later in readProfileFlag.
        /// </summary>
        public void enableReportIDDone(object parameter)
        {
            Debug.WriteLine("写入ReportID成功，开始写入街机数据");
            if(PIDVID.current_PID==PIDVID.UltimateWired_PID)
            {
                //终结者特殊处理
                if(isSync)
                {
                    GamepadManager.writeAdvance();                    

                }
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                if (isSync)
                {
                    GamepadManager.writeAdvance();
                }
            }
            if (isSync &&PIDVID.current_PID==PIDVID.xboxWired_PID)
            {
                Debug.WriteLine("读取 flag ");
                SHCustomChannel.readProfileFlag();
            }
        }



        /// <summary>
        /// Final step of a sync: shows completion text, resets state, reinitialises the platform if
        /// present, and restores normal reporting.
        /// </summary>
        public void writeConfigDone(object parameter)
        {
            
            syncText.Text = "Sync Complete";
            if (Tools.Language.isCN())
            {
                syncText.Text = "同步完成"; 
            }
            GamepadManager.saveReset();
            if (Const.platformController != null)
            {
                Const.platformController.InitPlat();
                NoticeTools.Instance.postNotice(SHNotificationString.Notification_setPlat,null);
            }
            Debug.WriteLine("打开按键值");
            // Undoes the enableReportID(0) from syncButton_Click.
            SHCustomChannel.enableReportID(1);
            // Drops the subscription that syncButton_Click added for Xbox wired, so later flag
            // notices trigger no further writes.
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadProfileFlag, this);

            #region
            // Shows the tip when bit 0 of reserve0 is clear and the record is enabled; for example
            // reserve0 = 0x02 gives 0x02 & 0x01 = 0, so the tip shows.
            if ((XboxWiredAdvance.Instance.record_xboxwired.reserve0&0x01)<=0&&XboxWiredAdvance.Instance.record_xboxwired.flag == BasicAdvanceUI.flag_enable)
            {
                mainPage.isShowTisp(true);
            }
            if (JiejiAdvance.Instance.record_Jieji.bFunctionEnable == 0 && JiejiAdvance.Instance.record_Jieji.flag == JiejiAdvanceUI.flag_enable)
            {
                mainPage.isShowTisp(true);
            }
            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                if (UltimateWiredAdvance.Instance.ultimatewired_record.record1.flag == BasicAdvanceUI.flag_enable
                    || UltimateWiredAdvance.Instance.ultimatewired_record.record2.flag == BasicAdvanceUI.flag_enable
                    || UltimateWiredAdvance.Instance.ultimatewired_record.record3.flag == BasicAdvanceUI.flag_enable)
                {
                    mainPage.isShowTisp(true);
                }
            }
            #endregion
        }

        public void readProfileFlag(object parameter)
        {
            if(PIDVID.current_PID==PIDVID.xboxWired_PID)
            {
                Debug.WriteLine("刷新 flag ");
                SHChannel shchannel =(SHChannel) parameter;
                // Assembles a little-endian 16-bit value from bytes 6 and 7; bytes 0x34 and 0x12
                // give 0x1234, which is stored in reserve0 before the write.
                UInt16 flag =(UInt16) (shchannel.m_Custom_config.custom_config_data_src[6] | shchannel.m_Custom_config.custom_config_data_src[7] << 8);
                XboxWiredAdvance.Instance.record_xboxwired.reserve0 = flag;
                GamepadManager.writeAdvance();
            }
        }

        void initFont()
        {
            ((TextBlock)restoreFactorybutton.Content).FontFamily = Tools.Language.getFont();
            ((TextBlock)syncButton.Content).FontFamily = Tools.Language.getFont();
            StatusBarDirectionText.Text = S_Strings.getDirectionControl();
            TabSwitch.Text = S_Strings.getTabMenu();
            StatusBarOKText.Text = S_Strings.getOK();
            StatusBarCancelText.Text = S_Strings.getCancel();
            restoreFactoryText.Text = S_Strings.getRestoreFactory();
            syncText.Text = S_Strings.getSync();
            StatusBarDirectionText.FontFamily = Tools.Language.getFont();
            TabSwitch.FontFamily = Tools.Language.getFont();
            StatusBarOKText.FontFamily = Tools.Language.getFont();
            StatusBarCancelText.FontFamily = Tools.Language.getFont();
            restoreFactoryText.FontFamily = Tools.Language.getFont();
            syncText.FontFamily = Tools.Language.getFont();
            resetText.Text = Strings.S_Strings.getReset();
            resetText.FontFamily = Tools.Language.getFont();
        }

        void setResetButtonEnabled(bool isEnable)
        {
        }
        void setRestoreFactoryButtonEnabled(bool isEnable)
        {
            restoreFactorybutton.IsEnabled = isEnable;
            ((TextBlock)restoreFactorybutton.Content).Foreground = new SolidColorBrush(isEnable ? Colors.White : Const.mappingLineColor);
        }
        void setSyncButtonEnabled(bool isEnable)
        {
            syncButton.IsEnabled = isEnable;
            ((TextBlock)syncButton.Content).Foreground =new SolidColorBrush( isEnable ? Colors.White : Const.mappingLineColor);
            // The label resets to the normal sync text only when enabled, so a completion message
            // is replaced on the first tick in which sync becomes possible again.
            if(isEnable)
            {
                syncText.Text = S_Strings.getSync();
            }
        }
        private async void Timer_Tick(ThreadPoolTimer timer)
        {
            MainThread.Instance.Invoke(() =>
            {
                
                // Returns only when none of the three read flags is set; any one finished read is
                // enough to continue.
                if (!BasicAdvanceUI.isReadDone
                && !XboxWiredAdvanceUI.isReadDone &&
                !JiejiAdvanceUI.isReadDone)
                {
                    return;
                }
                if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    // For Ultimate wired, at least one slot must be loaded, and the current slot's
                    // flag must be enabled unless Const.cur_index is 3.
                    if (!UltimateWiredAdvance.Instance.isLoad_SLOT_1_Done_UltimateWired&&!UltimateWiredAdvance.Instance.isLoad_SLOT_2_Done_UltimateWired&& !UltimateWiredAdvance.Instance.isLoad_SLOT_3_Done_UltimateWired)
                    {
                        return;
                    }
                    int curslot = UltimateWiredAdvance.getCurslot();
                    if (UltimateWiredAdvance.getFlag(curslot) != BasicAdvanceUI.flag_enable && Const.cur_index!=3)
                    {
                        return;
                    }
                }
                
                // Called before the isSync and config checks below.
                GamepadManager.PrepareWrite();
                bool canSync = false;
                bool isNotEmpty = false;
                // For any other PID both values stay false, so both buttons end up disabled.
                if (PIDVID.current_PID == PIDVID.xboxWired_PID)
                {
                    canSync = XboxWiredAdvanceUI.Instance.isSync();
                    isNotEmpty = XboxWiredAdvanceUI.Instance.isnotEmptyConfig();
                }
                else if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    canSync = UltimateWiredAdvanceUI.Instance.isSync();
                    // Ultimate wired drives restore-factory enablement from isReset, although
                    // restoreFactorybutton_Click ignores clicks for this PID.
                    isNotEmpty = UltimateWiredAdvanceUI.Instance.isReset();
                }
                else if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
                {
                    canSync = JiejiAdvanceUI.Instance.isSync();
                    isNotEmpty = JiejiAdvanceUI.Instance.isnotEmptyConfig();
                    Debug.WriteLine("街机:是否可以同步:" + canSync + "---是否是空配置:" + isNotEmpty);

                }
                setSyncButtonEnabled(canSync);
                setRestoreFactoryButtonEnabled( isNotEmpty);

            }, CoreDispatcherPriority.Normal);


        }

        /// <summary>
        /// Starts a sync; completion arrives asynchronously through the notices registered in the
        /// constructor, and for Xbox wired also through the ReadProfileFlag notice.
        /// </summary>
        public  void syncButton_Click(object sender, RoutedEventArgs e)
        {
            S_KeyMappings.TestPrintf();
            isSync = true;
            syncText.Text = "Syncing...";
            if (Tools.Language.isCN())
            {
                syncText.Text = "正在同步...";
            }


            Debug.WriteLine("StatusBarView:关闭按键值");
            // Turning report ID off first is what leads to the EnableReport notice that starts the
            // data write.
            SHCustomChannel.enableReportID(0);
            
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                // Only Xbox wired needs the profile flag before writing; writeConfigDone removes
                // this subscription.
                NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadProfileFlag, this, "readProfileFlag");
            }
            
        }
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets the menu currently shown, then refreshes the UI and broadcasts the reset so
            // other views can react.
            GamepadManager.reset(MainPage.getCurrentMenu);
            GamepadManager.PrepareRefreshUI();
            NoticeTools.Instance.postNotice(SHNotificationString.Notification_ResetEvent, null);
        }

        private void restoreFactorybutton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a linked MainPage or when an Ultimate wired controller is
            // connected.
            if (mainPage == null || PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                return;
            }
            mainPage.showRestoreFactoryController(this);


        }
    }
}
