/*
 * Shows the registered people in a grid and lets the user filter them by part of a name or by an
 * eight-digit year, month and day string, then opens the setting window for the chosen row. When
 * the window loads, the shared list in RegistedManager is reloaded. Each search filters that list
 * and passes the result to ShowRegistedList, which rebuilds the grid rows and reapplies the column
 * layout. Leaving the window, forward or back, shows the next window first and closes this one
 * half a second after the new one has rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// SelectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectWindow : BaseWindow
    {
        public SelectWindow()
        {
            InitializeComponent();
            AdjustFullScreen(grid_wrapper);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing before reading keeps a reload from appending copies of entries already in
            // the shared list.
            RegistedManager.Instance.RegistedInfos.Clear();
            RegistedManager.Instance.ReadRegistedInfos();

            // With no entries the grid gets no ItemsSource, so the column setup in
            // ShowRegistedList is skipped as well.
            if (RegistedManager.Instance.RegistedInfos.Count <= 0)
            {
                return;
            }

            ShowRegistedList(ref RegistedManager.Instance.RegistedInfos);
        }

        private void button_find1_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            if (find_name1.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // Keeps every entry whose name contains the typed text anywhere. FindAll returns a new
            // list, so the shared list itself is never narrowed.
            var infos = RegistedManager.Instance.RegistedInfos.FindAll(x => x.name.IndexOf(find_name1.Text) > -1);
            if (infos.Count <= 0)
            {
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }
            ShowRegistedList(ref infos);
            (sender as Button).IsEnabled = true;
        }

        private void button_find2_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            if (find_name2.Text == "")
            {
                (sender as Button).IsEnabled = true;
                return;
            }

            // Only the length is checked here; digit-only typing comes from
            // Find_name2_PreviewTextInput.
            if (find_name2.Text.Length != 8)
            {
                MessageBox.Show("例と異なる形式で入力されています。", "注意");
                (sender as Button).IsEnabled = true;
                return;
            }

            string text = find_name2.Text;
            // The eight characters split into four year digits, two month digits and two day
            // digits.
            string findyear = text.Substring(0, 4);
            string findmonth = text.Substring(4, 2);
            // A leading zero is dropped because the stored month and day are compared as unpadded
            // strings, so "05" becomes "5" while "10" stays "10"; the day gets the same treatment
            // below.
            if (findmonth.Substring(0, 1) == "0")
            {
                findmonth = findmonth.Substring(1, 1);
            }
            string findday = text.Substring(6, 2);
            if (findday.Substring(0, 1) == "0")
            {
                findday = findday.Substring(1, 1);
            }

            // All three parts must match their stored strings exactly.
            var infos = RegistedManager.Instance.RegistedInfos.FindAll(x => x.year == findyear && x.month == findmonth && x.day == findday);
            if (infos.Count <= 0)
            {
                MessageBox.Show("該当者なし", "検索結果");
                (sender as Button).IsEnabled = true;
                return;
            }
            ShowRegistedList(ref infos);
            (sender as Button).IsEnabled = true;
        }

        private void button_clear_find_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // Restores the unfiltered shared list.
            ShowRegistedList(ref RegistedManager.Instance.RegistedInfos);
            (sender as Button).IsEnabled = true;
        }

        private void button_start_Click(object sender, RoutedEventArgs e)
        {
            ((Button)sender).IsEnabled = false;
            int index = registed_list.SelectedIndex;

            // SelectedIndex is -1 when no row is selected.
            if (index < 0)
            {
                MessageBox.Show("リストを選択してください", "メッセージ");
                ((Button)sender).IsEnabled = true;
                return;
            }

            // The items are CellData objects because ShowRegistedList sets a CellData list as
            // ItemsSource.
            var item = (CellData)registed_list.Items.GetItemAt(index);

            // The chosen person's userID is handed to RegistedManager before SettingWindow is
            // created.
            RegistedManager.Instance.SetSelectInfoNo(item.userID);

            var window = new SettingWindow();
            window.Activated += delegate (object _sender, EventArgs _e)
            {
            };

            // Once the new window has drawn its content it becomes the application's main window,
            // and this window closes after a 500 ms timer; the button is not re-enabled on this
            // path because the window goes away.
            window.ContentRendered += delegate (object _sender, EventArgs _e)
            {
                Application.Current.MainWindow = window;

                DispatcherTimer timer = new DispatcherTimer();
                var time = 500;
                timer.Interval = new TimeSpan(0, 0, 0, 0, time);
                timer.Tick += delegate (object _s2, EventArgs _e2)
                {
                    timer.Stop();
                    Close();
                };

                timer.Start();

            };

            window.Show();
        }

        private void button_back_Click(object sender, RoutedEventArgs e)
        {
            var window = new StartupWindow();
            window.Activated += delegate (object _sender, EventArgs _e)
            {
            };

            // Same hand-off as in button_start_Click: the startup window becomes the main window
            // after rendering, and this one closes 500 ms later.
            window.ContentRendered += delegate (object _sender, EventArgs _e)
            {
                Application.Current.MainWindow = window;

                DispatcherTimer timer = new DispatcherTimer();
                var time = 500;
                timer.Interval = new TimeSpan(0, 0, 0, 0, time);
                timer.Tick += delegate (object _s2, EventArgs _e2)
                {
                    timer.Stop();
                    Close();
                };

                timer.Start();

            };

            window.Show();
        }

        /// <summary>
        /// Copies each entry's name, birthday, level and userID into a new CellData row and
        /// replaces ItemsSource on every call.
        /// </summary>
        private void ShowRegistedList(ref List<RegistedInfo> infos)
        {
            var cellDatas = new List<CellData>();
            foreach (var info in infos)
            {
                cellDatas.Add(new CellData
                {
                    name = info.name,
                    birthday = info.birthday,
                    level = info.level,
                    userID = info.userID
                });
            }

            registed_list.ItemsSource = cellDatas;
            // The column settings are reapplied after each ItemsSource change and are addressed by
            // position, so the grid needs at least four columns here.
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

        private void Find_name2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any input chunk that is not made only of ASCII digits is marked handled, so it never
            // reaches the text box.
            e.Handled = !new Regex("^[0-9]+$").IsMatch(e.Text);
        }
    }

    /// <summary>
    /// Row type bound to the grid. Its userID is what button_start_Click passes on for the selected
    /// row.
    /// </summary>
    class CellData
    {
        public string name { get; set; }
        public string birthday { get; set; }
        public string level { get; set; }
        public int userID { get; set; }
    }
}
