/*
 * Shows live positions of a controller's two sticks and guides the user through a stick
 * calibration sequence. While the page is loaded, raw input reports arrive through readKey, which
 * NoticeTools calls. Each report is scaled and fed to RefreshStep to advance the calibration step,
 * then dead-zoned and turned into target points that Repaint draws on both stick circles. Every
 * drawn shape is created on first use, added to myCanvas and kept in a field, so later reports
 * only move or restyle it. The step field ties together the buttons, the start and end notices and
 * the stick gestures: 0 is idle, 1 to 18 wait for stick pushes, and 19 waits for the end notice.
 */
using System;
using System.Diagnostics;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;
using UWPAdvance.HID;
using UWPAdvance.Strings;
using UWPAdvance.Tools;

namespace UWPAdvance.View
{
    public sealed partial class Calibration : Page
    {
        /// <summary>
        /// Diameter in pixels of each stick circle. Half of it, 72, is the radius that targets are
        /// clamped and projected to.
        /// </summary>
        int sticks_distance_MAX;

        /// <summary>
        /// Canvas centre of the left circle. The right circle sits 200 px to its right on the same
        /// row, and each circle spans only 72 px either side, so the two circles do not overlap.
        /// </summary>
        Point left_Ellipse_origin;
        /// <summary>
        /// Diameter of the inner circle with no response. The constructor does not set it, so it
        /// starts at 0 and the percentage is measured from the very centre.
        /// </summary>
        int left_NoEffective_distance;
        int left_effective_distance;
        /// <summary>
        /// Latest left stick offset from left_Ellipse_origin in canvas pixels, written by readKey.
        /// It is about ±72 at full deflection.
        /// </summary>
        Point left_targetPoint;

        Point right_Ellipse_origin;
        int right_NoEffective_distance;
        int right_effective_distance;
        Point right_targetPoint;

        /// <summary>
        /// One image shared by the target markers of both sticks.
        /// </summary>
        private readonly BitmapImage bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_Target_Img.png"));

        private readonly BitmapImage check_Normal_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_check_Normal_Img.png"));
        private readonly BitmapImage check_Selection_bitmapImage = new BitmapImage(new Uri("ms-appx:///Assets/SticksController/Sticks_check_Selection_Img.png"));

        /// <summary>
        /// Cached shapes. Each stays null until the first Repaint creates it and adds it to
        /// myCanvas, and later calls reposition that same instance. Children are added in
        /// first-draw order, and that order decides which shape paints over which.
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

        public Calibration()
            {
                // The tip text stays hidden until a calibration starts. The geometry below must be
                // set before any report arrives, because Repaint reads it.
                this.InitializeComponent();

            LStick.Visibility = Visibility.Collapsed;
            RStick.Visibility = Visibility.Collapsed;
            TispText.Visibility = Visibility.Collapsed;
            cancelText.Text = S_Strings.getCancel();

            // 与 SticksController 相同的圆：直径 144，圆心在 myCanvas 里，有效区为整个圆
            sticks_distance_MAX = 144;
            left_Ellipse_origin = new Point(150, 150);
            right_Ellipse_origin = new Point(350, 150);
            left_effective_distance = sticks_distance_MAX;
            right_effective_distance = sticks_distance_MAX;
        }

