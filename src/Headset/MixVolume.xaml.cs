/*
 * Lets the user pick a mix level from 0 to 21, either with the Left/Right keys or by pressing and
 * dragging across mixButton, and shows it by highlighting one of 22 lines, lv0 to lv21. Every
 * input path ends in setLvUI, which clamps the level, restyles all 22 lines and stores the result
 * in currentLv. Pointer moves change the level only between a press and a release, tracked by
 * isPressed. The focus handlers redraw the same level, in the theme colour while the button has
 * focus and in light gray when it loses focus.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using UWPAdvance.Tools;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance.Headset
{
    public sealed partial class MixVolume : Page
    {
        /// <summary>
        /// Last level drawn by setLvUI, always clamped to 0..21 after each call; the key handler
        /// changes it before that clamp runs.
        /// </summary>
        public int currentLv;
        /// <summary>
        /// True from a pointer press on mixButton until the release, so only drags made while
        /// pressed move the level.
        /// </summary>
        bool isPressed = false;

        public MixVolume()
        {
            this.InitializeComponent();
            // 焦点链接在这里设
            mixButton.XYFocusLeft = mixButton;
            mixButton.XYFocusRight = mixButton;
            initFont();
            KeyDown += MixVolume_KeyDown;
            // Button 自己处理了按下和抬起，handledEventsToo 才能收到
            mixButton.AddHandler(PointerPressedEvent, new PointerEventHandler(mixButton_OnPointerPressed), true);
            mixButton.AddHandler(PointerMovedEvent, new PointerEventHandler(mixButton_OnPointerMove), true);
            mixButton.AddHandler(PointerReleasedEvent, new PointerEventHandler(mixButton_OnPointerReleased), true);
        }

        /// <summary>
        /// Exposes the XAML button to code outside the page.
        /// </summary>
        public Button getMixButton
        {
            get
            {
                return mixButton;
            }
        }

        /// <summary>
        /// Steps the level by one per key press. At 21, Right makes currentLv 22 for a moment, and
        /// setLvUI clamps it and writes 21 back; at 0, Left gives -1, which becomes 0 again.
        /// </summary>
        void MixVolume_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Left)
            {
                currentLv--;
                setLvUI(currentLv, true);
            }

            if (e.Key == VirtualKey.Right)
            {
                currentLv++;
                setLvUI(currentLv, true);
            }
        }

        /// <summary>
        /// Gives the three labels the font returned by Tools.Language.getFont.
        /// </summary>
        void initFont()
        {
            gameTextBlock.FontFamily = Tools.Language.getFont();
            mixTextBlock.FontFamily = Tools.Language.getFont();
            chatTextBlock.FontFamily = Tools.Language.getFont();
        }

        /// <summary>
        /// Style for the selected line: theme colour when highlighted, light gray otherwise, always
        /// 3 px thick.
        /// </summary>
        void setStroke(Windows.UI.Xaml.Shapes.Line line, bool isHighlight)
        {
            if (isHighlight)
            {
                line.Stroke = new SolidColorBrush(Const.themeColor);
            }
            else
            {
                line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 187, 187, 187));
            }
            line.StrokeThickness = 3;
        }

        /// <summary>
        /// Style for every line that is not selected: dark gray, 1 px.
        /// </summary>
        void setUnStroke(Windows.UI.Xaml.Shapes.Line line)
        {
            line.Stroke = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 80, 80, 80));
            line.StrokeThickness = 1;
        }

        /// <summary>
        /// Clamps lv to 0..21, then checks each of the 22 lines so exactly one gets the selected
        /// style and the other 21 are reset. Any line left over from the previous level is
        /// therefore cleared.
        /// </summary>
        void setLvUI(int lv, bool isHighlight)
        {
            if (lv > 21)
            {
                lv = 21;
            }
            if (lv < 0)
            {
                lv = 0;
            }

            if (lv == 0)
            {
                setStroke(lv0, isHighlight);
            }
            else
            {
                setUnStroke(lv0);
            }
            if (lv == 1)
            {
                setStroke(lv1, isHighlight);
            }
            else
            {
                setUnStroke(lv1);
            }
            if (lv == 2)
            {
                setStroke(lv2, isHighlight);
            }
            else
            {
                setUnStroke(lv2);
            }
            if (lv == 3)
            {
                setStroke(lv3, isHighlight);
            }
            else
            {
                setUnStroke(lv3);
            }
            if (lv == 4)
            {
                setStroke(lv4, isHighlight);
            }
            else
            {
                setUnStroke(lv4);
            }
            if (lv == 5)
            {
                setStroke(lv5, isHighlight);
            }
            else
            {
                setUnStroke(lv5);
            }
            if (lv == 6)
            {
                setStroke(lv6, isHighlight);
            }
            else
            {
                setUnStroke(lv6);
            }
            if (lv == 7)
            {
                setStroke(lv7, isHighlight);
            }
            else
            {
                setUnStroke(lv7);
            }
            if (lv == 8)
            {
                setStroke(lv8, isHighlight);
            }
            else
            {
                setUnStroke(lv8);
            }
            if (lv == 9)
            {
                setStroke(lv9, isHighlight);
            }
            else
            {
                setUnStroke(lv9);
            }
            if (lv == 10)
            {
                setStroke(lv10, isHighlight);
            }
            else
            {
                setUnStroke(lv10);
            }
            if (lv == 11)
            {
                setStroke(lv11, isHighlight);
            }
            else
            {
                setUnStroke(lv11);
            }
            if (lv == 12)
            {
                setStroke(lv12, isHighlight);
            }
            else
            {
                setUnStroke(lv12);
            }
            if (lv == 13)
            {
                setStroke(lv13, isHighlight);
            }
            else
            {
                setUnStroke(lv13);
            }
            if (lv == 14)
            {
                setStroke(lv14, isHighlight);
            }
            else
            {
                setUnStroke(lv14);
            }
            if (lv == 15)
            {
                setStroke(lv15, isHighlight);
            }
            else
            {
                setUnStroke(lv15);
            }
            if (lv == 16)
            {
                setStroke(lv16, isHighlight);
            }
            else
            {
                setUnStroke(lv16);
            }
            if (lv == 17)
            {
                setStroke(lv17, isHighlight);
            }
            else
            {
                setUnStroke(lv17);
            }
            if (lv == 18)
            {
                setStroke(lv18, isHighlight);
            }
            else
            {
                setUnStroke(lv18);
            }
            if (lv == 19)
            {
                setStroke(lv19, isHighlight);
            }
            else
            {
                setUnStroke(lv19);
            }
            if (lv == 20)
            {
                setStroke(lv20, isHighlight);
            }
            else
            {
                setUnStroke(lv20);
            }
            if (lv == 21)
            {
                setStroke(lv21, isHighlight);
            }
            else
            {
                setUnStroke(lv21);
            }
            // Saving the clamped value means the next key press or focus change starts from a
            // valid level.
            currentLv = lv;
        }

        /// <summary>
        /// Maps a page x coordinate to a level: subtract the 15 px offset, divide by 13 px per
        /// step, and round by adding 0.5 before truncating. For example, x=41 gives 26/13+0.5=2.5,
        /// so level 2, and x=47.5 gives 2.5+0.5=3.0, so level 3. Small negatives such as x=5
        /// (-0.27) truncate toward zero to 0. Large values such as x=300 give 22, which setLvUI
        /// clamps to 21.
        /// </summary>
        int getMixVolumeLv(double value)
        {
            int startX = 15;
            int div = 13;

            value = value - startX;
            return (int)((value / div) + 0.5);
        }

        void mixButton_OnPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            // The position is taken relative to the page, not the button, so the 15 and 13
            // constants are in page coordinates.
            var point = e.GetCurrentPoint(this);
            var value = point.RawPosition.X;//获取上视图的X坐标

            setLvUI(getMixVolumeLv(value), true);
            // Set after the first update, so the level jumps to the pressed spot before any drag.
            isPressed = true;
        }

        void mixButton_OnPointerMove(object sender, PointerRoutedEventArgs e)
        {
            // Ignores hover moves that have no press.
            if (!isPressed)
            {
                return;
            }
            var point = e.GetCurrentPoint(this);
            var value = point.RawPosition.X;//获取上视图的X坐标
            setLvUI(getMixVolumeLv(value), true);
        }

        void mixButton_OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            // Ends the drag, so later moves leave the level alone.
            isPressed = false;
        }

        void mixButton_GettingFocus(UIElement sender, GettingFocusEventArgs args)
        {
            // Redraws the current level in the theme colour when the button gains focus.
            setLvUI(currentLv,true);
        }

        void mixButton_LosingFocus(UIElement sender, LosingFocusEventArgs args)
        {
            // Keeps the selected line visible in light gray after focus leaves.
            setLvUI(currentLv, false);
        }
    }
}
