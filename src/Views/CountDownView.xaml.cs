/*
 * Shows a 3, 2, 1 countdown with a sound on each number once the view has loaded, then switches to
 * the flash view.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// CountDownView.xaml の相互作用ロジック
    /// </summary>
    public partial class CountDownView : BaseView
    {
        /// <summary>
        /// Starts at 4 so the first tick shows 3. Ticks at 1, 2 and 3 seconds show 3, 2 and 1, and
        /// the fourth tick sees 1, stops the timer and goes to the flash page.
        /// </summary>
        private int viewCount = 4;
        private Stopwatch stopWatch = new Stopwatch();

        public CountDownView()
        {
            this.InitializeComponent();
            // Hidden until the first tick, so nothing is shown during the first second.
            this.borderBrush_countdown.Visibility = Visibility.Hidden;
            this.label_countdown.Visibility = Visibility.Hidden;

            this.Loaded += new RoutedEventHandler(LoadCompleted);
        }

        private void LoadCompleted(object sender, RoutedEventArgs e)
        {
            // Send is the highest dispatcher priority, so ticks are not held behind other queued
            // work.
            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Send);

            int TIMER_INTERVAL = 1000; // ms 
            timer.Interval = new System.TimeSpan(0, 0, 0, 0, TIMER_INTERVAL);
            timer.Tick += (_sender, _e) =>
            {
                stopWatch.Restart(); //ここからスタート 
                DoEvents();

                if (this.viewCount == 1)
                {
                    timer.Stop();
                    DoEvents();
                    GoToFlashPage();
                }
                else
                {
                    this.viewCount--;
                    this.label_countdown.Content = this.viewCount;
                    this.borderBrush_countdown.Visibility = Visibility.Visible;
                    this.label_countdown.Visibility = Visibility.Visible;
                    // After the decrement viewCount is at most 3, so each displayed number plays
                    // the sound.
                    if (this.viewCount < 4)
                        SoundManager.PlaySound(SoundManager.SoundType.CoundDown);
                }
            };

            stopWatch.Start();
            timer.Start();
        }
    }
}
