using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.InteropServices.WindowsRuntime;
using UWPAdvance.HID;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance.Vibration
{
    /// <summary>
    /// Motor levels kept across page visits. Per setVibration, the left and right motors have 5
    /// levels and the triggers 3.
    /// </summary>
    public static class S_Vibration
    {
        public static int l_value = 5;
        public static int r_value = 5;
        public static int l2_value = 3;
        public static int r2_value = 3;
    }

    /// <summary>
    /// Percentages of each slider's width, used by VibrationController_new. Min defaults to 0; max
    /// defaults to 5 for the motors and 3 for the triggers.
    /// </summary>
    public static class S_Vibration_new
    {
        public static int l_value_min = 0;
        public static int r_value_min = 0;
        public static int l2_value_min = 0;
        public static int r2_value_min = 0;

        public static int l_value_max = 5;
        public static int r_value_max = 5;
        public static int l2_value_max = 3;
        public static int r2_value_max = 3;
    }


    public sealed partial class VibrationController : Page
    {
        MainPage mainPage = null;
        bool isFirstFocus = false;
        int l;
        int r;
        public VibrationController()
        {
            this.InitializeComponent();

            // Titles are set first; resetEvent(null) then loads the stored levels into the four
            // views.
            initVibration();
            leftVibration.m_delegate = new VibrationSettingView.VibrationSettingViewDelegateClick(leftVibrationDelegateClick);
            rightVibration.m_delegate = new VibrationSettingView.VibrationSettingViewDelegateClick(rightVibrationDelegateClick);
            l2Vibration.m_delegate = new VibrationSettingView.VibrationSettingViewDelegateClick(l2VibrationDelegateClick);
            r2Vibration.m_delegate = new VibrationSettingView.VibrationSettingViewDelegateClick(r2VibrationDelegateClick);
            resetEvent(null);
        }
        private void VibrationController_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstFocus)
            {
                leftVibration.Focus(FocusState.Programmatic);
            }
        }
        /// <summary>
        /// 在此页将要在 Frame 中显示时进行调用。
        /// </summary>
        /// <param name="e">描述如何访问此页的事件数据。
        /// 此参数通常用于配置页。</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Only a Dictionary parameter sets the focus flag and mainPage. Without mainPage, the
            // focus helpers do nothing.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<string, Object>)))
            {
                Dictionary<String, Object> parameter = (Dictionary<String, Object>)e.Parameter;
                isFirstFocus = (bool)parameter["iGamepadController"];
                mainPage = (MainPage)parameter["MainPage"];
            }

            // Added here and removed in OnNavigatedFrom. Keep the two lists matched so no handler
            // outlives the page.
            Tools.NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, "readKey");
            Tools.NoticeTools.Instance.addNotice(SHNotificationString.Notification_ResetEvent, this, "resetEvent");


            setMenuButtonXYFocus(true);
            setSyncButtonXYFocus(true);
            base.OnNavigatedTo(e);
        }


        /// <summary>
        /// 在此页将从 Frame 中移除时调用。
        /// </summary>
        /// <param name="e">描述如何到达此页的事件数据。
        /// 此参数通常用于配置页。</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            Tools.NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            Tools.NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ResetEvent, this);

            setMenuButtonXYFocus(false);
            setSyncButtonXYFocus(false);

            base.OnNavigatedFrom(e);
        }


        private void initVibration()
        {
            leftVibration.setTitle("Left");
            rightVibration.setTitle("Right");
            l2Vibration.setTitle("LT");
            r2Vibration.setTitle("RT");
            textVibration.Text = "* Hold LT or RT to test trigger \r\n vibration";
            if (Tools.Language.isCN())
            {
                leftVibration.setTitle("左马达");
                rightVibration.setTitle("右马达");
                l2Vibration.setTitle("左扳机马达");
                r2Vibration.setTitle("右扳机马达");
                textVibration.Text = "* 请按住 LT 键或者 RT 键测试左右扳机振动";
            }


        }

        /// <summary>
        /// While this page is shown, every top menu button points down at leftVibration. Passing
        /// false clears these links when leaving.
        /// </summary>
        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage != null)
            {
                //解决焦点丢失bug
                mainPage.getPlatformButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getMappingButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? leftVibration : null;
            }
        }

        /// <summary>
        /// Links the sync button and r2Vibration in both directions.
        /// </summary>
        private void setSyncButtonXYFocus(bool isEnable)
        {
            if (mainPage != null && mainPage.statusBarView != null)
            {
                mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable ? r2Vibration : null;
                r2Vibration.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
            }
        }

        private void setXYFocus(bool isEnable)
        {
        }

        //设置震动强度
        private void setVibration(int l, int r, int l2, int r2)
        {
            //震动
            //5级震动
            l = (int)(l * 1.0f / 5.0f * 100);
            r = (int)(r * 1.0f / 5.0f * 100);
            //3级震动
            l2 = (int)((l2 * 1.0f / 5.0f * 100)) / 3;
            r2 = (int)((r2 * 1.0f / 5.0f * 100)) / 3;

            // Levels become percentages: motor level 3 gives 3/5*100 = 60, and trigger level 3
            // gives 60/3 = 20. Each value takes one byte (l, r, l2, r2 from low to high), so each
            // must stay within 0..255.
            SHCustomChannel.setVibration_Xbox((UInt32)(l | r << 8 | l2 << 16 | r2 << 24));
        }

        /// <summary>
        /// Trigger levels are only stored here; they take effect when readKey sees that trigger
        /// pressed.
        /// </summary>
        private void l2VibrationDelegateClick(int lv)
        {
            S_Vibration.l2_value = lv;
        }

        private void r2VibrationDelegateClick(int lv)
        {
            S_Vibration.r2_value = lv;
        }

        /// <summary>
        /// Stores the level and runs the left motor alone at it.
        /// </summary>
        private void leftVibrationDelegateClick(int lv)
        {
            S_Vibration.l_value = lv;
            rightAnimation.startAnimation(lv);
            setVibration(lv, 0, 0, 0);
        }
        /// <summary>
        /// Stores the level and runs the right motor alone at it.
        /// </summary>
        private void rightVibrationDelegateClick(int lv)
        {
            S_Vibration.r_value = lv;
            leftAnimation.startAnimation(lv);
            setVibration(0, lv, 0, 0);
        }

        /// <summary>
        /// The trigger values are 16-bit little-endian at bytes 2-3 and 4-5, scaled from 0..1023 to
        /// 0..255. Anything above 127 counts as pressed; 512 gives 127, which is not pressed.
        /// </summary>
        public void readKey(object parameter)
        {
            Debug.WriteLine("TriggersController - readKey");
            byte[] buffer = (byte[])parameter;

            int l2 = buffer[2] | buffer[3] << 8;
            int r2 = buffer[4] | buffer[5] << 8;

            int l2_value = (int)(l2 * 1.0f / 1023.0f * 255);
            int r2_value = (int)(r2 * 1.0f / 1023.0f * 255);

            // l and r keep the last values seen, so a release is acted on only once. A value of
            // exactly 127 matches none of the pressed branches.
            if (l2_value > 127 && r2_value > 127)
            {
                setVibration(0, 0, S_Vibration.l2_value, S_Vibration.r2_value);
                l2Animation.startAnimation(S_Vibration.l2_value);
                r2Animation.startAnimation(S_Vibration.r2_value);

                l = l2_value;
                r = r2_value;
            }
            else if (l2_value > 127 && r2_value < 127)
            {
                setVibration(0, 0, S_Vibration.l2_value, 0);
                l2Animation.startAnimation(S_Vibration.l2_value);

                l = l2_value;
                r = r2_value;
            }
            else if (r2_value > 127 && l2_value < 127)
            {
                setVibration(0, 0, 0, S_Vibration.r2_value);
                r2Animation.startAnimation(S_Vibration.r2_value);

                l = l2_value;
                r = r2_value;
            }
            else if (l2_value < 127 && l > 127)
            {
                // Reached only right after the left trigger was pressed. Clearing l stops this
                // branch firing on every idle report.
                l = 0;

                setVibration(0, 0, 0, 0);
            }
            else if (r2_value < 127 && r > 127)
            {
                // The same release handling for the right trigger, through r.
                r = 0;

                setVibration(0, 0, 0, 0);
            }

        }

        //手柄连接后手柄主动上传数据
        public void resetEvent(object parameter)
        {
            // Pushes the stored levels into the views. Runs at construction and on each ResetEvent
            // notice.
            l2Vibration.setLv(S_Vibration.l2_value);
            r2Vibration.setLv(S_Vibration.r2_value);
            leftVibration.setLv(S_Vibration.l_value);
            rightVibration.setLv(S_Vibration.r_value);
        }


    }
}
