/*
 * A page for editing the start and end range of the left and right triggers. The two range
 * controls report slider positions through delegates, which store the values in S_Triggers on a
 * 0–255 scale and set the angles of two background arcs. The left arc uses 90–180 degrees and the
 * right arc uses 270 down to 180. While the page is shown, it registers for notifications: readKey
 * turns incoming report bytes into live marker angles and percentage labels, and resetEvent
 * redraws everything from S_Triggers. The swap flag mirrors each range onto the opposite arc.
 * Gamepad XY focus links into the main page are set on arrival and cleared on leaving.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using UWPAdvance.HID;
using UWPAdvance.Tools;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance.Triggers
{
    public sealed partial class TriggersController : Page
    {
        /// <summary>
        /// Set only when the navigation parameter is a dictionary; the focus helpers check it for
        /// null.
        /// </summary>
        MainPage mainPage;
        public TriggersController()
        {
            InitializeComponent();
            // The delegates are wired before RefreshUI so that the controls can report changes
            // from the start.
            LeftTrigger.m_delegate = leftTriggerDelegate;
            LeftTrigger.m_Escapedelegate = leftTriggerEscapeDelegate;
            RightTrigger.m_delegate = rightTriggerDelegate;
            RightTrigger.m_Escapedelegate = rightTriggerEscapeDelegate;
            initSettingsView();
            initFont();
            RefreshUI();
        }

        /// <summary>
        /// Taken from the navigation key "iGamepadController"; when it is true, Loaded gives
        /// programmatic focus to the left trigger's left button.
        /// </summary>
        bool isFirstFocus;

        private void TriggersController_Loaded(object sender, RoutedEventArgs e)
        {
            if(isFirstFocus)
            {
                LeftTrigger.getLeftButton.Focus(FocusState.Programmatic);
            }
        }

        readonly BitmapImage check_Normal_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/OPTpage/xiaoge.png"));
        readonly BitmapImage check_Selection_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/OPTpage/xiaogecheck.png"));

        protected sealed override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Only a Dictionary<string, Object> parameter is read. It must hold a bool under
            // "iGamepadController" and the page under "MainPage", or the lookup or cast throws.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<string, Object>)))
            {
                Dictionary<string, Object> dic = (Dictionary<string, Object>)e.Parameter;
                isFirstFocus = (bool)dic["iGamepadController"];
                mainPage = (MainPage)dic["MainPage"];
            }
            Debug.WriteLine("添加通知");
            // The strings match the public methods readKey and resetEvent below, so renaming
            // either method means changing the string here too.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, "readKey");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ResetEvent, this, "resetEvent");
            // Runs after mainPage is assigned, because the focus helpers need it to reach the
            // status bar and menu buttons.
            leftRightTriggerXYFocus();
            base.OnNavigatedTo(e);
        }

        protected sealed override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ResetEvent, this);

            // Clears the main page's links into this page so that they no longer target controls
            // of a page that has been left.
            setSyncButtonXYFocus(false);
            setFactorySettingsXYFocus(false);
            setMenuButtonXYFocus(false);
        }

        private void initSettingsView()
        {
            LeftTrigger.setTitleText("Left Trigger");
            RightTrigger.setTitleText("Right Trigger");
            if (UWPAdvance.Tools.Language.isCN())
            {
                LeftTrigger.setTitleText("左扳机键");
                RightTrigger.setTitleText("右扳机键");
            }
        }

        private void initFont()
        {
            SwapTriggerTextBlock.FontFamily = UWPAdvance.Tools.Language.getFont();
            SwapTriggerTextBlock.Text = UWPAdvance.Tools.Language.isCN() ? "交换扳机键" : "Swap Triggers";
        }

        private void updateCheck()
        {
            setImage(SwapTrigger, S_Triggers.isLR_Flip);
        }

        /// <summary>
        ///     刷新界面UI
        /// </summary>
        private void RefreshUI()
        {
            // Converts each stored 0–255 value to a slider pixel position. For example, 128 with a
            // page width of 300 gives 128 / 255 * 300 = 150.6, truncated to 150.
            int leftStart = (int)(S_Triggers.leftStart_value * 1.0f / 255 * LeftTrigger.getPageWidth);
            int leftEnd = (int)(S_Triggers.leftEnd_value * 1.0f / 255 * LeftTrigger.getPageWidth);
            int rightStart = (int)(S_Triggers.rightStart_value * 1.0f / 255 * RightTrigger.getPageWidth);
            int rightEnd = (int)(S_Triggers.rightEnd_value * 1.0f / 255 * RightTrigger.getPageWidth);
            
            LeftTrigger.setProgress(leftStart, leftEnd);
            RightTrigger.setProgress(rightStart, rightEnd);

            //交换扳机键时左扳机的范围画在右边的圆弧上（同 leftTriggerDelegate / rightTriggerDelegate）
            bool flip = S_Triggers.isLR_Flip;
            // The left arc maps v to 90 + v/255*90 (0→90, 255→180), and the right arc maps v to
            // 270 - v/255*90 (0→270, 255→180). When swapped, each arc shows the other trigger's
            // values.
            LeftTriggerBg.StartAngle = (int)((flip ? S_Triggers.rightStart_value : S_Triggers.leftStart_value) * 1.0f / 255 * 90) + 90;
            LeftTriggerBg.EndAngle = (int)((flip ? S_Triggers.rightEnd_value : S_Triggers.leftEnd_value) * 1.0f / 255 * 90) + 90;
            RightTriggerBg.StartAngle = 270 - (int)((flip ? S_Triggers.leftStart_value : S_Triggers.rightStart_value) * 1.0f / 255 * 90);
            RightTriggerBg.EndAngle = 270 - (int)((flip ? S_Triggers.leftEnd_value : S_Triggers.rightEnd_value) * 1.0f / 255 * 90);
            updateCheck();
        }

        /// <summary>
        /// Scales a pixel position to 0..maxValue: value 150 with width 300 and max 255 gives
        /// 127.5, truncated to 127.
        /// </summary>
        private int proportion(double value, int maxValue, int width)
        {
            return (int)(value * 1.0f / width * maxValue);
        }


        /// <summary>
        /// Chains gamepad focus from the left trigger down to the right trigger and then to
        /// SwapTrigger, then links the status bar and menu buttons to this page.
        /// </summary>
        private void leftRightTriggerXYFocus()
        {
            LeftTrigger.getRightButton.XYFocusDown = RightTrigger.getLeftButton;
            RightTrigger.getLeftButton.XYFocusUp = LeftTrigger.getRightButton;
            RightTrigger.getRightButton.XYFocusDown = SwapTrigger;
            SwapTrigger.XYFocusUp = RightTrigger.getRightButton;
            setSyncButtonXYFocus(true);
            setFactorySettingsXYFocus(true);
            setMenuButtonXYFocus(true);
        }


        private void setSyncButtonXYFocus(bool isEnable)
        {
            if (mainPage != null && mainPage.statusBarView != null)
            {
                mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable ? SwapTrigger : null;
            }
        }

        private void setFactorySettingsXYFocus(bool isEnable)
        {
            // When the current PID equals PIDVID.UltimateWired_PID, the factory button's link is
            // left untouched.
            if(PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                return;
            }
            if (mainPage != null && mainPage.statusBarView != null)
            {
                mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable ? SwapTrigger : null;
            }
        }


        /// <summary>
        /// Each of the six menu buttons points down to the left trigger's left button, or to null
        /// when disabling.
        /// </summary>
        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (mainPage != null)
            {
                mainPage.getPlatformButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;

                mainPage.getMappingButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;
                mainPage.getSticksButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;
                mainPage.getTriggerButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;
                mainPage.getVibrationButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;
                mainPage.getHeadsetButton.XYFocusDown = isEnable ? LeftTrigger.getLeftButton : null;
            }
        }

        #region 左扳机键

        /// <summary>
        /// Stores the range on a 0–255 scale, then converts it to arc angles. For example,
        /// leftValue 100 with width 200 stores 127 and gives angle 135. When the triggers are
        /// swapped, the range is drawn on the right arc instead, where the same value gives 270 -
        /// 45 = 225.
        /// </summary>
        private void leftTriggerDelegate(double leftValue, double rightValue, int width)
        {
            S_Triggers.leftStart_value = proportion(leftValue, 255, width);
            S_Triggers.leftEnd_value = proportion(rightValue, 255, width);
            int a1 = (int)((leftValue / width) * 90D) + 90;
            int a2 = (int)((rightValue / width) * 90D) + 90;
            if (S_Triggers.isLR_Flip)
            {
                a1 = 270 - (int)((leftValue / width) * 90D);
                a2 = 270 - (int)((rightValue / width) * 90D);
                RightTriggerBg.StartAngle = a1;
                RightTriggerBg.EndAngle = a2;
            }
            else
            {
                LeftTriggerBg.StartAngle = a1;
                LeftTriggerBg.EndAngle = a2;
            }
        }

        /// <summary>
        /// Leaving the range control restores the page's focus links.
        /// </summary>
        private void leftTriggerEscapeDelegate()
        {
            leftRightTriggerXYFocus();
        }

        #endregion

        #region 右扳机键
        /// <summary>
        /// Mirror of leftTriggerDelegate: the right range normally uses 270 - fraction*90, and uses
        /// 90 + fraction*90 on the left arc when swapped.
        /// </summary>
        private void rightTriggerDelegate(double leftValue, double rightValue, int width)
        {
            S_Triggers.rightStart_value = proportion(leftValue, 255, width);
            S_Triggers.rightEnd_value = proportion(rightValue, 255, width);
            int a1 = 270 - (int)((leftValue / width) * 90D);
            int a2 = 270 - (int)((rightValue / width) * 90D);
            if (S_Triggers.isLR_Flip)
            {
                a1 = (int)((leftValue / width) * 90D) + 90;
                a2 = (int)((rightValue / width) * 90D) + 90;
                LeftTriggerBg.StartAngle = a1;
                LeftTriggerBg.EndAngle = a2;
            }
            else
            {
                RightTriggerBg.StartAngle = a1;
                RightTriggerBg.EndAngle = a2;
            }
        }
        private void rightTriggerEscapeDelegate()
        {
            leftRightTriggerXYFocus();
        }
        #endregion


        /// <summary>
        /// The button's Content must be an Image, or the cast throws.
        /// </summary>
        private void setImage(Button button, bool status)
        {
            Image img = (Image)button.Content;
            if (status)
            {
                img.Source = check_Selection_bitmapImage;
            }
            else
            {
                img.Source = check_Normal_bitmapImage;
            }
        }

        private void SwapTrigger_Click(object sender, RoutedEventArgs e)
        {
            S_Triggers.isLR_Flip = !S_Triggers.isLR_Flip;
            setImage(sender as Button, S_Triggers.isLR_Flip);

            // The left angles are saved first because they are overwritten before the right arc
            // takes them.
            double lStart = LeftTriggerBg.StartAngle;
            double lEnd = LeftTriggerBg.EndAngle;
            // Each angle is mirrored about 180°, so a = 360 - b. A right start of 250 becomes a
            // left start of 110, and a left start of 100 becomes a right start of 260.
            LeftTriggerBg.StartAngle = 90 + (270 - RightTriggerBg.StartAngle);
            LeftTriggerBg.EndAngle = 180 - (RightTriggerBg.EndAngle - 180);
            RightTriggerBg.StartAngle = 270 - (lStart - 90);
            RightTriggerBg.EndAngle = 180 + (180 - lEnd);
        }

        public void readKey(Object parameter)
        {
            Debug.WriteLine("TriggersController - readKey");
            // Expects a byte array of at least 6 bytes; the left and right trigger readings are
            // little-endian 16-bit values at bytes 2–3 and 4–5.
            byte[] dataBuf = (byte[])parameter;

            var leftTriggerValue = dataBuf[2] | dataBuf[3] << 8;
            var rightTriggerValue = dataBuf[4] | dataBuf[5] << 8;

            // Rescales readings from a 0–1023 range to 0–255; for example, 512 gives 127.6,
            // truncated to 127.
            var leftPoint = (int)(leftTriggerValue * 1.0f / 1023 * 255);
            var rightPoint = (int)(rightTriggerValue * 1.0f / 1023 * 255);
            // When swapped, the readings are exchanged so that each marker follows the arc that
            // displays that range.
            if (S_Triggers.isLR_Flip)
            {
                int temp = leftPoint;
                leftPoint = rightPoint;
                rightPoint = temp;
            }


            // Uses the same mapping as the arcs, but without truncation to int.
            LeftTriggerTisp.StartAngle = leftPoint * 1.0f / 255 * 90 + 90;
            RightTriggerTisp.StartAngle = 270 - rightPoint * 1.0f / 255 * 90;
            
            // The label is the marker's position as a percentage of the arc's span, clamped to
            // 0–100. For example, with a start of 90, an end of 180 and the marker at 135, the
            // label is 45 / 90 * 100 = 50.
            if ((LeftTriggerTisp.StartAngle - LeftTriggerBg.StartAngle) > 0)
            {
                double range1 = LeftTriggerBg.EndAngle - LeftTriggerBg.StartAngle;
                int textNum1 = (int)(((LeftTriggerTisp.StartAngle - LeftTriggerBg.StartAngle) / range1) * 100);
                if(textNum1 > 100)
                {
                    textNum1 = 100;
                }
                if(textNum1 < 0)
                {
                    textNum1 = 0;
                }
                LeftTriggerTisp.rangeString = textNum1.ToString();
            }
            else
            {
                LeftTriggerTisp.rangeString = "0";
            }
            if ((270 + RightTriggerTisp.StartAngle - RightTriggerBg.StartAngle) > 0)
            {
                // Right arc angles decrease as the value grows, so the span and the offset are
                // both negative and their ratio comes out positive. For example, with a start of
                // 270, an end of 180 and the marker at 225, the label is -45 / -90 * 100 = 50.
                double range2 = RightTriggerBg.EndAngle - RightTriggerBg.StartAngle;
                int textNum2 = (int)(((RightTriggerTisp.StartAngle - RightTriggerBg.StartAngle) / range2) * 100);
                if(textNum2 > 100)
                {
                    textNum2 = 100;
                }
                if(textNum2 < 0)
                {
                    textNum2 = 0;
                }
                RightTriggerTisp.rangeString = textNum2.ToString();
            }
            else
            {
                RightTriggerTisp.rangeString = "0";
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="parameter"></param>
        public void resetEvent(Object parameter)
        {
            // Redraws the sliders, the arcs and the swap checkbox from the values currently in
            // S_Triggers.
            RefreshUI();
        }
    }
}
