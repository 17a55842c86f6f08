/*
 * Drives a volume page in which a thumb (RightTisp) slides along a canvas, and the number shown is
 * its position as a percentage of rootPage.Width. The thumb can be dragged with the pointer. After
 * RightButton is clicked, Left and Right keys move it and speed up while held, and the shoulder
 * buttons jump it to either end. isRightTisp_Click is the shared edit-mode flag: a pointer press
 * or the button click sets it, and a pointer release or Escape clears it. Every move clamps the
 * position, places the thumb, then updates the filled bar and the number text.
 */
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Input;
using Windows.UI.Xaml.Input;
using UWPAdvance.Tools;

namespace UWPAdvance.Headset
{
    public sealed partial class VolumeView : Page
    {
        /// <summary>
        /// Signature of the callback run when Escape is pressed; assign m_Escapedelegate to receive
        /// it.
        /// </summary>
        public delegate void VolumeViewDelegate_Escape();

        public VolumeViewDelegate_Escape m_Escapedelegate;
        private Windows.UI.Xaml.Media.Imaging.BitmapImage tispNormalIconSource;
        private Windows.UI.Xaml.Media.Imaging.BitmapImage tispHighlightIconSource;
        /// <summary>
        /// True while the thumb is being dragged or keyboard editing is active; it gates every move
        /// below.
        /// </summary>
        private bool isRightTisp_Click = false;
        /// <summary>
        /// The thumb's left offset on the canvas, kept within 0 to rootPage.Width.
        /// </summary>
        private double rightTispX = 0;
        /// <summary>
        /// Step in pixels for each Left or Right key event; it starts at 2 and is raised as
        /// pressCount grows.
        /// </summary>
        private int speed = 2;
        /// <summary>
        /// Counts key-down events since the last key-up; key repeat while a key is held keeps
        /// raising it.
        /// </summary>
        private int pressCount = 0;
        /// <summary>
        /// Exposes RightButton to code outside the page.
        /// </summary>
        public Button getRightButton { get { return RightButton; }}

        public VolumeView()
        {
            this.InitializeComponent();
            initFont();
            tispNormalIconSource = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new System.Uri("ms-appx:///Assets/XboxWired/headset/tisp_Normal.png"));
            tispHighlightIconSource = new Windows.UI.Xaml.Media.Imaging.BitmapImage(new System.Uri("ms-appx:///Assets/XboxWired/headset/tisp_Highlight.png"));
            // Starts with the normal icon; the highlight appears only after RightButton is
            // clicked.
            setTispImage(false);
            KeyDown += VolumeView_KeyDown;
            KeyUp += VolumeView_KeyUp;
            // Button 自己处理了按下和抬起，handledEventsToo 才能收到
            RightTisp.AddHandler(PointerPressedEvent, new PointerEventHandler(right_OnPointerPressed), true);
            RightTisp.AddHandler(PointerMovedEvent, new PointerEventHandler(right_OnPointerMove), true);
            RightTisp.AddHandler(PointerReleasedEvent, new PointerEventHandler(right_OnPointerReleased), true);
        }

        private void VolumeView_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            // When editing, the focus locks set in RightButton_Click are removed and the key is
            // marked handled. Either way, edit mode ends and the callback runs.
            if (KeyTools.isEscape(e))
            {
                if (isRightTisp_Click)
                {
                    RightButton.XYFocusDown = null;
                    RightButton.XYFocusLeft = null;
                    RightButton.XYFocusRight = null;
                    RightButton.XYFocusUp = null;
                    e.Handled = true;
                }

                isRightTisp_Click = false;
                setTispImage(false);
                if(m_Escapedelegate != null)
                {
                    m_Escapedelegate();
                }
            }

            // pressCount grows on every Left or Right key-down, even outside edit mode. Steps are
            // 2 pixels for the first four events, then 10 from the fifth, 15 from the tenth and 20
            // from the fifteenth. Example: 12 Left events while editing move 4×2 + 5×10 + 3×15 =
            // 103 pixels before clamping.
            if(e.Key == VirtualKey.Left)
            {
                pressCount++;
                if(pressCount >= 15)
                {
                    speed = 20;
                }else if(pressCount >= 10)
                {
                    speed = 15;
                }else if(pressCount >= 5)
                {
                    speed = 10;
                }

                if (isRightTisp_Click)
                {
                    rightTispX -= speed;
                    rightTispX = geteffectiverange(rightTispX);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                }
            }

