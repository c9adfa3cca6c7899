/*
 * Hosts the game's pages in one window: each GoTo method builds a new page, copies that page's
 * Background onto the window and passes the page to Navigate. The constructor stores each new
 * window in the static Instance, so Instance and Finish always refer to the most recently built
 * FlashWindow. The game settings and counters live in static fields behind instance get/set
 * methods, so every FlashWindow reads and writes the same values, and they survive when another
 * FlashWindow is created.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi
{
	/// <summary>
	/// FlashWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class FlashWindow : BaseWindow
	{
		// シングルトン
		static public FlashWindow Instance = null;
		// コンストラクタ
		// 各フレーム・ビューの受け皿のようなもの。
        // スイッチでフレームを切り替える。
		public FlashWindow()
		{
			// Every construction overwrites Instance, so StartupWindow's setting and find buttons,
			// which each build a new FlashWindow, also replace the shared instance.
			Instance = this;
			InitializeComponent();
			AdjustFullScreen(grid_wrapper);
			// The window starts with no background; each GoTo method later sets it to the
			// background of the page it shows.
			this.Background = null;
		}
		// 表示フレームをレベル表示に設定
		public void start()
		{
			// start always opens the level display first.
			GoToLevelDisplayView();
		}
		// 表示フレームを表示レベルに設定
		public void GoToLevelDisplayView()
		{
			var view = new FlashAnzanKyogi.Views.LevelDisplayView();
			// The view's Background is copied before Navigate so the window's background matches
			// the page; every GoTo method repeats this same two-step pattern.
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームをカウントダウンに設定
		public void GoToCountDownView()
		{
			var view = new FlashAnzanKyogi.Views.CountDownView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを表示に設定
		public void GoToFlashView()
		{
			var view = new FlashAnzanKyogi.Views.FlashView();
			this.Background = view.Background;
            this.Navigate(view);
		}
		// 表示フレームを入力に設定
		public void GoToInputView()
		{
			var view = new FlashAnzanKyogi.Views.InputView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを結果に設定
		public void GoToEndView()
		{
			var view = new FlashAnzanKyogi.Views.EndView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを登録単語検索結果に設定
		public void GoToFindView()
		{
			var view = new FlashAnzanKyogi.Views.FindView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを登録単語一覧に設定
		public void GoToRegistedView()
		{
			var view = new FlashAnzanKyogi.Views.RegistedView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを結果に設定
		public void GoToResultView()
		{
			var view = new FlashAnzanKyogi.Views.ResultView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// 表示フレームを設定に設定
		public void GoToSettingView()
		{
			var view = new FlashAnzanKyogi.Views.SettingView();
			this.Background = view.Background;
			this.Navigate(view);
		}
		// この画面を閉じる
		public static void Finish()
		{
			// Finish is static and requires a FlashWindow to have been constructed first, since it
			// closes whatever window Instance holds.
			Instance.Close();
		}
		//  入力時の制限時間
		private static int inputTime = 10;
		/// <summary>
		/// These are instance methods over static fields, so a value set through one window is seen
		/// by every other FlashWindow.
		/// </summary>
		public int GetInputTime()
		{
			return inputTime;
		}
		/// <summary>
		/// No range check is made: zero or negative values are stored as given.
		/// </summary>
		public void SetInputTime(int cnt)
		{
			inputTime = cnt;
		}
		//  回答数
		private static int qesCount = 10;
		public int GetQesCount()
		{
			return qesCount;
		}
		public void SetQesCount(int cnt)
		{
			qesCount = cnt;
		}
		//  合格数
		private static int passCount = 8;
		/// <summary>
		/// The defaults pass at 8 correct answers out of 10 questions; the setters do not keep the
		/// pass count at or below the question count.
		/// </summary>
		public int GetPassCount()
		{
			return passCount;
		}
		public void SetPassCount(int cnt)
		{
			passCount = cnt;
		}
		//  入力開始済み
		private static bool isInput = false;
		public bool GetIsInput()
		{
			return isInput;
		}
		public void SetIsInput(bool isIn)
		{
			isInput = isIn;
		}
		// 読み込み単語数
		private static int ans_preCount = 0;
		public int Getans_preCount()
		{
			return ans_preCount;
		}
		public void Setans_preCount(int cnt)
		{
			ans_preCount = cnt;
		}
		// 入力語数
		private static int ans_inpCount = 0;
		public int Getans_inpCount()
		{
			return ans_inpCount;
		}
		public void Setans_inpCount(int cnt)
		{
			ans_inpCount = cnt;
		}
		// 考え答え同時表示モード
		private static bool answer_timing_together = true;
		/// <summary>
		/// answer_timing_together has no setter, so it stays true.
		/// </summary>
		public bool Getanswer_timing_together()
		{
			return answer_timing_together;
		}
		// フォントサイズ（表示）
		private static int flashFontSize_view = 450;
		public int GetflashFontSize_view()
		{
			return flashFontSize_view;
		}
		/// <summary>
		/// Font sizes are stored unchecked; StartupWindow sets the test_personal size from the
		/// settings file, whose own default is 350 rather than 450.
		/// </summary>
		public void SetflashFontSize_view(int rst)
		{
			flashFontSize_view = rst;
		}
		// フォントサイズ（心の暗算）
		private static int flashFontSize_test_personal = 450;
		public int GetflashFontSize_test_personal()
		{
			return flashFontSize_test_personal;
		}
		public void SetflashFontSize_test_personal(int rst)
		{
			flashFontSize_test_personal = rst;
		}

    }
}
