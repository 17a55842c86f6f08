/*
 * A page for picking a vibration level from 0 to 5, shown as six shapes (lv0 to lv5) where the
 * chosen one gets a thick stroke. The level can change through D-pad left/right, a pointer press
 * or drag over vibrationButton, or a click. Every path goes through setLvUI, which clamps the
 * level, restyles all six shapes and stores the result in currentLv; the input handlers then pass
 * currentLv to m_delegate. The pointer handlers share isPressed, so a move changes the level only
 * between a press and a release. Focus decides the stroke colour of the chosen shape: theme colour
 * while focused, light grey otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using UWPAdvance.Tools;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;
using System.Diagnostics;

namespace UWPAdvance.Vibration
{
    public sealed partial class VibrationSettingView : Page
    {
        /// <summary>
        /// Level last stored by setLvUI, which clamps it to 0..5; the D-pad handler changes it
        /// before clamping, so it can be out of range for a moment.
        /// </summary>
        public int currentLv;
        public delegate void VibrationSettingViewDelegateClick(int lv);
        /// <summary>
        /// Called with the new level after each user change; if null, changes are only drawn. setLv
        /// does not call it.
        /// </summary>
        public VibrationSettingViewDelegateClick m_delegate;

        /// <summary>
        /// Set on pointer press and cleared on release; the move handler ignores moves while it is
        /// false.
        /// </summary>
        private bool isPressed;

        public VibrationSettingView()
        {
            this.InitializeComponent();
            // 焦点链接在这里设
            vibrationButton.XYFocusLeft = vibrationButton;
            vibrationButton.XYFocusRight = vibrationButton;
            // handledEventsToo is true so these handlers still run when the Button has already
            // marked the pointer events handled.
            vibrationButton.AddHandler(PointerPressedEvent, new PointerEventHandler(vibrationButton_OnPointerPressed), true);
            vibrationButton.AddHandler(PointerMovedEvent, new PointerEventHandler(vibrationButton_OnPointerMove), true);
            vibrationButton.AddHandler(PointerReleasedEvent, new PointerEventHandler(vibrationButton_OnPointerReleased), true);
            initFont();
        }

        void initFont()
        {
            title.FontFamily = UWPAdvance.Tools.Language.getFont();
        }

        /// <summary>
        /// Draws the level unhighlighted and does not call m_delegate, so setting an initial value
        /// is not reported as a change.
        /// </summary>
        public void setLv(int lv)
        {
            setLvUI(lv, false);
        }
        private void VibrationSettingView_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.OriginalKey == Windows.System.VirtualKey.GamepadDPadLeft)//左
            {

                // At level 0 this gives -1; setLvUI clamps it back to 0 and stores it, so the
                // delegate still gets 0.
                currentLv --;
                setLvUI(currentLv, true);
                if (m_delegate != null)
                {
                    m_delegate.Invoke(currentLv);
                }
            }
            if (e.OriginalKey == Windows.System.VirtualKey.GamepadDPadRight)//右
            {
                currentLv ++;
                setLvUI(currentLv, true);
                if (m_delegate != null)
                {
                    m_delegate.Invoke(currentLv);
                }
            }
        }

        public void setTitle(string titleString)
        {
            title.Text = titleString;
        }

        /// <summary>
        /// Rounds (x - 14) / 54 to the nearest level. For x = 149: 135 / 54 = 2.5, plus 0.5 gives
        /// 3. For x = 284: 5.5, which truncates to 5. For x = 0: -0.26 + 0.5 truncates to 0. Values
        /// outside 0..5 are left for setLvUI to clamp.
        /// </summary>
        private int getVibrationLv(double value) {

            //热区范围14 - 284
            int hotStart = 14;
            int step = 54;
            value = value - hotStart;

            return (int)(value/step + 0.5);


        }
        /// <summary>
        /// Clamps lv to 0..5. The chosen shape gets stroke 3, in the theme colour if isHighlight is
        /// true and light grey if not. Each other shape gets a dark grey stroke of 1. Because all
        /// six are restyled on each call, the previous selection is always cleared.
        /// </summary>
        private void setLvUI(int lv, Boolean isHighlight)
        {
            if (lv > 5)
            {
                lv = 5;
            }
            if (lv < 0)
            {
                lv = 0;
            }
            if (lv == 0)
            {
                if (isHighlight)
                {
                    this.lv0.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else {
                    this.lv0.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv0.StrokeThickness = 3;
            }
            else
            {
                this.lv0.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv0.StrokeThickness = 1;
            }

            if (lv == 1)
            {
                if (isHighlight)
                {
                    this.lv1.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else {
                    this.lv1.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv1.StrokeThickness = 3;
            }
            else
            {
                this.lv1.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv1.StrokeThickness = 1;
            }

            if (lv == 2)
            {
                if (isHighlight)
                {
                    this.lv2.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else {
                    this.lv2.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv2.StrokeThickness = 3;
            }
            else
            {
                this.lv2.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv2.StrokeThickness = 1;
            }

            if (lv == 3)
            {   if (isHighlight)
                {
                    this.lv3.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else
                {
                    this.lv3.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv3.StrokeThickness = 3;
            }
            else
            {
                this.lv3.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv3.StrokeThickness = 1;
            }

            if (lv == 4)
            {
                if (isHighlight)
                {
                    this.lv4.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else
                {
                    this.lv4.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv4.StrokeThickness = 3;
            }
            else
            {
                this.lv4.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv4.StrokeThickness = 1;
            }
            if (lv == 5)
            {
                if (isHighlight)
                {
                    this.lv5.Stroke = new SolidColorBrush(Const.themeColor);
                }
                else
                {
                    this.lv5.Stroke = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                }
                this.lv5.StrokeThickness = 3;
            }
            else
            {
                this.lv5.Stroke = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
                this.lv5.StrokeThickness = 1;
            }

            // Storing the clamped value keeps currentLv in range for the delegate calls made right
            // after this.
            currentLv = lv;
        }

        private void VibrationButton_Click(object sender, RoutedEventArgs e)
        {
            Debug.WriteLine("VibrationButton_ClickVibrationButton_Click");
            // A click does not change the level; it restores the highlight and reports the current
            // level again.
            setLvUI(currentLv, true);
            if (m_delegate != null)
            {
                m_delegate.Invoke(currentLv);
            }
        }

        private void vibrationButton_OnPointerPressed(object sender, PointerRoutedEventArgs e)
         {
            isPressed = true;

            // The position is taken relative to this page, not to the button, so the 14..284 range
            // in getVibrationLv is in page coordinates.
            double value = e.GetCurrentPoint(this).RawPosition.X;
            setLvUI(getVibrationLv(value), true);
            if (m_delegate != null)
            {
                // Passes currentLv rather than the computed level, so the listener sees the
                // clamped value.
                m_delegate.Invoke(currentLv);
            }
        }

        private void vibrationButton_OnPointerMove(object sender, PointerRoutedEventArgs e)
        {

            if (!isPressed){
                return;
            } 
            double value = e.GetCurrentPoint(this).RawPosition.X;
            setLvUI(getVibrationLv(value), true);
            if (m_delegate != null)
            {
                m_delegate.Invoke(currentLv);
            }
        }


        private void vibrationButton_OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            isPressed = false;
        }

        /// <summary>
        /// Focused, the chosen shape takes the theme colour.
        /// </summary>
        private void vibrationButton_GettingFocus(UIElement sender, GettingFocusEventArgs args) {
            setLvUI(currentLv, true);

        }

        private void vibrationButton_LosingFocus(UIElement sender, LosingFocusEventArgs args) {
            // Unfocused, the chosen shape turns light grey but keeps its thick stroke.
            setLvUI(currentLv, false);
        }
    }
}
