/*
 * Shows the chosen level, digit type, operand count and time for the coming question, then waits
 * for the start button or moves to the countdown by itself. On load it builds and logs a new
 * question unless a retry is in progress, then shows the question count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FlashAnzanKyogi.Views {
    /// <summary>
    /// LevelDisplayView 
    /// </summary>
    public partial class LevelDisplayView : BaseView {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LevelDisplayView() {
            InitializeComponent();
            // 選択しているレベル、桁数、口数、時間を表示する

            QuestionSetting setting = QuestionManager.Instance.Settings;
            this.label_level.Content = setting.level;
            var type = setting.DigitType.ToString();
            // The DigitType enum name has its underscores removed for display.
            this.label_digit.Content = type.Replace("_",""); //_を消す
            this.label_operand.Content = setting.Number;
            this.label_time.Content = setting.TimeString;
            this.label_count.Text = "" ;

        
            this.button_start.Visibility = Visibility.Visible;
        }

        void onLoaded(object sender, RoutedEventArgs e) {

            if (QuestionManager.Instance.IsQuestionAgin)
            { //リトライの場合はスタートボタンを隠す
                this.button_start.Visibility = Visibility.Hidden;
            }else
            {//通常の場合は問題を作成する
                QuestionManager.Instance.MakeCurrentQuestion();
                QuestionManager.Instance.WriteHistory();
            }

            // Read after MakeCurrentQuestion, so the label reflects any change it makes to Count.
            this.label_count.Text = QuestionManager.Instance.Count.ToString();


            // Auto-start applies after the first question outside serial mode, or on any retry;
            // both buttons are hidden and the countdown opens after three seconds.
            if (((QuestionManager.Instance.IsSerailQuestionMode == false) && (QuestionManager.Instance.Count > 1)) || QuestionManager.Instance.IsQuestionAgin)
            {
                this.button_start.Visibility = Visibility.Hidden;
                this.button_stop.Visibility = Visibility.Hidden;
                this.timer_auto_start.Interval = new TimeSpan(0, 0, 0, 0, 3000);
                this.timer_auto_start.Tick += ((_sender, _e) => {
                        this.GoToCountDownPage();
                    });
                this.timer_auto_start.Start();
            }
        }

        /// <summary>
        /// Disabling the button before navigating keeps a double click from opening the countdown
        /// twice.
        /// </summary>
        private void button_start_Click(object sender, RoutedEventArgs e)
        {
            // ボタンが押せないようにする
            (sender as Button).IsEnabled = false;
            // コントダウン画面へ移行する
            GoToCountDownPage();
        }

        private void button_stop_Click(object sender, RoutedEventArgs e)
        {
            //押せないようにする
            (sender as Button).IsEnabled = false;
            // Halting the pending auto-start first keeps the countdown from opening after Finish.
            this.StopAutoStart();
            FlashWindow.Finish();
        }

    }
}
