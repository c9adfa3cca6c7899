/*
 * Collects the typed answer for one flash-anzan question, limited to digits with a single
 * thousands comma, and grades it when Enter is pressed on a non-empty answer or when the input
 * timer fires. Page_Loaded decides whether this is the final question and starts the timer.
 * NextQes stops the timer and records the expected answer, the input and the verdict in
 * QuestionManager. It then moves to the end page or back to the level display page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace FlashAnzanKyogi.Views {
    /// <summary>
    /// InputView 
    /// </summary>
    public partial class InputView : BaseView {

        /// <summary>
        /// 入力用タイマー
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer inputTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Set on the first accepted Enter so a repeated key press cannot grade the same answer
        /// twice; cleared again only when the answer was empty.
        /// </summary>
        private bool isClickEnter = false;
        private bool isLastQuestion = false;
        private bool isExamine = false;
        /// <summary>
        /// Set just before OnTextChanged writes a comma-formatted value back into the box, so the
        /// TextChanged raised by that write only moves the caret.
        /// </summary>
        private bool isSetComma = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InputView() {
            InitializeComponent();
        }
        
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            isClickEnter = false;
            isExamine = QuestionManager.Instance.GetIsExamine();
            // In exam mode progress is measured by the examine counter, otherwise by Count;
            // reaching NumberOfQuestions marks this as the last question.
            if (isExamine)
            {
                if (QuestionManager.Instance.GetExamineCount() < QuestionManager.Instance.Settings.NumberOfQuestions)
                {
                    isLastQuestion = false;
                }
                else
                {
                    isLastQuestion = true;
                }
            }else
            {
                if (QuestionManager.Instance.Count < QuestionManager.Instance.Settings.NumberOfQuestions)
                {
                    isLastQuestion = false;
                }
                else
                {
                    isLastQuestion = true;
                }
            }

            text_answer.Focus();
            var time = FlashWindow.Instance.GetInputTime();
            // GetInputTime is used as whole seconds, so the time limit moves in one-second steps.
            this.inputTimer.Interval = new TimeSpan(0, 0, time);
            this.inputTimer.Tick += new EventHandler(this.TimeoutImput);
            this.inputTimer.Start();
            // Alphanumeric IME mode lets digits arrive directly instead of through kana
            // composition.
            InputMethod.SetPreferredImeState(text_answer, InputMethodState.On);
            InputMethod.SetPreferredImeConversionMode(text_answer, ImeConversionModeValues.Alphanumeric);
        }

        private void uxMynumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The length check counts the comma too: once the box holds "12,345" (six characters)
            // further typing is refused, so answers stop at five digits.
            if (text_answer.Text.Length >= 6)
            {
                e.Handled = true;
                return;
            }
            else if (text_answer.Text == "0")
            {
                // A lone 0 blocks further digits, so "05" cannot be typed.
                e.Handled = true;
                return;
            }
            Regex regex = new Regex("[^0-9,]+"); //正規表現
            string input_text = text_answer.Text + e.Text;
            // The regex tests the whole would-be text, so any character other than a digit or
            // comma cancels the keystroke.
            e.Handled = regex.IsMatch(input_text);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // コンマが打ち込まれて発生した場合はここで処理を抜けて、桁数を合わせる
            if (this.isSetComma == true)
            {
                this.isSetComma = false;
                text_answer.Select(text_answer.Text.Length, 0);
                return;
            }

            var text = (sender as TextBox).Text;
            // Half-width and full-width spaces are stripped, then commas, so the digits are
            // regrouped from scratch on every change.
            text = text.Replace(" ", "");
            text = text.Replace("\u3000", ""); 
            // 入力値が何も無い場合はスルー
            if (text != "")
            {
                // コンマを取り除く
                text = text.Replace(",", "");

                var number = 0;

                // 数値以外が入力されて発生した場合もスルー
                if (Int32.TryParse(text, out number))
                {
                    // 4桁以上はコンマで区切る
                    if (3 < text.Length)
                    {
                        // Only one comma is inserted, before the last three digits; for example,
                        // "12345" becomes "12,345".
                        text = text.Substring(0, text.Length - 3) + "," + text.Substring(text.Length - 3);
                        this.isSetComma = true;
                    }
                }
            }

            // TextBoxに入力値を入れる
            text_answer.Text = text;
            // カーソルを桁数の最後尾にセットする
            text_answer.Select(text_answer.Text.Length, 0);
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            // 何もないにエンターしても反応しない
            if (e.Key == Key.Return && this.isClickEnter == false)
            {
                this.isClickEnter = true;
                // 入力値が空でなければ
                if (text_answer.Text != "")
                {
                    // 次画面作成
                    NextQes();
                }
                else // 入力値が空の場合は再度エンターを受け付ける
                {
                    this.isClickEnter = false;
                }
            }
        }

        /// <summary>
        /// 入力時間切れ時のCallbackメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TimeoutImput(object sender, EventArgs e) {
            // 次の画面へ移動
            NextQes();
        }

        private void NextQes()
        {
            // Stopping first keeps the timer from grading again after Enter has already moved on.
            this.inputTimer.Stop();

            // The answer is formatted with a group separator, e.g. 12345 becomes "12,345", and
            // compared as a string, matching the comma placement OnTextChanged produces.
            var resultAns = string.Format("{0:#,0}", QuestionManager.Instance.CurrentQuestion.Answer);
            var inputAns = text_answer.Text;

            // 不正解の場合
            if (resultAns != inputAns)
            {
                QuestionManager.Instance.AddResult(resultAns);
                QuestionManager.Instance.AddInput(inputAns);
                QuestionManager.Instance.AddJudge("×");
            }
            else
            {
                QuestionManager.Instance.AddResult(resultAns);
                QuestionManager.Instance.AddInput(inputAns);
                // Only a correct answer raises the correct-answer counter.
                QuestionManager.Instance.AddResultCnt();
                QuestionManager.Instance.AddJudge("○");
            }

            if (this.isLastQuestion == true)
            {
                // The examine counter is reset after the last question and advanced otherwise,
                // even outside exam mode.
                QuestionManager.Instance.ResetExamineCount();
                GoToEndPage();
            }
            else
            {
                QuestionManager.Instance.AddExamineCount();
                GoToLevelDisplayPage();
            }


        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // [Back] キーを押されてからの値
                var text = sender as TextBox;

                // TextBox に表示するのを合わせる
                text_answer.Text = text.Text;
            }
        }
    }
}
