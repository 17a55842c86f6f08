/*
 * A settings page that lets the user set a strength range for four vibration motors (left, right,
 * left trigger, right trigger) with range sliders, and tests them from trigger input. The ranges
 * are stored as percentages in S_Vibration_new. initView turns them into slider pixel positions,
 * and the slider delegates turn dragged positions back into percentages. While the page is shown,
 * it is registered for the readKey and resetEvent notices. readKey maps each trigger reading into
 * the stored ranges and sends all four strengths packed into one 32-bit value. Gamepad focus links
 * to the main menu and the sync button are set when the page is entered and cleared when it is
 * left.
 */
using UWPAdvance.Sticks;
using UWPAdvance.Tools;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using UWPAdvance.HID;
using System.Collections.Generic;

namespace UWPAdvance.Vibration
{
    public sealed partial class VibrationController_new : Page
    {
        private MainPage mainPage;

        /// <summary>
        /// Pixel positions of each slider's lower and upper handle, in the same units as
        /// getPageWidth; initView and the delegates keep them matched to the stored percentages.
        /// </summary>
        private int leftvibration_min;
        private int leftvibration_max;
        private int rightvibration_min;
        private int rightvibration_max;
        private int l2vibration_min;
        private int l2vibration_max;
        private int r2vibration_min;
        private int r2vibration_max;

        /// <summary>
        /// Read from the "iGamepadController" navigation parameter; when it is true, Loaded moves
        /// keyboard focus to the left slider.
        /// </summary>
        private bool isFirstFocus = false;

        public VibrationController_new()
        {
            this.InitializeComponent();
            initVibration();
            initView();
            leftVibration.m_delegate = new SticksProgress.SticksProgressDelegate(leftVibrationDelegate);
            rightVibration.m_delegate = new SticksProgress.SticksProgressDelegate(rightVibrationDelegate);
            l2Vibration.m_delegate = new SticksProgress.SticksProgressDelegate(l2VibrationDelegate);
            r2Vibration.m_delegate = new SticksProgress.SticksProgressDelegate(r2VibrationDelegate);
        }

