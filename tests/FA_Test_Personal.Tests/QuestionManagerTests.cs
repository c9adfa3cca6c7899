/*
 * xUnit tests that drive the shared QuestionManager.Instance through one practice run per grade
 * and check the questions it generates and the history file it writes. SetUpGrade resets every
 * part of the instance's state and sets the grade's fields. MakeSet then draws fifteen questions
 * in a row, and each test asserts a rule over that set. Because all tests reuse the one instance,
 * the reset at the start of SetUpGrade keeps one test's state out of the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlashAnzanKyogi;
using Xunit;
using D = FlashAnzanKyogi.QuestionSetting.DigitTypes;

namespace FA_Test_Personal.Tests
{
    public class QuestionManagerTests
    {
        /// <summary>
        /// Sets QuestionManager.Instance up as SettingWindow.DoQuestion does for one grade in
        /// practice mode, with the grade's values from SettingWindow.StartFunc.
        /// </summary>
        private static QuestionManager SetUpGrade(int lvlNum, string lvl, D digit, int num, int tm)
        {
            // The same instance serves every test, so each Reset call clears what the previous
            // test left behind.
            var qm = QuestionManager.Instance;
            qm.SetIsExamine(false);
            qm.ResetQuestion();
            qm.ResetInput();
            qm.ResetAnswers();
            qm.ResetResult();
            qm.ResetJudge();
            qm.Questions.Clear();
            qm.Level = lvlNum;
            qm.mainasusyutudai = 0;
            // The flag is false exactly for levels 13 to 20. That range includes the subtraction
            // test's level 15 and excludes the all-addition test's level 12.
            qm.Calculation_Type = !(lvlNum >= 13 && lvlNum <= 20);
            qm.Number_Balance = true;
            // For example, levels 7 to 20 give 0, and levels 5 and 6 give 2. Every other level,
            // such as 4 or 21, gives 1.
            qm.kuriagari = (lvlNum >= 7 && lvlNum <= 20) ? 0 : (lvlNum >= 5 && lvlNum <= 6) ? 2 : 1;
            qm.kutisu = num;
            for (int i = 1; i <= 20; i++)
            {
                // The enum name has its underscore stripped, so _2 becomes "2" and then 2. Indices
                // 1 to 20 all get the same digit count, and index 0 is left unchanged.
                qm.ketasu[i] = int.Parse(digit.ToString().Replace("_", ""));
            }
            qm.Settings = new QuestionSetting
            {
                level = lvl,
                DigitType = digit,
                DigitLabel = lvl + " " + (int)digit,
                Number = num,
                Time = tm,
                NumberOfQuestions = 15
            };
            // The counters are reset only after Settings is assigned, and the question number is
            // then advanced once, matching the set-up order the summary describes.
            qm.ResetCount();
            qm.ResetAnswers();
            qm.IncrementNumberOfQuestions();
            return qm;
        }

        /// <summary>
        /// The 15 questions of one run, made as LevelDisplayView makes them.
        /// </summary>
        private static List<Question> MakeSet(int lvlNum, string lvl, D digit, int num, int tm)
        {
            var qm = SetUpGrade(lvlNum, lvl, digit, num, tm);
            var questions = new List<Question>();
            for (int i = 0; i < 15; i++)
            {
                // CurrentQuestion is read right after each call, because the next call replaces
                // it.
                qm.MakeCurrentQuestion();
                questions.Add(qm.CurrentQuestion);
            }
            return questions;
        }

        private static int Digits(int number)
        {
            // Abs makes a subtracted row count its digits without the minus sign.
            return Math.Abs(number).ToString().Length;
        }

        [Fact]
        public void Practice_MakesFifteenQuestionsByTheGradesDigitsAndRows()
        {
            // Level 4 with two-digit numbers and five rows.
            var questions = MakeSet(4, "4級", D._2, 5, 5);

            Assert.Equal(15, questions.Count);
            Assert.All(questions, q =>
            {
                Assert.Equal(q.Numbers.Sum(), q.Answer);
                // Numbers always has 15 entries. Rows past the five in use are 0 and still take
                // part in the sum.
                Assert.Equal(15, q.Numbers.Count);
                Assert.All(q.Numbers.Take(5), n => Assert.Equal(2, Digits(n)));
                Assert.All(q.Numbers.Skip(5), n => Assert.Equal(0, n));
            });
        }

        [Fact]
        public void LowKyu_SubtractsRowsButTheRunningTotalNeverGoesBelowZero()
        {
            var questions = MakeSet(15, "15級", D._1, 6, 6);

            // At least one row in the run must be negative, and the running total is checked after
            // every row.
            Assert.Contains(questions, q => q.Numbers.Any(n => n < 0));
            Assert.All(questions, q =>
            {
                int total = 0;
                foreach (int n in q.Numbers)
                {
                    total += n;
                    Assert.True(total >= 0);
                }
            });
        }

        [Fact]
        public void From12Kyu_EveryRowIsAdded()
        {
            var questions = MakeSet(12, "12級", D._1, 3, 4);

            Assert.All(questions, q => Assert.All(q.Numbers, n => Assert.True(n >= 0)));
        }

        [Fact]
        public void NoQuestionStartsWithTheSameNumberAsTheOneBefore()
        {
            // At 20級 every question is one digit of one row, so only this rule keeps neighbours
            // apart within a run.
            for (int run = 0; run < 3; run++)
            {
                // Generation is random, so three runs lower the chance that the rule passes by
                // luck.
                var firsts = MakeSet(20, "20級", D._1, 1, 2).Select(q => q.Numbers[0]).ToList();
                for (int i = 1; i < firsts.Count; i++)
                {
                    Assert.NotEqual(firsts[i - 1], firsts[i]);
                }
            }
        }

        [Theory]
        [InlineData(1, "1級", D._2, 10, 8)]
        [InlineData(21, "初段", D._3, 4, 4)]
        public void From3Kyu_AndAtEveryDan_EachQuestionHoldsAZeroDigit(int lvlNum, string lvl, D digit, int num, int tm)
        {
            var questions = MakeSet(lvlNum, lvl, digit, num, tm);

            // Only the rows in use are checked, and each row is tested through its decimal text.
            Assert.All(questions, q => Assert.Contains(q.Numbers.Take(num), n => n.ToString().Contains('0')));
        }

        [Fact]
        public void WriteHistory_AppendsTheQuestionWithItsHeader()
        {
            // The history file goes to a temporary Documents folder that is deleted at the end.
            using (var documents = new TempDocuments())
            {
                var qm = SetUpGrade(7, "7級", D._2, 3, 3);
                qm.MakeCurrentQuestion();

                Assert.True(qm.WriteHistory());

                var lines = File.ReadAllText(Path.Combine(documents.Path, "FA", "FA_his2", "ksswrite.txt")).Split('\n');
                var question = qm.CurrentQuestion;
                Assert.Contains("桁数：2", lines);
                Assert.Contains("出題時間：3秒", lines);
                // The answer is located by its value and must come after at least one line. The
                // rows are expected right after it, in order.
                int answer = Array.IndexOf(lines, question.Answer.ToString());
                Assert.True(answer > 0);
                Assert.Equal(question.Numbers.Select(n => n.ToString()), lines.Skip(answer + 1).Take(question.Numbers.Count));
            }
        }
    }
}
