/*
 * Runs a two-handle range slider whose handles (the Tisp elements) move by dragging or by the
 * D-pad while their button has focus. Every move goes through geteffectiverange, which keeps the
 * handles apart and on the page. The move then updates Canvas.Left, the band between the handles
 * through updateEffectiveBG and the percentage bubble through createleft or createright. The new
 * positions are reported through m_delegate. A timer started in the constructor ticks every 100 ms
 * and removes a bubble once its counter, which each move resets, reaches 20. The isLeftTisp_Click
 * and isRightTisp_Click flags pick the active handle, and pointer presses and button focus both
 * set them.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.System;
using Windows.UI.Input;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

using UWPAdvance.Tools;
using Windows.UI.Core;
using System.Diagnostics;
using System.Linq.Expressions;

// https://go.microsoft.com/fwlink/?LinkId=234238 上介绍了“空白页”项模板

namespace UWPAdvance.Sticks
{
    /// <summary>
    /// 可用于自身或导航至 Frame 内部的空白页。
    /// </summary>
    public sealed partial class SticksProgress : Page
    {
        #region one 初始化和更新数据回调委托

        /// <summary>
        /// Order matters here: InitializeComponent creates the named elements used below, and both
        /// bitmaps must exist before setTispImage assigns them. The timer's due time of 0 starts
        /// close ticking at once.
        /// </summary>
        public SticksProgress()
        {
            this.InitializeComponent();
            // 焦点链接在这里设
            RightButton.XYFocusUp = LeftButton;
            // Pointing each button's left and right focus targets at itself stops D-pad left/right
            // from moving focus away. Those presses then reach SticksProgress_KeyDown and move the
            // handle, while up/down switch between the two buttons.
            RightButton.XYFocusLeft = RightButton;
            RightButton.XYFocusRight = RightButton;
            LeftButton.XYFocusLeft = LeftButton;
            LeftButton.XYFocusRight = LeftButton;
            LeftButton.XYFocusDown = RightButton;
            //提示关闭计时：close 数 20 次即关闭，周期 100ms（共 2 秒）
            Timer = new System.Threading.Timer(close, null, 0, 100);

            // On Xbox the page is narrowed to 271, the same divisor the bubbles use there to
            // compute percentages.
            if (DeviceTypeHelper.IsXbox())
            {
                rootPage.Width = 271;
            }

            //秤砣的拖动（秤砣里的按钮会吃掉按下和抬起，所以 handledEventsToo）
            LeftTisp.AddHandler(PointerPressedEvent, new PointerEventHandler(left_OnPointerPressed), true);
            LeftTisp.AddHandler(PointerMovedEvent, new PointerEventHandler(left_OnPointerMove), true);
            LeftTisp.AddHandler(PointerReleasedEvent, new PointerEventHandler(left_OnPointerReleased), true);
            RightTisp.AddHandler(PointerPressedEvent, new PointerEventHandler(right_OnPointerPressed), true);
            RightTisp.AddHandler(PointerMovedEvent, new PointerEventHandler(right_OnPointerMove), true);
            RightTisp.AddHandler(PointerReleasedEvent, new PointerEventHandler(right_OnPointerReleased), true);

            initFont();

            tispNormalIconSource = new BitmapImage(new System.Uri(this.BaseUri, "/Assets/XboxWired/sticks/sticks_tisp_Normal.png"));
            tispHighlightIconSource = new BitmapImage(new System.Uri(this.BaseUri, "/Assets/XboxWired/sticks/sticks_tisp_Highlight.png"));
            // Both handles start with the normal image; focus later swaps in the highlight.
            setTispImage(false, true);
            setTispImage(false, false);
        }

        /// <summary>
        /// Receives the clamped left and right handle X positions and the page width after each
        /// drag or D-pad move; setProgress does not raise it.
        /// </summary>
        public delegate void SticksProgressDelegate(double left, double right, int width);
        /// <summary>
        /// Raised from KeyDown whenever KeyTools.isEscape accepts the key.
        /// </summary>
        public delegate void SticksProgressDelegate_Escape();
        public SticksProgressDelegate m_delegate;
        public SticksProgressDelegate_Escape m_Escapedelegate;

        #endregion

        #region two 属性对象

        //差值
        private int difference;

        // 是否在左边 True更改的是左边 False更改的是右边
        public bool isLeft;
        //正常秤砣图片
        private BitmapImage tispNormalIconSource;
        //高亮秤砣图片
        private BitmapImage tispHighlightIconSource;
        //左边秤砣
        private double leftTispX;
        //左边是否点击
        private bool isLeftTisp_Click;
        //右边秤砣
        private double rightTispX;
        //右边是否点击
        private bool isRightTisp_Click;

        /// <summary>
        /// Kept in a field and not stopped here; its callback close runs off the UI thread.
        /// </summary>
        private System.Threading.Timer Timer;
        //两个秤砣提示文本
        private TextBlock lefttext, righttext;
        //两个秤砣提示大圈
        private Grid leftGrid, rightGrid;
        //计时器
        private int left, right;

        /// <summary>
        /// Pixels moved per D-pad press; pressCount raises it while a direction is held, and key up
        /// resets it to 5.
        /// </summary>
        private int speed = 5;
        private int pressCount;

        #endregion

        #region three 获取数据

        //获取Width
        public int getPageWidth { get { return (int)rootPage.Width;} }
        //获取左按钮
        public Button getLeftButton { get { return LeftButton; } }
        //获取右按钮
        public Button getRightButton { get { return RightButton; } }
        #endregion

        #region four Init
        private void initFont()
        {
            Title.FontFamily = UWPAdvance.Tools.Language.getFont();
        }

        #endregion

        #region five 赋值操作

        public void setTitleText(string text)
        {
            Title.Text = text;
        }

        /// <summary>
        /// 初始化进度条
        /// </summary>
        /// <param name="noEffective">无效区间 0 - noEffective</param>
        /// <param name="effective">已知区间 noEffective - effective</param>
        public void setProgress(int noEffective, int effective)
        {
            // The positions are stored and applied as given, with no geteffectiverange clamping
            // and no m_delegate call.
            leftTispX = noEffective;

            rightTispX = effective;

            Canvas.SetLeft(LeftTisp, leftTispX);

            Canvas.SetLeft(RightTisp, rightTispX);

            updateEffectiveBG();
        }

        private void SticksProgress_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            VirtualKey i = e.OriginalKey;

            // Escape does not return, so the D-pad checks below still run for the same key event.
            if (KeyTools.isEscape(e))
            {
                m_Escapedelegate?.Invoke();
            }

            if (i == Windows.System.VirtualKey.GamepadDPadLeft)
            {
                // pressCount counts KeyDown events since the last KeyUp, auto-repeats included,
                // and both directions share it. Presses 1–4 move 5 px, 5–9 move 10, 10–14 move 15,
                // and 15 or more move 20.
                pressCount++;
                if (pressCount >= 15)
                {
                    speed = 20;
                } else if (pressCount >= 10)
                {
                    speed = 15;
                } else if (pressCount >= 5)
                {
                    speed = 10;
                }
                // Only a handle whose flag is set moves, and focus sets that flag, so the focused
                // button's handle follows the D-pad.
                if (isLeftTisp_Click) // LeftTisp
                {
                    leftTispX -= speed;
                    leftTispX = geteffectiverange(leftTispX, true);

                    Canvas.SetLeft(LeftTisp, leftTispX);

                    updateEffectiveBG();

                    createleft();
                }
                if (isRightTisp_Click) // RightTisp
                {
                    rightTispX -= speed;
                    rightTispX = geteffectiverange(rightTispX, false);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                    createright();
       
                }
  
                // Raised even when neither flag is set, in which case the positions are unchanged.
                m_delegate?.Invoke(leftTispX, rightTispX, (int)this.rootPage.Width);
            }

            if (i == Windows.System.VirtualKey.GamepadDPadRight)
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
                if (isLeftTisp_Click) // LeftTisp
                {
                    leftTispX += speed;
                    // The result is clamped against the other handle: with difference 0, right at
                    // 200 and left at 176, one press of 5 gives 181, and 181 + 24 > 200 pulls it
                    // back to 176.
                    leftTispX = geteffectiverange(leftTispX, true);
                    Canvas.SetLeft(LeftTisp, leftTispX);
                    updateEffectiveBG();
                    createleft();
                }
                if (isRightTisp_Click) // RightTisp
                {
                    rightTispX += speed;
                    rightTispX = geteffectiverange(rightTispX, false);
                    Canvas.SetLeft(RightTisp, rightTispX);
                    updateEffectiveBG();
                    createright();
                }
                m_delegate?.Invoke(leftTispX, rightTispX, (int)this.rootPage.Width);

            }
         
        }

        private void SticksProgress_KeyUp(object sender, KeyRoutedEventArgs e)
        {
            // Releasing any key ends acceleration and zeroes both bubble counters, giving each
            // visible bubble another full 2 seconds.
            speed = 5;
            pressCount = 0;
            left = 0;
            right = 0;
        }

        //获取有效范围[leftTispX, rightTispX]
        private double geteffectiverange(double x, bool isLeft)
        {
            // The collision cases return immediately, so their results skip the 0 and page-width
            // bounds below. With difference 0, a left candidate of 190 against right 200 gives 214
            // > 200 and returns 176. A right candidate of 60 against left 50 gives 36 < 50 and
            // returns 74.
            if (isLeft)
            {
                // 左侧秤砣 检查是否>右侧秤砣[rightTispX] - 差值[difference] - 左侧秤砣图片宽度的一半
                if (x + 24 + difference > rightTispX)
                {
                    return rightTispX - difference - 24;
                }
            }
            else
            {
                // 右侧秤砣 检查是否<左侧秤砣[leftTispX] + 差值[difference] + 右侧秤砣图片宽度的一半
                if (x - 24 - difference < leftTispX)
                {
                    return leftTispX + 24 + difference;
                }
            }
    

            // Below 0 returns 0; above the page width returns the width.
            if (x < 0)
            {
                return 0;
            }

            if (x > this.rootPage.Width)
            {
                x = this.rootPage.Width;
            }

            return x;
        }

        //更新有效背景
        private void updateEffectiveBG()
        {
            // The margins trim the band so it spans from the left handle to the right one; for
            // example, width 271, left 50 and right 200 give margins 50 and 71.
            effectiveBG.Margin = new Thickness(leftTispX, 0, this.rootPage.Width - rightTispX, 0);
        }

        //按下TispLeft
        private void left_OnPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            // Pressing only arms dragging and shows the bubble; the handle itself moves on the
            // following pointer-move events.
            isLeftTisp_Click = true;
            createleft();
        }
        //移动TispLeft
        private void left_OnPointerMove(object sender, PointerRoutedEventArgs e)
        {
            if (isLeftTisp_Click)
            {
                PointerPoint pointerPoint = e.GetCurrentPoint(this);

                // The pointer X relative to this page becomes the handle's Canvas.Left before
                // clamping.
                leftTispX = pointerPoint.Position.X;

                leftTispX = geteffectiverange(leftTispX, true);

                Canvas.SetLeft(LeftTisp, leftTispX);

                updateEffectiveBG();
                //作用进度条的左右秤砣
                m_delegate?.Invoke(leftTispX, rightTispX, (int)this.rootPage.Width);

                createleft();
            }
        }
        //抬起TispLeft
        private void left_OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            isLeftTisp_Click = false;
            // Both handle images return to normal, and left = 0 starts the bubble's 2-second
            // countdown from the release.
            setTispImage(false, true);
            setTispImage(false, false);
            left = 0;
        }


        //按下Tispright
        private void right_OnPointerPressed(object sender, PointerRoutedEventArgs e)
        {
            isRightTisp_Click = true;
            createright();
        }
        //移动Tispright
        private void right_OnPointerMove(object sender, PointerRoutedEventArgs e)
        {
            if (isRightTisp_Click)
            {
                PointerPoint pointerPoint = e.GetCurrentPoint(this);

                rightTispX = pointerPoint.Position.X;
                rightTispX = geteffectiverange(rightTispX, false);

                Canvas.SetLeft(RightTisp, rightTispX);

                updateEffectiveBG();
                //作用进度条的左右秤砣
                m_delegate?.Invoke(leftTispX, rightTispX, (int)this.rootPage.Width);
                createright();
            }
        }
        //抬起Tispright
        private void right_OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            isRightTisp_Click = false;
            setTispImage(false, true);
            setTispImage(false, false);
            right = 0;
        }

        //生成函数
        private void createleft()
        {
            // Resetting the counter keeps the bubble alive while the handle moves. The first call
            // creates the bubble grid and its text on the canvas, and later calls reuse them.
            // leftGrid and lefttext are therefore both null, after close removes them, or both
            // set.
            left = 0;
            if (leftGrid == null)
            {
                leftGrid = new Grid();
                leftGrid.Style = Application.Current.Resources["BGColor_Grid1"] as Style;
                canvas.Children.Add(leftGrid);
                // The bubble is centred horizontally on the handle X and vertically on the origin
                // of the relative element, mapped into rootPage coordinates.
                GeneralTransform gt = relative.TransformToVisual(rootPage);
                Point p = gt.TransformPoint(new Point(0, 0));

                Canvas.SetLeft(leftGrid, leftTispX - leftGrid.Width * 0.5);
                Canvas.SetTop(leftGrid, p.Y - leftGrid.Height * 0.5);

                lefttext = new TextBlock();
                // Integer percentage of the handle position: 150 * 100 / 305 truncates to 49. On
                // Xbox the divisor is 271, the width set in the constructor, so 150 gives 55.
                int text = (int)(leftTispX * 100 / 305);
                if (DeviceTypeHelper.IsXbox())
                {
                    text = (int)(leftTispX * 100 / 271);
                }
                lefttext.Text = text.ToString();
                lefttext.Style = Application.Current.Resources["BaseTextColor1"] as Style;
                leftGrid.Children.Add(lefttext);
                return;
            }
            else 
            {
                GeneralTransform gt = relative.TransformToVisual(rootPage);
                Point p = gt.TransformPoint(new Point(0, 0));

                Canvas.SetLeft(leftGrid, leftTispX - leftGrid.Width * 0.5);
                Canvas.SetTop(leftGrid, p.Y - leftGrid.Height * 0.5);

                int text = (int)(leftTispX * 100 / 305);
                if (DeviceTypeHelper.IsXbox())
                {
                    text = (int)(leftTispX * 100 / 271);
                }
                lefttext.Text = text.ToString();
            }
        }

        //生成函数
        private void createright()
        {
            // Mirrors createleft for the right handle, using right, rightGrid and righttext.
            right = 0;
            if (rightGrid == null)
            {
                rightGrid = new Grid();
                rightGrid.Style = Application.Current.Resources["BGColor_Grid1"] as Style;
                canvas.Children.Add(rightGrid);
                GeneralTransform gt = relative.TransformToVisual(rootPage);
                Point p = gt.TransformPoint(new Point(0, 0));
                Canvas.SetLeft(rightGrid, rightTispX - rightGrid.Width * 0.5);
                Canvas.SetTop(rightGrid, p.Y - rightGrid.Height * 0.5);

                righttext = new TextBlock();
                Debug.WriteLine(rightTispX);
                int text = (int)(rightTispX * 100 / 305);
                if (DeviceTypeHelper.IsXbox())
                {
                    text = (int)(rightTispX * 100 / 271);
                }
                righttext.Text = text.ToString();
                righttext.Style = Application.Current.Resources["BaseTextColor1"] as Style;
                rightGrid.Children.Add(righttext);
                return;
            }
            else
            {
                GeneralTransform gt = relative.TransformToVisual(rootPage);
                Point p = gt.TransformPoint(new Point(0, 0));
                Canvas.SetLeft(rightGrid, rightTispX - rightGrid.Width * 0.5);
                Canvas.SetTop(rightGrid, p.Y - rightGrid.Height * 0.5);

                int text = (int)(rightTispX * 100 / 305);
                if (DeviceTypeHelper.IsXbox())
                {
                    text = (int)(rightTispX * 100 / 271);
                }
                righttext.Text = text.ToString();
            }
        }

        //关闭提示
        private void close(object msg)
        {
            // With no bubble the counter stays pinned at 1. With a bubble it climbs to 20, about 2
            // seconds after the last move, key up or release. The exact == 20 test queues removal
            // once, and later ticks push the counter past 20 until the queued removal clears the
            // grid.
            if (leftGrid == null)
            {
                left = 0;
            }
            left += 1;
            if (leftGrid != null && left == 20)
            {
                // The grid is captured in a local so the UI-thread work removes this grid even if
                // the field changes first. The removal goes through the Dispatcher because this
                // callback runs off the UI thread.
                Grid grid = leftGrid;
                Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    canvas.Children.Remove(grid);
                    leftGrid = null;
                    lefttext = null;
                });
            }

            if (rightGrid == null)
            {
                right = 0;
            }
            right += 1;
            // Same countdown for the right bubble.
            if (rightGrid != null && right == 20)
            {
                Grid grid = rightGrid;
                Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
                {
                    canvas.Children.Remove(grid);
                    rightGrid = null;
                    righttext = null;
                });

            }
        }

        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
        }

        //修正高亮图片和普通图片
        private void setTispImage(bool isHighlight, bool isLeft)
        {
            // Both handles share the same two bitmaps; the cast takes each button's content to be
            // an Image.
            if (isLeft)
            {
                (LeftButton.Content as Image).Source = (isHighlight ? tispHighlightIconSource : tispNormalIconSource);
                return;
            }

            (RightButton.Content as Image).Source = (isHighlight ? tispHighlightIconSource : tispNormalIconSource);

        }
        #endregion

        private void LeftButton_GettingFocus(UIElement sender, GettingFocusEventArgs args)
        {
            // Gaining focus marks this handle as the one the D-pad moves and highlights it; losing
            // focus undoes both.
            isLeftTisp_Click = true;
            setTispImage(true, true);
            Debug.WriteLine("LeftButton_GettingFocus");
        }

        private void LeftButton_LosingFocus(UIElement sender, LosingFocusEventArgs args)
        {
            isLeftTisp_Click = false;

            setTispImage(false, true);

            Debug.WriteLine("LeftButton_LosingFocus");
        }

        private void RightButton_GettingFocus(UIElement sender, GettingFocusEventArgs args)
        {
            Debug.WriteLine("RightButton_GettingFocus");
            // Same focus handling for the right handle.
            isRightTisp_Click = true;

            setTispImage(true, false);
        }

        private void RightButton_LosingFocus(UIElement sender, LosingFocusEventArgs args)
        {
            Debug.WriteLine("RightButton_LosingFocus");
            isRightTisp_Click = false;
            setTispImage(false, false);
        }
    }

}
