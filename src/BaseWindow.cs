/*
 * Provides the shared base for the app's windows: it sizes a window to cover the primary screen,
 * writes optional log entries through QuestionManager.Instance, shows a view in the element named
 * "content", and asks before closing the app. The methods share no state beyond the window itself.
 * Navigate needs an element named "content" in the window's markup, and that element must be a
 * ContentControl.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// 各ウィンドウの基底クラス
    /// </summary>
    public class BaseWindow : Window
    {
        /// <summary>
        /// ウィンドウを画面全体に合わせる
        /// </summary>
        protected void AdjustFullScreen(Grid grid)
        {
            // Without a title bar or resize border, a window placed at 0,0 at the primary screen's
            // size covers that screen. Other monitors are not taken into account.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            // The grid gets the same size so that its layout uses the whole screen area rather
            // than its content size.
            grid.Width = Width;
            grid.Height = Height;
        }

        /// <summary>
        /// ログ出力の設定がTrueならログを書き込む
        /// </summary>
        protected void WriteLog(string log)
        {
            // OutputLog defaults to False, so nothing is written unless the configuration turns it
            // on.
            if (FA_Test_Personal.Properties.Settings.Default.OutputLog)
            {
                List<string> writeText = new List<string>();
                writeText.Insert(0, log);
                // Each entry is the message followed by an empty line, which puts a blank line
                // between consecutive entries.
                writeText.Add("");

                QuestionManager.Instance.WriteLog(writeText);
            }
        }

        /// <summary>
        /// ビューをウィンドウの表示領域（content）に表示する
        /// </summary>
        protected void Navigate(Views.BaseView view)
        {
            ((ContentControl)FindName("content")).Content = view;
        }

        /// <summary>
        /// 確認してからソフトを終了する。終了しない場合はFalseを返す
        /// </summary>
        protected bool processExit()
        {
            // Any answer other than Yes returns false and leaves the app running, and that
            // includes closing the box.
            if (MessageBox.Show("終了しますか？", "フラッシュ暗算", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return false;
            }
            // Sound is released before Shutdown is requested.
            SoundManager.Uninitialize();
            Application.Current.Shutdown();
            return true;
        }
    }
}
