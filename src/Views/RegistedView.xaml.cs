/*
 * Registration form for a person's first and second name, birth year, month and day, and level,
 * which creates a new record or edits the record selected in RegistedManager. When the page loads,
 * the level box is filled. If RegistedManager.Instance.isSelect is set, the fields are prefilled
 * from the selected record and the button text changes. The register click runs its checks one at
 * a time, and the first failure shows an error. Otherwise it calls SetRegistedInfo and
 * WriteRegistedInfos. A new entry then clears the form, and a successful edit goes to the find
 * page. A shared PreviewTextInput handler lets only digits be typed into the date boxes.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FlashAnzanKyogi.Views
{
    public partial class RegistedView : BaseView
    {
        /// <summary>
        /// Choices for combobox_level: an empty first entry, then twenty kyu ranks from 20級 down to
        /// 1級, then ten dan ranks from 初段 to 十段, 31 entries in all. The level is never checked on
        /// submit, so the empty entry can be saved as is.
        /// </summary>
        private string[] levelList =
        {
            ""
            , "20級"
            , "19級"
            , "18級"
            , "17級"
            , "16級"
            , "15級"
            , "14級"
            , "13級"
            , "12級"
            , "11級"
            , "10級"
            , "9級"
            , "8級"
            , "7級"
            , "6級"
            , "5級"
            , "4級"
            , "3級"
            , "2級"
            , "1級"
            , "初段"
            , "弐段"
            , "参段"
            , "四段"
            , "五段"
            , "六段"
            , "七段"
            , "八段"
            , "九段"
            , "十段"
        };

        public RegistedView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ページロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the page is shown, so the items are cleared before
            // refilling to keep the list from growing duplicates.
            combobox_level.Items.Clear();
            for (int i = 0; i < levelList.Length; i++)
            {
                combobox_level.Items.Add(levelList[i]);
            }

            // When a record is selected, its stored values are copied into the fields, and the
            // button text changes to 修正する. The same isSelect flag later sends the click handler
            // down the edit path.
            if (RegistedManager.Instance.isSelect)
            {
                text_first_name.Text = RegistedManager.Instance.GetFirstName();
                text_second_name.Text = RegistedManager.Instance.GetSecondName();
                text_year.Text = RegistedManager.Instance.GetYear();
                text_month.Text = RegistedManager.Instance.GetMonth();
                text_day.Text = RegistedManager.Instance.GetDay();
                combobox_level.Text = RegistedManager.Instance.GetLevel();
                button_registed.Content = "修正する";
            }

            // The reload happens after the prefill above, so those Get calls read what the manager
            // held before this call.
            RegistedManager.Instance.ReadRegistedInfos();

            // テキスト1にフォーカス
            text_first_name.Focusable = true;
            // Focusable is set first because Focus only takes effect on a focusable element.
            text_first_name.Focus();
        }

        /// <summary>
        /// 登録ボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            // 空欄項目があるか
            if (text_first_name.Text == "" || text_second_name.Text == "" || text_year.Text == "" || text_month.Text == "" || text_day.Text == "")
            {
                // Each failed check shows an error, re-enables the button that was disabled at the
                // top of the handler, and returns before anything is saved.
                MessageBox.Show("空欄があります", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 4桁で入力されていない、またはint型でない
            if (text_year.Text.Length != 4)
            {
                // Length is checked before parsing, so "20245" gets the four-digit message rather
                // than a range error.
                MessageBox.Show("年は4桁で入力してください", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }
            // Blank fields were already rejected. The year is checked for length 4, then digits,
            // then the range 1900 to 2050. For example, "0199" passes the length and parse checks
            // but fails the range. A month or day that is not a number fails its range check.
            int value = 0;
            if (!int.TryParse(text_year.Text, out value))
            {
                MessageBox.Show("年に数字以外が設定されています。", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 年が不適切値
            if (int.Parse(text_year.Text) > 2050 || int.Parse(text_year.Text) < 1900)
            {
                MessageBox.Show("有効な年を入力してください", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 月が不適切値
            if (!int.TryParse(text_month.Text, out value) || value > 12 || value < 1)
            {
                // The shared value variable is overwritten by each TryParse, so only the current
                // field's number is compared. For example, "13" and "0" are both rejected here.
                MessageBox.Show("有効な月を入力してください", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }

            // 日が不適切値
            if (!int.TryParse(text_day.Text, out value) || value > 31 || value < 1)
            {
                // Day must parse and lie in 1 to 31. The month is not consulted.
                MessageBox.Show("有効な日を入力してください", "エラー");
                (sender as Button).IsEnabled = true;
                return;
            }

            bool isSuccess = false;
            if (RegistedManager.Instance.isSelect)
            {
                // In edit mode the value from GetLastDay is passed as the last argument, and a new
                // registration passes an empty string in that position.
                string lastDay = RegistedManager.Instance.GetLastDay();

                // The boolean result only chooses the message below. A false result is reported as
                // 登録済みです.
                isSuccess = RegistedManager.Instance.SetRegistedInfo(
                    text_first_name.Text,
                    text_second_name.Text,
                    text_year.Text,
                    text_month.Text,
                    text_day.Text,
                    combobox_level.Text,
                    lastDay);
            }
            else
            {
                isSuccess = RegistedManager.Instance.SetRegistedInfo(
                    text_first_name.Text,
                    text_second_name.Text,
                    text_year.Text,
                    text_month.Text,
                    text_day.Text,
                    combobox_level.Text,
                    "");
            }

            // The records are written after either call, whatever isSuccess holds.
            RegistedManager.Instance.WriteRegistedInfos();
            if (!RegistedManager.Instance.isSelect)
            {
                // Only a new entry clears the form, before the result message is shown, and an
                // edit keeps its values in the fields.
                text_first_name.Text = "";
                text_second_name.Text = "";
                text_year.Text = "";
                text_month.Text = "";
                text_day.Text = "";
                // SelectedIndex -1 leaves nothing selected, which differs from selecting the empty
                // first item of levelList.
                combobox_level.SelectedIndex = -1;
            }

            if (!isSuccess)
            {
                MessageBox.Show("登録済みです", "注意");
            }
            else if (RegistedManager.Instance.isSelect)
            {
                MessageBox.Show("修正しました", "メッセージ");
                (sender as Button).IsEnabled = false;
                // A successful edit leaves for the find page through GoToFindPage.
                GoToFindPage();
            }
            else
            {
                MessageBox.Show("登録しました", "メッセージ");
            }

            text_first_name.Focus();

            (sender as Button).IsEnabled = true;
        }

        /// <summary>
        /// 「戻る」ボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            GoToFindPage();
        }

        /// <summary>
        /// 年の入力チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Text_year_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Shared by the year, month and day boxes. Typed text with any non-digit is rejected,
            // and IME input is disabled for these boxes in the XAML.
            Regex regex = new Regex("^[0-9]+$");
            // Handled set to true drops the typed characters. For example, "5" is accepted and "a"
            // or "５" is rejected, because the pattern allows only ASCII digits.
            e.Handled = !regex.IsMatch(e.Text);
        }
    }
}
