/*
 * Plays a short frame animation on the page's image to show a vibration level. Each start method
 * stores the target level, sets the step to -1 and starts a periodic thread-pool timer. Each tick
 * advances the step, maps it to a frame through getProperrange and hands the image update to the
 * UI thread through Tools.MainThread. A non-null Timer marks a run in progress. It is cleared, and
 * the normal frame restored, from inside that UI-thread callback.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.System.Threading;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace UWPAdvance.Vibration
{
    public sealed partial class VibrationAnimation : Page
    {
        /// <summary>
        /// Ticks in the current run; the run stops once this passes animationTotalCount, so a run
        /// lasts six ticks.
        /// </summary>
        private int animationCount = 0;
        /// <summary>
        /// Tick period in seconds, read only when a run starts; at 0.25 a six-tick run lasts about
        /// 1.5 seconds.
        /// </summary>
        public float outTimer = 0.25f;


        ThreadPoolTimer Timer = null;
        BitmapImage normal;
        BitmapImage highlight;
        BitmapImage highlight1;
        BitmapImage highlight2;
        BitmapImage highlight3;
        BitmapImage highlight4;
        BitmapImage highlight5;

        private int animationTotalCount = 5;

        /// <summary>
        /// currentLv starts each run at -1 so that the first tick's increment lands on frame 0.
        /// </summary>
        private int setLv = 5;
        private int currentLv = 5;
        public VibrationAnimation()
        {
            this.InitializeComponent();


            String normal_url = "/Assets/XboxWired/vibration/Vibration_Normal.png";
            normal = new BitmapImage(new Uri(this.BaseUri, normal_url));

            String highlight_url = "/Assets/XboxWired/vibration/Vibration_Highlight.png";
            highlight = new BitmapImage(new Uri(this.BaseUri, highlight_url));

            String highlight_1 = "/Assets/XboxWired/vibration/Vibration_Highlight_1.png";
            highlight1 = new BitmapImage(new Uri(this.BaseUri, highlight_1));

            String highlight_2 = "/Assets/XboxWired/vibration/Vibration_Highlight_2.png";
            highlight2 = new BitmapImage(new Uri(this.BaseUri, highlight_2));

            String highlight_3 = "/Assets/XboxWired/vibration/Vibration_Highlight_3.png";
            highlight3 = new BitmapImage(new Uri(this.BaseUri, highlight_3));

            String highlight_4 = "/Assets/XboxWired/vibration/Vibration_Highlight_4.png";
            highlight4 = new BitmapImage(new Uri(this.BaseUri, highlight_4));

            String highlight_5 = "/Assets/XboxWired/vibration/Vibration_Highlight_5.png";
            highlight5 = new BitmapImage(new Uri(this.BaseUri, highlight_5));
        }


        /// <summary>
        /// Restarts unconditionally: a running timer is cancelled and its tick count cleared, so a
        /// new level interrupts the old run part way through.
        /// </summary>
        public void startAnimation(int lv)
        {
            if (Timer != null)
            {
                Timer.Cancel();
                animationCount = 0;
                Timer = null;
            }
            setLv = lv;

            currentLv = -1;

            TimeSpan period = TimeSpan.FromSeconds(outTimer);

            Timer = ThreadPoolTimer.CreatePeriodicTimer(
                    new TimerElapsedHandler(animation),
                    period
                    );
        }

        /// <summary>
        /// Ignores the call while a run is in progress, since Timer stays non-null until the tick
        /// callback stops it; every path that clears Timer also zeroes animationCount.
        /// </summary>
        public void startAnimationIfIdle(int lv)
        {
            if (Timer != null)
            {
                return;
            }

            setLv = lv;
            currentLv = -1;
            TimeSpan period = TimeSpan.FromSeconds(outTimer);

            Timer = ThreadPoolTimer.CreatePeriodicTimer(
                    new TimerElapsedHandler(animation),
                    period
                    );


        }


        /// <summary>
        /// Runs on a thread-pool thread and dispatches the image work to the UI thread. With setLv
        /// 3, steps 0 to 5 give frames highlight, 1, 2, 3, highlight, highlight. On the sixth tick
        /// animationCount reaches 6, the timer stops and the image returns to normal.
        /// </summary>
        private async void animation(ThreadPoolTimer timer)
        {
            currentLv++;

            int animationLv = getProperrange(currentLv, setLv);

            Tools.MainThread.Instance.Invoke(() =>
            {
                // Frame values above 5 match no branch and leave the previous frame showing.
                if (animationLv == 0)
                {
                    image.Source = highlight;
                }
                if (animationLv == 1)
                {
                    image.Source = highlight1;
                }
                if (animationLv == 2)
                {
                    image.Source = highlight2;
                }
                if (animationLv == 3)
                {
                    image.Source = highlight3;
                }
                if (animationLv == 4)
                {
                    image.Source = highlight4;
                }
                if (animationLv == 5)
                {
                    image.Source = highlight5;
                }

                animationCount++;

                if (animationCount > animationTotalCount)
                {
                    if (Timer != null)
                    {
                        Timer.Cancel();
                        Timer = null;
                        animationCount = 0;
                        image.Source = normal;
                    }

                }
            }, CoreDispatcherPriority.Normal);
        }

        /// <summary>
        /// Steps past maxLv wrap to frame 0 instead of staying at maxLv, so getProperrange(4, 3)
        /// returns 0.
        /// </summary>
        private int getProperrange(int lv, int maxLv)
        {
            if (lv > maxLv)
            {
                return 0;
            }
            else
            {
                return lv;
            }
        }


    }
}