        private void VibrationController_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstFocus)
            {
                leftVibration.Focus(FocusState.Keyboard);
            }

        }

        protected sealed override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Only a Dictionary<string, object> parameter is read, and it must hold both keys or
            // the indexer throws. With any other parameter, mainPage keeps its earlier value (null
            // on the first visit), and the menu and sync focus helpers then do nothing.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<string, object>)))
            {
                Dictionary<string, object> parameters = (Dictionary<string, object>)e.Parameter;
                isFirstFocus = (bool)parameters["iGamepadController"];
                mainPage = (MainPage)parameters["MainPage"];
            }
                // These registrations name the handler methods by string and are paired with the
                // removals in OnNavigatedFrom.
                NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, "readKey");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ResetEvent, this, "resetEvent");
            setMenuButtonXYFocus(true);
            setSyncButtonXYFocus(true);
            setXYFocus(true);
            base.OnNavigatedTo(e);
        }
        
        /// <summary>
        /// Undoes OnNavigatedTo step for step: it unregisters both notices and passes false so
        /// every focus link set on entry becomes null.
        /// </summary>
        protected sealed override void OnNavigatedFrom(NavigationEventArgs e)
        {
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ResetEvent, this);
            setMenuButtonXYFocus(false);
            setSyncButtonXYFocus(false);
            setXYFocus(false);
            base.OnNavigatedFrom(e);
        }

        private void initVibration()
        {
            leftVibration.setTitleText("Left");
            rightVibration.setTitleText("Right");
            l2Vibration.setTitleText("LT");
            r2Vibration.setTitleText("RT");
            textVibration.Text = "* Hold LT or RT to test vibration";
            // In Chinese the localized titles overwrite the English ones set just above.
            if (UWPAdvance.Tools.Language.isCN())
            {
                leftVibration.setTitleText("左马达");
                rightVibration.setTitleText("右马达");
                l2Vibration.setTitleText("左扳机马达");
                r2Vibration.setTitleText("右扳机马达");
                textVibration.Text = "* 请按住 LT 键或者 RT 键测试振动";
  
            }
        }

        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage !=null)
            {
                // While this page is shown, pressing down on any main menu button lands on the
                // left slider.
                mainPage.getPlatformButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getMappingButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? leftVibration : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? leftVibration : null;
            }
        }

        private void setSyncButtonXYFocus(bool isEnable)
        {
            if (mainPage != null && mainPage.statusBarView != null)
            {
                // A two-way link between the sync button and the RT slider, which is the bottom
                // one in the chain.
                mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable ? r2Vibration : null;
                r2Vibration.XYFocusDown = isEnable ? mainPage.statusBarView.getSyncButton : null;
            }
        }

        /// <summary>
        /// Chains the sliders top to bottom: down from one slider's right button goes to the next
        /// slider's left button, and up goes back the same way.
        /// </summary>
        private void setXYFocus(bool isEnable)
        {
            leftVibration.getRightButton.XYFocusDown = isEnable ? rightVibration.getLeftButton : null;
            rightVibration.getLeftButton.XYFocusUp = isEnable ? leftVibration.getRightButton : null;
            rightVibration.getRightButton.XYFocusDown = isEnable ? l2Vibration.getLeftButton : null;
            l2Vibration.getLeftButton.XYFocusUp = isEnable ? rightVibration.getRightButton : null;
            l2Vibration.getRightButton.XYFocusDown = isEnable ? r2Vibration.getLeftButton : null;
            r2Vibration.getLeftButton.XYFocusUp = isEnable ? l2Vibration.getRightButton : null;
        }

        private void initView()
        {
            
            // Converts a stored percentage to pixels with integer arithmetic, multiplying first so
            // the division truncates only once; e.g. l_value_min 30 with width 400 gives
            // 30*400/100 = 120.
            leftvibration_min = S_Vibration_new.l_value_min * leftVibration.getPageWidth / 100;
            leftvibration_max = S_Vibration_new.l_value_max * leftVibration.getPageWidth / 100;
            rightvibration_min = S_Vibration_new.r_value_min * rightVibration.getPageWidth / 100;
            rightvibration_max = S_Vibration_new.r_value_max * rightVibration.getPageWidth / 100;
            l2vibration_min = S_Vibration_new.l2_value_min * l2Vibration.getPageWidth / 100;
            l2vibration_max = S_Vibration_new.l2_value_max * l2Vibration.getPageWidth / 100;
            r2vibration_min = S_Vibration_new.r2_value_min * r2Vibration.getPageWidth / 100;
            r2vibration_max = S_Vibration_new.r2_value_max * r2Vibration.getPageWidth / 100;
            
            leftVibration.setProgress(leftvibration_min, leftvibration_max);
            rightVibration.setProgress(rightvibration_min, rightvibration_max);
            l2Vibration.setProgress(l2vibration_min, l2vibration_max);
            r2Vibration.setProgress(r2vibration_min, r2vibration_max);
        }

        /// <summary>
        /// Gets the handle positions and slider width and stores them back as percentages. The cast
        /// applies to the position alone, before the multiply: 120.7 on a 400 width gives
        /// 120*100/400 = 30. Width must be non-zero for the integer division.
        /// </summary>
        private void leftVibrationDelegate(double leftValue, double rightValue, int width)
        {
            S_Vibration_new.l_value_min = (int)leftValue* 100/width;
            S_Vibration_new.l_value_max = (int)rightValue* 100 / width;
            leftvibration_min = (int)leftValue;
            leftvibration_max = (int)rightValue;
        }

        private void rightVibrationDelegate(double leftValue, double rightValue, int width)
        {
            S_Vibration_new.r_value_min = (int)leftValue * 100 / width;
            S_Vibration_new.r_value_max = (int)rightValue * 100 / width;
            rightvibration_min = (int)leftValue;
            rightvibration_max = (int)rightValue;
        }

        private void l2VibrationDelegate(double leftValue, double rightValue, int width)
        {
            S_Vibration_new.l2_value_min = (int)leftValue * 100 / width;
            S_Vibration_new.l2_value_max = (int)rightValue * 100 / width;
            l2vibration_min = (int)leftValue;
            l2vibration_max = (int)rightValue;
        }

        private void r2VibrationDelegate(double leftValue, double rightValue, int width)
        {
            S_Vibration_new.r2_value_min = (int)leftValue * 100 / width;
            S_Vibration_new.r2_value_max = (int)rightValue * 100 / width;
            r2vibration_min = (int)leftValue;
            r2vibration_max = (int)rightValue;
        }

        /// <summary>
        /// Puts each strength in one byte of the packed value: l in bits 0-7, r in 8-15, l2 in
        /// 16-23, r2 in 24-31. The trigger strengths are first divided by 3, and a value over 255
        /// would run into the next byte. E.g. 100, 50, 60, 30 sends 100 | 50&lt;&lt;8 |
        /// 20&lt;&lt;16 | 10&lt;&lt;24.
        /// </summary>
        private void setVibration(int l,int r,int l2,int r2)
        {
            l2 = l2 / 3;
            r2 = r2 / 3;
            SHCustomChannel.setVibration_Xbox((uint)(l | (r<<8) | (l2<<16) | (r2<<24)));
        }

        /// <summary>
        /// Same packing as setVibration, but the trigger strengths are halved; readKey uses this
        /// variant.
        /// </summary>
        private void setVibration1(int l, int r, int l2, int r2)
        {
            l2 = l2 / 2;
            r2 = r2 / 2;
            SHCustomChannel.setVibration_Xbox((uint)(l | (r << 8) | (l2 << 16) | (r2 << 24)));
        }

        public void readKey(object parameter)
        {
            // Bytes 2-3 and 4-5 are little-endian trigger readings, since << binds tighter than |.
            // Each reading is scaled from 0-1023 to 0-255, so 512 gives 127.6, truncated to 127.
            byte[] data = (byte[])parameter;
            int l = data[2] | data[3] << 8;
            int r = data[4] | data[5] << 8;
            
            int l_int =(int)(l * 1f / 1023f * 255f);
            int r_int =(int)(r * 1f / 1023f * 255f);

            int vibration_left = 0;
            int vibration_right = 0;
            int vibration_left_l2 = 0;
            int vibration_right_r2 = 0;

          


            // LT drives both the left motor and the left trigger motor. Any non-zero reading is
            // mapped linearly into the stored range, min + (max-min)*t/255. With min 20, max 80
            // and t 127: 60*127/255 = 29, plus 20 gives 49. A released trigger leaves its two
            // strengths at 0.
            if (l_int > 0)
            {
                leftAnimation.startAnimationIfIdle(5);
                l2Animation.startAnimationIfIdle(5);
                vibration_left = (S_Vibration_new.l_value_max - S_Vibration_new.l_value_min) * l_int / 255 + S_Vibration_new.l_value_min;
                vibration_left_l2 = (S_Vibration_new.l2_value_max - S_Vibration_new.l2_value_min) * l_int / 255 + S_Vibration_new.l2_value_min;
            }
            if (r_int > 0)
            {
                rightAnimation.startAnimationIfIdle(5);
                r2Animation.startAnimationIfIdle(5);
                vibration_right = (S_Vibration_new.r_value_max - S_Vibration_new.r_value_min) * r_int / 255 + S_Vibration_new.r_value_min;
                vibration_right_r2 = (S_Vibration_new.r2_value_max - S_Vibration_new.r2_value_min) * r_int / 255 + S_Vibration_new.r2_value_min;
            }
        
            // Sent on every report, including when both readings are zero, so the motors always
            // get the latest values.
            setVibration1(vibration_left, vibration_right, vibration_left_l2, vibration_right_r2);
        }

        //手柄连接后手柄主动上传数据
        public void resetEvent(object parameter)
        {
            // Reapplies the stored percentages to the slider handles so they match the current
            // S_Vibration_new values.
            initView();
        }
    }
}
