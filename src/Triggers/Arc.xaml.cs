/*
 * Draws a circular arc as a Path, building its geometry once in the constructor and again whenever
 * StartAngle or EndAngle changes. Angles are degrees measured clockwise from the top.
 * ScaleUnitCirclePoint turns each angle into a point on a fixed-radius circle centred in a square
 * that leaves room for the stroke, and Draw joins the two points with one ArcSegment and assigns
 * the result to Data.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace UWPAdvance.Triggers
{
    /// <summary>
    /// 扳机范围的圆弧：在 ArcImage 所在的圆上画出 StartAngle 到 EndAngle 之间的一段（角度从正上方顺时针）
    /// </summary>
    public sealed partial class Arc : Path
    {
        /// <summary>
        /// Multiplying degrees by this factor gives radians for Math.Sin and Math.Cos.
        /// </summary>
        private static double RADIANS = Math.PI / 180;
        //与 ArcImage 的默认半径、线宽相同
        private const double Radius = 50.0;
        private const double Thickness = 2.0;

        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc), new PropertyMetadata(0.0, OnAngleChanged));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc), new PropertyMetadata(0.0, OnAngleChanged));

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public Arc()
        {
            this.InitializeComponent();
            // The extra Thickness leaves half a stroke on each side, so the square is 102 by 102.
            Width = (Radius * 2) + Thickness;
            Height = (Radius * 2) + Thickness;
            Draw();
        }

        /// <summary>
        /// Either angle changing triggers a full rebuild of the geometry.
        /// </summary>
        private static void OnAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Arc).Draw();
        }

        private void Draw()
        {
            // The half-stroke offset puts the centre at (51, 51).
            Point center = new Point(Radius + (Thickness / 2), Radius + (Thickness / 2));
            PathFigure figure = new PathFigure() { StartPoint = ScaleUnitCirclePoint(center, StartAngle, Radius) };
            // The large arc is chosen only when the span exceeds 180 degrees. From 270 to 180 the
            // span is 90, so the small arc is drawn counterclockwise.
            figure.Segments.Add(new ArcSegment()
            {
                Point = ScaleUnitCirclePoint(center, EndAngle, Radius),
                Size = new Size(Radius, Radius),
                IsLargeArc = Math.Abs(EndAngle - StartAngle) > 180,
                //右扳机从 270 画到 180：终点角度小于起点时逆时针
                SweepDirection = EndAngle >= StartAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise
            });
            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            Data = geometry;
        }

        private static Point ScaleUnitCirclePoint(Point origin, double angle, double radius)
        {
            // Y subtracts the cosine because screen Y grows downward. Angle 0 maps to (51, 1) and
            // angle 90 maps to (101, 51).
            return new Point(origin.X + (Math.Sin(RADIANS * angle) * radius),
                origin.Y - (Math.Cos(RADIANS * angle) * radius));
        }
    }
}