            if(e.Key == VirtualKey.Right)
            {
                pressCount++;
                if (pressCount >= 15)
                {
                    speed = 20;
                }
                else if (pressCount >= 10)
                {
                    speed = 15;
                }
                else if (pressCount >= 5)
                {
                    speed = 10;
                }

                if (isRightTisp_Click)
                {
                    rightTispX += speed;
                    rightTispX = geteffectiverange(rightTispX);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                }
            }

            if (isRightTisp_Click)
            {
                // Shoulder buttons jump the thumb to either end; 99999 is clamped to
                // rootPage.Width, so the shown value becomes 100. Marking them handled keeps them
                // from reaching other handlers.
                if(e.Key == VirtualKey.GamepadLeftShoulder)
                {
                    e.Handled = true;
                    rightTispX = 0;
                    rightTispX = geteffectiverange(rightTispX);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                }

                if(e.Key == VirtualKey.GamepadRightShoulder)
                {
                    e.Handled = true;
                    rightTispX = 99999;
                    rightTispX = geteffectiverange(rightTispX);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                }
            }
        }

        private void VolumeView_KeyUp(object sender, KeyRoutedEventArgs e)
        {
            // Any key-up resets the acceleration, so the next press starts again at 2 pixels.
            speed = 2;
            pressCount = 0;
        }

        private void initFont()
        {
            volumeTextBlock.FontFamily = UWPAdvance.Tools.Language.getFont();
            volumeData.FontFamily = UWPAdvance.Tools.Language.getFont();
        }

        /// <summary>
        /// 根据RightTisp(可拖动的Grid)的X坐标更新EffectiveBG的值
        /// </summary>
        private void updateEffectiveBG()
        {
            // The right margin is the width left past the thumb, so the bar fills from the left
            // edge up to the thumb.
            effectiveBG.Margin = new Thickness(0, 0, rootPage.Width - rightTispX, 0);
            calculationVolume();
        }

        private void calculationVolume()
        {
            // The percentage is truncated to an int: with width 400 and x 150, 150 / 400 × 100 =
            // 37.5 is shown as 37.
            int result = (int)((rightTispX * 1 / rootPage.Width) * 100);
            volumeData.Text = result.ToString();
        }

        /// <summary>
        /// 获取RightTisp可用范围，不得超出父布局的长度
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double geteffectiverange(double x)
        {
            // Clamping to 0 through rootPage.Width keeps the shown value between 0 and 100.
            if (x < 0) return 0;
            if (x > rootPage.Width)
            {
                return rootPage.Width;
            }
            return x;
        }

        private void right_OnPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            // Enters edit mode without the highlight icon or the focus locks that
            // RightButton_Click applies.
            isRightTisp_Click = true;
        }

        private void right_OnPointerMove(object sender, PointerRoutedEventArgs e)
        {
            if (!isRightTisp_Click) return;
            // The pointer position is read relative to the whole page and used as the canvas
            // offset.
            PointerPoint ptrPt = e.GetCurrentPoint(this);
            rightTispX = ptrPt.Position.X;
            rightTispX = geteffectiverange(rightTispX);
            Canvas.SetLeft(RightTisp, rightTispX);
            updateEffectiveBG();
        }

        private void right_OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            // Clearing the shared flag also ends keyboard editing.
            isRightTisp_Click = false;
            setTispImage(false);
        }

        private void setTispImage(bool isHighlight)
        {
            ((Image)RightButton.Content).Source = isHighlight ? tispHighlightIconSource : tispNormalIconSource;
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignored when already editing. Otherwise, pointing all four XY focus targets at the
            // button itself keeps directional navigation from leaving it, so Left and Right move
            // the thumb instead.
            if (isRightTisp_Click) return;
            isRightTisp_Click = true;
            RightButton.XYFocusDown = RightButton;
            RightButton.XYFocusLeft = RightButton;
            RightButton.XYFocusRight = RightButton;
            RightButton.XYFocusUp = RightButton;
            setTispImage(true);
        }
    }
}
