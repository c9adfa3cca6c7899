/*
 * Plays one flash-anzan question by showing the current question's numbers one by one, with a
 * blank frame after each, timed against a Stopwatch. On load the view sets font, size and
 * alignment and runs one muted dummy frame. After one second StartFlash resets the counters and
 * begins the real run. processFrame arms a one-shot winmm timer for the next frame. Its callback,
 * TimerProc, spin-waits until the expected elapsed time and calls processFrame again, while
 * display changes are posted to the dispatcher. After the last frame a timing log may be written,
 * and one second later the input page opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FlashAnzanKyogi.Views
{
	/// <summary>
    /// FlashView.xaml の相互作用ロジック
    /// </summary>
    public partial class FlashView : BaseView
    {
        private const int START_DELAY_TIME = 1000; //問題の出題開始１秒後
        private const int END_DELAY_TIME = 1000; //問題が表示し終えた後、その答え入力画面に遷移するまでの時間

        private const bool USE_TEXTBLOCK = true; //フォントを使用して数字を描画するかどうか
        private const bool USE_DRAWING_CONTEXT = false; //DrawingContextを使用して図形を描画するかどうか

        /// <summary>
        /// 現在のフレーム
        /// </summary>
        private int frame; //現在のフレーム番号

        /// <summary>
        /// For N numbers this is 2N−1, and frames 0 through totalFrame are processed, giving 2N
        /// calls. For example, N = 5 gives 9, with calls for frames 0 to 9.
        /// </summary>
        private int totalFrame; //トータルのフレーム数

        /// <summary>
        /// Milliseconds per frame. Frame k is due at (k + 1) times this value after the stopwatch
        /// restart.
        /// </summary>
        private double base_interval; //基本となるインターバル時間

        private double last_elapsed_time; //1つ前の経過時間
        private long expected_elapsed_time; //次フレームまでの予想経過時間
        private double last_expected_elapsed_time; //1つ前の予想経過時間
        /// <summary>
        /// Holds the delay computed for the previous frame and is written to the log as the
        /// theoretical lap.
        /// </summary>
        private long required_lap; //ラップタイムに必要な時間

        private Brush textBrush; //テキストの描画ブラシ
        private Typeface typeFace; //テキストの描画に用いるフォント


        const uint TIME_ONESHOT = 0; //単発
        const uint TIME_PERIODIC = 1; //周期

        uint TimerID;
        /// <summary>
        /// Counts dispatched display updates. Value 1 belongs to the dummy frame, which keeps
        /// everything hidden, so the first real frame sees 2.
        /// </summary>
        int cnt = 1;


        /// <summary>
        /// The delegate is kept in a field so it stays reachable while winmm holds the native
        /// callback pointer.
        /// </summary>
        TimerEventHandler teh = null;

        //コールバック関数用デリゲート
        private delegate void TimerEventHandler(uint id, uint msg, uint userCtx, uint rsv1, uint rsv2);
        
        [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "timeSetEvent", SetLastError = true)]

        //外部関数宣言
        private static extern uint timeSetEvent(
        	//ミリ秒の間隔
        	uint msDelay,
        	//時間分解能
        	uint msResolution,
        	//コールバック
        	TimerEventHandler handler,
        	//ユーザ渡し
        	uint userCtx,
        	//イベント種別(周期か単発)
        	uint eventType);
        
        [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "timeKillEvent", SetLastError = true)]

        //外部関数宣言
        private static extern uint timeKillEvent(
        	//イベント識別子
        	uint timerEventId
        	);


        /// <summary>
        /// 高精度タイマを開始する
        /// </summary>
        /// <param name="uMilliseconds">分解能[ミリ秒]</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern uint timeBeginPeriod(uint uMilliseconds);

        /// <summary>
        /// 呼び出し回数分 timeBeginPeriod() を無効にする
        /// </summary>
        /// <param name="uMilliseconds">分解能</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern uint timeEndPeriod(uint uMilliseconds);

        

        /// <summary>
        /// 経過時間を計測するためのストップウォッチクラス
        /// </summary>
        private System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// ログ出力用のテキスト保存クラス
        /// </summary>
        private List<string> logs = new List<string>(); //ログファイル出力時、logsを出力する。インスタンス保存

        /// <summary>
        /// フォントの大きさ
        /// </summary>
        private double fontSize = 100;//フォントサイズ==100

        private String basePath = "";
        private String[] paths = {
            "/picture/tama0.JPG",				//0
            "/picture/tama1.JPG",				//1
            "/picture/tama2.JPG",				//2
            "/picture/tama3.JPG",				//3
            "/picture/tama4.JPG",				//4
            "/picture/tama5.JPG",				//5
            "/picture/tama6.JPG",				//6
            "/picture/tama7.JPG",				//7
            "/picture/tama8.JPG",				//8
            "/picture/tama9.JPG"				//9
        };

        public FlashView()
        {
            InitializeComponent();

            cnt = 1;
            textBrush = textBlock_number.Foreground;
            fontSize = textBlock_number.FontSize;
            textBlock_number.Text = "";
            textBlock_number.Visibility = Visibility.Visible;

            /// 問題の表示位置(中央か右端か)を決定する
            textBlock_number.TextAlignment = (QuestionManager.Instance.Settings.TextAlgnment == QuestionSetting.TextAlgments.Center) ? TextAlignment.Center : TextAlignment.Right;

            /// 設定の読み込みが終わったらフラッシュの設定に移る
            this.Loaded += LoadCompleted;

            /// 配布用の場合
            FileInfo fileInfo;
            // The image paths are appended to the entry assembly's folder to build absolute URIs
            // for the bead pictures.
            fileInfo = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            basePath = fileInfo.Directory.FullName; ///配布用
        }

        /// <summary>
        /// 設定の読み込みが完了した時に実行されます。
        /// フラッシュの処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadCompleted(object sender, RoutedEventArgs e)
        {
            
            //画面を表示してから1秒待ってから問題出題の開始とする
            //画面表示から1秒後のスタートタイマーを作成
            int TIMERINTERVAL = START_DELAY_TIME;
            // Send priority makes the start tick run ahead of other queued dispatcher work, one
            // second after the view loads.
            var timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Send);
            timer.Interval = new TimeSpan(0, 0, 0, 0, TIMERINTERVAL);
            timer.Tick += (_sender, _e) =>
            {
                StartFlash();
                timer.Stop();
            };

            timer.Start();

            FontFamily fontfamily = null;
            // The flash font size also sets the image side (capped at 460) and a line height of
            // size + 50. For example, 400 gives a line height of 450.
            int flashFontSize = FlashWindow.Instance.GetflashFontSize_test_personal();
            if (QuestionManager.Instance.Settings.Font == QuestionSetting.Fonts.Soroban)
            {
                fontfamily = new FontFamily(new Uri("pack://application:,,,/"), "./fonts/#zenshurenFlash");
            }
            else
            {
                fontfamily = new FontFamily("MS PGothic");//ゴシック
            }

            typeFace = fontfamily.GetTypefaces().First();
            textBlock_number.FontFamily = fontfamily;
            // Digit types up to _4 use the configured flash font size and matching image size.
            // Longer numbers get a fixed 350 size with a line height of 400.
            if (QuestionManager.Instance.Settings.DigitType <= QuestionSetting.DigitTypes._4)
            {
                image_tama.Height = flashFontSize;
                image_tama.Width = flashFontSize;
                if (flashFontSize > 460)
                {
                    image_tama.Height = 460;
                    image_tama.Width = 460;
                }
                textBlock_number.FontSize = flashFontSize;
                textBlock_number.LineHeight = 500 - (450 - flashFontSize);
            }
            else
            {
                textBlock_number.FontSize = 350;
                textBlock_number.LineHeight = 400;
            }


            /// 1桁の場合、負の数が含まれていれば右寄せにする
            if (QuestionManager.Instance.Settings.DigitType == QuestionSetting.DigitTypes._1)
            {
                textBlock_number.TextAlignment = TextAlignment.Center;
                textBlock_number.Width = 975;
                textBlock_number.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                // One negative number is enough to switch to right alignment. The width then
                // becomes 630 + (size − 450) / 5 with integer division; a size of 400 gives 630 −
                // 10 = 620.
                foreach (int num in QuestionManager.Instance.CurrentQuestion.Numbers)
                {
                    if (num < 0)
                    {
                        textBlock_number.TextAlignment = TextAlignment.Right;
                        textBlock_number.Width = 630 + (flashFontSize - 450) / 5;
                        textBlock_number.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    }

                }
            }
            else
            {
                textBlock_number.TextAlignment = TextAlignment.Center;
                textBlock_number.Width = 975;
                textBlock_number.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }

            /// 背景は透明にする
            this.Background = null;

            /// テキストブロックは初期化
            textBlock_number.Text = "";

            /// 音を消してダミーのフレーム処理を一度行っておく
            int number = QuestionManager.Instance.Settings.Number;
            totalFrame = 2 * number - 1;
            frame = 0;
            expected_elapsed_time = 0;
            // With a base interval of 1, the dummy frame asks for its next frame 1 ms after the
            // restart. TimerProc drops that callback because its context is 1.
            base_interval = 1;
            textBlock_number.Visibility = Visibility.Hidden;
            SoundManager.SetVolume(0.0f);
            stopWatch.Start();
            // The muted dummy pass goes once through the sound, timer and dispatcher path before
            // the real run. It leaves frame at 1 and cnt at 2. StartFlash resets frame but not
            // cnt.
            processFrame(true);
        }

        /// <summary>
        /// 問題を始める時に呼び出されます。
        /// 問題の初期化処理を行い、問題の処理ブロックを呼びます。
        /// </summary>
        private void StartFlash()
        {
            frame = 0;
            last_elapsed_time = 0;
            expected_elapsed_time = 0;

            last_expected_elapsed_time = 0;
            required_lap = 0;

            /// 表示の間隔を計算する
            /// Time 問題時間
            /// base_interval フレームタイム
            double timeInMilliseconds = (double)QuestionManager.Instance.Settings.Time * 1000.0;
            // The question time is spread evenly over the intervals between frame calls. For
            // example, 3 s and 9 frames give about 333.3 ms per frame.
            base_interval = timeInMilliseconds / totalFrame;

            textBlock_number.Visibility = Visibility.Visible;
            SoundManager.SetVolume(1.0f);

            /// 問題表示用の処理ブロックを呼び出す
            processFrame();

        }

        private void TimerProc(uint id, uint msg, uint userCtx, uint rsv1, uint rsv2)
        {
            // Callbacks armed by the dummy frame carry context 1 and end here, so they never start
            // the frame chain.
            if (userCtx == 1) return;
            // The timer fires a few milliseconds early. This loop then busy-waits on the timer
            // thread until the stopwatch reaches the expected time, so frames land close to
            // schedule.
            do
            {
            } while (expected_elapsed_time > stopWatch.ElapsedMilliseconds);
            processFrame();
        }

        private void processFrame(bool isDummy = false)
        {
            // The stopwatch restarts at frame 0, so elapsed times are measured from the first
            // shown number.
            if (frame == 0) stopWatch.Restart();

            long elapsed_time = stopWatch.ElapsedMilliseconds;

            last_expected_elapsed_time = expected_elapsed_time;

            int ms = 0;

            if (frame < totalFrame)
            {
                //次フレームの予想経過時間を求め、残り時間だけ待機する
                if ((frame == totalFrame - 1) && ("20級" != QuestionManager.Instance.Settings.level))
                {
                    //最後のフレームなら問題時間ちょうどにする
                    expected_elapsed_time = (int)(1000 * QuestionManager.Instance.Settings.Time);
                }
                else
                {
                    // For the last scheduled frame, levels other than 20級 take the total question
                    // time exactly. Other frames, and 20級, use (frame + 1) × base_interval
                    // truncated to whole milliseconds.
                    expected_elapsed_time = (int)(((frame + 1) * base_interval));
                }

                double delayms = expected_elapsed_time - elapsed_time;//milliseconds

                ms = (int)Math.Max(1, delayms);

                // The timer is armed 5 ms before the expected time, with a minimum of 1 ms. For
                // example, expected 333 and elapsed 2 give ms = 331 and a delay of 326.
                uint delay = (uint)Math.Max(1, ms - 5);

                teh = TimerProc;

                uint userCtx = isDummy ? 1u : 0u;
                // Arguments are delay, resolution 1 ms (the constant with value 1), callback,
                // context and event type 0, so the timer fires once. No timer is armed after frame
                // totalFrame − 1, which ends the chain.
                TimerID = timeSetEvent(delay, TIME_PERIODIC, teh, userCtx, TIME_ONESHOT);
            }



            string text = "";

            //フレームが偶数かつ最後でない場合
            if ((frame % 2 == 0) && (frame < totalFrame))
            {
                /// 音を鳴らす
                SoundManager.PlaySound(SoundManager.SoundType.Flash);

                /// 相対的なフレーム位置から、現在が何番目の数字群かを算出する
                int idx = frame / 2; //2で割って整数部分は算出される

                // idx is frame / 2, so frames 0, 2 and 4 show numbers 0, 1 and 2. Odd frames and
                // the final frame keep the text empty and blank the screen.
                int number = QuestionManager.Instance.CurrentQuestion.Numbers[idx];

                /// 取得した数字をカンマ区切りで表示する
                text = string.Format("{0:#,0}", number);

            }
            // Copies are taken because the lambda runs later on the UI thread, while frame,
            // required_lap and last_expected_elapsed_time keep changing.
            int frame_copy = frame;
            long required_lap_copy = required_lap;
            double last_expected_elapsed_time_copy = last_expected_elapsed_time;

            this.Dispatcher.BeginInvoke(new Action( () => {

            // The dummy frame's update lands here and hides both the number and the image.
            if (cnt == 1)
            {
                image_tama.Visibility = Visibility.Hidden;
                textBlock_number.Visibility = Visibility.Hidden;
            }
            else
            {
                if (text != "")
                {
                    string level = QuestionManager.Instance.Settings.level;
                    Boolean useImage = false;
                    if (level == "20級" || level == "19級" || level == "18級" || level == "17級")
                    {
                        // For levels 20級 to 17級, only the first real frame (cnt 2) shows the bead
                        // picture. Later numbers appear as text.
                        if (cnt == 1 || cnt == 2)
                        {
                            //20〜17級の場合、最初の１回だけ画像を表示する
                            useImage = true;
                        }
                    }
                    if (useImage)
                    {                        
                        textBlock_number.Visibility = Visibility.Hidden;
                        image_tama.Visibility = Visibility.Visible;
                        // The shown text is parsed back into an index into paths, so the picture
                        // resolves only for numbers 0 to 9.
                        image_tama.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(basePath + paths[Int32.Parse(text)], UriKind.Absolute));
                    }
                    else
                    {
                        image_tama.Visibility = Visibility.Hidden;
                        textBlock_number.Visibility = Visibility.Visible;
                        textBlock_number.Text = text;
                    }
                    
                }
                else
                {
                    textBlock_number.Visibility = Visibility.Hidden;
                    image_tama.Visibility = Visibility.Hidden;
                }
            }
            cnt++;

            /// Renderイベントが来るまで処理を待つ処理
            /// Renderイベントが起こらないと、画面が更新されない
            this.DoEvents();


                /// 経過時間記録の更新
                long current_elapsed_time = stopWatch.ElapsedMilliseconds;
                double lap = current_elapsed_time - last_elapsed_time;
                last_elapsed_time = current_elapsed_time;

                /// 最後なら、ストップウォッチを止める
                if (frame_copy == totalFrame) stopWatch.Stop();

                /// ログ記録の更新
                /// 表示フレーム、表示数字、経過時間（実際、理論値）、ラップタイム（実際、理論値）
                string log = string.Format("[{0:00}]: {1,5} ({2,4}ms / {3,4}ms) ({4,3}ms / {5,3}ms)", frame_copy + 1, text,
                    current_elapsed_time, last_expected_elapsed_time_copy, lap, required_lap_copy);

                /// ダミーでないならファイル保存用に保存する
                if (!isDummy) logs.Add(log);

                /// 最後のフレームなら合計時間を書き込み、ファイル書き込みを行い、ページを移動する
                if (frame_copy == totalFrame)
                {
                    string footer = string.Format("合計時間：{0}ms", stopWatch.ElapsedMilliseconds);

                    // The log is written only when the OutputLog setting is on. A column header
                    // goes first and the total time last.
                    if (FA_Test_Personal.Properties.Settings.Default.OutputLog)
                    {
                        logs.Insert(0, "[No]:  数字 経過時間(実測 / 理論) ラップタイム(実測 / 理論)");
                        logs.Add(footer);
                        logs.Add("");

                        QuestionManager.Instance.WriteLog(logs);
                    }

                    // The one-second pause after the last frame runs on a thread-pool task.
                    // EndFlash is then posted back to the dispatcher, and a dummy pass never gets
                    // that far.
                    Task.Run(async () =>
                    {
                        // 一定時間待つ
                        await Task.Delay(END_DELAY_TIME);

                        /// ダミーなら飛ぶ
                        if (isDummy) return;

                        this.Dispatcher.BeginInvoke(new Action(EndFlash));
                    });
                }
            }));

            // Stored after the lambda has copied the old value, so each log line pairs the actual
            // lap with the delay asked for before it.
            required_lap = ms;

            // The frame counter stays at totalFrame after the last call, so a later call cannot
            // read past the numbers.
            if (frame == totalFrame) return;
            /// フレームを進める
            frame++;
        }

        /// <summary>
        /// 問題の終了を処理するメソッドを呼び出します。
        /// </summary>
        private void StartEndTimer()
        {
            /// 一定時間後に終了処理を呼ぶ
            int TIMERINTERVAL = END_DELAY_TIME;
            var timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Send);
            timer.Interval = new TimeSpan(0, 0, 0, 0, TIMERINTERVAL);
            timer.Tick += (_sender, _e) =>
            {
                timer.Stop();
                EndFlash();

            };

            timer.Start();
        }

        private void EndFlash()
        {
            GoToInputPage();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
