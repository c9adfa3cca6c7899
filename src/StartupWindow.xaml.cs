/*
 * Builds the startup screen that prepares the application before the game begins. The constructor
 * records a blank history entry and initializes sound; it shuts the application down if the sound
 * DLL is missing. When the window loads, it warms up fonts on a hidden text block and makes sure
 * the singleton managers exist. It then reads the personal font size from a settings file in the
 * user's Documents folder and passes it to the shared FlashWindow settings. The buttons open
 * SelectWindow and close this window afterwards, open a FlashWindow owned by this window for the
 * find or setting page, or exit through processExit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// StartupWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class StartupWindow : BaseWindow
    {
        // コンストラクタ
        public StartupWindow()
        {
            WriteLog("StartupWindow.StartupWindow(): Begin");

            // 初回表示の場合は、ここで空の履歴を記録しておく。
            // （初回なので、準備段階で落ちた場合、記録はあるが終了はない状態になる。）
            if (false == App.IsSplashScreenEnabled)
            {
                // The blank history is written only when App.IsSplashScreenEnabled is false.
                WriteBlankHistory();
            }

            InitializeComponent();
            
            try
            {
                // サウンドマネージャ初期化
                SoundManager.Initialize();
            }
            catch (DllNotFoundException)
            {
                System.Windows.MessageBox.Show(
                    "正しくインストールされていないため実行できません。\r\n終了します。",
                    "フラッシュ暗算",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand
                    );
                // The shutdown mode is set before Shutdown(-1) so the process ends with exit code
                // -1; the return skips the rest of the constructor.
                Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
                Application.Current.Shutdown(-1);
                return;
            }
            WriteLog("StartupWindow.StartupWindow(): SoundManager.Initialize() Called");

            // 一応、フルスクリーンに手動で合わせる。
            AdjustFullScreen(grid_wrapper);
            WriteLog("StartupWindow.StartupWindow(): AdjustFullScreen() Called");

            WriteLog("StartupWindow.StartupWindow(): End");
        }

        // 最初の履歴登録
        private void WriteBlankHistory()
        {
            // The current question is reset first so that the history entry written is empty.
            QuestionManager.Instance.ResetCurrentQuestion();
            // WriteHistory is evaluated before i<5, so it runs up to 6 times (i = 0 to 5) with 5
            // sleeps of 500 ms in between, waiting at most about 2.5 seconds.
            for( var i=0; false == QuestionManager.Instance.WriteHistory() && i<5; ++i )
            {
                System.Threading.Thread.Sleep(500);
            }
        }

        // 最初にロードされたら呼ばれる
        private void onLoaded(object sender, RoutedEventArgs e)
        {
            WriteLog("StartupWindow.onLoaded(): onLoaded() Begin");

            //----------------------------------
            // フォントロード
            // デフォルトフォントのままだと初回呼び出しが遅くて性質が悪いので、強制的に初期化しておく
            WriteLog("StartupWindow.onLoaded(): preload font Begin");

            var fontFamilies = new List<System.Windows.Media.FontFamily>();
            // This family is loaded from the application's own resources through a pack URI; the
            // other two are looked up by system font name.
            fontFamilies.Add(new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#zenshurenFlash"));
            fontFamilies.Add(new System.Windows.Media.FontFamily("MS PMincho"));
            fontFamilies.Add(new System.Windows.Media.FontFamily("MS PGothic"));

            var fontSize = new List<int>();
            fontSize.Add(25);
            fontSize.Add(30);
            fontSize.Add(32);
            fontSize.Add(45);
            fontSize.Add(50);
            fontSize.Add(350);
            fontSize.Add(550);

            String DateFormat = "yyyy/MM/dd hh:mm:ss.fff ";

            // The text block is shown only while the loop runs and is hidden again afterwards.
            dummy_text.Visibility = Visibility.Visible;
            foreach (var f in fontFamilies)
            {
                WriteLog("StartupWindow.onLoaded(): preload font family" + f + " Begin " + DateTime.Now.ToString(DateFormat));
                foreach (var s in fontSize)
                {
                    WriteLog("StartupWindow.onLoaded(): preload size " + s + " Begin " + DateTime.Now.ToString(DateFormat));
                    // Each pass applies one family and one size, covering 3 families × 7 sizes =
                    // 21 combinations, each timed in the log.
                    dummy_text.FontFamily = f;
                    dummy_text.FontSize = s;
                    dummy_text.Text = "1";
                    WriteLog("StartupWindow.onLoaded(): preload size " + s + " End " + DateTime.Now.ToString(DateFormat));
                }
                WriteLog("StartupWindow.onLoaded(): preload font family" + f + " End " + DateTime.Now.ToString(DateFormat));
            }
            dummy_text.Visibility = Visibility.Hidden;

            WriteLog("StartupWindow.onLoaded(): preload font end");

            //----------------------------------
            // シングルトンの初期化
            if (RegistedManager.Instance == null)
            {
                new RegistedManager();
            }
            if (FlashWindow.Instance == null)
            {
                // The result is not kept; the FlashWindow constructor stores itself in Instance.
                new FlashWindow();
            }


            //----------------------------------
            // 設定ファイル読み込み
            // ドキュメントのパスを取得
            string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// The settings folder sits under the Personal (Documents) folder and is created if it
			// is missing.
			dir += @"\フラッシュ暗算ソフト";
			if (!System.IO.Directory.Exists(dir))
			{
				System.IO.Directory.CreateDirectory(dir);
			}

            var spath = dir + @"\setting_test_personal.ini";
            //----------------------------------
            // バージョン表示
            var ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            label_version.Content = "version:" + ver;

			// The default of 350 is used when the file is missing or has no matching key.
			int flashFontSize = 350;
			if (System.IO.File.Exists(spath))
            {
                var sr = new System.IO.StreamReader(spath);
                while (sr.Peek() != -1)
                {
                    // Each line is split on ':' into a key and a value; for example
                    // "flashFontSize_test_personal:300" gives 300, and a later matching line
                    // overrides an earlier one. A value that is not a number makes int.Parse
                    // throw.
                    string[] values = sr.ReadLine().Split(':');
                    if (values[0] == "flashFontSize_test_personal")
                    {
                        flashFontSize = int.Parse(values[1]);
                    }
                }
                sr.Close();
            }
			FlashWindow.Instance.SetflashFontSize_test_personal(flashFontSize);

            // スプラッシュ分の待ち
            var timer = new System.Windows.Threading.DispatcherTimer();
            // The timer fires once after 100 ms and only stops itself.
            timer.Tick += (object o, EventArgs args) => {
							timer.Stop();
							return;
			};
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.Start();

            WriteLog("StartupWindow.onLoaded(): onLoaded() End");
        }
        // 表示開始（初回）時に呼ばれる
        private void OnActivated(object sender, EventArgs e)
        {
        }
        // 表示完了時に呼ばれる
        private void OnContentRendered(object sender, EventArgs e)
        {

        }
        // 終了時に呼ばれる。
        private void OnClosed(object sender, EventArgs e)
        {
        }
        // 開始ボタン
        private void button_start_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (FlashWindow.Instance == null)
            {
                new FlashWindow();
            }
            // The input flag is set on the shared settings before SelectWindow opens.
            FlashWindow.Instance.SetIsInput(true);

            var w = new SelectWindow();
            w.Activated += (object _sender, EventArgs _e) => {

            };
            w.ContentRendered += (object _sender, EventArgs _e) => {

            // Once SelectWindow has rendered, it becomes the main window before this window
            // closes.
            System.Windows.Application.Current.MainWindow = w;

            // 少し待ってから閉じる
            var timer = new System.Windows.Threading.DispatcherTimer();
            int waitTime = 500;
            timer.Interval = new TimeSpan(0, 0, 0, 0, waitTime);
            // This window closes 500 ms after SelectWindow has rendered.
            timer.Tick += (object _s2, EventArgs _e2) => {
			    timer.Stop();
                
                Close();
                return;
            };
            timer.Start();

            };

            w.Show();

        }
        // 登録単語
        private void button_registed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The new FlashWindow also becomes FlashWindow.Instance; it is owned by this startup
            // window.
            var w = new FlashWindow();
            w.Owner = this;
            w.Show();
            // The window is shown before it navigates to the find page.
            w.GoToFindView();
        }
        // 終了
        private void button_end_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).IsHitTestVisible = false;

            // The button is made unclickable while processExit runs and is enabled again only if
            // processExit returns false.
            if( false == processExit() )
            {
                (sender as System.Windows.Controls.Button).IsHitTestVisible = true;
            }

            return;
        }
        // 設定
        private void Button_setting_Click(object sender, RoutedEventArgs e)
        {
            var w = new FlashWindow();
            w.Owner = this;
            w.Show();
            w.GoToSettingView();
        }
    }
}
