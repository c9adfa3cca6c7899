/*
 * Shows the registrant list loaded through RegistedManager and lets the user filter it by part of
 * a name or by an eight-digit birth date. It also opens the registrant page, either for a new
 * entry (isSelect false) or to edit the selected row (isSelect true, with that row's user ID
 * stored). A search never changes the shared RegistedInfos list. Each search builds a new list
 * that ShowRegistedList turns into grid rows, so the clear button can show the full list again.
 * Search buttons are disabled while they run and re-enabled on every exit path. Navigation buttons
 * stay disabled because the page is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// FindView.xaml の相互作用ロジック
    /// </summary>
    public partial class FindView : BaseView
    {
        public FindView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ページが表示された時に呼び出されます。
        /// リストを表示してください。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared list is emptied before reading so that entries from an earlier load do
            // not remain next to the new ones.
            if (0 < RegistedManager.Instance.RegistedInfos.Count) RegistedManager.Instance.RegistedInfos.Clear();

            /// 登録者リストを取得する
            RegistedManager.Instance.ReadRegistedInfos();
            // When nothing is registered the method returns before selectInfoNo is reset. In that
            // case the previous selection number stays as it was.
            if (RegistedManager.Instance.RegistedInfos.Count <= 0) return;

            // The shared field is passed by ref. ShowRegistedList only reads it to build rows.
            ShowRegistedList(ref RegistedManager.Instance.RegistedInfos);

            /// 登録者の選択情報を更新する
            RegistedManager.Instance.selectInfoNo = -1;

        }

        /// <summary>
        /// 検索１ボタンが押された時に呼び出されます。
        /// 氏名の検索を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_find1_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// 空白なら何もしない
            if (find_name1.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            /// 検索の結果
            List<RegistedInfo> find_infos = RegistedManager.Instance.RegistedInfos.FindAll
                (x => x.name.IndexOf(find_name1.Text) > -1);

            /// 該当なしの時の処理
            if (find_infos.Count <= 0)
            {
                // A name matches when the typed text occurs anywhere in it, using string.IndexOf's
                // case-sensitive comparison. For example, 山 matches both 山田 and 小山.
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            /// リストを表示する
            ShowRegistedList(ref find_infos);

            /// ボタンを使えるようにする
            (sender as Button).IsEnabled = true;
        }

        /// <summary>
        /// 検索２ボタンが押された時に呼ばれます。
        /// 生年月日の検索を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_find2_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// 空白なら何もしない
            if (find_name2.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // The date must be exactly eight characters in year-month-day order, such as 19900305.
            // Any other length shows a warning and re-enables the button.
            if (find_name2.Text.Length != 8)
            {
                MessageBox.Show("例と異なる形式で入力されています。", "注意");
                (sender as Button).IsEnabled = true;
                return;
            }

            // The text is cut into a four-character year, a two-character month and a
            // two-character day. A leading zero is then dropped from month and day, so they
            // compare equal to values stored without padding. For example, 19900305 becomes year
            // "1990", month "3" and day "5".
            string find = find_name2.Text;
            string findyear = find.Substring(0, 4);
            string findmonth = find.Substring(4, 2);
            string findday = find.Substring(6, 2);
            if (findmonth.Substring(0, 1) == "0")
            {
                findmonth = findmonth.Substring(1, 1);
            }
            if (findday.Substring(0, 1) == "0")
            {
                findday = findday.Substring(1, 1);
            }

            /// 検索の結果
            List<RegistedInfo> find_infos = RegistedManager.Instance.RegistedInfos.FindAll
                (x => x.year == findyear
                && x.month == findmonth
                && x.day == findday);

            /// 該当なしの時の処理
            if (find_infos.Count <= 0)
            {
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }

            /// リストを表示する
            ShowRegistedList(ref find_infos);

            /// ボタンを使えるようにする
            (sender as Button).IsEnabled = true;

        }

        /// <summary>
        /// 氏名と生年月日のクリアボタンが押された時に呼ばれます。
        /// 全登録者のリストを再表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// リストを表示する
            ShowRegistedList(ref RegistedManager.Instance.RegistedInfos);

            /// ボタンを使えるようにする
            (sender as Button).IsEnabled = true;
        }








        /// <summary>
        /// 登録ボタンが押された時に呼ばれます。
        /// 登録者の情報表示ページに移動してください。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_registed_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// 選択からきていないことにしている
            RegistedManager.Instance.isSelect = false;

            /// 登録者の情報表示ページに移動する
            GoToRegistedPage();
        }

        /// <summary>
        /// 修正ボタンが押された時に呼ばれます。
        /// 登録者の情報表示ページに移動してください。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_edit_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// リストを選択されているか調べる
            int selectIndex = registed_list.SelectedIndex;
            // SelectedIndex is -1 when no row is chosen, so editing needs a selection first.
            if (selectIndex < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                (sender as Button).IsEnabled = true;
                return;
            }

            /// 選択された登録者IDを保存
            CellData data = (CellData)registed_list.Items.GetItemAt(selectIndex);
            // The ID is read from the clicked row's CellData. It therefore identifies the right
            // registrant even when the grid shows a filtered list instead of the full one.
            RegistedManager.Instance.SetSelectInfoNo(data.userID);

            /// 選択してきたことにしている
            RegistedManager.Instance.isSelect = true;

            /// 登録者の情報表示ページに移動する
            GoToRegistedPage();
        }







        /// <summary>
        /// 戻るボタンが押された時に呼ばれます。
        /// 問題設定ページに移動してください。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            /// ボタンを押せないようにする
            (sender as Button).IsEnabled = false;

            /// 問題設定ページに移動してください
            FlashWindow.Instance.Owner.Activate();
            // Focus returns to the owner window before FlashWindow.Finish is called.
            FlashWindow.Finish();
        }




        /// <summary>
        /// リストの表示を行います。
        /// </summary>
        /// <param name="infos"></param>
        private void ShowRegistedList(ref List<RegistedInfo> infos)
        {
            // Each RegistedInfo is copied into a CellData that carries only the four fields the
            // grid binds to.
            List<CellData> datalist = new List<CellData>();
            foreach (var info in infos)
            {
                datalist.Add(new CellData()
                {
                    name = info.name,
                    birthday = info.birthday,
                    level = info.level,
                    userID = info.userID,
                });
            }
            // Setting ItemsSource replaces all rows. Column indexes 0 to 3 then follow the
            // CellData properties in order: name, birthday, level and userID. The userID column
            // gets a narrow width and no header.
            registed_list.ItemsSource = datalist;

            /// サイズの変更
            registed_list.Columns[0].Width = 250;
            registed_list.Columns[0].Header = "氏名";
            registed_list.Columns[1].Width = 350;
            registed_list.Columns[1].Header = "生年月日";
            registed_list.Columns[2].Width = 250;
            registed_list.Columns[2].Header = "現在の級";
            registed_list.Columns[3].Width = 50;
            registed_list.Columns[3].Header = "";
            registed_list.RowHeight = 25;
            registed_list.CanUserResizeColumns = false;
            registed_list.CanUserResizeRows = false;
            registed_list.CanUserReorderColumns = false;
        }

        /// <summary>
        /// 「年月日」検索ボックスに文字が入力された時に呼び出されます。
        /// 数字以外が入力されるのを禁止します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Find_name2_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Input is rejected unless it is all digits. Setting Handled to true stops the text
            // from reaching the box.
            e.Handled = new System.Text.RegularExpressions.Regex("^[0-9]+$").IsMatch(e.Text) == false;


        }

    }

    /// <summary>
    /// オブジェクトのバインドに使用するクラスです。
    /// </summary>
    internal class CellData
    {
        /// <summary>
        /// The grid binds to these properties. The edit button reads userID back from the selected
        /// row.
        /// </summary>
        public string name { get; set; }
        public string birthday { get; set; }
        public string level { get; set; }
        public int userID { get; set; }
    }
}
