/*
 * Shows and edits a gamepad's stick settings on one page. Two range controls set each stick's
 * inner and outer circle, toggle buttons flip axes or swap the sticks and the D-pad, and a canvas
 * draws each stick's live position. Settings live in the static S_Sticks fields: RefreshUI reads
 * them, and the control delegates and click handlers write them. readKey receives raw byte
 * reports, then scales, inverts, snaps and swaps the axes into target points. Repaint then redraws
 * both sticks, clamping each pointer to its circle and labelling it with a percentage. Navigating
 * to the page registers the readKey and resetEvent notices and wires gamepad focus links to the
 * main page, and navigating away removes both.
 */
using System;
using System.Collections.Generic;
using UWPAdvance.Gamepad;
using UWPAdvance.HID;
using UWPAdvance.Strings;
using UWPAdvance.Tools;
using Windows.Foundation;
using Windows.System;
using Windows.System.Threading;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace UWPAdvance.Sticks
{
    public sealed partial class SticksController : Page
    {
        
        /// <summary>
        /// Main page unpacked from the navigation parameter. It is null until then, and readKey and
        /// the focus helpers check for that before using it.
        /// </summary>
        MainPage   mainPage;

        /// <summary>
        /// Diameter in canvas pixels of each stick's background circle. readKey scales full
        /// deflection to about half of it, and RefreshUI sizes the inner and outer circles as
        /// fractions of it.
        /// </summary>
        int sticks_distance_MAX = 144;

        Point left_Ellipse_origin;
        /// <summary>
        /// Diameters in canvas pixels of the inner NoEffective circle and the outer effective
        /// circle, derived from the 0..128 settings as value / 128 * 144. When the sticks are
        /// swapped, the left fields hold the right control's values.
        /// </summary>
        int left_NoEffective_distance;
        int left_effective_distance ;
        /// <summary>
        /// Pointer offset from left_Ellipse_origin in canvas pixels, where negative Y is up. Only
        /// readKey writes it, and it starts at (0,0).
        /// </summary>
        Point left_targetPoint;

        Point right_Ellipse_origin;
        int right_NoEffective_distance;
        int right_effective_distance;
        Point right_targetPoint;

        /// <summary>
        /// Pointer image, set as the Source of both sticks' target images.
        /// </summary>
        readonly BitmapImage bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_Target_Img.png"));
        /// <summary>
        /// Unchecked and checked images that setImage puts into each toggle button's Image content.
        /// </summary>
        readonly BitmapImage check_Normal_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_check_Normal_Img.png"));
        readonly BitmapImage check_Selection_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_check_Selection_Img.png"));

        /// <summary>
        /// Each shape field from here down starts null. The first draw method that receives it by
        /// ref creates it and adds it to myCanvas, and later calls update it in place, so the order
        /// of first creation fixes which shape sits on top.
        /// </summary>
        Ellipse ellipse_Left_Bg;
        Ellipse ellipse_Right_Bg;

        Ellipse ellipse_Left_effective;
        Ellipse ellipse_Right_effective;

        Ellipse ellipse_Left_NoEffective;
        Ellipse ellipse_Right_NoEffective;

        Line line_Left_one;
        Line line_Right_one;

        Line line_Left_two;
        Line line_Right_two;

        Ellipse ellipse_Left_Solid;
        Ellipse ellipse_Right_Solid;

        Line line_Left_target;
        Line line_Right_target;

        Image image_Left_target;
        Image image_Right_target;

        TextBlock textBlock_Left;
        TextBlock textBlock_Right;

        /// <summary>
        /// Read from the navigation parameter. When true, the Loaded handler puts keyboard focus on
        /// LeftStick's left button.
        /// </summary>
        bool isFirstFocus;

        /// <summary>
        /// Period of the repaint timer: 0.001 seconds, one millisecond.
        /// </summary>
        float timerSeconds = 0.001f;

        /// <summary>
        /// Periodic repaint timer. It is null whenever none is running, which initStartTimer and
        /// removeTimer rely on so they do not create or cancel a timer twice.
        /// </summary>
        ThreadPoolTimer Timer;

        public SticksController()
        {
            this.InitializeComponent();

            // 两个摇杆圆的圆心（myCanvas 坐标）
            left_Ellipse_origin = new Point(150, 150);
            right_Ellipse_origin = new Point(350, 150);

            // The range controls report changes through m_delegate and escape through
            // m_Escapedelegate. Both go to the handlers further down this class.
            this.LeftStick.m_delegate = leftStickDelegate;
            this.LeftStick.m_Escapedelegate = leftStickEscapeDelegate;
            this.RightStick.m_delegate = rightStickDelegate;
            this.RightStick.m_Escapedelegate = rightStickEscapeDelegate;

            this.initFont();
            this.initSettingsView();
            // Draws the canvas from the current S_Sticks values at construction, before navigation
            // has supplied mainPage or any input.
            this.RefreshUI();
        }

        /// <summary>
        /// isFirstFocus stays false unless the navigation parameter set it, so this usually does
        /// nothing.
        /// </summary>
        private void SticksController_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstFocus == true)
            {
                LeftStick.getLeftButton.Focus(FocusState.Keyboard);
            }
        }

        protected sealed override void OnNavigatedTo(NavigationEventArgs e)
        {
            // GetType is called on the parameter, so it must not be null. Only an exact
            // Dictionary<String, Object> is unpacked, and it must then hold both keys with a
            // Boolean and a MainPage, or the lookups and casts throw.
            if (e.Parameter.GetType().Equals(typeof(Dictionary<String, Object>)))
            {
                var dic = (Dictionary<String, Object>)e.Parameter;
                isFirstFocus = (Boolean)dic["iGamepadController"];
                mainPage = (MainPage)dic["MainPage"];
            }

            // The string arguments name the public readKey and resetEvent methods below; keep them
            // in step if those methods are renamed.
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, "readKey");
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ResetEvent, this, "resetEvent");

            // The links are built after mainPage is set, because the status bar and menu helpers
            // do nothing while it is null.
            this.leftRightStickXYFocus();

            base.OnNavigatedTo(e);
        }

        protected sealed override void OnNavigatedFrom(NavigationEventArgs e)
        {
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ResetEvent, this);

            // Passing false sets the links these helpers made to null, so the main page and status
            // bar stop leading into this page once it is gone.
            setSyncButtonXYFocus(false);
            setFactorySettingsXYFocus(false);
            setMenuButtonXYFocus(false);

            base.OnNavigatedFrom(e);
        }

        /**
         * 刷新UI显示
         */
        private void RefreshUI()
        {

            // Settings use a 0..128 scale, and each slider position is that fraction of the
            // control's width. For example, leftStart 32 on a 256-pixel control gives 64 pixels.
            int leftStart_value_pixel = (int)(S_Sticks.leftStart_value * 1.0f / 128.0f * LeftStick.getPageWidth);
            int leftEnd_value_pixel = (int)(S_Sticks.leftEnd_value * 1.0f / 128.0f * LeftStick.getPageWidth);

            int rightStart_value_pixel = (int)(S_Sticks.rightStart_value * 1.0f / 128.0f * RightStick.getPageWidth);
            int rightEnd_value_pixel = (int)(S_Sticks.rightEnd_value * 1.0f / 128.0f * RightStick.getPageWidth);

            this.LeftStick.setProgress(leftStart_value_pixel, leftEnd_value_pixel);
            this.RightStick.setProgress(rightStart_value_pixel, rightEnd_value_pixel);

            // The same fraction of sticks_distance_MAX gives the circle diameters: leftStart 32
            // gives 36 pixels, and leftEnd 128 gives the full 144.
            this.left_NoEffective_distance = (int)(S_Sticks.leftStart_value * 1.0f / 128.0f * sticks_distance_MAX);
            this.left_effective_distance = (int)(S_Sticks.leftEnd_value * 1.0f / 128.0f * sticks_distance_MAX);

            this.right_NoEffective_distance = (int)(S_Sticks.rightStart_value * 1.0f / 128.0f * sticks_distance_MAX);
            this.right_effective_distance = (int)(S_Sticks.rightEnd_value * 1.0f / 128.0f * sticks_distance_MAX);

            // This must follow the four assignments above, which load each side's fields from that
            // side's settings. When the sticks are swapped, changeLR moves those values to the
            // other circle.
            this.changeLR();

            this.Repaint();

            // Sets every toggle button image from the stored flags.
            this.updateCheck();

        }

        private void initFont()
        {
            InvertXTextBlock.FontFamily = Tools.Language.getFont();
            InvertYTextBlock.FontFamily = Tools.Language.getFont();
            SwapSticksTextBlock.FontFamily = Tools.Language.getFont();
            SwapDpadTextBlock.FontFamily = Tools.Language.getFont();
            DeadZoneTextBlock.FontFamily = Tools.Language.getFont();
            FourDireTextBlock.FontFamily = Tools.Language.getFont();

            // Only Chinese replaces the labels; for other languages they keep their existing text.
            if (Tools.Language.isCN() == true)
            {
                InvertXTextBlock.Text = "反转 X 轴";
                InvertYTextBlock.Text = "反转 Y 轴";
                SwapSticksTextBlock.Text = "左摇杆与右摇杆交换";
                SwapDpadTextBlock.Text = "方向键与左摇杆交换";
                DeadZoneTextBlock.Text = "关闭摇杆中心死区";
                FourDireTextBlock.Text = "方向键仅四方向输出";
            }
        }

        private void initDpad()
        {

        }

        /// <summary>
        /// Marking the left-thumbstick direction keys handled stops them routing further up from
        /// this page. Other keys pass through.
        /// </summary>
        private void SticksController_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.OriginalKey == VirtualKey.GamepadLeftThumbstickLeft ||
                e.OriginalKey == VirtualKey.GamepadLeftThumbstickDown ||
                e.OriginalKey == VirtualKey.GamepadLeftThumbstickRight ||
                e.OriginalKey == VirtualKey.GamepadLeftThumbstickUp)
            {
                e.Handled = true;
            }
        }

        /**
         * 返回当前移动的方向
         * 通过坐标来判断方向
         */
        private SticksDirection getDirection(Point point)
        {
            // 上
            if (point.X == 0 && point.Y < 0)
            {
                return SticksDirection.SticksDirection_Up;
            }
            else if (point.X == 0 && point.Y > 0)
            {
                return SticksDirection.SticksDirection_Down;
            }
            else if (point.X < 0 && point.Y == 0)
            {
                return SticksDirection.SticksDirection_Left;
            }
            else if (point.X > 0 && point.Y == 0)
            {
                return SticksDirection.SticksDirection_Right;
            }
            else if (point.X > 0 && point.Y < 0)
            {
                // Canvas Y grows downward, so negative Y is up and this case is up-right.
                return SticksDirection.SticksDirection_Up_Right;
            }
            else if (point.X < 0 && point.Y < 0)
            {
                return SticksDirection.SticksDirection_Up_Left;
            }
            else if (point.X < 0 && point.Y > 0)
            {
                return SticksDirection.SticksDirection_Down_Left;
            }
            else if (point.X > 0 && point.Y > 0)
            {
                return SticksDirection.SticksDirection_Down_Right;
            }
            else
            {
                // Reached for (0,0). Each axis test compares exactly with zero, which works
                // because readKey snaps small axis values to 0.
                return SticksDirection.SticksDirection_None;
            }
        }

        /**
         * 调整到实际（与原点）距离
         */
        private Point getDistance(Point origin, Point targetPoint, int radius)
        {
            // 收缩半径 / 2
            int oneRadius = (int)(radius * 0.5f);
            // Both halves are radius / 2, and the lines below subtract and then add back half of
            // each. The offsets cancel, so ellipsePoint is origin + targetPoint and distance holds
            // the absolute target components.
            int secondRadius = (int)(radius * 0.5f);

            var x1 = origin.X - (oneRadius * 0.5f) + targetPoint.X;
            var y1 = origin.Y - (secondRadius * 0.5f) + targetPoint.Y;

            Point ellipsePoint = new Point(x1 + oneRadius * 0.5f, y1 + secondRadius * 0.5f);

            Point distance = new Point(Math.Abs(ellipsePoint.X - origin.X), Math.Abs(ellipsePoint.Y - origin.Y));

            // 斜边
            var angleBevel = Math.Sqrt(distance.X * distance.X + distance.Y * distance.Y);

            // Points inside a circle of half sticks_distance_MAX (72 pixels) are returned
            // unchanged.
            Point distance_temp = new Point(targetPoint.X, targetPoint.Y);

            // 计算是否超出最大边界
            if (angleBevel * 2 > this.sticks_distance_MAX)
            {
                // a and b are how far each absolute component overshoots the rim: component * (1 -
                // 72 / length). For (90, 0), length 90 gives a = 18 and b = 0.
                double a = distance.X - (distance.X * (sticks_distance_MAX * 0.5) / angleBevel);
                double b = distance.Y - (distance.Y * (sticks_distance_MAX * 0.5) / angleBevel);

                // 取得方向
                SticksDirection dir = this.getDirection(targetPoint);

                double x = a;
                double y = b;

                // a and b are magnitudes. Each direction case gives them the sign of targetPoint,
                // so subtracting them below pulls the point toward the origin on both axes.
                if (dir == SticksDirection.SticksDirection_Up)
                {
                    x = 0;
                    y = -b;
                }
                else if (dir == SticksDirection.SticksDirection_Up_Right)
                {
                    y = -b;
                }
                else if (dir == SticksDirection.SticksDirection_Right)
                {
                    y = 0;
                    x = a;
                }
                else if (dir == SticksDirection.SticksDirection_Down_Right)
                {
                    y = b;
                    x = a;
                }
                else if (dir == SticksDirection.SticksDirection_Down)
                {
                    y = b;
                    x = 0;
                }
                else if (dir == SticksDirection.SticksDirection_Down_Left)
                {
                    y = b;
                    x = -a;
                }
                else if (dir == SticksDirection.SticksDirection_Left)
                {
                    y = 0;
                    x = -a;
                }
                else if (dir == SticksDirection.SticksDirection_Up_Left)
                {
                    y = -b;
                    x = -a;
                }

                // The result has length 72. For example, (90, 0) becomes (72, 0), and (60, -60),
                // of length about 84.9, becomes about (50.9, -50.9).
                distance_temp = new Point(targetPoint.X - x, targetPoint.Y - y);
            }

            return distance_temp;
        }

        /**
         * 返回百分比
         */
        private float getPercentage(Point targetPoint, float effective, float noEffective)
        {
            // Length of the point from the stick centre. draw_basicEllipse passes the clamped
            // point, so this is at most 72 there.
            double distance = Math.Sqrt(targetPoint.X * targetPoint.X + targetPoint.Y * targetPoint.Y);

            // The arguments are diameters, so halving them gives radii.
            double noEffectiveRadius = noEffective * 0.5;

            // Distance beyond the inner circle. Zero or less leaves the result at 0.
            double e = distance - noEffectiveRadius;

            float percentage = 0;

            if (e > 0)
            {
                // Scales that distance over the ring between the two radii. Inner 20 and outer 120
                // give radii 10 and 60, so a length of 35 yields 25 / 50 * 100 = 50.
                percentage = (float)(e / (effective * 0.5 - noEffectiveRadius) * 100.0);

                // The added half makes the later (int) cast in draw_String round to the nearest
                // whole number: a raw 49.6 becomes 50.1 and shows as 50.
                percentage += 0.5f;

                // An outer diameter smaller than the inner one makes the value negative, and this
                // check turns it into 0.
                if (percentage < 0)
                {
                    percentage = 0;
                }

                // Caps the value at 100. This covers a pointer outside the outer circle, and also
                // equal inner and outer diameters, where the division gives infinity.
                if (percentage > 100)
                {
                    percentage = 100;
                }
            }

            return percentage;
        }

        /// <summary>
        /// Background disc of the full sticks_distance_MAX diameter, with a light outline.
        /// </summary>
        private void drawEllipse_Bg(Point origin, int distance, ref Ellipse ellipse)
        {
            this.drawEllipse(origin, distance, Color.FromArgb(200, 23, 23, 23), Color.FromArgb(255, 187, 187, 187), ref ellipse);
        }


        /**
         * 绘制基础的大小圆
         */
        private void draw_basicEllipse(Point origin, Point targetPoint, int effective_distance, int NoEffective_distance, bool isLeft)
        {
            // Clamps the pointer to a length of 72 before it is measured and drawn.
            Point _targetPoint = this.getDistance(origin, targetPoint, 16);

            float percentage = this.getPercentage(_targetPoint, effective_distance, NoEffective_distance);

            bool isHighlightColor = false;
            // A value of 99 or more, meaning the pointer has reached the outer circle, gives that
            // circle a white outline. Because getPercentage adds a half, a raw 98.5 already
            // qualifies.
            if (percentage >= 99f)
            {
                isHighlightColor = true;
            }

            if (isLeft == true)
            {
                // 左摇杆
                this.draw_effective_Ellipse(origin, effective_distance, isHighlightColor, ref ellipse_Left_effective);
                // First creation fixes the stacking order. The outer circle comes first, then the
                // darker inner circle over it, then the cross, the centre dot, the pointer line
                // and image, and the text on top, all above the background disc created just
                // before.
                this.draw_NoEffective_Ellipse(origin, NoEffective_distance, ref ellipse_Left_NoEffective);
                //水平垂直线，十字架
                this.draw_dpadLine(origin, 22, ref line_Left_one, ref line_Left_two);

                // 纯色圆形
                this.drawEllipse(origin, 12, Color.FromArgb(255, 128, 213, 255), Colors.Transparent, ref ellipse_Left_Solid);

                // Image 和 之间的line。
                this.draw_Line_TargetEllipse(origin, _targetPoint, isLeft, ref line_Left_target, ref image_Left_target);

                // 文字 左上角
                this.draw_String(origin, targetPoint, percentage, getDirection(targetPoint), ref textBlock_Left);
            }
            else
            {
                // 右摇杆
                this.draw_effective_Ellipse(origin, effective_distance, isHighlightColor, ref ellipse_Right_effective);
                this.draw_NoEffective_Ellipse(origin, NoEffective_distance, ref ellipse_Right_NoEffective);
                this.draw_dpadLine(origin, 22, ref line_Right_one, ref line_Right_two);

                this.drawEllipse(origin, 12, Color.FromArgb(255, 128, 213, 255), Colors.Transparent, ref ellipse_Right_Solid);

                this.draw_Line_TargetEllipse(origin, _targetPoint, isLeft, ref line_Right_target, ref image_Right_target);

                // The label's position and quadrant come from the raw pointer, while the
                // percentage comes from the clamped one, so the number can sit beyond the rim.
                this.draw_String(origin, targetPoint, percentage, getDirection(targetPoint), ref textBlock_Right);
            }
        }

        /// <summary>
        /// Only the outline changes with the highlight; the fill is the same translucent blue
        /// either way.
        /// </summary>
        private void draw_effective_Ellipse(Point origin, int distance, bool isHighlightColor, ref Ellipse ellipse)
        {
            if (isHighlightColor == false)
            {
                this.drawEllipse(origin, distance, Color.FromArgb(80, 128, 213, 255), Colors.Transparent, ref ellipse);
            }
            else
            {
                this.drawEllipse(origin, distance, Color.FromArgb(80, 128, 213, 255), Colors.White, ref ellipse);
            }
        }

        /// <summary>
        /// Dark fill matching the background, drawn over the outer circle so only the ring between
        /// the two radii shows blue.
        /// </summary>
        private void draw_NoEffective_Ellipse(Point origin, int distance, ref Ellipse ellipse)
        {
            this.drawEllipse(origin, distance, Color.FromArgb(200, 23, 23, 23), Colors.Transparent, ref ellipse);
        }


        /**
         * 绘制坐标轴线
         */
        private void draw_dpadLine(Point origin, int width, ref Line oneLine, ref Line twoLine)
        {
            // Lines are positioned only when they are created, so the cross keeps the origin and
            // width of the first call.
            if (oneLine == null)
            {
                oneLine = new Line();
                this.myCanvas.Children.Add(oneLine);
                oneLine.X1 = origin.X - width;
                oneLine.X2 = origin.X + width;
                oneLine.Y1 = origin.Y;
                oneLine.Y2 = origin.Y;
                oneLine.Stroke = new SolidColorBrush(Color.FromArgb(76, 187, 187, 187));
                oneLine.StrokeThickness = 1;
            }

            if (twoLine == null)
            {
                twoLine = new Line();
                this.myCanvas.Children.Add(twoLine);
                twoLine.X1 = origin.X;
                twoLine.X2 = origin.X;
                twoLine.Y1 = origin.Y - width;
                twoLine.Y2 = origin.Y + width;
                twoLine.Stroke = new SolidColorBrush(Color.FromArgb(76, 187, 187, 187));
                twoLine.StrokeThickness = 1;

            }
        }

        /*
         * 绘制画Imgae和origin之间的线
         */
        private void draw_Line_TargetEllipse(Point origin, Point targetPoint, bool isLeft, ref Line line, ref Image image)
        {
            int width = 2;

            if (line == null)
            {
                line = new Line();
                this.myCanvas.Children.Add(line);
                line.Stroke = new SolidColorBrush(Color.FromArgb(255, 128, 213, 255));
                line.StrokeThickness = width;
            }

            // With width 2, the X start works out to origin.X and Y starts one pixel below the
            // centre. The line ends at the clamped pointer position.
            line.X1 = origin.X - width * 0.5 + 1;
            line.X2 = origin.X + targetPoint.X;
            line.Y1 = origin.Y + 1;
            line.Y2 = origin.Y + targetPoint.Y;

            if (image == null)
            {
                image = new Image();
                this.myCanvas.Children.Add(image);
                image.Source = bitmapImage;
                image.Width = 48;
                image.Height = 48;

                // On Xbox the pointer image is 33 pixels instead of 48. The size is fixed once the
                // image exists.
                if (DeviceTypeHelper.IsXbox())
                {
                    image.Width = 33;
                    image.Height = 33;
                }
            }

            // 计算偏移。偏移给Left,top
            int left = (int)(origin.X - image.Width * 0.5f + targetPoint.X);
            int top = (int)(origin.Y - image.Height * 0.5f + targetPoint.Y);

            // Left and top are the pointer end minus half the image size, which centres the image
            // on the line's end point.
            Canvas.SetLeft(image, left);
            Canvas.SetTop(image, top);
        }


        /// <summary>
        /// Draws or hides one stick's percentage label next to its pointer.
        /// </summary>
        private void draw_String(Point origin, Point targetPoint, float percentage, SticksDirection direction, ref TextBlock textBlock)
        {
            int number = (int)percentage;

            // A zero percentage, with the pointer inside the inner circle or at rest, hides an
            // existing label. No TextBlock exists until the first positive value arrives.
            if (number <= 0)
            {

                if (textBlock != null)
                {
                    textBlock.Visibility = Visibility.Collapsed;
                }

                return;
            }

            double left = origin.X + targetPoint.X;
            double top = origin.Y + targetPoint.Y;

            string numberText = number.ToString();

            int width = 10;

            int textBlock_width = 40;
            int textBlock_height = 30;

            if (textBlock == null)
            {
                textBlock = new TextBlock();
                this.myCanvas.Children.Add(textBlock);
                textBlock.FontSize = 16;


                // The text colour is chosen once, at creation, from PIDVID.current_PID: grey for
                // UltimateWired_PID and white for any other id.
                if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    textBlock.Foreground = new SolidColorBrush(new Color() { A = 0xFF, R = 187, B = 187, G = 187 });

                }
                else
                {
                    textBlock.Foreground = new SolidColorBrush(Colors.White);
                }

                textBlock.Width = textBlock_width;
                textBlock.Height = textBlock_height;

                textBlock.VerticalAlignment = VerticalAlignment.Center;
                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            }

            textBlock.Visibility = Visibility.Visible;

            textBlock.Text = numberText;

            // Offsets keep the 40 by 30 label clear of the pointer. For Down and Down_Right it
            // moves 10 pixels right and 10 down.
            if (direction == SticksDirection.SticksDirection_Down || direction == SticksDirection.SticksDirection_Down_Right)
            {
                left = left + width;
                top = top + width;
            }

            // For Right, Up_Right and Up, the label moves 10 pixels right and up by 10 plus its
            // height, so it sits above the pointer.
            if (direction == SticksDirection.SticksDirection_Right || direction == SticksDirection.SticksDirection_Up_Right
                || direction == SticksDirection.SticksDirection_Up)
            {
                left = left + width;
                top = top - width - textBlock_height;
            }

            // For Up_Left and Left, the label moves left by 10 plus its width and up as in the
            // case above.
            if (direction == SticksDirection.SticksDirection_Up_Left || direction == SticksDirection.SticksDirection_Left)
            {
                left = left - width - textBlock_width;
                top = top - width - textBlock_height;
            }

            // For Down_Left, the label goes to the left of the pointer and below it.
            if (direction == SticksDirection.SticksDirection_Down_Left)
            {
                left = left - width - textBlock_width;
                top = top + width;
            }

            // None gets no offset. A (0,0) pointer gives 0 percent for any non-negative inner
            // diameter, so that case already returned above.
            Canvas.SetLeft(textBlock, left);
            Canvas.SetTop(textBlock, top);
        }

        /// <summary>
        /// Creates the ellipse on first use. On every call it resizes it to the given diameter,
        /// replaces both brushes and centres it on origin.
        /// </summary>
        private void drawEllipse(Point origin, int distance, Color fillColor, Color StrokeColor, ref Ellipse ellipse)
        {
            if (ellipse == null)
            {
                ellipse = new Ellipse();
                this.myCanvas.Children.Add(ellipse);
                ellipse.StrokeThickness = 1;
            }

            ellipse.Width = distance;
            ellipse.Height = distance;

            ellipse.Fill = new SolidColorBrush(fillColor);
            ellipse.Stroke = new SolidColorBrush(StrokeColor);

            // Canvas positions by the top-left corner, so half the diameter is subtracted. Origin
            // (150, 150) with diameter 144 gives (78, 78).
            int left = (int)(origin.X - distance * 0.5f);
            int top = (int)(origin.Y - distance * 0.5f);

            Canvas.SetLeft(ellipse, left);
            Canvas.SetTop(ellipse, top);
        }

        /// <summary>
        /// Redraws both sticks from the current distance fields and target points. Input reports,
        /// slider changes, the stick swap, RefreshUI and the timer callback all lead here.
        /// </summary>
        private void Repaint()
        {
            this.drawLeft_Ellipse();
            this.drawRight_Ellipse();
        }


        /// <summary>
        /// Passes false for isLeft, so the shapes at left_Ellipse_origin are kept in the *_Right
        /// fields and textBlock_Right. Only the field names differ, not what is drawn where.
        /// </summary>
        private void drawLeft_Ellipse()
        {
            this.drawEllipse_Bg(left_Ellipse_origin, sticks_distance_MAX, ref ellipse_Left_Bg);
            this.draw_basicEllipse(left_Ellipse_origin, left_targetPoint, left_effective_distance, left_NoEffective_distance, false);
        }

        /// <summary>
        /// Mirror of drawLeft_Ellipse: passing true stores these shapes in the *_Left fields.
        /// </summary>
        private void drawRight_Ellipse()
        {
            this.drawEllipse_Bg(right_Ellipse_origin, sticks_distance_MAX, ref ellipse_Right_Bg);
            this.draw_basicEllipse(right_Ellipse_origin, right_targetPoint, right_effective_distance, right_NoEffective_distance, true);
        }


        /// <summary>
        /// The titles and fonts of the two range controls come from the string and language
        /// helpers.
        /// </summary>
        private void initSettingsView()
        {
            this.LeftStick.setTitleText(S_Strings.getLeftSticks());
            this.RightStick.setTitleText(S_Strings.getRightSticks());

            this.LeftStick.FontFamily = Tools.Language.getFont();
            this.RightStick.FontFamily = Tools.Language.getFont();
        }

        /// <summary>
        /// Builds the vertical gamepad focus chain: from LeftStick through RightStick and the four
        /// invert buttons to SwapSticks. It then links the main page's menu and status bar into
        /// this page.
        /// </summary>
        private void leftRightStickXYFocus()
        {
            //LeftStick RightStick
            this.LeftStick.getRightButton.XYFocusDown = this.RightStick.getLeftButton;

            this.RightStick.getLeftButton.XYFocusUp = this.LeftStick.getRightButton;

            this.RightStick.getRightButton.XYFocusDown = this.InvertX_Left;

            this.InvertX_Left.XYFocusUp = this.RightStick.getRightButton;
            this.InvertX_Left.XYFocusDown = this.InvertX_Right;

            this.InvertX_Right.XYFocusUp = this.InvertX_Left;
            this.InvertX_Right.XYFocusDown = this.InvertY_Left;

            this.InvertY_Left.XYFocusUp = this.InvertX_Right;
            this.InvertY_Left.XYFocusDown = this.InvertY_Right;

            this.InvertY_Right.XYFocusUp = this.InvertY_Left;
            this.InvertY_Right.XYFocusDown = this.SwapSticks;

            this.setSyncButtonXYFocus(true);
            this.setFactorySettingsXYFocus(true);
            this.setMenuButtonXYFocus(true);
        }

        /// <summary>
        /// Where Up leads from the status bar's sync button depends on the device id and
        /// BasicAdvanceUI.version. The branches are tested in order, the first match wins, and
        /// passing false sets the links to null.
        /// </summary>
        private void setSyncButtonXYFocus(bool isEnable)
        {
            if (this.mainPage != null && this.mainPage.statusBarView != null)
            {
                if ((PIDVID.current_PID == PIDVID.UltimateWired_PID && BasicAdvanceUI.version > 1.2f)
                    || (PIDVID.current_PID == PIDVID.xboxWired_PID && BasicAdvanceUI.version > 1.5f))
                {
                    // For these ids the chain ends at Calibration: Fourdire leads down to it, and
                    // it leads up back to Fourdire.
                    this.mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable == true ? Calibration : null;

                    this.Calibration.XYFocusUp = isEnable == true ? Fourdire : null;

                    this.Fourdire.XYFocusDown = isEnable == true ? Calibration : null;
                }
                else if ((PIDVID.current_PID == PIDVID.UltimateWired_PID && BasicAdvanceUI.version > 1.1f)
                    || PIDVID.current_PID == PIDVID.xboxWired_PID)
                {
                    // Any xboxWired id not caught above, and UltimateWired above version 1.1, end
                    // at Fourdire.
                    this.mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable == true ? Fourdire : null;
                }
                else if ((PIDVID.current_PID == PIDVID.xboxWired_PID && BasicAdvanceUI.version > 1.3f)
                    || PIDVID.current_PID == PIDVID.UltimateWired_PID)
                {
                    // Reached by UltimateWired at version 1.1 or below, whose chain ends at
                    // deadZone.
                    this.mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable == true ? deadZone : null;
                }
                else
                {
                    // Every other device id ends at SwapDpad.
                    this.mainPage.statusBarView.getSyncButton.XYFocusUp = isEnable == true ? SwapDpad : null;
                }
            }
        }

        /// <summary>
        /// Sets where Up leads from the status bar's factory button. UltimateWired returns at once
        /// and leaves that link untouched.
        /// </summary>
        private void setFactorySettingsXYFocus(bool isEnable)
        {
            if(PIDVID.current_PID == PIDVID.UltimateWired_PID)
            {
                return;
            }

            if (this.mainPage != null)
            {
                if (PIDVID.current_PID == PIDVID.UltimateWired_PID && BasicAdvanceUI.version <= 1.1f)
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? this.deadZone : null;
                }
                else
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? this.SwapDpad : null;
                }

                // This chain sets the same property as the if/else above and runs after it, so its
                // result is what stays. That is Calibration for xboxWired above 1.5, Fourdire for
                // other xboxWired ids, and SwapDpad otherwise.
                if (PIDVID.current_PID == PIDVID.xboxWired_PID && BasicAdvanceUI.version > 1.5f)
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? Calibration : null;
                }
                else if (PIDVID.current_PID == PIDVID.xboxWired_PID)
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? Fourdire : null;
                }
                else if (PIDVID.current_PID == PIDVID.xboxWired_PID && BasicAdvanceUI.version > 1.3f)
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? this.deadZone : null;
                }
                else
                {
                    this.mainPage.statusBarView.getFactorybutton.XYFocusUp = isEnable == true ? this.SwapDpad : null;
                }

            }
        }

        /// <summary>
        /// Down from each of the six main menu buttons leads to LeftStick's left button, the first
        /// stop of this page's chain.
        /// </summary>
        private void setMenuButtonXYFocus(bool isEnable)
        {
            if (this.mainPage != null)
            {
                this.mainPage.getPlatformButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;

                this.mainPage.getMappingButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;

                this.mainPage.getSticksButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;

                this.mainPage.getTriggerButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;

                this.mainPage.getVibrationButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;

                this.mainPage.getHeadsetButton.XYFocusDown = isEnable == true ? this.LeftStick.getLeftButton : null;
            }
        }

        /// <summary>
        /// Converts a pixel position on a control of the given width to the 0..maxValue scale,
        /// truncating. For example, 100 of 200 pixels with maxValue 128 gives 64.
        /// </summary>
        private int proportion(double value, int maxValue, int width)
        {
            return (int)(value * 1.0 / width * maxValue);
        }

        /// <summary>
        /// Called by LeftStick when its range changes. It stores both ends on the 0..128 scale and
        /// recomputes the circle diameters as RefreshUI does: 128 of 256 pixels gives 64 and a
        /// 72-pixel diameter.
        /// </summary>
        private void leftStickDelegate(double leftValue, double rightValue, int width)
        {
            S_Sticks.leftStart_value = this.proportion(leftValue, 128, width);
            S_Sticks.leftEnd_value = this.proportion(rightValue, 128, width);

            int noEffective = (int)((leftValue / width) * sticks_distance_MAX);
            int effectiveDistance = (int)((rightValue / width) * sticks_distance_MAX);

            // With the sticks swapped, the left control's settings are drawn on the right circle,
            // matching changeLR.
            if (S_Sticks.isLR_Flip == true)
            {
                right_NoEffective_distance = noEffective;
                right_effective_distance = effectiveDistance;
            }
            else
            {
                left_NoEffective_distance = noEffective;
                left_effective_distance = effectiveDistance;
            }

            Repaint();
        }

        /// <summary>
        /// Restores the whole focus chain when the control signals escape.
        /// </summary>
        private void leftStickEscapeDelegate()
        {
            this.leftRightStickXYFocus();
        }

        /// <summary>
        /// Mirror of leftStickDelegate, for the right control and the right settings.
        /// </summary>
        private void rightStickDelegate(double leftValue, double rightValue, int width)
        {
            S_Sticks.rightStart_value = this.proportion(leftValue, 128, width);
            S_Sticks.rightEnd_value = this.proportion(rightValue, 128, width);

            int noEffective = (int)((leftValue / width) * sticks_distance_MAX);
            int effectiveDistance = (int)((rightValue / width) * sticks_distance_MAX);

            if (S_Sticks.isLR_Flip == true)
            {
                left_NoEffective_distance = noEffective;
                left_effective_distance = effectiveDistance;
            }
            else
            {
                right_NoEffective_distance = noEffective;
                right_effective_distance = effectiveDistance;
            }

            Repaint();
        }

        private void rightStickEscapeDelegate()
        {
            this.leftRightStickXYFocus();
        }

        /// <summary>
        /// Syncs all eight toggle images with S_Sticks. RefreshUI calls it, so a reset updates them
        /// too.
        /// </summary>
        private void updateCheck()
        {
            setImage(this.InvertX_Left, S_Sticks.isLeftX_Flip);
            setImage(this.InvertX_Right, S_Sticks.isRightX_Flip);
            setImage(this.InvertY_Left, S_Sticks.isLeftY_Flip);
            setImage(this.InvertY_Right, S_Sticks.isRightY_Flip);
            setImage(this.SwapSticks, S_Sticks.isLR_Flip);
            setImage(this.SwapDpad, S_Sticks.isDpad);
            setImage(this.deadZone, S_Sticks.DeadZone);
            setImage(this.Fourdire, S_Sticks.fourdire);
        }

        /// <summary>
        /// Exchanges the two sides' diameters when isLR_Flip is true. RefreshUI uses it to move
        /// freshly loaded values across, and SwapDpad_Click uses it to move them back before the
        /// swap is turned off.
        /// </summary>
        private void changeLR()
        {
            if (S_Sticks.isLR_Flip == true)
            {
                int temp1 = left_NoEffective_distance;
                int temp2 = left_effective_distance;

                left_NoEffective_distance = this.right_NoEffective_distance;
                left_effective_distance = this.right_effective_distance;

                right_NoEffective_distance = temp1;
                right_effective_distance = temp2;
            }
        }

        /// <summary>
        /// The button's Content must be an Image, or the cast throws.
        /// </summary>
        private void setImage(Button button, bool status)
        {
            Image image = (Image)button.Content;

            if (status == true)
            {
                image.Source = check_Selection_bitmapImage;
            }
            else
            {
                image.Source = check_Normal_bitmapImage;
            }
        }

        /// <summary>
        /// Each toggle handler flips one stored flag and its checkbox image. readKey applies the
        /// flag, so the canvas changes from the next input report.
        /// </summary>
        private void InvertX_Right_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.isRightX_Flip = !S_Sticks.isRightX_Flip;
            setImage((Button)sender, S_Sticks.isRightX_Flip);
        }

        private void InvertX_Left_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.isLeftX_Flip = !S_Sticks.isLeftX_Flip;
            setImage((Button)sender, S_Sticks.isLeftX_Flip);
        }

        private void InvertY_Right_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.isRightY_Flip = !S_Sticks.isRightY_Flip;
            setImage((Button)sender, S_Sticks.isRightY_Flip);
        }

        private void InvertY_Left_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.isLeftY_Flip = !S_Sticks.isLeftY_Flip;
            setImage((Button)sender, S_Sticks.isLeftY_Flip);
        }

        /// <summary>
        /// The stick swap and the D-pad swap exclude each other, so toggling this clears the D-pad
        /// swap.
        /// </summary>
        private void SwapSticks_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.isLR_Flip = !S_Sticks.isLR_Flip;
            setImage((Button)sender, S_Sticks.isLR_Flip);

            S_Sticks.isDpad = false;
            setImage(SwapDpad, S_Sticks.isDpad);

            // The displayed circle sizes change sides on every toggle, in both directions, and
            // Repaint shows this at once. The pointer positions swap with the next input report.
            int temp1 = left_NoEffective_distance;
            int temp2 = left_effective_distance;

            left_NoEffective_distance = this.right_NoEffective_distance;
            left_effective_distance = this.right_effective_distance;

            right_NoEffective_distance = temp1;
            right_effective_distance = temp2;

            Repaint();
        }

        private void SwapDpad_Click(object sender, RoutedEventArgs e)
        {
            // This runs before isLR_Flip is cleared, so if the sticks were swapped, the circle
            // sizes move back to their own sides. The canvas catches up on the next Repaint.
            this.changeLR();

            S_Sticks.isDpad = !S_Sticks.isDpad;
            setImage((Button)sender, S_Sticks.isDpad);

            S_Sticks.isLR_Flip = false;
            setImage(SwapSticks, S_Sticks.isLR_Flip);
        }

        private void DeadZone_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.DeadZone = !S_Sticks.DeadZone;
            setImage(deadZone, S_Sticks.DeadZone);

            // The tip appears only when the option is turned on. It goes through the shared
            // Const.mainPage rather than the mainPage field.
            if (S_Sticks.DeadZone == true)
            {
                Const.mainPage.showViewTip(0);
            }
        }

        private void Fourdire_Click(object sender, RoutedEventArgs e)
        {
            S_Sticks.fourdire = !S_Sticks.fourdire;
            setImage(Fourdire, S_Sticks.fourdire);
        }

        /// <summary>
        /// The main page handles calibration.
        /// </summary>
        private void Calibration_Click(object sender, RoutedEventArgs e)
        {
            Const.mainPage.setCalibration();
        }

        /// <summary>
        /// Handles one raw input report. It reads both sticks, applies the D-pad, invert, snap and
        /// swap settings, stores canvas target points and repaints.
        /// </summary>
        public void readKey(Object parameter)
        {
            // While any of these seven buttons has keyboard focus, the report is ignored and
            // nothing is redrawn.
            if (this.mainPage != null && ( this.mainPage.getPlatformButton.FocusState == FocusState.Keyboard
                || this.mainPage.getMappingButton.FocusState == FocusState.Keyboard
                || this.mainPage.getSticksButton.FocusState == FocusState.Keyboard
                || this.mainPage.getTriggerButton.FocusState == FocusState.Keyboard
                || this.mainPage.getVibrationButton.FocusState == FocusState.Keyboard
                || this.mainPage.statusBarView.getSyncButton.FocusState == FocusState.Keyboard
                || this.mainPage.statusBarView.getFactorybutton.FocusState == FocusState.Keyboard
                ))
            {
                return;
            }

            // The parameter must be a byte array of at least 14 bytes, with each stick axis a
            // 16-bit value at offsets 6, 8, 10 and 12, or the cast or the reads throw.
            byte[] byteArray = (Byte[])parameter;

            /*
                左：   -32768
                中：   0
                右：   32767
             */
            int left_X = BitConverter.ToInt16(byteArray, 6);
            int left_Y = BitConverter.ToInt16(byteArray, 8);
            // Bitwise NOT gives -v - 1, which flips the sign of Y for canvas coordinates where Y
            // grows downward: 32767 becomes -32768 and 0 becomes -1.
            left_Y = ~left_Y;

            int right_X = BitConverter.ToInt16(byteArray, 10);
            int right_Y = ~BitConverter.ToInt16(byteArray, 12);

            // Scales -32768..32767 to -128..127, truncating toward zero: 32767 gives 127 and
            // -32768 gives -128.
            int leftx_128_127 = (int)(left_X * 1.0f / 32768.0f * 128.0f);
            int lefty_128_127 = (int)(left_Y * 1.0f / 32768.0f * 128.0f);
            int rightx_128_127 = (int)(right_X * 1.0f / 32768.0f * 128.0f);
            int righty_128_127 = (int)(right_Y * 1.0f / 32768.0f * 128.0f);

            // With the D-pad swap on, the left stick lights the four arrow images instead of
            // moving its pointer. The threshold is 10 on the 128 scale, and a diagonal lights two
            // arrows.
            if (S_Sticks.isDpad == true)
            {
                // 判断方向键上下左右
                int range = 10;

                if (leftx_128_127 > range)
                {
                    this.rightImage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.rightImage.Visibility = Visibility.Collapsed;
                }

                if (leftx_128_127 < -range)
                {
                    this.leftImage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.leftImage.Visibility = Visibility.Collapsed;
                }

                // Y is already negated, so a positive value means downward.
                if (lefty_128_127 > range)
                {
                    this.downImage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.downImage.Visibility = Visibility.Collapsed;
                }

                if (lefty_128_127 < -range)
                {
                    this.upImage.Visibility = Visibility.Visible;
                }
                else
                {
                    this.upImage.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.rightImage.Visibility = Visibility.Collapsed;
                this.leftImage.Visibility = Visibility.Collapsed;
                this.downImage.Visibility = Visibility.Collapsed;
                this.upImage.Visibility = Visibility.Collapsed;
            }

            // Inversion uses bitwise NOT again: 127 becomes -128, and 0 becomes -1, which the snap
            // below returns to 0. In D-pad mode no axis is inverted.
            if (S_Sticks.isLeftX_Flip == true && S_Sticks.isDpad == false)
            {
                leftx_128_127 = ~leftx_128_127;
            }

            if (S_Sticks.isLeftY_Flip == true && S_Sticks.isDpad == false)
            {
                lefty_128_127 = ~lefty_128_127;
            }

            if (S_Sticks.isRightX_Flip == true && S_Sticks.isDpad == false)
            {
                rightx_128_127 = ~rightx_128_127;
            }

            if (S_Sticks.isRightY_Flip == true && S_Sticks.isDpad == false)
            {
                righty_128_127 = ~righty_128_127;
            }

            // 圆内取十字
            if (leftx_128_127 < 5 && leftx_128_127 > -5)
            {
                // Any axis within ±4 becomes 0. Near-rest noise then reads as centred, and slight
                // off-axis movement gives getDirection a pure Up, Down, Left or Right.
                leftx_128_127 = 0;
            }

            if (lefty_128_127 < 5 && lefty_128_127 > -5)
            {
                lefty_128_127 = 0;
            }

            if (rightx_128_127 < 5 && rightx_128_127 > -5)
            {
                rightx_128_127 = 0;
            }

            if (righty_128_127 < 5 && righty_128_127 > -5)
            {
                righty_128_127 = 0;
            }

            // 判断数值交换
            if (S_Sticks.isLR_Flip == true)
            {
                // The exchange happens after inversion, so each invert flag applies to its
                // physical stick before the values change sides.
                int a = leftx_128_127;
                int b = lefty_128_127;

                leftx_128_127 = rightx_128_127;
                lefty_128_127 = righty_128_127;

                rightx_128_127 = a;
                righty_128_127 = b;
            }

            // 对摇杆数值映射成Canvas上的坐标
            if (S_Sticks.isDpad == false)
            {
                // Maps -128..127 to canvas pixels over 255 steps: 127 gives about 71.7 and -128
                // about -72.3, close to the 72-pixel radius. Diagonals go past it, and getDistance
                // clamps them.
                float leftX = leftx_128_127 * 1.0f / 255.0f * sticks_distance_MAX;
                float leftY = lefty_128_127 * 1.0f / 255.0f * sticks_distance_MAX;

                left_targetPoint = new Point(leftX, leftY);
            }

            // The right pointer is updated in both modes. In D-pad mode the left pointer keeps its
            // last position.
            float rightX = rightx_128_127 * 1.0f / 255.0f * sticks_distance_MAX;
            float rightY = righty_128_127 * 1.0f / 255.0f * sticks_distance_MAX;

            right_targetPoint = new Point(rightX, rightY);

            Repaint();
        }

        /// <summary>
        /// Reloads everything from S_Sticks when the reset notice arrives, including slider
        /// positions, circle sizes and toggle images.
        /// </summary>
        public void resetEvent(Object parameter)
        {
            this.RefreshUI();
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, rounded by Convert.ToInt64, as a decimal
        /// string.
        /// </summary>
        public String GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Starts the periodic repaint at most once; a call while a timer exists does nothing.
        /// </summary>
        private void initStartTimer()
        {
            if (Timer != null)
            {
                return;
            }

            TimeSpan period = TimeSpan.FromSeconds(timerSeconds);

            // The callback runs on a thread-pool thread every timerSeconds, that is, every
            // millisecond.
            Timer = ThreadPoolTimer.CreatePeriodicTimer(syncTimer, period);
        }

        /// <summary>
        /// Thread-pool callbacks cannot touch XAML elements, so Repaint is queued on the page's
        /// dispatcher. Each tick queues one repaint.
        /// </summary>
        private async void syncTimer(ThreadPoolTimer timer)
        {
            await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => this.Repaint());
        }

        /// <summary>
        /// Cancels the timer, or returns at once when none exists.
        /// </summary>
        private void removeTimer()
        {
            if (Timer == null)
            {
                return;
            }

            Timer.Cancel();

            // Clearing the field lets initStartTimer create a new timer later.
            Timer = null;
        }
    }
}
