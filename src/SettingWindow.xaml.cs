/*
 * Lets the user pick one of twenty kyu and ten dan levels and starts a flash mental-arithmetic run
 * for it. On load it clears the shared QuestionManager state, shows the registered name, birthday
 * and level, and colours the level buttons. The registered level and everything below it turn
 * grey, the next level turns yellow, and higher levels turn light grey. A button click or the
 * Enter key passes a level label to StartFunc, which maps it to fixed parameters for DoQuestion.
 * DoQuestion writes them into QuestionManager and opens a FlashWindow owned by this window; the
 * back buttons open another window and close this one after it has rendered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// SettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingWindow : BaseWindow
    {
        private const int MAX_NUMBER = 100;

        /// <summary>
        /// Label of the level one step above the registered level. It starts empty and is only
        /// assigned when the registered level has a successor in LEVEL_DATA, so with no
        /// registration, an unmatched label or 十段 the Enter key starts nothing.
        /// </summary>
        private string nextLevel = "";

        public SettingWindow()
        {
            this.InitializeComponent();

            // Turns the input method editor off for the whole window, so typing reaches the key
            // handlers as plain keys rather than going into IME composition.
            InputMethod.SetIsInputMethodEnabled(this, false);

            AdjustFullScreen(this.grid_wrapper);
        }

        /// <summary>
        /// Set once Enter has started a run, so further Enter presses cannot open more flash
        /// windows; window_Loaded sets it back to false.
        /// </summary>
        private bool isClickEnter;

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            isClickEnter = false;
            // Clears question, input, answer, result and judge state that an earlier run left in
            // the shared QuestionManager, and leaves examination mode, before any level is chosen.
            QuestionManager.Instance.ResetQuestion();
            QuestionManager.Instance.ResetInput();
            QuestionManager.Instance.ResetAnswers();
            QuestionManager.Instance.ResetResult();
            QuestionManager.Instance.ResetJudge();
            QuestionManager.Instance.SetIsExamine(false);

            // Level labels from lowest to highest. Index i must name the same level as levelB[i]
            // below, and each label must match the strings tested in StartFunc exactly.
            string[] LEVEL_DATA = new string[] { "20級", "19級", "18級", "17級", "16級", "15級", "14級", "13級", "12級", "11級", "10級", "9級", "8級", "7級", "6級", "5級", "4級", "3級", "2級", "1級", "初段", "弐段", "参段", "四段", "五段", "六段", "七段", "八段", "九段", "十段" };

            string setLevel = RegistedManager.Instance.GetLevel();

            label_name.Content = RegistedManager.Instance.GetName();
            label_date.Content = RegistedManager.Instance.GetBirthday();
            // An empty registered level leaves label_level at its XAML content and skips all
            // button colouring below.
            if (setLevel != "")
            {
                label_level.Content = setLevel;
            }

            Button[] levelB = new Button[] {
                button_low_level20, button_low_level19, button_low_level18, button_low_level17, button_low_level16,button_low_level15,button_low_level14,button_low_level13, button_low_level12, button_low_level11,
                button_low_level10, button_low_level9,  button_low_level8,  button_low_level7,  button_low_level6, button_low_level5,  button_low_level4,  button_low_level3,  button_low_level2, button_low_level1,
                button_hi_level1,   button_hi_level2,   button_hi_level3,   button_hi_level4,   button_hi_level5,  button_hi_level6,   button_hi_level7,   button_hi_level8,   button_hi_level9,  button_hi_level10
            };
            // outputFlag walks states 0 to 3: state 0 before the registered level, 1 on the
            // matching entry, 2 on the entry right after it, and 3 for every entry above that.
            // Example: with 19級 registered (index 1), indexes 0 and 1 turn grey, index 2 (18級)
            // turns yellow, becomes focusable and goes into nextLevel, and indexes 3 to 29 turn
            // light grey. If no entry matches, the flag stays 0 and every button is grey.
            if (setLevel != "")
            {
                int outputFlag = 0;
                for (int i = 0; i < LEVEL_DATA.Length; i++)
                {
                    // The flag is set before the branches below, so the matching entry itself
                    // takes the state-1 branch in the same iteration.
                    if (setLevel == LEVEL_DATA[i])
                    {
                        outputFlag = 1;
                    }
                    if (outputFlag == 0)
                    {//受検済(未使用)
                        levelB[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF999999");
                    }
                    else if (outputFlag == 1)
                    {//受検済(クリア)
                        levelB[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF999999");
                        outputFlag = 2;
                    }
                    else if (outputFlag == 2)
                    {//挑戦可能レベル
                        levelB[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFF800");
                        levelB[i].Focusable = true;

                        // Only one entry can reach state 2, so nextLevel holds exactly the level
                        // after the registered one; with 十段 registered the loop ends before this
                        // branch runs.
                        nextLevel = LEVEL_DATA[i];
                        outputFlag = 3;
                    }
                    else if (outputFlag == 3)
                    {//未受検
                        levelB[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFDDDDDD");
                    }
                }
            }
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Needs Return, no Enter start since the last load, and a known next level; the flag
            // is set only after StartFunc has shown and started the flash window.
            if (e.Key == Key.Return && (!isClickEnter) && nextLevel != "") // Enter Key
            {
                StartFunc(nextLevel);
                isClickEnter = true;
            }
        }
        /// <summary>
        /// Each click handler passes its button's fixed level label to StartFunc, which does
        /// nothing for a label it does not recognise.
        /// </summary>
        private void button_do_low_20_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("20級");
        }

        private void button_do_low_19_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("19級");
        }

        private void button_do_low_18_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("18級");
        }

        private void button_do_low_17_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("17級");
        }

        private void button_do_low_16_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("16級");
        }

        private void button_do_low_15_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("15級");
        }

        private void button_do_low_14_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("14級");
        }

        private void button_do_low_13_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("13級");
        }

        private void button_do_low_12_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("12級");
        }

        private void button_do_low_11_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("11級");
        }

        private void button_do_low_10_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("10級");
        }

        private void button_do_low_9_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("9級");
        }

        private void button_do_low_8_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("8級");
        }

        private void button_do_low_7_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("7級");
        }

        private void button_do_low_6_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("6級");
        }

        private void button_do_low_5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("5級");
        }

        private void button_do_low_4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("4級");
        }

        private void button_do_low_3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("3級");
        }

        private void button_do_low_2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("2級");
        }

        private void button_do_low_1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("1級");
        }

        private void button_do_hi_1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("初段");
        }

        private void button_do_hi_2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("弐段");
        }

        private void button_do_hi_3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("参段");
        }

        private void button_do_hi_4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("四段");
        }

        private void button_do_hi_5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("五段");
        }

        private void button_do_hi_6_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("六段");
        }

        private void button_do_hi_7_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("七段");
        }

        private void button_do_hi_8_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("八段");
        }

        private void button_do_hi_9_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("九段");
        }

        private void button_do_hi_10_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunc("十段");
        }

        /// <summary>
        /// Maps a level label to DoQuestion arguments: level number, digit type, number count, time
        /// value, a question count of 15 and examination mode off. Kyu labels use their own numeral
        /// as the level number (20級 is 20, 1級 is 1), while dan labels use 21 to 30, which keeps
        /// them outside the kyu ranges that DoQuestion tests. An unrecognised label falls through
        /// every branch and starts nothing.
        /// </summary>
        private void StartFunc(string level)
        {
            if (level == "20級")
            {
                DoQuestion(20, "20級", QuestionSetting.DigitTypes._1, 1, 2, 15, false);
            }
            else if (level == "19級")
            {
                DoQuestion(19, "19級", QuestionSetting.DigitTypes._1, 2, 4, 15, false);
            }
            else if (level == "18級")
            {
                DoQuestion(18, "18級", QuestionSetting.DigitTypes._1, 3, 6, 15, false);
            }
            else if (level == "17級")
            {
                DoQuestion(17, "17級", QuestionSetting.DigitTypes._1, 4, 8, 15, false);
            }
            else if (level == "16級")
            {
                DoQuestion(16, "16級", QuestionSetting.DigitTypes._1, 5, 5, 15, false);
            }
            else if (level == "15級")
            {
                DoQuestion(15, "15級", QuestionSetting.DigitTypes._1, 6, 6, 15, false);
            }
            else if (level == "14級")
            {
                DoQuestion(14, "14級", QuestionSetting.DigitTypes._1, 8, 8, 15, false);
            }
            else if (level == "13級")
            {
                DoQuestion(13, "13級", QuestionSetting.DigitTypes._1, 10, 10, 15, false);
            }
            else if (level == "12級")
            {
                DoQuestion(12, "12級", QuestionSetting.DigitTypes._1, 3, 4, 15, false);
            }
            else if (level == "11級")
            {
                DoQuestion(11, "11級", QuestionSetting.DigitTypes._1, 4, 4, 15, false);
            }
            else if (level == "10級")
            {
                DoQuestion(10, "10級", QuestionSetting.DigitTypes._1, 4, 4, 15, false);
            }
            else if (level == "9級")
            {
                DoQuestion(9, "9級", QuestionSetting.DigitTypes._1, 5, 5, 15, false);
            }
            else if (level == "8級")
            {
                DoQuestion(8, "8級", QuestionSetting.DigitTypes._1, 6, 6, 15, false);
            }
            else if (level == "7級")
            {
                // The digit type changes from _1 to _2 here and to _3 at 初段; DoQuestion turns the
                // enum name into the per-number digit count.
                DoQuestion(7, "7級", QuestionSetting.DigitTypes._2, 3, 3, 15, false);
            }
            else if (level == "6級")
            {
                DoQuestion(6, "6級", QuestionSetting.DigitTypes._2, 3, 3, 15, false);
            }
            else if (level == "5級")
            {
                DoQuestion(5, "5級", QuestionSetting.DigitTypes._2, 4, 4, 15, false);
            }
            else if (level == "4級")
            {
                DoQuestion(4, "4級", QuestionSetting.DigitTypes._2, 5, 5, 15, false);
            }
            else if (level == "3級")
            {
                DoQuestion(3, "3級", QuestionSetting.DigitTypes._2, 6, 5, 15, false);
            }
            else if (level == "2級")
            {
                DoQuestion(2, "2級", QuestionSetting.DigitTypes._2, 8, 7, 15, false);
            }
            else if (level == "1級")
            {
                DoQuestion(1, "1級", QuestionSetting.DigitTypes._2, 10, 8, 15, false);
            }
            else if (level == "初段")
            {
                DoQuestion(21, "初段", QuestionSetting.DigitTypes._3, 4, 4, 15, false);
            }
            else if (level == "弐段")
            {
                DoQuestion(22, "弐段", QuestionSetting.DigitTypes._3, 5, 4, 15, false);
            }
            else if (level == "参段")
            {
                DoQuestion(23, "参段", QuestionSetting.DigitTypes._3, 6, 4, 15, false);
            }
            else if (level == "四段")
            {
                DoQuestion(24, "四段", QuestionSetting.DigitTypes._3, 7, 4, 15, false);
            }
            else if (level == "五段")
            {
                DoQuestion(25, "五段", QuestionSetting.DigitTypes._3, 8, 4, 15, false);
            }
            else if (level == "六段")
            {
                DoQuestion(26, "六段", QuestionSetting.DigitTypes._3, 9, 4, 15, false);
            }
            else if (level == "七段")
            {
                DoQuestion(27, "七段", QuestionSetting.DigitTypes._3, 10, 4, 15, false);
            }
            else if (level == "八段")
            {
                DoQuestion(28, "八段", QuestionSetting.DigitTypes._3, 12, 4, 15, false);
            }
            else if (level == "九段")
            {
                DoQuestion(29, "九段", QuestionSetting.DigitTypes._3, 15, 4, 15, false);
            }
            else if (level == "十段")
            {
                DoQuestion(30, "十段", QuestionSetting.DigitTypes._3, 15, 3, 15, false);
            }
        }
        /// <summary>
        /// Loads all settings for one run into QuestionManager and a new QuestionSetting, then
        /// shows and starts a FlashWindow owned by this window. StartFunc is its only caller and
        /// always passes Cnt 15 and IsExamine false, so the reset block runs and the question count
        /// comes from Cnt.
        /// </summary>
        private void DoQuestion(int LvlNum,string Lvl, QuestionSetting.DigitTypes Digit, int Num, int Tm, int Cnt, bool IsExamine)
        {
            //受検モード時 
            QuestionManager.Instance.SetIsExamine(IsExamine);
            // Outside examination mode the earlier question, input, answer, result and judge state
            // is cleared, matching what window_Loaded does.
            if (!IsExamine)
            {
                QuestionManager.Instance.ResetQuestion();
                QuestionManager.Instance.ResetInput();
                QuestionManager.Instance.ResetAnswers();
                QuestionManager.Instance.ResetResult();
                QuestionManager.Instance.ResetJudge();
            }
            QuestionManager.Instance.Questions.Clear();
            QuestionManager.Instance.Level = LvlNum;
            QuestionManager.Instance.mainasusyutudai = 0;
            //レベルによって表示を加算にするか、加減算にするか
            if (LvlNum >= 13 && LvlNum <= 20)
            {
                // Only 20級 to 13級 (level numbers 13 to 20) take false; 12級 to 1級 and every dan
                // level, numbered 21 to 30, take true.
                QuestionManager.Instance.Calculation_Type = false;
            }
            else
            {
                QuestionManager.Instance.Calculation_Type = true;
            }
            QuestionManager.Instance.Number_Balance = true;
            //レベルによって繰り上がりの設定を変える
            if (LvlNum >= 7 && LvlNum <= 20)
            {
                // Level numbers 7 to 20 give 0, and 5 and 6 give 2; 1 to 4 and the dan levels 21
                // to 30 fall to the else and give 1. Example: 5級 is 5 and gives 2, 初段 is 21 and
                // gives 1.
                QuestionManager.Instance.kuriagari = 0;
            }
            else if (LvlNum >= 5 && LvlNum <= 6)
            {
                QuestionManager.Instance.kuriagari = 2;
            }
            else
            {
                QuestionManager.Instance.kuriagari = 1;
            }
            //口数
            QuestionManager.Instance.kutisu = Num;
            for (int i = 1; i <= 20; i++)
            {
                // The digit count comes from the enum member's name: DigitTypes._2 becomes "_2",
                // then "2", then 2. Slots 1 to 20 are written, so ketasu needs at least 21
                // elements, and slot 0 keeps its old value.
                QuestionManager.Instance.ketasu[i] = int.Parse(Digit.ToString().Replace("_", ""));
            }

            FlashWindow flashWindow = new FlashWindow();
            QuestionSetting setting = new QuestionSetting();
            setting.level = Lvl;
            setting.DigitType = Digit;
            // This label uses the enum's underlying integer value, not the digit parsed from its
            // name above.
            setting.DigitLabel = Lvl + " " + (int)Digit;
            setting.Number = Num;
            setting.Time = Tm;
            // StartFunc always passes 15, so the other branches, which read FlashWindow.Instance
            // or fall back to 10 questions, run only for a Cnt of zero or less.
            if (0 < Cnt)
            {
                setting.NumberOfQuestions = Cnt;
            }
            else if (FlashWindow.Instance.GetIsInput())
            {
                setting.NumberOfQuestions = FlashWindow.Instance.GetQesCount();
            }
            else
            {
                setting.NumberOfQuestions = 10;
            }
            QuestionManager.Instance.Settings = setting;
            // Outside serial-question mode the count and answers restart from zero; the increment
            // below runs in both modes.
            if (!QuestionManager.Instance.IsSerailQuestionMode)
            {
                QuestionManager.Instance.ResetCount();
                QuestionManager.Instance.ResetAnswers();
            }
            QuestionManager.Instance.IncrementNumberOfQuestions();
            QuestionManager.Instance.IsDisplayOneAnswerMode = false;
            QuestionManager.Instance.IsAnswerDisplayFirstTime = true;
            // All QuestionManager state and Settings are written before the window is shown and
            // started, and setting Owner keeps it above this window.
            flashWindow.Owner = this;
            flashWindow.Show();
            flashWindow.start();
        }

        /// <summary>
        /// Opens the selection window and closes this one only after the new window has rendered
        /// and a further 500 ms timer has fired, so a window stays on screen through the switch.
        /// MainWindow is moved to the new window first, so this window is no longer the
        /// application's main window when it closes.
        /// </summary>
        private void button_back_select_Click(object sender, RoutedEventArgs e)
        {
            SelectWindow next = new SelectWindow();
            next.Activated += (_sender, _e) => { };
            next.ContentRendered += (_sender, _e) =>
            {
                Application.Current.MainWindow = next;
                DispatcherTimer timer = new DispatcherTimer();

                int TIMER_INTERVAL = 500; // ms 
                timer.Interval = new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL);
                // The timer stops itself in its first tick, so Close runs once.
                timer.Tick += (_s2, _e2) => { timer.Stop(); this.Close(); };
                timer.Start();
            };
            next.Show();
        }

        /// <summary>
        /// Same handover as button_back_select_Click, but the new window is the startup window.
        /// </summary>
        private void button_back_menu_Click(object sender, RoutedEventArgs e)
        {
            StartupWindow next = new StartupWindow();
            next.Activated += (_sender, _e) => { };
            next.ContentRendered += (_sender, _e) =>
            {
                Application.Current.MainWindow = next;
                DispatcherTimer timer = new DispatcherTimer();

                int TIMER_INTERVAL = 500; // ms 
                timer.Interval = new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL);
                timer.Tick += (_s2, _e2) => { timer.Stop(); this.Close(); };
                timer.Start();
            };
            next.Show();
        }
    }
}
