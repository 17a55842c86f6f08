/*
 * Runs the main tab bar and the content frame, and picks which tabs exist and which page opens
 * from PIDVID.current_PID. Tab changes all pass through clickTabbar. They come from tab clicks,
 * from shoulder bits in readKey, and from the layout methods setjiejiButton, setxboxWiredButton
 * and ResetView; currentMenu and the static getCurrentMenu record the open tab. isShowTisp shows
 * or hides the tip overlay tispGrid and starts or stops a thread-pool timer that asks the device
 * for a status value. Replies come back through NoticeTools to readProfileFlag(object) or
 * readCurindex, which hide the tip or fill and show it. Dialogs are stacked into maskView and
 * viewtipGrid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UWPAdvance.Controller;
using UWPAdvance.Mode;
using System.Runtime.InteropServices.WindowsRuntime;
using UWPAdvance.Mapping.Controller;
using Windows.Data.Xml.Dom;
using Windows.Networking.Connectivity;
using Windows.UI.Core;
using Windows.UI.Input.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using UWPAdvance.HID;
using UWPAdvance.StatusBar;
using UWPAdvance.Advances;
using Windows.UI.ViewManagement;
using UWPAdvance.Tools;
using UWPAdvance.Platform;
using Windows.Storage.Streams;
using Windows.Foundation;
using Windows.Graphics.Display;
using UWPAdvance.Sticks;
using UWPAdvance.Triggers;
using UWPAdvance.Vibration;
using UWPAdvance.View;
using System.Threading;
using Windows.System.Threading;
using UWPAdvance.Strings;

namespace UWPAdvance
{
    public sealed partial class MainPage : Page
    {
        /// <summary>
        /// This class never assigns it. RefreshMapping, clickTabbar and the mapping-setting
        /// callback each test it for null, so they skip it until it is set from outside.
        /// </summary>
        public MappingController mappingController;

        public PlatformController platformController;

        public StatusBarView statusBarView;

        /// <summary>
        /// This is the tab that is open now. Click handlers compare against it to ignore a repeat
        /// click, and readKey moves it one step by enum arithmetic. Every assignment in this class
        /// is paired with one to getCurrentMenu.
        /// </summary>
        private MenuType currentMenu;

        /// <summary>
        /// Static copy of currentMenu that can be read without a page reference. It starts at
        /// Platform, which is the tab the constructor opens.
        /// </summary>
        public static MenuType getCurrentMenu = MenuType.MenuType_Platform;
        

        private Button headsetButton;

        /// <summary>
        /// Created on first show and removed and nulled in hideViewTip, so at most one ViewTip sits
        /// in viewtipGrid at a time.
        /// </summary>
        private ViewTip viewTip;

        /// <summary>
        /// Created and released the same way as viewTip, sharing viewtipGrid with it.
        /// </summary>
        private Calibration calibration;

        /// <summary>
        /// Periodic poll created by startTimer. Null means no poll is running; startTimer and
        /// endTimer both test this so that calling either one twice does nothing extra.
        /// </summary>
        private ThreadPoolTimer Timer = null;

        /// <summary>
        /// Poll period in seconds. It is read only when the timer is created, so a change takes
        /// effect at the next startTimer.
        /// </summary>
        public float timerSeconds = 1;

        /// <summary>
        /// True once readCurindex has filled and shown the tip. isShowTisp always resets it, so the
        /// next mismatching index reply may fill and show the tip again.
        /// </summary>
        public bool isShow = false;

        /// <summary>
        /// Dictionary key under which clickTabbar and ResetView tell the opened page whether the
        /// switch came from the controller (true) or from a click (false).
        /// </summary>
        public static String iGamepadController = "iGamepadController";

        /// <summary>
        /// isKeyDownLB and isKeyDownRB track whether each shoulder bit in readKey is held. A flag
        /// is set when a step is taken and cleared when its bit reads zero, so holding a bit moves
        /// one tab, not one tab per report.
        /// </summary>
        private bool isKeyDownLB = false;

        private bool isKeyDownRB = false;

        /// <summary>
        /// These read-only accessors expose the XAML-generated tab controls to other classes.
        /// </summary>
        public Image getplatImage { get { return platImage; } }

        public Button getMappingButton { get { return mappingButton; } }

        public Button getSticksButton { get { return sticksButton; } }

        public Button getTriggerButton { get { return triggerButton; } }

        public Button getVibrationButton { get { return vibrationButton; } }

        public Button getPlatformButton { get { return platButton; } }

        public TextBlock getmappingTextBlock { get { return mappingTextBlock; } }

        public Image getmappingImage { get { return mappingImage; } }

        public TextBlock getsticksTextBlock { get { return sticksTextBlock; } }

        public Image getsticksImage { get { return sticksImage; } }

        public TextBlock gettriggerTextBlock { get { return triggerTextBlock; } }

        public Image gettriggerImage { get { return triggerImage; } }

        public TextBlock getvibrationTextBlock { get { return vibrationTextBlock; } }

        public Image getvibrationImage { get { return vibrationImage; } }

        public Button getHeadsetButton { get { return headsetButton; } }

        public MainPage()
        {
            this.InitializeComponent();
            // Set before the navigations below, so Const.mainPage already points at this page
            // while they run.
            Const.mainPage = this;

            //耳机选项卡
            headsetButton = new Button() { Width = 120, Height = 80, Background = new SolidColorBrush(Const.Transparent), BorderThickness = new Thickness(0) };
            headsetButton.Content = new TextBlock() { Text = S_Strings.getHeadset(), Foreground = new SolidColorBrush(Windows.UI.Colors.White) };
            headsetButton.Click += headsetButton_Click;
            // The headset tab is built in code, not XAML, and added after the children already in
            // stackPanel, so it is last in that panel. It has no highlight grid, unlike the other
            // tabs.
            stackPanel.Children.Add(headsetButton);

            initFont();
            // The status bar frame receives this page itself as its navigation parameter.
            statusBarFrame.Navigate(typeof(StatusBarView), this);
            //默认打开配置页，等待读取配置（PlatformController 在导航时注册读取完成通知）
            clickTabbar(MenuType.MenuType_Platform, false);

            // KeyDown only matters while the tip is shown. The back handler only writes a debug
            // line.
            KeyDown += MainPage_KeyDown;
            SystemNavigationManager.GetForCurrentView().BackRequested += MainPage_BackRequested;

            // Handlers are registered by method name. readKey receives a byte array;
            // readCustomConfigDone updates the platform tab image when reading the custom config
            // finishes.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, nameof(readKey));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_Read_CustomConfig_Onfinished, this, nameof(readCustomConfigDone));
        }

        public void setjiejiButton()
        {
            // The layout change runs later on the UI thread. RunAsync is not awaited, so this
            // method returns before the tabs change.
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                currentMenu = MenuType.MenuType_Mapping;
                getCurrentMenu = MenuType.MenuType_Mapping;

                // The sticks, vibration and platform tabs are collapsed, shrunk to zero height
                // (sticks also to zero width) and disabled. This removes both their clicks and
                // their layout space.
                sticksButton.Visibility = Visibility.Collapsed;

                vibrationImage.Visibility = Visibility.Collapsed;

                platImage.Visibility = Visibility.Collapsed;

                vibrationTextBlock.Visibility = Visibility.Collapsed;

                platTextBlock.Visibility = Visibility.Collapsed;

                vibrationButton.Height = 0;

                platButton.Height = 0;

                sticksButton.Height = 0;

                sticksButton.Width = 0;

                platGrid.Visibility = Visibility.Collapsed;

                vibrationButton.IsEnabled = false;

                platButton.IsEnabled = false;

                sticksButton.IsEnabled = false;

                mappingGrid.Margin = new Thickness(0, 0, 0, 0);

                // The trigger tab is relabelled with the sticks image and text.
                // triggerButton_Click sends this device to MenuType_Sticks, and ResetView puts the
                // trigger image and text back.
                var uri = "/Assets/XboxWired/tabBar/stick_Normal.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                triggerImage.Source = dynamicImage;

                triggerTextBlock.Text = S_Strings.getSticks();



                // For this device, clickTabbar highlights sticksGrid for the mapping menu and
                // records currentMenu.
                clickTabbar(MenuType.MenuType_Mapping, false);




                myFrame.Navigate(typeof(MappingController), this);
            });

        }

        public void setxboxWiredButton()
        {
            // Lighter than setjiejiButton: only the platform tab is hidden, and the mapping tab's
            // margins drop to 10, so every other tab stays usable.
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                currentMenu = MenuType.MenuType_Mapping;
                getCurrentMenu = MenuType.MenuType_Mapping;

                platImage.Visibility = Visibility.Collapsed;

                platTextBlock.Visibility = Visibility.Collapsed;

                platButton.Height = 0;

                platButton.Width = 0;

                platGrid.Visibility = Visibility.Collapsed;

                platButton.IsEnabled = false;

                mappingButton.Margin = new Thickness(10, 0, 0, 0);

                mappingGrid.Margin = new Thickness(10, 0, 0, 0);
                clickTabbar(MenuType.MenuType_Mapping, false);
                myFrame.Navigate(typeof(MappingController), this);
            });

        }



        public void ResetView()
        {
            // Undoes both device layouts. Hidden tabs take mappingButton's size again, margins
            // return to 20, the trigger tab gets its own image and text back, and the platform
            // page opens.
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                currentMenu = MenuType.MenuType_Platform;
                getCurrentMenu = MenuType.MenuType_Platform;

                sticksButton.Visibility = Visibility.Visible;

                vibrationImage.Visibility = Visibility.Visible;

                platImage.Visibility = Visibility.Visible;

                vibrationTextBlock.Visibility = Visibility.Visible;

                platTextBlock.Visibility = Visibility.Visible;

                vibrationButton.Height = mappingButton.Height;

                platButton.Height = mappingButton.Height;

                sticksButton.Height = mappingButton.Height;

                platButton.Width = mappingButton.Width;

                sticksButton.Width = mappingButton.Width;

                platGrid.Visibility = Visibility.Visible;

                vibrationButton.IsEnabled = true;

                platButton.IsEnabled = true;

                sticksButton.IsEnabled = true;

                mappingGrid.Margin = new Thickness(20, 0, 0, 0);

                mappingButton.Margin = new Thickness(20, 0, 0, 0);

                var uri = "/Assets/XboxWired/tabBar/trigger_Normal.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                triggerImage.Source = dynamicImage;

                triggerTextBlock.Text = S_Strings.getTriggers();

                // Same parameter shape that clickTabbar builds, with the controller flag set to
                // false.
                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict[iGamepadController] = false;

                dict[nameof(MainPage)] = this;

                clickTabbar(MenuType.MenuType_Platform, false);




                myFrame.Navigate(typeof(PlatformController), dict);
            });
        }

        private void MainPage_BackRequested(object sender, BackRequestedEventArgs e)
        {
            Debug.WriteLine(nameof(MainPage_BackRequested));
        }

        private void MainPage_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            // While the tip is visible, every key is marked handled. Only Escape or Enter also
            // closes the tip; other keys do nothing until it is dismissed by a tap, a tab click or
            // a device reply.
            if (tispGrid.Visibility == Visibility.Visible)
            {
                if (KeyTools.isEscape(e) || KeyTools.isEnter(e))
                {
                    isShowTisp(false);
                    e.Handled = true;
                }
                e.Handled = true;
                return;
            }

        }

        public void showViewTip(int i)
        {
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (viewTip is null)
                {
                    viewTip = new ViewTip();

                    viewtipGrid.Children.Add(viewTip);
                }
                // This copies the page's own Visibility property, so the overlay is shown exactly
                // when the page itself is visible.
                viewtipGrid.Visibility = Visibility;
                viewTip.Focus(FocusState.Programmatic);
                // Zero keeps the ViewTip's default text; any other value goes to setText.
                if ((i != 0))
                {
                    viewTip.setText(i);
                }
            });
        }

        public void setCalibration()
        {
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (calibration is null)
                {
                    calibration = new Calibration();

                    viewtipGrid.Children.Add(calibration);
                }

                // Same visibility rule as showViewTip. The calibration view and a ViewTip can both
                // be children of viewtipGrid at once.
                viewtipGrid.Visibility = Visibility;

                calibration.Focus(FocusState.Programmatic);
            });
        }

        public void hideViewTip(int i)
        {
            Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {

                // Hiding clears both overlay views, so the next show creates fresh instances.
                viewtipGrid.Visibility = Visibility.Collapsed;

                if (calibration is not null)
                {
                    viewtipGrid.Children.Remove(calibration);

                    calibration = null;
                }

                if ((viewTip is not null))
                {
                    viewtipGrid.Children.Remove(viewTip);

                    viewTip = null;
                }
                // After clearing, i == 1 queues follow-up tip 3 and i == 0 queues tip 2; any other
                // value leaves the overlay hidden. showViewTip dispatches again, so the new
                // ViewTip is created after this callback ends.
                if ((i == 1))
                {
                    showViewTip(3);
                }
                if ((i == 0))
                {
                    showViewTip(2);
                }




            });
        }

        private void initFont()
        {
            platTextBlock.Text = S_Strings.getPlat();

            mappingTextBlock.Text = S_Strings.getMapping();

            sticksTextBlock.Text = S_Strings.getSticks();

            triggerTextBlock.Text = S_Strings.getTriggers();

            vibrationTextBlock.Text = S_Strings.getVibration();

            // Language.getFont is called once per label, and all five labels get the same font.
            platTextBlock.FontFamily = Tools.Language.getFont();

            mappingTextBlock.FontFamily = Tools.Language.getFont();

            sticksTextBlock.FontFamily = Tools.Language.getFont();

            triggerTextBlock.FontFamily = Tools.Language.getFont();

            vibrationTextBlock.FontFamily = Tools.Language.getFont();
        }

        public void RefreshMapping()
        {
            // Does nothing until mappingController has been assigned.
            if (mappingController is null)
                return;
            mappingController.reloadAllMappings();
        }

        public void isShowTisp(Boolean isShow1)
        {
            // This always clears isShow, whatever the argument, so readCurindex will again fill
            // and show the tip on a later mismatching reply.
            isShow = false;
            // Only the wired Xbox device in Chinese gets the localized image here; otherwise
            // tispImage keeps its current source.
            if (Tools.Language.isCN() && PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                var uri = "/Assets/XboxWired/statusBar/xboxWired_Tisp_cn.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                tispImage.Source = dynamicImage;
            }
            // Only xboxWired and the two jieJi PIDs have their visibility set from the argument.
            // For any other device, a true argument leaves tispGrid as it is, but the timer below
            // still starts.
            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                tispImage.Margin = new Thickness(50, 0, 0, 0);
                tispGrid.Visibility = isShow1 ? Visibility.Visible : Visibility.Collapsed;
            }
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {

                tispImage.Margin = new Thickness(50, 0, 0, 0);
                tispGrid.Visibility = isShow1 ? Visibility.Visible : Visibility.Collapsed;
            }

            // Hiding applies to every device, including those not matched above.
            if (!isShow1)
            {
                tispGrid.Visibility = Visibility.Collapsed;
            }

            // Showing starts the device poll and hiding stops it, so polling runs only while a tip
            // has been requested.
            if (isShow1)
                startTimer();
            else
                endTimer();
        }

        private void startTimer()
        {
            if (Timer != null)
                return;
            // With the default timerSeconds of 1, readProfileFlag(ThreadPoolTimer) fires every
            // second on a thread-pool thread, not the UI thread.
            TimeSpan period = TimeSpan.FromSeconds(timerSeconds);
            //开启读取Timer
            Timer = ThreadPoolTimer.CreatePeriodicTimer(readProfileFlag, period);

            // The name nameof yields here is shared by both readProfileFlag overloads in this
            // class. The reply data is cast to SHChannel in the object overload.
            NoticeTools.Instance.addNotice(
                SHNotificationString.Notification_ReadProfileFlag,
                this,
                nameof(readProfileFlag));

            NoticeTools.Instance.addNotice(
                SHNotificationString.Notification_ReadCurindex,
            this,
            nameof(readCurindex));
        }

        private void endTimer()
        {
            if (Timer == null)
                return;

            //结束让读取
            Timer.Cancel();
            // Nulling lets a later startTimer create a fresh timer. The two reply registrations
            // are removed together with it.
            Timer = null;
            NoticeTools.Instance.removeNotice(
                SHNotificationString.Notification_ReadProfileFlag,
                this);

            NoticeTools.Instance.removeNotice(
                SHNotificationString.Notification_ReadCurindex,
                this);
        }

        private async void readProfileFlag(ThreadPoolTimer timer)
        {
            // Each tick only sends a request. xboxWired and both jieJi PIDs ask for the profile
            // flag, UltimateWired asks for the current index, and any other device sends nothing.
            // Answers come back through the notices registered in startTimer.
            if (PIDVID.current_PID != PIDVID.xboxWired_PID &&

                    PIDVID.current_PID != PIDVID.UltimateWired_PID &&

                    PIDVID.current_PID != PIDVID.jieJi_PID &&

                    PIDVID.current_PID != PIDVID.jieJi_PID1)
                return;


            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                Debug.WriteLine(nameof(readProfileFlag));
                SHCustomChannel.readProfileFlag();
            }

            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                Debug.WriteLine(nameof(readProfileFlag));
                SHCustomChannel.readProfileFlag();
            }



            if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                Debug.WriteLine("readcurindex");
                SHCustomChannel.readcurindex();
            }


        }

        public void readCurindex(object parameter)
        {
            SHChannel shc = (SHChannel)parameter;

            // The reply's custom config byte 2 is the index compared below.
            byte curIndex = shc.m_Custom_config.custom_config_data_src[2];
            Debug.WriteLine("reserve:" + curIndex);

            // i is the slot chosen by the Const.click flags. It is -1 when none equals 1. When
            // several equal 1, the later check wins, so click3 outranks click2, which outranks
            // click1.
            int i = -1;

            if (Const.click1 == 1)
            {
                i = 0;
            }
            if (Const.click2 == 1)
            {
                i = 1;
            }
            if (Const.click3 == 1)
            {
                i = 2;
            }

            Debug.WriteLine("i:" + i);

            // Example: click2 = 1 gives i = 1. A reply with byte 2 = 1 hides the tip and stops
            // polling; byte 2 = 0 shows the second tip image.
            if (curIndex == i)
            {
                isShowTisp(false);
            }
            else
            {
                // isShow stops repeated mismatching replies from reloading the image on every
                // poll. Only the first one after isShowTisp fills the tip.
                if (!isShow)
                {
                    // Only the Chinese branch sets the 50 margin. For i = -1 neither branch
                    // changes the image, yet the grid is still shown with its previous source.
                    if (Tools.Language.isCN())
                    {
                        tispImage.Margin = new Thickness(50, 0, 0, 0);
                        Debug.WriteLine("i:" + i + "----reserve:" + curIndex + "isshow:" + isShow);
                        if (i == 0)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp1_cn.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }
                        else if (i == 1)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp2_cn.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }
                        else if (i == 2)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp3_cn.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }

                    }
                    else
                    {
                        if (i == 0)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp1.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }
                        else if (i == 1)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp2.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }
                        else if (i == 2)
                        {
                            var uri = "/Assets/XboxWired/statusBar/Ultimate_Tisp3.png";

                            var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                            tispImage.Source = dynamicImage;
                        }
                    }


                    isShow = true;

                    tispGrid.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;

                }
            }


        }

        public void readProfileFlag(object parameter)
        {

            if (PIDVID.current_PID == PIDVID.xboxWired_PID)
            {
                SHChannel shc = (SHChannel)parameter;

                // Bytes 6 and 7 form a little-endian 16-bit value. For example, 0x03 and 0x00 give
                // 3, and 0x01 and 0x02 give 0x0201 = 513.
                ushort reserve = (ushort)(shc.m_Custom_config.custom_config_data_src[6]
                    + (shc.m_Custom_config.custom_config_data_src[7] << 8));

                Debug.WriteLine("reserve:" + reserve);

                // The value is stored on the device record before the tip decision, so it is kept
                // whether or not the tip closes.
                XboxWiredAdvance.Instance.

                    record_xboxwired.reserve0 = reserve;
                // For xboxWired, any value with bit 0 set hides the tip and stops polling, so 3
                // and 513 both close it.
                if ((reserve & 0b1) > 0)
                {
                    isShowTisp(false);
                }
            }


            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                // Same byte layout as above, but stored as bFunctionEnable on the jieJi record.
                SHChannel shc = (SHChannel)parameter;

                ushort reserve = (ushort)(shc.m_Custom_config.custom_config_data_src[6]
                    + (shc.m_Custom_config.custom_config_data_src[7] << 8));

                Debug.WriteLine("bFunctionEnable:" + reserve);

                JiejiAdvance.Instance.

                    record_Jieji.bFunctionEnable = reserve;
                // For jieJi the whole value must equal 1. A value of 3 keeps the tip shown and the
                // polling running.
                if ((reserve) == 0b1)
                {
                    isShowTisp(false);
                }

            }


        }




        private void tispGrid_Tapped(object sender, TappedRoutedEventArgs e)
        {
            isShowTisp(false);
        }

        private void clickTabbar(MenuType type, Boolean isGamepadController)
        {
            // Every highlight is cleared first, then only the chosen tab is highlighted. The
            // separate if blocks mean a type with no block just leaves all tabs unhighlighted.
            hideAllGrid();

            // Passed to most pages; the mapping page gets the page itself instead.
            Dictionary<String, Object> dict = new Dictionary<string, object>();

            dict[iGamepadController] = isGamepadController;

            dict[nameof(MainPage)] = this;

            Debug.WriteLine("type:" + type + "---controller:" + isGamepadController);

            if (type == MenuType.MenuType_Platform)
            {
                platGrid.Background = new SolidColorBrush(Const.themeColor);

                myFrame.Navigate(typeof(PlatformController), dict);

                currentMenu = MenuType.MenuType_Platform;

                getCurrentMenu = MenuType.MenuType_Platform;

                // First focus is requested only for controller-driven switches from readKey, and
                // only when Const.platformController has been set.
                if (Const.platformController is not null && isGamepadController)
                {
                    Const.platformController.loadFirstFocus();
                }
            }

            if (type == MenuType.MenuType_Mapping)
            {
                // jieJi devices highlight sticksGrid for the mapping menu, matching the shifted
                // layout that setjiejiButton builds.
                if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
                {
                    sticksGrid.Background = new SolidColorBrush(Const.themeColor);
                }
                else
                {
                    mappingGrid.Background = new SolidColorBrush(Const.themeColor);
                }

                myFrame.Navigate(typeof(MappingController), this);

                currentMenu = MenuType.MenuType_Mapping;

                getCurrentMenu = MenuType.MenuType_Mapping;

                // UltimateWired is left out of controller-driven first focus on the mapping page.
                if (mappingController is not null
                    && isGamepadController
                    && PIDVID.current_PID != PIDVID.UltimateWired_PID)
                {
                    mappingController.loadFirstFocus();
                }


            }

            if (type == MenuType.MenuType_Sticks)
            {
                // jieJi uses its own sticks page and highlights triggerGrid, the slot that
                // setjiejiButton relabels as sticks.
                if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
                {
                    triggerGrid.Background = new SolidColorBrush(Const.themeColor);

                    myFrame.Navigate(typeof(SticksController_JieJi), dict);
                }
                else
                {
                    sticksGrid.Background = new SolidColorBrush(Const.themeColor);

                    myFrame.Navigate(typeof(SticksController), dict);
                }

                currentMenu = MenuType.MenuType_Sticks;

                getCurrentMenu = MenuType.MenuType_Sticks;

            }

            if (type == MenuType.MenuType_Trigger)
            {
                triggerGrid.Background = new SolidColorBrush(Const.themeColor);

                myFrame.Navigate(typeof(TriggersController), dict);

                currentMenu = MenuType.MenuType_Trigger;

                getCurrentMenu = MenuType.MenuType_Trigger;

            }

            if (type == MenuType.MenuType_Vibration)
            {
                vibrationGrid.Background = new SolidColorBrush(Const.themeColor);

                currentMenu = MenuType.MenuType_Vibration;

                getCurrentMenu = MenuType.MenuType_Vibration;

                // UltimateWired with basic UI version 1.2 or above gets VibrationController_new.
                // Version 1.1, or any other device, falls back to VibrationController.
                if (PIDVID.current_PID == PIDVID.UltimateWired_PID &&
                    Gamepad.BasicAdvanceUI.version >= 1.2f)
                {
                    myFrame.Navigate(typeof(VibrationController_new), dict);
                }
                else
                {
                    myFrame.Navigate(typeof(VibrationController), dict);
                }

            }

            // Headset has no grid, so after hideAllGrid no tab appears selected.
            if (type == MenuType.MenuType_Headset)
            {
                myFrame.Navigate(typeof(Headset.HeadsetController), dict);

                currentMenu = MenuType.MenuType_Headset;

                getCurrentMenu = MenuType.MenuType_Headset;
            }

            Debug.WriteLine("--------------");

        }

        private void platButton_Click(object sender, RoutedEventArgs e)
        {
            // Every tab handler follows the same order. A visible tip is only dismissed by the
            // click, and a click on the tab already open is ignored, so its page is not opened
            // again.
            if (tispGrid.Visibility == Visibility.Visible)
            {
                isShowTisp(false);
                return;
            }
            if (currentMenu == MenuType.MenuType_Platform)
                return;
            clickTabbar(MenuType.MenuType_Platform, false);
        }

        private void mappingButton_Click(object sender, RoutedEventArgs e)
        {
            if (tispGrid.Visibility == Visibility.Visible)
            {
                isShowTisp(false);
                return;
            }
            if (currentMenu == MenuType.MenuType_Mapping)
                return;
            clickTabbar(MenuType.MenuType_Mapping, false);
        }

        private void sticksButton_Click(object sender, RoutedEventArgs e)
        {
            if (tispGrid.Visibility == Visibility.Visible)
            {
                isShowTisp(false);
                return;
            }
            if (currentMenu == MenuType.MenuType_Sticks)
                return;
            clickTabbar(MenuType.MenuType_Sticks, false);
        }

        private void triggerButton_Click(object sender, RoutedEventArgs e)
        {
            // On jieJi this button stands for the sticks page, so repeat detection compares
            // against MenuType_Sticks.
            if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
            {
                if (tispGrid.Visibility == Visibility.Visible)
                {
                    isShowTisp(false);
                    return;
                }
                if (currentMenu == MenuType.MenuType_Sticks)
                    return;
                clickTabbar(MenuType.MenuType_Sticks, false);

            }
            else
            {
                if (tispGrid.Visibility == Visibility.Visible)
                {
                    isShowTisp(false);
                    return;
                }
                if (currentMenu == MenuType.MenuType_Trigger)
                    return;
                clickTabbar(MenuType.MenuType_Trigger, false);
            }



        }

        private void vibrationButton_Click(object sender, RoutedEventArgs e)
        {
            if (tispGrid.Visibility == Visibility.Visible)
            {
                isShowTisp(false);
                return;
            }
            // jieJi devices have no vibration page, so the click is ignored for them.
            if (currentMenu == MenuType.MenuType_Vibration
                || PIDVID.current_PID == PIDVID.jieJi_PID
                || PIDVID.current_PID == PIDVID.jieJi_PID1)
                return;
            clickTabbar(MenuType.MenuType_Vibration, false);
        }

        private void headsetButton_Click(object sender, RoutedEventArgs e)
        {
            if (tispGrid.Visibility == Visibility.Visible)
            {
                isShowTisp(false);
                return;
            }
            if (currentMenu == MenuType.MenuType_Headset)
                return;
            clickTabbar(MenuType.MenuType_Headset, false);
        }

        private void hideAllGrid()
        {
            // Resets all five highlight grids to transparent; the headset tab has none.
            platGrid.Background = new SolidColorBrush(Const.Transparent);
            mappingGrid.Background = new SolidColorBrush(Const.Transparent);
            sticksGrid.Background = new SolidColorBrush(Const.Transparent);
            triggerGrid.Background = new SolidColorBrush(Const.Transparent);
            vibrationGrid.Background = new SolidColorBrush(Const.Transparent);
        }
        // 映射设置

        public void showMappingSettingController(KeyMap typeKeyMap)
        {
            // The dialog is stacked into maskView and reports the chosen pair through
            // MappingSettingControllerDelegate. removeMaskView closes it.
            maskView.Visibility = Visibility.Visible;

            MappingSettingController mscView = new MappingSettingController(typeKeyMap);

            mscView.m_delegate =
                new MappingSettingController.MappingSettingControllerDelegate(MappingSettingControllerDelegate);

            maskView.Children.Add(mscView);
        }

        private void MappingSettingControllerDelegate(KeyMap type, KeyMap mapping)
        {
            // Without a mapping page this returns before removeMaskView, so the dialog stays in
            // maskView.
            if (mappingController is null)
                return;
            Debug.WriteLine(nameof(MappingSettingControllerDelegate) +
                " : " + type + "  " + mapping);
            // The pair is first saved through S_KeyMappings, then the mapping page reloads that
            // entry, then the dialog is closed.
            S_Mappings mappings = new S_Mappings();
            mappings.type = type;
            mappings.mapping = mapping;
            S_KeyMappings.updateKeyMappings(mappings);
            mappingController.reloadMappings(mappings);
            removeMaskView();
        }

        public void showRestoreFactoryController(StatusBarView statusBarView)
        {
            // A visible tip takes priority: this call only dismisses it and does not open the
            // dialog.
            if (tispGrid is not null)
            {
                if (tispGrid.Visibility == Visibility.Visible)
                {
                    isShowTisp(false);
                    return;
                }
            }

            maskView.Visibility = Visibility.Visible;

            RestoreFactoryController rfcView = new RestoreFactoryController(statusBarView);

            maskView.Children.Add(rfcView);
        }

        private void MaskView_Tapped(object sender, TappedRoutedEventArgs e)
        {
            removeMaskView();
        }

        public void removeMaskView()
        {

            // With an empty mask there is nothing to close.
            if (maskView.Children.Count == 0)
                return;

            // Removes only the oldest child, but collapses the whole mask even if more children
            // remain.
            maskView.Children.RemoveAt(0);

            maskView.Visibility = Visibility.Collapsed;
        }

        public void readKey(object parameter)
        {
            byte[] key = (byte[])parameter;

            // Null or one-byte reports are ignored; byte 1 carries the shoulder bits tested below.
            if (key == null)
                return;

            if (key.Length < 2)
                return;

            byte b = key[1];

            // Bit 0x10 steps one tab to the left.
            if ((b & 0x10) > 0)
            {
                // On devices other than UltimateWired, mapping is the leftmost tab reached here.
                // Each early return leaves readKey completely, so bit 0x20 is not checked in that
                // report.
                if (PIDVID.current_PID != PIDVID.UltimateWired_PID)
                {
                    if (currentMenu == MenuType.MenuType_Mapping || isKeyDownLB)
                    {
                        return;
                    }
                }

                if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    // UltimateWired switches tabs only when one of the Const.click flags is set.
                    if (Const.click1 == 0 && Const.click2 == 0 && Const.click3 == 0)
                    {
                        return;
                    }
                }

                if (currentMenu == MenuType.MenuType_Platform || isKeyDownLB)
                {
                    return;
                }

                // Marks the bit as held, so later reports with the bit still set do not step again
                // until a report clears it.
                isKeyDownLB = true;

                //街机没有震动选项卡：从耳机回到摇杆
                if (currentMenu == MenuType.MenuType_Headset
                    && (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1))
                    currentMenu = MenuType.MenuType_Sticks;
                else
                    currentMenu = currentMenu - 1;

                // Outside the jieJi headset case, currentMenu becomes the MenuType value one
                // lower; for example, Trigger becomes Sticks. clickTabbar then assigns the same
                // value again.
                clickTabbar(currentMenu, true);
            }
            else
            {
                // A report without bit 0x10 arms the next left step.
                isKeyDownLB = false;
            }

            // Bit 0x20 steps one tab to the right. It stops at vibration, or at sticks on jieJi,
            // so the headset tab is never reached this way.
            if ((b & 0x20) > 0)
            {
                if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    if (Const.click1 == 0 && Const.click2 == 0 && Const.click3 == 0)
                    {
                        return;
                    }
                }

                if (PIDVID.current_PID == PIDVID.jieJi_PID || PIDVID.current_PID == PIDVID.jieJi_PID1)
                {
                    if (currentMenu == MenuType.MenuType_Sticks || isKeyDownRB)
                    {
                        return;
                    }
                }

                if (currentMenu == MenuType.MenuType_Vibration || currentMenu == MenuType.MenuType_Headset || isKeyDownRB)
                {
                    return;
                }

                isKeyDownRB = true;

                // For example, UltimateWired on mapping with click1 = 1 and key[1] = 0x20 opens
                // sticks.
                currentMenu = currentMenu + 1;

                clickTabbar(currentMenu, true);
            }
            else
            {
                // A report without bit 0x20 arms the next right step.
                isKeyDownRB = false;
            }
        }

        public void readCustomConfigDone(object parameter)
        {
            // Only UltimateWired swaps the platform tab image; every other device returns at once.
            if (PIDVID.current_PID != PIDVID.UltimateWired_PID)
                return;

            // Slots 0, 1 and 2 pick the matching numbered image; any other slot keeps the current
            // one. getCurslot is read again for each check.
            if (UltimateWiredAdvance.getCurslot() == 0)
            {
                var uri = "/Assets/XboxWired/tabBar/platform_Normal1.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                platImage.Source = dynamicImage;
            }
            else if (UltimateWiredAdvance.getCurslot() == 1)
            {
                var uri = "/Assets/XboxWired/tabBar/platform_Normal2.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                platImage.Source = dynamicImage;
            }
            else if (UltimateWiredAdvance.getCurslot() == 2)
            {
                var uri = "/Assets/XboxWired/tabBar/platform_Normal3.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                platImage.Source = dynamicImage;
            }

            //restore 3
            if (Const.cur_index == 3)
            {
                // This check runs last, so Const.cur_index 3 replaces whatever the slot image set
                // with image 0.
                var uri = "/Assets/XboxWired/tabBar/platform_Normal0.png";

                var dynamicImage = new BitmapImage(new Uri(this.BaseUri, uri));

                platImage.Source = dynamicImage;
            }
        }
    }

}
