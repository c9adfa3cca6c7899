/*
 * Results page after a round of 15 questions. It shows the level, the count of correct answers
 * with pass or fail and a matching sound, the registered name and birthday, and a three-row grid
 * of answers, inputs and judgements. Page_Loaded sets the grid's rows and column layout. It then
 * defers the cell coloring to a 10 ms timer, because the cells do not exist until the grid
 * generates them. The back button ignores clicks made within two seconds of construction and opens
 * SelectWindow. Once that window has rendered, a 500 ms timer finishes FlashWindow and closes its
 * owner. isClickEnter blocks a second run while that switch is pending.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

using System.Windows.Threading;

namespace FlashAnzanKyogi.Views
{
    /// <summary>
    /// ResultView.xaml の相互作用ロジック
    /// </summary>
    public partial class ResultView : BaseView
    {
        /// <summary>
        /// エンターキーが押されているか
        /// ※ エンターキーの蓄積を防止
        /// </summary>
        bool isClickEnter = false;

        /// <summary>
        /// Set when the instance is constructed, not when it loads. Button_back_Click measures
        /// elapsed time from this value.
        /// </summary>
        public DateTime startDt = DateTime.Now;

        public ResultView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ページが読み込まれた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset on each load so a page shown again accepts the back button.
            isClickEnter = false;

            // 出題したレベルを表示
            string level = QuestionManager.Instance.Settings.level;
            label_level.Content = level;

            // 結果の表示
            int result = QuestionManager.Instance.GetResultCnt();
            label_answer.Content = result.ToString() + "問";
            // Ten or more correct answers is a pass. For example, 9 gives 不合格 with label_comment
            // shown, and 10 gives 合格 with it hidden.
            if (10 <= result)
            {
                label_result.Content = "合格";
                label_comment.Visibility = Visibility.Hidden;
                SoundManager.PlaySound(SoundManager.SoundType.result_pass);
            }
            else
            {
                label_result.Content = "不合格";
                label_comment.Visibility = Visibility.Visible;
                SoundManager.PlaySound(SoundManager.SoundType.result_failure);
            }

            // 生年月日と名前
            label_name.Content = RegistedManager.Instance.GetName();
            // Every "生" character is removed from the birthday text returned by GetBirthday.
            label_birth.Content = RegistedManager.Instance.GetBirthday().Replace("生", "");

            List<CellResult> cell = new List<CellResult>();
            // Each of the three lists must hold at least 15 entries. Indices 0 to 14 map to no01
            // to no15, and a shorter list throws ArgumentOutOfRangeException here.
            List<string> resultList = QuestionManager.Instance.GetResult();
            List<string> inputList = QuestionManager.Instance.GetInput();
            List<string> judgeList = QuestionManager.Instance.GetJudge();
            // The name column carries the row label, so the rows read 答え, 入力 and 正誤, and each
            // question becomes a column.
            cell.Add(new CellResult { name = "答え", no01 = resultList[0], no02 = resultList[1], no03 = resultList[2], no04 = resultList[3], no05 = resultList[4], no06 = resultList[5], no07 = resultList[6], no08 = resultList[7], no09 = resultList[8], no10 = resultList[9], no11 = resultList[10], no12 = resultList[11], no13 = resultList[12], no14 = resultList[13], no15 = resultList[14] });
            cell.Add(new CellResult { name = "入力", no01 = inputList[0], no02 = inputList[1], no03 = inputList[2], no04 = inputList[3], no05 = inputList[4], no06 = inputList[5], no07 = inputList[6], no08 = inputList[7], no09 = inputList[8], no10 = inputList[9], no11 = inputList[10], no12 = inputList[11], no13 = inputList[12], no14 = inputList[13], no15 = inputList[14] });
            cell.Add(new CellResult { name = "正誤", no01 = judgeList[0], no02 = judgeList[1], no03 = judgeList[2], no04 = judgeList[3], no05 = judgeList[4], no06 = judgeList[5], no07 = judgeList[6], no08 = judgeList[7], no09 = judgeList[8], no10 = judgeList[9], no11 = judgeList[10], no12 = judgeList[11], no13 = judgeList[12], no14 = judgeList[13], no15 = judgeList[14] });

            result_list.ItemsSource = cell;

            // One header style and one cell style are built here and shared by every column below.
            Style headerStyle = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
            headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Center));
            Style cellStyle = new Style(typeof(DataGridCell));
            cellStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            // Columns 0 to 15 are indexed directly, so the grid must already have at least 16
            // columns when Loaded runs.
            result_list.Columns[0].Width = 100;
            result_list.Columns[0].Header = "問題番号";
            result_list.Columns[0].CanUserSort = false;
            result_list.Columns[0].HeaderStyle = headerStyle;
            result_list.Columns[0].CellStyle = cellStyle;
            for (int i = 1; i <= 15; i++)
            {
                result_list.Columns[i].Width = 55;
                result_list.Columns[i].Header = i.ToString();
                result_list.Columns[i].CanUserSort = false;
                result_list.Columns[i].HeaderStyle = headerStyle;
                result_list.Columns[i].CellStyle = cellStyle;
            }
            result_list.RowHeight = 25;
            result_list.CanUserResizeColumns = false;
            result_list.CanUserResizeRows = false;
            result_list.CanUserReorderColumns = false;
            result_list.Focusable = true;
            // The grid takes focus on load.
            result_list.Focus();

            // ContainerFromIndex returns null for rows and cells the grid has not yet generated.
            // The coloring therefore runs in a timer tick 10 ms later, at Send priority, and the
            // tick stops the timer first so it runs only once.
            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Send);
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            timer.Tick += (_sender2, _e2) =>
            {
                timer.Stop();

                // GetVisualChild walks each row's visual tree down to its DataGridCellsPresenter,
                // whose generator then yields the row's cells by column index.
                DataGridCellsPresenter presenter1 = GetVisualChild<DataGridCellsPresenter>(result_list.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRow);
                DataGridCellsPresenter presenter2 = GetVisualChild<DataGridCellsPresenter>(result_list.ItemContainerGenerator.ContainerFromIndex(1) as DataGridRow);
                DataGridCellsPresenter presenter3 = GetVisualChild<DataGridCellsPresenter>(result_list.ItemContainerGenerator.ContainerFromIndex(2) as DataGridRow);

                // Column i from 1 to 15 belongs to judgeList[i - 1]. A "○" colors that column
                // LightPink in all three rows, and any other value colors it PaleTurquoise. Index
                // 0, the label column, is left uncolored.
                for (int i = 1; i <= 15; i++)
                {
                    DataGridCell cell1 = (DataGridCell)presenter1.ItemContainerGenerator.ContainerFromIndex(i);
                    DataGridCell cell2 = (DataGridCell)presenter2.ItemContainerGenerator.ContainerFromIndex(i);
                    DataGridCell cell3 = (DataGridCell)presenter3.ItemContainerGenerator.ContainerFromIndex(i);

                    Brush bgColor;
                    if (judgeList[i - 1] == "○")
                    {
                        bgColor = Brushes.LightPink;
                    }
                    else
                    {
                        bgColor = Brushes.PaleTurquoise;
                    }
                    cell1.Background = bgColor;
                    cell2.Background = bgColor;
                    cell3.Background = bgColor;

                    // The foreground of every colored cell is set to black.
                    cell1.Foreground = Brushes.Black;
                    cell2.Foreground = Brushes.Black;
                    cell3.Foreground = Brushes.Black;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// DataGridの列を色変えするために画面の装飾？を探す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search over all children that returns the first descendant of type T.
            // Each child is tested before its own subtree is searched.
            T child = null;

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            // Null is returned when no descendant is of type T, including when the parent has no
            // children.
            return child;
        }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_back_Click(object sender, RoutedEventArgs e)
        {
            TimeSpan diffSpan = DateTime.Now - startDt;

            // Clicks within two seconds of construction are dropped here, leaving the button
            // enabled for a later click.
            if (diffSpan.TotalSeconds <= 2)
            {
                return;
            }

            (sender as Button).IsEnabled = false;

            // isClickEnter stays true until the delayed tick below clears it, so a click in
            // between only disables the button.
            if (!isClickEnter)
            {
                // エンターキーが押された
                isClickEnter = true;

                // StopAutoStart is called before SelectWindow is created.
                StopAutoStart();

                SelectWindow selectWindow = new SelectWindow();
                selectWindow.Activated += (_sender, _e) =>
                {
                };
                // SelectWindow becomes Application.Current.MainWindow as soon as it renders. The
                // old window is torn down only after a further 500 ms.
                selectWindow.ContentRendered += (_sender, _e) =>
                {
                    Application.Current.MainWindow = selectWindow;

                    DispatcherTimer timer = new DispatcherTimer();
                    int TIMER_INTERVAL = 500;
                    timer.Interval = new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL);
                    timer.Tick += (_s2, _e2) =>
                    {
                        timer.Stop();

                        // Finish is called before FlashWindow.Instance.Owner is closed, and both
                        // run inside the one-shot tick.
                        FlashWindow.Finish();
                        FlashWindow.Instance.Owner.Close();
                        (sender as Button).IsEnabled = false;

                        isClickEnter = false;
                    };
                    timer.Start();
                };
                // Show does not block, so the handler continues at once and disables the button
                // before SelectWindow has rendered.
                selectWindow.Show();
            }

            (sender as Button).IsEnabled = false;
        }
    }

    /// <summary>
    /// result_listの各列のデータバインド用にしとく
    /// </summary>
    class CellResult
    {
        /// <summary>
        /// Row type bound to result_list. name holds the row label, and no01 to no15 each hold one
        /// question's value for that row.
        /// </summary>
        public string name { get; set; }
        public string no01 { get; set; }
        public string no02 { get; set; }
        public string no03 { get; set; }
        public string no04 { get; set; }
        public string no05 { get; set; }
        public string no06 { get; set; }
        public string no07 { get; set; }
        public string no08 { get; set; }
        public string no09 { get; set; }
        public string no10 { get; set; }
        public string no11 { get; set; }
        public string no12 { get; set; }
        public string no13 { get; set; }
        public string no14 { get; set; }
        public string no15 { get; set; }
    }
}