        private void Calibration_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard focus goes to calibrationText. Each notice routes to the matching public
            // method on this instance: raw reports, calibration start and calibration end.
            calibrationText.Focus(FocusState.Keyboard);
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_ReadKey, this, nameof(readKey));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_StartCalibration, this, nameof(StartCalibration));
            NoticeTools.Instance.addNotice(SHNotificationString.Notification_EndCalibration, this, nameof(EndCalibration));
        }

        // 校准页是 viewtipGrid 的子元素，不经过导航，OnNavigatedFrom 不会被调用
        private void Calibration_Unloaded(object sender, RoutedEventArgs e)
        {
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_StartCalibration, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_EndCalibration, this);
        }

        /// <summary>
        /// Removes the same three notices when the page is navigated away from.
        /// </summary>
        protected sealed override void OnNavigatedFrom(NavigationEventArgs e)
        {
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_ReadKey, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_StartCalibration, this);
            NoticeTools.Instance.removeNotice(SHNotificationString.Notification_EndCalibration, this);
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Marks the left-stick direction keys as handled so they go no further. Stick movement is
        /// read from raw reports in readKey instead.
        /// </summary>
        private void Calibration_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.OriginalKey == Windows.System.VirtualKey.GamepadLeftThumbstickLeft ||
                e.OriginalKey == Windows.System.VirtualKey.GamepadLeftThumbstickDown ||
                e.OriginalKey == Windows.System.VirtualKey.GamepadLeftThumbstickRight ||
                e.OriginalKey == Windows.System.VirtualKey.GamepadLeftThumbstickUp)
            {
                e.Handled = true;
            }
        }

        public void readKey(object parameter)
        {
            // Reads four signed 16-bit axes at byte offsets 6, 8, 10 and 12: left X, left Y, right
            // X, right Y. BitConverter throws if the array holds fewer than 14 bytes.
            byte[] inputData = (byte[])parameter;

            int x = BitConverter.ToInt16(inputData, 6);
            int y = BitConverter.ToInt16(inputData, 8);
            // The complement ~y equals -y-1, which flips the sign so that negative Y means toward
            // the top of the canvas, as getDirection and RefreshStep expect. For example, 32767
            // becomes -32768 and -32768 becomes 32767.
            y = ~y;
            int x1 = BitConverter.ToInt16(inputData, 10);
            int y1 = ~BitConverter.ToInt16(inputData, 12);

            // Scales ±32768 down to ±128 and truncates toward zero: 32767 gives 127, -32768 gives
            // -128, and 16384 gives 64.
            int conversion_x = (int)(x * 1.0f / 32768 * 128);
            int conversion_y = (int)(y * 1.0f / 32768 * 128);
            int conversion_r_x = (int)(x1 * 1.0f / 32768 * 128);
            int conversion_r_y = (int)(y1 * 1.0f / 32768 * 128);
            Debug.WriteLine("conversion_x:" + conversion_x + "---conversion_y:" + conversion_y + "---conversion_r_x:" + conversion_r_x + "---conversion_r_y:" + conversion_r_y);
            // RefreshStep receives the values before the dead zone below, so calibration gestures
            // are judged on the full scaled range.
            RefreshStep(conversion_x, conversion_y, conversion_r_x, conversion_r_y);
            // Dead zone: values from -4 to 4 become 0. Exact zeros are also what let getDirection
            // report pure up, down, left or right.
            if (conversion_x < 5 && conversion_x > -5) { conversion_x = 0; }
            if (conversion_y < 5 && conversion_y > -5) { conversion_y = 0; }
            if (conversion_r_x < 5 && conversion_r_x > -5) { conversion_r_x = 0; }
            if (conversion_r_y < 5 && conversion_r_y > -5) { conversion_r_y = 0; }
            // Maps ±128 onto pixels. 127 / 255 * 144 ≈ 71.7, and -128 gives ≈ -72.3, so full
            // deflection lands on the 72 px radius, slightly past it on the negative side.
            float targetX = conversion_x * 1.0f / 255 * sticks_distance_MAX;
            float targetY = conversion_y * 1.0f / 255 * sticks_distance_MAX;
            left_targetPoint = new Point(targetX, targetY);
            float target_rX = conversion_r_x * 1.0f / 255 * sticks_distance_MAX;
            float target_rY = conversion_r_y * 1.0f / 255 * sticks_distance_MAX;
            right_targetPoint = new Point(target_rX, target_rY);
            Repaint();
        }

        private void Repaint()
        {
            drawLeft_Ellipse();
            drawRight_Ellipse();
        }

        private void drawLeft_Ellipse()
        {
            // The background is drawn first, so it is created first and stays beneath the other
            // shapes. The false flag only selects which set of cached shapes is reused: this left
            // stick uses the fields named Right, and drawRight_Ellipse passes true and uses the
            // Left fields.
            drawEllipse_Bg(left_Ellipse_origin, sticks_distance_MAX, ref ellipse_Left_Bg);
            draw_basicEllipse(left_Ellipse_origin, left_targetPoint,
                left_effective_distance, left_NoEffective_distance, false);
        }

        private void drawRight_Ellipse()
        {
            drawEllipse_Bg(right_Ellipse_origin, sticks_distance_MAX, ref ellipse_Right_Bg);
            draw_basicEllipse(right_Ellipse_origin, right_targetPoint,
                right_effective_distance, right_NoEffective_distance, true);
        }

        SticksDirection getDirection(Point point)
        {
            // Classifies by sign in screen axes, where negative Y is up. The exact-zero tests
            // match an axis direction only when a coordinate is exactly 0, as the dead zone
            // produces. (0,0) falls through to None.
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
            return SticksDirection.SticksDirection_None;
        }

        Point getDistance(Point origin, Point targetPoint, int radius)
        {
            // Returns targetPoint unchanged when it lies within 72 px of the centre, and otherwise
            // scales it back onto that circle. The width and height offsets are added and then
            // removed, so center minus origin always equals targetPoint, whatever radius is
            // passed.
            int width = (int)(radius * 0.5);
            int height = (int)(radius * 0.5);

            //用摇杆响应的半径做边界判断，如果超过了摇杆最大半径，就跳到边缘
            double targetImgL = origin.X - width * 0.5f + targetPoint.X;
            double targetImgT = origin.Y - height * 0.5f + targetPoint.Y;

            Point center = new Point(targetImgL + width * 0.5, targetImgT + height * 0.5);

            Point pointDistance = new Point(Math.Abs(center.X - origin.X), Math.Abs(center.Y - origin.Y));
            double distanceF = Math.Sqrt(pointDistance.X * pointDistance.X + pointDistance.Y * pointDistance.Y);

            Point point = new Point(targetPoint.X, targetPoint.Y);
            if (distanceF * 2 > sticks_distance_MAX)
            {
                // XX and YY are how far |X| and |Y| reach past the circle: |X|·(1 - 72/d). For
                // example, (-72.3, 0) has d = 72.3 and XX ≈ 0.3; the Left direction gives xx ≈
                // -0.3, and the result is (-72, 0).
                double XYMAX = (sticks_distance_MAX * 0.5);
                double XX = (pointDistance.X - (pointDistance.X * XYMAX / distanceF));
                double YY = (pointDistance.Y - (pointDistance.Y * XYMAX / distanceF));

                // The direction restores the signs that Math.Abs removed, so subtracting (xx, yy)
                // pulls the point toward the centre along the same ray. None cannot reach this
                // branch, because d is 0 there.
                SticksDirection direction = getDirection(targetPoint);
                double xx = XX;
                double yy = YY;
                if (direction == SticksDirection.SticksDirection_Up)
                {
                    xx = 0;
                    yy = -YY;
                }
                else if (direction == SticksDirection.SticksDirection_Up_Right)
                {
                    yy = -YY;
                }
                else if (direction == SticksDirection.SticksDirection_Right)
                {
                    yy = 0;
                    xx = XX;
                }
                else if (direction == SticksDirection.SticksDirection_Down_Right)
                {
                    yy = YY;
                    xx = XX;
                }
                else if (direction == SticksDirection.SticksDirection_Down)
                {
                    yy = YY;
                    xx = 0;
                }
                else if (direction == SticksDirection.SticksDirection_Down_Left)
                {
                    yy = YY;
                    xx = -XX;
                }
                else if (direction == SticksDirection.SticksDirection_Left)
                {
                    yy = 0;
                    xx = -XX;
                }
                else if (direction == SticksDirection.SticksDirection_Up_Left)
                {
                    yy = -YY;
                    xx = -XX;
                }
                // Diagonal example: (71.7, -72.3) has d ≈ 101.8, so it is scaled by 72/101.8 ≈
                // 0.707 to about (50.7, -51.1).
                point = new Point(targetPoint.X - xx, targetPoint.Y - yy);
            }

            return point;
        }

        // 获取摇杆百分比
        float getPercentage(Point targetPoint, float effective, float noEffective)
        {
            //得到中心和靶标中心的距离
            double distance = Math.Sqrt(targetPoint.X * targetPoint.X + targetPoint.Y * targetPoint.Y);

            //响应区的半径
            double effectiveRadius = (noEffective * 0.5);
            // The percentage runs from the inner radius to the outer one: (d - noEffective/2) /
            // (effective/2 - noEffective/2) · 100. With 144 and 0, d = 36 gives 50.
            double percentageFConvert = distance - effectiveRadius;
            float percentageF = 0.0f;
            // Distances at or inside the inner radius stay at 0, which hides the label in
            // draw_String.
            if (percentageFConvert > 0)
            {
                percentageF = (float)(percentageFConvert / ((effective * 0.5 - effectiveRadius)) * 100);
                // The extra 0.5 makes the later (int) truncation round to nearest: 36 px shows 50,
                // and 72 px gives 100.5, clamped to 100. If effective equals noEffective, the
                // divisor is zero, and any positive distance then gives infinity, which clamps to
                // 100.
                percentageF += 0.5f;
                if (percentageF < 0) { percentageF = 0; }
                if (percentageF > 100) { percentageF = 100; }
            }

            return percentageF;
        }

        private void drawEllipse_Bg(Point origin, int distance, ref Ellipse ellipse)
        {
            // Dark translucent fill with a light grey outline, the same diameter as the effective
            // circle drawn over it.
            drawEllipse(origin, distance,
                Color.FromArgb(200, 23, 23, 23), Color.FromArgb(255, 187, 187, 187), ref ellipse);
        }

        private void draw_basicEllipse(Point origin, Point targetPoint,
            int effective_distance, int NoEffective_distance, bool isLeft)
        {
            // The clamped point drives the percentage, the connecting line and the target image.
            // The solid dot and the label get the raw target and project it themselves. The 16 has
            // no effect on the result.
            Point point = getDistance(origin, targetPoint, 16);

            float percentageF = getPercentage(point, effective_distance, NoEffective_distance);

            bool isHighlightColor = false;
            // With effective 144 and no inner circle, 99 is reached from about 70.9 px, so the
            // outline turns white only near full deflection.
            if (percentageF >= 99.0f)
            {
                isHighlightColor = true;
            }

            if (isLeft)
            {
                draw_effective_Ellipse(origin, effective_distance, isHighlightColor, ref ellipse_Left_effective);
                draw_NoEffective_Ellipse(origin, NoEffective_distance, ref ellipse_Left_NoEffective);
                // A fixed cross, 22 px each way from the centre.
                draw_dpadLine(origin, 22, ref line_Left_one, ref line_Left_two);
                drawEllipse1(targetPoint, origin, 12, Color.FromArgb(255, 128, 213, 255), Colors.Transparent, ref ellipse_Left_Solid);
                draw_Line_TargetEllipse(origin, point, isLeft, ref line_Left_target, ref image_Left_target);
                draw_String(origin, targetPoint, percentageF, getDirection(targetPoint), ref textBlock_Left);
            }
            else
            {
                draw_effective_Ellipse(origin, effective_distance, isHighlightColor, ref ellipse_Right_effective);
                draw_NoEffective_Ellipse(origin, NoEffective_distance, ref ellipse_Right_NoEffective);
                draw_dpadLine(origin, 22, ref line_Right_one, ref line_Right_two);
                drawEllipse1(targetPoint, origin, 12, Color.FromArgb(255, 128, 213, 255), Colors.Transparent, ref ellipse_Right_Solid);
                draw_Line_TargetEllipse(origin, point, isLeft, ref line_Right_target, ref image_Right_target);
                draw_String(origin, targetPoint, percentageF, getDirection(targetPoint), ref textBlock_Right);
            }
        }

        private void draw_effective_Ellipse(Point origin, int distance, bool isHighlightColor, ref Ellipse ellipse)
        {
            if (isHighlightColor == false)
            {
                drawEllipse(origin, distance,
                Color.FromArgb(80, 128, 213, 255), Colors.Transparent, ref ellipse);
            }
            else
            {
                drawEllipse(origin, distance,
                Color.FromArgb(80, 128, 213, 255), Colors.White, ref ellipse);
            }
        }

        private void draw_NoEffective_Ellipse(Point origin, int distance, ref Ellipse ellipse)
        {
            // With NoEffective_distance at 0, this circle has zero size.
            drawEllipse(origin, distance,
                Color.FromArgb(200, 23, 23, 23), Colors.Transparent, ref ellipse);
        }

        private void draw_dpadLine(Point origin, int width, ref Line oneLine, ref Line twoLine)
        {
            // Position is set only when the line is created. The origins never change after the
            // constructor, so the lines never need moving.
            if (oneLine == null)
            {
                oneLine = new Line();
                myCanvas.Children.Add(oneLine);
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
                myCanvas.Children.Add(twoLine);
                twoLine.X1 = origin.X;
                twoLine.X2 = origin.X;
                twoLine.Y1 = origin.Y - width;
                twoLine.Y2 = origin.Y + width;
                twoLine.Stroke = new SolidColorBrush(Color.FromArgb(76, 187, 187, 187));
                twoLine.StrokeThickness = 1;
            }
        }

        private void draw_Line_TargetEllipse(Point origin, Point targetPoint, bool isLeft, ref Line line, ref Image image)
        {
            int width = 2;
            if (line == null)
            {
                line = new Line();
                myCanvas.Children.Add(line);
                line.Stroke = new SolidColorBrush(Color.FromArgb(255, 128, 213, 255));
                line.StrokeThickness = width;
            }
            // With width 2, the X1 offset works out to 0, so the line starts at origin.X, one
            // pixel lower, and ends at origin + targetPoint.
            line.X1 = origin.X - width * 0.5 + 1;
            line.X2 = origin.X + targetPoint.X;
            line.Y1 = origin.Y + 1;
            line.Y2 = origin.Y + targetPoint.Y;

            if (image == null)
            {
                image = new Image();
                myCanvas.Children.Add(image);
                image.Source = bitmapImage;
                image.Width = 48;
                image.Height = 48;
                // Smaller on Xbox. The size is fixed when the image is created.
                if (DeviceTypeHelper.IsXbox())
                {
                    image.Width = 33;
                    image.Height = 33;
                }
            }
            // Centres the image on the line's end. For example, left origin 150, target X 50.7 and
            // a 48 px image give 150 - 24 + 50.7 = 176.
            int imageX = (int)(origin.X - image.Width * 0.5 + targetPoint.X);
            int imageY = (int)(origin.Y - image.Height * 0.5 + targetPoint.Y);
            Canvas.SetLeft(image, imageX);
            Canvas.SetTop(image, imageY);
        }

        private void draw_String(Point origin, Point targetPoint, float percentage,
            SticksDirection direction, ref TextBlock textBlock)
        {
            // Truncation, which rounds because getPercentage added 0.5. A value of 0 hides the
            // label.
            int intString = (int)percentage;
            if (intString > 0)
            {
                const int padd = 10;
                const int width = 40;
                const int height = 30;

                // 把数值转换到圆周上
                int pointX = (int)(targetPoint.X + sticks_distance_MAX * 0.5);
                int pointY = (int)(targetPoint.Y + sticks_distance_MAX * 0.5);

                // 判断一下是否在边缘，是就拉出来
                if ((pointX - (int)(sticks_distance_MAX * 0.5)) * (pointX - (int)(sticks_distance_MAX * 0.5))
                   + (pointY - (int)(sticks_distance_MAX * 0.5)) * (pointY - (int)(sticks_distance_MAX * 0.5))
                   > (int)(sticks_distance_MAX * 0.5) * (int)(sticks_distance_MAX * 0.5))
                {
                    // Points outside the 72 px circle are projected onto it. The angle is turned
                    // into degrees and back with 3.14. For example, (71.7, -72.3) gives (143, 0);
                    // the offset (71, -72) has a squared length of 10225, which is over 5184; the
                    // angle is about -45.4°, giving about (122, 20). An axis target such as
                    // (-72.3, 0) truncates to an offset of exactly 72 and is left alone.
                    double b = Math.Atan2((pointY - (int)(sticks_distance_MAX * 0.5)), (pointX - (int)(sticks_distance_MAX * 0.5))) * (180 / Math.PI);
                    pointX = (int)((int)(sticks_distance_MAX * 0.5) + (int)(sticks_distance_MAX * 0.5) * Math.Cos(b * 3.14 / 180));
                    pointY = (int)((int)(sticks_distance_MAX * 0.5) + (int)(sticks_distance_MAX * 0.5) * Math.Sin(b * 3.14 / 180));
                }

                // Moves from local to canvas coordinates. For the left origin of 150, this adds
                // 78.
                pointX += (int)(origin.X - (int)(sticks_distance_MAX * 0.5));
                pointY += (int)(origin.Y - (int)(sticks_distance_MAX * 0.5));

                string numberText = intString.ToString();

                if (textBlock == null)
                {
                    textBlock = new TextBlock();
                    myCanvas.Children.Add(textBlock);
                    textBlock.FontSize = 16;
                    // The colour is chosen once, at creation, from the current product ID. A later
                    // change of ID does not recolour the label.
                    if (PIDVID.current_PID == PIDVID.UltimateWired_PID)
                    {
                        textBlock.Foreground = new SolidColorBrush(Color.FromArgb(255, 187, 187, 187));
                    }
                    else
                    {
                        textBlock.Foreground = new SolidColorBrush(Colors.White);
                    }
                    textBlock.Width = width;
                    textBlock.Height = height;
                    textBlock.VerticalAlignment = VerticalAlignment.Center;
                    textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                }
                textBlock.Visibility = Visibility.Visible;
                textBlock.Text = numberText;
                // Places the 40×30 label 10 px away from the anchor on the side of the push: Down
                // and Down-Right put it below right; Right, Up-Right and Up put it above right (y
                // - 40); Up-Left and Left put it above left (x - 50); Down-Left puts it below
                // left. None only arises at (0,0), where the percentage is 0 and this branch is
                // skipped.
                if (direction == SticksDirection.SticksDirection_Down || direction == SticksDirection.SticksDirection_Down_Right)
                {
                    pointX += padd;
                    pointY += padd;
                }
                else if (direction == SticksDirection.SticksDirection_Right || direction == SticksDirection.SticksDirection_Up_Right
                    || direction == SticksDirection.SticksDirection_Up)
                {
                    pointX += padd;
                    pointY = pointY - padd - height;
                }
                else if (direction == SticksDirection.SticksDirection_Up_Left || direction == SticksDirection.SticksDirection_Left)
                {
                    pointX = pointX - padd - width;
                    pointY = pointY - padd - height;
                }
                else if (direction == SticksDirection.SticksDirection_Down_Left)
                {
                    pointX = pointX - padd - width;
                    pointY += padd;
                }
                Canvas.SetLeft(textBlock, pointX);
                Canvas.SetTop(textBlock, pointY);
            }
            else
            {
                if (textBlock != null)
                {
                    // The label is collapsed, not removed, so the same TextBlock reappears once
                    // the percentage is positive again.
                    textBlock.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void drawEllipse(Point origin, int distance, Color fillColor, Color StrokeColor, ref Ellipse ellipse)
        {
            if (ellipse == null)
            {
                ellipse = new Ellipse();
                myCanvas.Children.Add(ellipse);
                ellipse.StrokeThickness = 1;
            }
            // Size is the diameter, and the shape is centred on origin. Fresh brushes are assigned
            // on every call.
            ellipse.Width = distance;
            ellipse.Height = distance;
            ellipse.Fill = new SolidColorBrush(fillColor);
            ellipse.Stroke = new SolidColorBrush(StrokeColor);
            int imageX = (int)(origin.X - distance * 0.5f);
            int imageY = (int)(origin.Y - distance * 0.5f);
            Canvas.SetLeft(ellipse, imageX);
            Canvas.SetTop(ellipse, imageY);
        }

        private void drawEllipse1(Point targetPoint, Point origin, int distance, Color fillColor, Color StrokeColor, ref Ellipse ellipse)
        {
            if (ellipse == null)
            {
                ellipse = new Ellipse();
                myCanvas.Children.Add(ellipse);
                ellipse.StrokeThickness = 1;
            }
            ellipse.Width = distance;
            ellipse.Height = distance;
            ellipse.Fill = new SolidColorBrush(fillColor);
            ellipse.Stroke = new SolidColorBrush(StrokeColor);
            // Centres a 12 px dot on the target. The target is first clamped in whole pixels onto
            // the 72 px circle, with the same projection draw_String uses.
            int imageX = (int)(targetPoint.X + (int)(sticks_distance_MAX * 0.5));
            int imageY = (int)(targetPoint.Y + (int)(sticks_distance_MAX * 0.5));
            if ((imageX - (int)(sticks_distance_MAX * 0.5)) * (imageX - (int)(sticks_distance_MAX * 0.5))
               + (imageY - (int)(sticks_distance_MAX * 0.5)) * (imageY - (int)(sticks_distance_MAX * 0.5))
               > (int)(sticks_distance_MAX * 0.5) * (int)(sticks_distance_MAX * 0.5))
            {
                double b = Math.Atan2((imageY - (int)(sticks_distance_MAX * 0.5)), (imageX - (int)(sticks_distance_MAX * 0.5))) * (180 / Math.PI);
                imageX = (int)((int)(sticks_distance_MAX * 0.5) + (int)(sticks_distance_MAX * 0.5) * Math.Cos(b * 3.14 / 180));
                imageY = (int)((int)(sticks_distance_MAX * 0.5) + (int)(sticks_distance_MAX * 0.5) * Math.Sin(b * 3.14 / 180));
            }
            // Subtracts half the dot and 72 to turn the local box position into a canvas position.
            imageX += (int)(origin.X - distance * 0.5 - (int)(sticks_distance_MAX * 0.5));
            imageY += (int)(origin.Y - distance * 0.5 - (int)(sticks_distance_MAX * 0.5));
            Canvas.SetLeft(ellipse, imageX);
            Canvas.SetTop(ellipse, imageY);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // hideViewTip gets 2 while idle (step 0) and 0 once a calibration has begun.
            if (step == 0)
            {
                Const.mainPage.hideViewTip(2);

            }
            else
            {
                Const.mainPage.hideViewTip(0);
            }
        }

        private void calibrationButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when idle. Step stays 0 until the StartCalibration notice reaches
            // StartCalibration.
            if (step == 0)
            {
                SHCustomChannel.Calibrationstart();
            }
        }

        /// <summary>
        /// Calibration progress: 0 idle, 1–9 left-stick pushes, 10–18 right-stick pushes, 19
        /// waiting for the end notice.
        /// </summary>
        private int step;

        public void StartCalibration(object parameter)
        {
            // From idle this enters step 1. At 19 it closes the tip and returns to idle. Any other
            // step ignores the notice, and since 1 is not 19, one call never does both.
            if (step == 0)
            {
                calibrationButton.IsEnabled = false;
                calibrationText.Foreground = new SolidColorBrush(Const.mappingLineColor);
                calibrationText.Text = S_Strings.getCalibrating();
                TispText.Text = S_Strings.getLStart();
                TispText.Visibility = Visibility.Visible;
                step = 1;
            }

            if (step == 19)
            {
                Const.mainPage.hideViewTip(1);
                step = 0;
            }
        }
        
        public void EndCalibration(object parameter)
        {
            // Acts only after the last push has set step 19. At any other step the notice is
            // ignored.
            if (step == 19)
            {
                Const.mainPage.hideViewTip(1);
                step = 0;
            }
        }

        /// <summary>
        /// Returns to idle without restoring the button, texts or tip.
        /// </summary>
        public void resetStep()
        {
            step = 0;
        }


        /// <summary>
        /// Each step waits for one push: up, right, down, left twice, then up, first on the left
        /// stick (1–9) and then on the right (10–18). The checks are separate ifs in rising order,
        /// so when 9 becomes 10 the right-stick up check runs in the same call and can also pass.
        /// </summary>
        private void RefreshStep(int x, int y, int r_x, int r_y)
        {
            if (step == 1 || step == 5 || step == 9)
            {
                // A push counts when the cross axis is within ±29, the main axis is past 120, and
                // the length is at least 127. So y = -127 always passes, and y = -126 needs |x| of
                // at least 16, because 15876 + 256 ≥ 16129.
                if (x > -30 && x < 30 && y < -120 && x * x + y * y >= 127 * 127)
                {
                    if (step == 9)
                    {
                        // After the ninth left push, the tip switches to the right-stick prompt.
                        TispText.Text = S_Strings.getRStart();
                    }
                    step++;
                }
            }
            if (step == 2 || step == 6)
            {
                // Right push: x past 120, y within ±29, length at least 127.
                if (y > -30 && y < 30 && x > 120 && x * x + y * y >= 127 * 127)
                {
                    step++;
                }
            }
            if (step == 3 || step == 7)
            {
                // Down push. Scaled values reach only 127 in the positive direction, so y = 127
                // passes for any x in range.
                if (x > -30 && x < 30 && y > 120 && x * x + y * y >= 127 * 127)
                {
                    step++;
                }
            }
            if (step == 4 || step == 8)
            {
                // Left push, the last of each left-stick lap of four.
                if (y > -30 && y < 30 && x < -120 && x * x + y * y >= 127 * 127)
                {
                    step++;
                }
            }

            if (step == 10 || step == 14 || step == 18)
            {
                if (r_x > -30 && r_x < 30 && r_y < -120 && r_x * r_x + r_y * r_y >= 127 * 127)
                {
                    if (step == 18)
                    {
                        // The final right-stick up push requests the end of calibration and moves
                        // to 19, where EndCalibration or StartCalibration closes the tip.
                        SHCustomChannel.Calibrationend();
                    }
                    step++;
                }
            }
            if (step == 11 || step == 15)
            {
                // Right-stick right push, using the same thresholds as the left stick.
                if (r_y > -30 && r_y < 30 && r_x > 120 && r_x * r_x + r_y * r_y >= 127 * 127)
                {
                    step++;
                }
            }
            if (step == 12 || step == 16)
            {
                // Right-stick down push.
                if (r_x > -30 && r_x < 30 && r_y > 120 && r_x * r_x + r_y * r_y >= 127 * 127)
                {
                    step++;
                }
            }
            if (step == 13 || step == 17)
            {
                // Right-stick left push. It leads back to an up check at 14, or at 18 for the last
                // push.
                if (r_y > -30 && r_y < 30 && r_x < -120 && r_x * r_x + r_y * r_y >= 127 * 127)
                {
                    step++;
                }
            }
        }
    }
}
