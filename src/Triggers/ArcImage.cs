/*
 * A Canvas control that draws a cursor image at a point on a circle and, optionally, a text label
 * next to it. Radius, Thickness, StartAngle, rangeString and isLeft are dependency properties that
 * share one change callback. Each change resizes the control to the circle's bounds and redraws it
 * from scratch. The bitmap is loaded, and the first draw happens, only when the control raises
 * Loaded. StartAngle is in degrees, with 0 pointing straight up and values increasing clockwise.
 */
namespace UWPAdvance.Triggers
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using UWPAdvance.Tools;
    using Windows.Foundation;
    using Windows.UI;
    using Windows.UI.Core;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Imaging;

    public sealed class ArcImage : Windows.UI.Xaml.Controls.Canvas
    {
        /// <summary>
        /// Degree-to-radian factor; for example, 90 * RADIANS = π/2.
        /// </summary>
        private static double RADIANS = Math.PI / 180;
        private Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage;
        /// <summary>
        /// Side length in pixels of the square cursor image, 33 on Xbox and 48 elsewhere. It sets
        /// the image size and also shifts the centre point so that the image is centred on the
        /// circle.
        /// </summary>
        private int ImageWidthAndHeight;

        public ArcImage()
        {
            //光标大小同 SticksController 的摇杆光标
            ImageWidthAndHeight = DeviceTypeHelper.IsXbox() ? 33 : 48;
            // Loading the bitmap and the first draw wait for Loaded; property changes made before
            // then still redraw, but while bitmapImage is unset.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            bitmapImage = new BitmapImage(new Uri(this.BaseUri, "/Assets/XboxWired/sticks/sticks_cursor.png"));
            SetControlSize();
            Draw();
        }
        public static readonly DependencyProperty RadiusProperty =
        DependencyProperty.Register("Radius",
 typeof(double),
 typeof(ArcImage),
 new PropertyMetadata(50.0, OnDrawPropertyChanged));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly DependencyProperty ThicknessProperty =
        DependencyProperty.Register("Thickness",
 typeof(double),
 typeof(ArcImage),
 new PropertyMetadata(2.0, OnDrawPropertyChanged));

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public static readonly DependencyProperty StartAngleProperty =
        DependencyProperty.Register("StartAngle",
 typeof(double),
 typeof(ArcImage),
 new PropertyMetadata(0.0, OnDrawPropertyChanged));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public static readonly DependencyProperty rangeStringProperty =
        DependencyProperty.Register("rangeString",
     typeof(String),
     typeof(ArcImage),
     new PropertyMetadata("0", OnDrawPropertyChanged));

        public string rangeString
        {
            get { return (string)GetValue(rangeStringProperty); }
            set { SetValue(rangeStringProperty, value); }
        }

        public static readonly DependencyProperty isLeftProperty =
     DependencyProperty.Register("isLeft",
  typeof(bool),
  typeof(ArcImage),
  new PropertyMetadata(true, OnDrawPropertyChanged));

        public bool isLeft
        {
            get { return (bool)GetValue(isLeftProperty); }
            set { SetValue(isLeftProperty, value); }
        }

        /// <summary>
        /// Shared by every registered property, so any change recomputes the size and rebuilds the
        /// children.
        /// </summary>
        private static void OnDrawPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ArcImage i = d as ArcImage;

            i.SetControlSize();
            i.Draw();
        }

        private void SetControlSize()
        {
            // The diameter plus the stroke thickness; the defaults 50 and 2 give 102.
            Width = (Radius * 2) + Thickness;
            Height = (Radius * 2) + Thickness;
        }

        private Point GetCenterPoint()
        {
            // Returns the circle centre minus half the image size, which is the image's top-left
            // corner when the image is centred there. With the defaults on a non-Xbox device, each
            // coordinate is 50 + 1 - 24 = 27.
            return new Point(Radius + (Thickness / 2) - ImageWidthAndHeight * 0.5f, Radius + (Thickness / 2) - ImageWidthAndHeight * 0.5f);
        }

        private void Draw()
        {
           
            // Clearing first means each redraw replaces the previous image and label instead of
            // stacking new ones.
            Children.Clear();

            // p1 is the image's top-left corner, moved out along the circle to StartAngle.
            Point p1 = ScaleUnitCirclePoint(GetCenterPoint(), StartAngle, Radius);

            Image img = new Image();
            img.Source = bitmapImage;
            img.Width = ImageWidthAndHeight;
            img.Height = ImageWidthAndHeight;
            Canvas.SetLeft(img, p1.X);
            Canvas.SetTop(img, p1.Y);
            Children.Add(img);

            // The string "0" suppresses the label; any other text is drawn.
            if (!rangeString.Equals("0"))
            {
                TextBlock tb = new TextBlock();
                tb.FontSize = 16;
                tb.Foreground = new SolidColorBrush(Windows.UI.Colors.White);
                tb.VerticalAlignment = VerticalAlignment.Center;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                tb.Text = rangeString;
                tb.Width = 45;
                int width = 45;
                int height = 45;
                int padding = 25;
                if(DeviceTypeHelper.IsXbox())
                {
                    tb.Width = 31;
                    width = 31;
                    height = 31;
                    padding = 10;
                }
                // The label's top sits one label height below the image's top edge: 45 pixels, or
                // 31 on Xbox.
                height = (int)(p1.Y + height);
                // On the right-hand control the label goes left of the image at p1.X - 45 + 25
                // (for example, 100 gives 80). On the left-hand control it goes right of the image
                // at p1.X + 45.
                if (!isLeft)
                {
                    tb.HorizontalAlignment = HorizontalAlignment.Right;
                    width = (int)(p1.X - tb.Width) + padding;
                }
                else
                {
                    width = (int)(p1.X + width);
                }

                Canvas.SetLeft(tb, width);
                Canvas.SetTop(tb, height);
                Children.Add(tb);
            }
        }

        /// <summary>
        /// X grows with sin and Y shrinks with cos because screen Y increases downward, so 0° is up
        /// and 90° lands at (origin.X + radius, origin.Y).
        /// </summary>
        private static Point ScaleUnitCirclePoint(Point origin, double angle, double radius)
        {
            return new Point(origin.X + (Math.Sin(RADIANS * angle) * radius),
    origin.Y - (Math.Cos(RADIANS * angle) * radius));
        }
    }
}
