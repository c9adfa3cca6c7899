/*
 * Splash window that allows startup only after a yearly password check, then hands over to
 * StartupWindow. The constructor starts a low-priority background thread that JIT-compiles the
 * methods of the executing assembly. On load, IsPassword uses today's date, a last-use date stored
 * in the user's documents folder, and a fixed start month and day to decide whether to prompt; if
 * the check fails, the application shuts down. After rendering, a blank history is written, and
 * three seconds later the startup window is shown and the splash closes on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using VisualBasic = Microsoft.VisualBasic;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// SplashScreenWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            WriteLog($"SplashScreenWindow():Begin");

            InitializeComponent();
            // The notice label stays hidden until the password check passes in OnLoaded.
            label_notice.Visibility = Visibility.Hidden;

            PreJIT();

            WriteLog($"SplashScreenWindow():End");
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs synchronously during Loaded, so any password prompts block before the content
            // renders.
            if (!IsPassword())
            {
                Application.Current.Shutdown();
                return;
            }
            label_notice.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The yearly period begins on startMonth and startDay, and startYear anchors which
        /// password index applies.
        /// </summary>
        private int startYear = 2019;
        private int startMonth = 9;
        private int startDay = 1;

        /// <summary>
        /// IsPassword picks one entry by yearCount.
        /// </summary>
        private string[] passwords = {
            "s58918", "o49284", "r38475", "o91315", "b53283",
            "a64544", "n72525", "807633", "890214", "t53433",
            "a30539", "n23432", "o35454", "s25252", "i98543",
            "i98832", "n34853", "a42933", "853293", "803253"
        };

        private bool IsPassword()
        {
            var now = DateTime.Today;
            // start is this year's start day, moved back one year when today falls before it; end
            // is 365 days after start.
            var start = DateTime.Parse(now.Year.ToString() + "/" + startMonth.ToString() + "/" + startDay.ToString());

            if (now.Month < startMonth || (now.Month == startMonth && now.Day < startDay))
            {
                start = DateTime.Parse((now.Year - 1).ToString() + "/" + startMonth.ToString() + "/" + startDay.ToString());
            }

            var end = start.AddDays(365);

            var assembly = Assembly.GetEntryAssembly();
            var filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "f_setting_p.ini";
            if (File.Exists(filePath))
            {
                StreamReader sr = new StreamReader(filePath);
                // The file holds one line written with ToLongDateString, which is parsed back here
                // using the current culture.
                var old = DateTime.Parse(sr.ReadLine());
                sr.Close();

                // The stored date counts only when its calendar year is the current or previous
                // one.
                if (now.Year - old.Year < 2)
                {
                    // 1年以内の利用履歴がある
                    if (now < start)
                    {
                        // 今日が今年の開始日よりも前
                        return true;
                    }
                    // A last use on or after the current period's start skips the prompt for the
                    // rest of that period.
                    if (old >= start)
                    {
                        // 最後の利用日が、今年の開始日以降
                        return true;
                    }
                }
            }

            //今日が什年目か
            var yearCount = now.Year - startYear - 1;
            // Worked example: three calendar years after startYear and on or past the start day,
            // yearCount is 3 - 1 = 2; before the start day it drops to 1.
            if (now.Month < startMonth || (now.Month == startMonth && now.Day < startDay))
            {
                yearCount--;
            }
            // A negative index means the clock is earlier than the first period.
            if (yearCount < 0)
            {
                MessageBox.Show("日付が過去になっております。\nソフトを終了します。");
                return false;
            }

            // Rejected when today is 365 or more days after start.
            if (end <= now)
            {
                MessageBox.Show("パスワードの有効期限がすぎています。\nソフトを終了します。");
                return false;
            }

            //パスワードを入力
            string password = passwords[yearCount];
            // Loops until the correct password or an empty answer. InputBox also returns an empty
            // string on Cancel, so Cancel ends the program.
            while (true)
            {
                string text = VisualBasic.Interaction.InputBox("指定されたパスワードを入力してください。", "", "", -1, -1);
                if (text == "")
                {
                    MessageBox.Show("パスワードが設定されませんでした。\nソフトを終了します。");
                    return false;
                }
                if (text == password)
                {
                    // Overwrites the file with today's date so that later launches in the same
                    // period skip the prompt.
                    StreamWriter sw = new StreamWriter(filePath, false);
                    sw.Write(now.ToLongDateString());
                    sw.Close();

                    return true;
                }

                MessageBox.Show("パスワードが違います。\nもう一度入力してください。");
            }
        }


        private void OnContentRendered(object sender, EventArgs e)
        {
            WriteLog($"OnContentRendered():Begin");
            //空の敵状態履歴を書き出しておく（履歴から追加できるように）
            WriteBlankHistory();
            label_notice.Visibility = Visibility.Hidden;
            try
            {
                // Because the lambda is async, Start returns once the lambda reaches its first
                // await. The surrounding catch therefore covers only creating and starting the
                // task, not the delayed work.
                var task = new System.Threading.Tasks.Task(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(3000);
                    WriteLog($"OnContentRendered() Task Begin");
                    // The window is created and closed through the Dispatcher because WPF windows
                    // belong to the UI thread.
                    Dispatcher.Invoke(() =>
                    {
                        WriteLog($"OnContentRendered(): Dispatcher.Invoke Begin");
                        var window = new StartupWindow();
                        window.Show();
                        WriteLog($"OnContentRendered(): Show StartupWindow");

                        Close();
                        WriteLog($"OnContentRendered(): Close SplashWindow");

                        return;
                    });
                    WriteLog($"OnContentRendered(): Task End");
                });
                task.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラーが発生したため終了します。\r\n\r\n【原因】\r\n" + ex.Message,
                            "フラッシュ暗算",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                Application.Current.Shutdown();
                return;
            }
            WriteLog($"OnContentRendered():End");
        }

        private void WriteLog(string log)
        {
            // Logs only when the OutputLog setting is on, writing the message followed by an empty
            // line through QuestionManager.
            if (FA_Test_Personal.Properties.Settings.Default.OutputLog)
            {
                List<string> writeText = new List<string>();
                writeText.Insert(0, log);
                writeText.Add("");

                QuestionManager.Instance.WriteLog(writeText);
            }
        }

        private void PreJIT()
        {
            WriteLog($"PreJIT():Begin");

            // Lowest priority keeps this from competing with the UI. Failures are swallowed one
            // method at a time, for example for open generic methods, so that one failure does not
            // stop the rest.
            new System.Threading.Thread(() =>
            {
                WriteLog($"PreJIT(): Thread Begin");
                DateTime start = DateTime.Now;
                var flag = BindingFlags.Public |
                            BindingFlags.NonPublic |
                            BindingFlags.Static |
                            BindingFlags.Instance |
                            BindingFlags.DeclaredOnly;
                foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
                {
                    WriteLog($"PreJIT(): type=: {type.ToString()}");

                    foreach (var mi in type.GetMethods(flag))
                    {
                        try { RuntimeHelpers.PrepareMethod(mi.MethodHandle); } catch { }
                    }
                }

                var elapsed = DateTime.Now - start;
                var log = elapsed.TotalMilliseconds;

                WriteLog($"PreJIT(): Thread End");
            })
            { Priority = System.Threading.ThreadPriority.Lowest }.Start();

            WriteLog($"PreJIT():End");
        }

        private void WriteBlankHistory()
        {
            WriteLog($"WriteBlankHistory():Begin");

            // Resetting first makes the written history blank.
            QuestionManager.Instance.ResetCurrentQuestion();
            WriteLog($"WriteBlankHistory():ResetCurrentQuestion() called");

            int i = 0;
            // Retries while WriteHistory returns false: up to six calls with a 500 ms sleep
            // between them, for example after a failure, i goes 0 to 5 and then breaks. This runs
            // on the UI thread, so it can block for about 2.5 seconds.
            while (!QuestionManager.Instance.WriteHistory())
            {
                if (i == 5) { break; }
                WriteLog($"WriteBlankHistory():WriteHistory() called");
                System.Threading.Thread.Sleep(500);
                i++;
            }

            WriteLog($"WriteBlankHistory():End");
        }
    }
}
