/*
 * Marks the question set as not repeating when the end screen is built. The result button stores
 * the exam level and the correct-answer count as exam info, then opens the result view.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// EndView.xaml の相互作用ロジック
    /// </summary>
    public partial class EndView : BaseView
    {
        private const int MAX_SERIAL_QUESTIONS = 30;

        public EndView()
        {
            InitializeComponent();

            QuestionManager.Instance.IsQuestionAgin = false;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void button_to_result_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            /// 選択からきていないことにする
            RegistedManager.Instance.isSelect = false;

            /// 受験級と正解数を受験情報として書き込む
            String level = QuestionManager.Instance.Settings.level;
            int result = QuestionManager.Instance.GetResultCnt();
            RegistedManager.Instance.WriteExamInfos(level, result);

            // Navigation runs on a later dispatcher tick, about 10 ms after the click. The timer
            // stops itself first so it fires only once.
            var timer = new System.Windows.Threading.DispatcherTimer();
            int TIMER_INTERVAL = 10;
            timer.Interval = new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL);
            timer.Tick += (_s2, _e2) =>
            {
                timer.Stop();
                GoToResultView();
            };
            timer.Start();
        }
    }
}
