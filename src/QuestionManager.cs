/*
 * Generates batches of fifteen addition and subtraction questions made of signed multi-digit
 * terms, and holds the session state around them on one shared instance: a question counter, an
 * answer cursor, and lists of questions, inputs, results and judgements. MakeCurrentQuestion
 * advances the counter, and when it reaches 1, CreateQuestion fills a batch by calling Not_Limit
 * once per question. Not_Limit draws digits one place at a time under per-level rules and tests
 * each candidate with hantei, mainasuhantei and kuriagari_check against the running total.
 * Bunrui_Count and must_check then classify every digit step through the two lookup tables, and
 * questions whose category counts break the level's rules are rejected. Level, kutisu, ketasu,
 * kuriagari and Calculation_Type are read throughout generation and so need values first, while
 * WriteHistory and WriteLog append text files under the SpecialFolder.Personal folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FlashAnzanKyogi
{
    public class QuestionManager
    {
        /// <summary>
        /// Selects which digit rules apply in Settei_Reset and Not_Limit; the code branches on 1,
        /// 5, 6, 7, 8, 9, 10, 11, 12 and 27, on the range 11–19, and on values below 4, below 8 and
        /// above 20.
        /// </summary>
        public int Level;
        public int mainasusyutudai;
        /// <summary>
        /// When false, every term after the first gets a coin flip in Not_Limit to become a
        /// subtraction; when true, all terms are added.
        /// </summary>
        public bool Calculation_Type;
        public bool Number_Balance;
        /// <summary>
        /// Carry policy: 0 refuses any digit for which kuriagari_check is true, both while drawing
        /// and in a final pass; 2 makes questions flagged in kuriagarimondai need at least one such
        /// digit and unflagged ones have none. Other values apply neither rule.
        /// </summary>
        public int kuriagari;
        /// <summary>
        /// Number of terms per question; loops run over 1..kutisu, and the arrays cap it at 20.
        /// </summary>
        public int kutisu;

        /// <summary>
        /// CreateQuestion appends fifteen entries per call, and MakeQuestion reads them by Count -
        /// 1.
        /// </summary>
        public List<Question> Questions = new List<Question>();
        /// <summary>
        /// Digit count of each term, indexed from 1; throughout this class place 1 is the ones
        /// digit.
        /// </summary>
        public int[] ketasu = new int[21];

        /// <summary>
        /// Index (1–15) of the question being built; Settei_Reset and Not_Limit use it to look up
        /// per-question flags.
        /// </summary>
        public int mondai_bangou;

        private int kuriagari_count;
        /// <summary>
        /// Running total of the terms accepted so far for the question being built.
        /// </summary>
        private int totyu_kotae;
        private int mainasu_count;
        private int kotae;
        /// <summary>
        /// Acceptance flag for the current attempt in Not_Limit; any check that sets it false makes
        /// the whole attempt start over.
        /// </summary>
        private bool check3;
        
        /// <summary>
        /// Per-question flags (indices 1–14) marking which questions at levels 8–10 must use
        /// category 46.
        /// </summary>
        public bool[] bunrui46_7_10 = new bool[16];
        /// <summary>
        /// Category flags indexed by the values in the tables below. A digit step passes if its
        /// category has a must or a Whichever flag, and each must category has to occur at least
        /// once per question.
        /// </summary>
        private bool[] kasan_bunrui_must = new bool[47];
        private bool[] genzan_bunrui_must = new bool[47];
        private bool[] kasan_bunrui_Whichever = new bool[47];
        private bool[] genzan_bunrui_Whichever = new bool[47];
        /// <summary>
        /// Addition categories indexed [digit of the running total at that place, digit added].
        /// Column 0 holds 11 in every row, and ReadSetting always allows 11, so adding 0 always
        /// passes hantei.
        /// </summary>
        private int[,] kasan_bunrui = new int[,]
        {
            {11,21,21,21,21,22,23,23,23,23},
            {11,21,21,21,31,22,23,23,23,41},
            {11,21,21,31,32,22,23,23,41,42},
            {11,21,31,32,32,22,23,41,42,42},
            {11,31,32,32,32,22,41,42,42,42},
            {11,21,21,21,21,43,46,46,46,46},
            {11,21,21,21,44,43,46,46,46,42},
            {11,21,21,44,45,43,46,46,42,42},
            {11,21,44,45,45,43,46,42,42,42},
            {11,44,45,45,45,43,42,42,42,42},
        };
        /// <summary>
        /// Subtraction counterpart, indexed [digit of the running total at that place, digit
        /// subtracted].
        /// </summary>
        private int[,] genzan_bunrui = new int[,]
        {
            {11,44,44,44,44,43,41,41,41,41},
            {11,21,45,45,45,43,46,42,42,42},
            {11,21,21,45,45,43,46,46,42,42},
            {11,21,21,21,45,43,46,46,46,42},
            {11,21,21,21,21,43,46,46,46,46},
            {11,31,31,31,31,22,42,42,42,42},
            {11,21,32,32,32,22,23,42,42,42},
            {11,21,21,32,32,22,23,23,42,42},
            {11,21,21,21,32,22,23,23,23,42},
            {11,21,21,21,21,22,23,23,23,23},
        };
        
        /// <summary>
        /// Occurrences of each category in the current attempt, filled by Bunrui_Count.
        /// </summary>
        private int[] kasan_bunrui_count = new int[47];
        private int[] genzan_bunrui_count = new int[47];
        /// <summary>
        /// Digits of each term as [term, place], with place 1 as ones; index 0 is unused in both
        /// dimensions.
        /// </summary>
        private int[,] sakusei_suuzi = new int[21,21];
        /// <summary>
        /// Signed value of each term, composed from sakusei_suuzi.
        /// </summary>
        private int[] mondai = new int[21];
        /// <summary>
        /// Digits of totyu_kotae with index 1 as ones, refreshed before each term is examined.
        /// </summary>
        private int[] totyu_kotae_bunkai = new int[21];
        /// <summary>
        /// True where a term is subtracted.
        /// </summary>
        private bool[] genzan = new bool[21];
        /// <summary>
        /// Digits 0–9 still free to draw. A drawn digit is marked false, so digits spread out until
        /// 1–9 are all used, at which point all ten become free again.
        /// </summary>
        private bool[] suuzi = new bool[10];
        /// <summary>
        /// Up to 15 stored questions, row 1 newest, with signed terms in columns 1–20. It serves
        /// the duplicate check and is the source of the built Question objects.
        /// </summary>
        private double[,] kako_mondai = new double[16,21];
        /// <summary>
        /// Per-question flags (1–15) marking which questions must contain a carry step when
        /// kuriagari is 2.
        /// </summary>
        private bool[] kuriagarimondai = new bool[16];
        /// <summary>
        /// How many times each digit appears in the current attempt.
        /// </summary>
        private int[] count_suuzi = new int[10];
        /// <summary>
        /// Digits still allowed as replacements in the Level 1 and above-20 substitution step.
        /// </summary>
        private bool[] change_suuzi_check = new bool[10];

        public QuestionSetting Settings;
        private Question _currentQuestion;
        private Question _previusQuestion;

        private List<Question> _questions = new List<Question>();
        private List<int> _answers = new List<int>();
        /// <summary>
        /// -1 means no answer is selected; otherwise an index into _answers.
        /// </summary>
        private int _current_answer_index = -1;
        /// <summary>
        /// Question counter. Generation runs when it reaches 1, and MakeQuestion uses it as a
        /// 1-based index.
        /// </summary>
        private int _Count = 0;

        private List<string> _inputs = new List<string>();
        private List<string> _results = new List<string>();
        private List<string> _judges = new List<string>();
        private int _resultCnt = 0;

        public bool IsAnswerDisplayFirstTime = true;

        private bool isExamine;
        private int examineCount;

        public bool IsSerailQuestionMode;
        public bool IsDisplayOneAnswerMode;
        public bool IsQuestionAgin;
        
        /// <summary>
        /// Created when the type initialises; every caller of Instance shares this one object's
        /// state.
        /// </summary>
        private static QuestionManager instance = new QuestionManager();

        public static QuestionManager Instance { get { return instance; } }
        public QuestionManager() { }


        /// <summary>
        /// Returns an array copy, so changes to it don't reach the stored list.
        /// </summary>
        public int[] Answers
        {
            get { return _answers.ToArray(); }
        }

        public void ResetAnswers()
        {
            _answers.Clear();
            _current_answer_index = -1;
        }

        /// <summary>
        /// The first answer moves the cursor from -1 to 0; later additions leave the cursor where
        /// it is.
        /// </summary>
        public void AddAnswer(int answer)
        {
            _answers.Add(answer);
            if (_current_answer_index == -1) _current_answer_index = 0;
        }

        /// <summary>
        /// Removes the last element and moves the cursor back one, whatever its position; does
        /// nothing while the cursor is -1.
        /// </summary>
        public void RemoveLastAnswer()
        {
            if (_current_answer_index == -1) return;
            _answers.RemoveAt(_answers.Count - 1);
            _current_answer_index--;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException while the cursor is -1 or past the end, for example
        /// before any AddAnswer.
        /// </summary>
        public int CurrentAnswer
        {
            get
            {
                return _answers[_current_answer_index];
            }
        }

        public int CurrentAnswerNumber
        {
            get
            {
                return _current_answer_index + 1;
            }
        }

        public int CountOfAnswer
        {
            get
            {
                return _answers.Count;
            }
        }

        /// <summary>
        /// No bounds check here or in NextAnswer; callers consult IsFirstAnswer and IsLastAnswer
        /// before moving.
        /// </summary>
        public void PrevAnswer()
        {
            _current_answer_index--;
        }

        public void NextAnswer()
        {
            _current_answer_index += 1;
        }

        public void FirstAnswer()
        {
            _current_answer_index = 0;
        }

        /// <summary>
        /// On an empty list this sets -1, the same state ResetAnswers leaves.
        /// </summary>
        public void LastAnswer()
        {
            _current_answer_index = _answers.Count - 1;
        }

        public bool IsFirstAnswer
        {
            get
            {
                return _current_answer_index == 0;
            }
        }

        public bool IsLastAnswer
        {
            get
            {
                return _answers.Count - 1 == _current_answer_index;
            }
        }

        public void ResetQuestion()
        {
            _questions.Clear();
        }

        public void AddQuestion(Question qes)
        {
            _questions.Add(qes);
        }

        /// <summary>
        /// Returns the live list rather than a copy, as GetInput, GetResult and GetJudge also do.
        /// </summary>
        public List<Question> GetQuestion()
        {
            return _questions;
        }

        public void ResetInput()
        {
            _inputs.Clear();
        }

        public void AddInput(string input)
        {
            _inputs.Add(input);
        }

        public List<string> GetInput()
        {
            return _inputs;
        }

        public void ResetResult()
        {
            // Clears the result strings and zeroes the separate result counter together.
            _results.Clear();
            _resultCnt = 0;
        }

        public void AddResult(string res)
        {
            _results.Add(res);
        }

        public List<string> GetResult()
        {
            return _results;
        }

        public void AddResultCnt()
        {
            _resultCnt++;
        }

        public int GetResultCnt()
        {
            return _resultCnt;
        }

        public void ResetJudge()
        {
            _judges.Clear();
        }

        public void AddJudge(string judge)
        {
            _judges.Add(judge);
        }

        public List<string> GetJudge()
        {
            return _judges;
        }

        public void SetIsExamine(bool isExm)
        {
            isExamine = isExm;
        }

        public bool GetIsExamine()
        {
            return isExamine;
        }

        /// <summary>
        /// Starts the count at 1, not 0.
        /// </summary>
        public void ResetExamineCount()
        {
            examineCount = 1;
        }

        public void AddExamineCount()
        {
            examineCount++;
        }

        public int GetExamineCount()
        {
            return examineCount;
        }
        
        public int Count
        {
            get { return _Count; }
        }

        public void IncrementCount()
        {
            ++_Count;
        }

        public void DerementCount()
        {
            --_Count;
        }

        public void ResetCount()
        {
            _Count = 0;
        }

        int _number_of_questions = 0;
        /// <summary>
        /// A setting of 1 switches to a counter advanced by IncrementNumberOfQuestions; any other
        /// setting is returned as it is. For example, setting 10 gives 10, while setting 1 after
        /// three increments gives 3.
        /// </summary>
        public int NumberOfQuestions
        {
            get
            {
                if (Settings.NumberOfQuestions == 1) return _number_of_questions;
                return Settings.NumberOfQuestions;
            }
        }

        public void IncrementNumberOfQuestions()
        {
            _number_of_questions++;
        }

        public void ResetNumberOfQuestions()
        {
            _number_of_questions = 0;
        }
    

        public Question CurrentQuestion
        {
            get { return _currentQuestion; }
        }

        public Question PreviusQuestion
        {
            get { return _previusQuestion; }
        }

        /// <summary>
        /// Compares Count with the setting itself, so with a setting of 1 this is true only when
        /// Count is 1.
        /// </summary>
        public bool IsLastQuestion
        {
            get { return Settings.NumberOfQuestions == Count; }
        }

        /// <summary>
        /// Maps each of the three digit types to a one-element list; any other value throws
        /// NotImplementedException.
        /// </summary>
        public static List<int> DigitTypeToDigits(QuestionSetting.DigitTypes digitType)
        {
            var digits = new List<int>();
            switch (digitType)
            {
                case QuestionSetting.DigitTypes._1:
                    digits.Add(1);
                    break;
                case QuestionSetting.DigitTypes._2:
                    digits.Add(2);
                    break;
                case QuestionSetting.DigitTypes._3:
                    digits.Add(3);
                    break;
                default:
                    throw new NotImplementedException();
            }
            return digits;
        }

        public void ResetCurrentQuestion()
        {
            _currentQuestion = null;
        }

        /// <summary>
        /// The counter goes up first so MakeQuestion sees the new Count, and the outgoing question
        /// is kept as the previous one.
        /// </summary>
        public void MakeCurrentQuestion()
        {
            IncrementCount();
            _previusQuestion = _currentQuestion;
            _currentQuestion = MakeQuestion();
        }

        /// <summary>
        /// Generation runs only when Count is 1; every call returns Questions[Count - 1], which
        /// throws ArgumentOutOfRangeException once Count exceeds the list length.
        /// </summary>
        public Question MakeQuestion()
        {
            if (_Count == 1) CreateQuestion();
            return Questions[_Count - 1];
        }

        /// <summary>
        /// Builds fifteen questions in one pass. It picks which questions get carry or category-46
        /// requirements, generates each one with Not_Limit until it differs from the stored rows,
        /// then wraps the stored rows into Question objects.
        /// </summary>
        private void CreateQuestion()
        {
            int kuriagari_input;
            int kuriagari_check2;
            int j;
            int Saiyo_count;
            // Each of rows 1–14 takes the values of the row below it, and row 15 keeps its own.
            for (j = 1; j <= 14; j ++)
            {
                for (Saiyo_count = 1; Saiyo_count <= 20; Saiyo_count ++)
                {
                    kako_mondai[j, Saiyo_count] = 0;
                    kako_mondai[j, Saiyo_count] = kako_mondai[j + 1, Saiyo_count];
                }
            }

            ReadSetting();

            // Clears the carry flags of all fifteen questions before choosing new ones.
            for (mondai_bangou = 1; mondai_bangou <= 15; mondai_bangou ++)
            {
                kuriagarimondai[mondai_bangou] = false;
            }

            kuriagari_input = 0;
            // Next's upper bound is exclusive, so Level 6 asks for 2–4 carry questions and Level 5
            // for 4–6; other levels leave the count at 0.
            if (Level == 6)
            {
                System.Random rnd = new System.Random();
                kuriagari_input = rnd.Next(2, 5);
            }
            if (Level == 5)
            {
                System.Random rnd = new System.Random();
                kuriagari_input = rnd.Next(4, 7);
            }
            kuriagari_check2 = kuriagari_input;

            // Picks that many distinct question indices in 1–15, redrawing until an unflagged one
            // comes up.
            for (j = 1; j <= kuriagari_check2; j ++)
            {
                System.Random rnd;
                do
                {
                    rnd = new System.Random();
                    kuriagari_input = rnd.Next(1, 16);
                }
                while (kuriagarimondai[kuriagari_input]);
                kuriagarimondai[kuriagari_input] = true;
            }

            kuriagari_input = 0;
            for (int bunrui = 1; bunrui < 16; bunrui ++)
            {
                bunrui46_7_10[bunrui] = false;
            }
            // Levels 8, 9 and 10 flag 5, 3 and 2 distinct questions for category 46; Next(1, 15)
            // stops at 14, so question 15 is never picked.
            if (Level == 8)
            {
                for (j = 1; j < 6; j ++)
                {
                    System.Random rnd = new System.Random();
                    do
                    {
                        kuriagari_input = rnd.Next(1, 15);
                    }
                    while (bunrui46_7_10[kuriagari_input]);
                    bunrui46_7_10[kuriagari_input] = true;
                }
            }
            else if (Level == 9)
            {
                for (j = 1; j < 4; j ++)
                {
                    System.Random rnd;
                    do
                    {
                        rnd = new System.Random();
                        kuriagari_input = rnd.Next(1, 15);
                    }
                    while (bunrui46_7_10[kuriagari_input]);
                    bunrui46_7_10[kuriagari_input] = true;
                }
            }
            else if (Level == 10)
            {
                for (j = 1; j < 3; j ++)
                {
                    System.Random rnd;
                    do
                    {
                        rnd = new System.Random();
                        kuriagari_input = rnd.Next(1, 15);
                    }
                    while (bunrui46_7_10[kuriagari_input]);
                    bunrui46_7_10[kuriagari_input] = true;

                }
            }

            // The loop has no increment clause; mondai_bangou advances at the end, after the
            // question is stored.
            for (mondai_bangou = 1; mondai_bangou <= 15;)
            {
                bool saiyo_ok = true;
                do
                {
                    saiyo_ok = true;
                    Settei_Reset();
                    Not_Limit();
                    // Each digit at place p adds digit × 10^(p-1), then the sign is applied; for
                    // example, 7 at place 1 and 3 at place 2 with genzan set give -37.
                    for (int saikoro = 1; saikoro <= kutisu; saikoro ++)
                    {
                        mondai[saikoro] = 0;
                        for (int shousuu = 1; shousuu <= ketasu[saikoro]; shousuu ++)
                        {
                            mondai[saikoro] = mondai[saikoro] + sakusei_suuzi[saikoro, shousuu] * (int)Math.Pow(10, shousuu - 1);
                        }
                        if (genzan[saikoro])
                        {
                            mondai[saikoro] = mondai[saikoro] * -1;
                        }
                    }

                    // Counts stored rows that equal the candidate in all 20 columns; any match
                    // rejects the candidate.
                    j = 0;
                    for (Saiyo_count = 1; Saiyo_count <= 15; Saiyo_count ++)
                    {
                        bool overlapping_check = false;
                        for (int saikoro = 1; saikoro <= 20; saikoro ++)
                        {
                            if (kako_mondai[Saiyo_count, saikoro] != mondai[saikoro])
                            {
                                overlapping_check = true;
                                break;
                            }
                        }
                        if (!overlapping_check)
                        {
                            j = j + 1;
                        }
                    }
                    if (j > 0)
                    {
                        saiyo_ok = false;
                    }
                    // A single-term question skips the duplicate rule, but it is still rejected
                    // below if its first term equals the newest stored row's first term.
                    if (kutisu == 1)
                    {
                        saiyo_ok = true;
                    }
                    if (mondai[1] == kako_mondai[1, 1])
                    {
                        saiyo_ok = false;
                    }
                } while (!saiyo_ok);
                // Shifts the rows down so that row 15 drops out, then writes the new question into
                // row 1.
                for (int saikoro = 14; 0 < saikoro; saikoro --)
                {
                    for (int shousuu = 1; shousuu <= 20; shousuu ++)
                    {
                        kako_mondai[saikoro + 1, shousuu] = kako_mondai[saikoro, shousuu];
                    }
                }
                for (Saiyo_count = 1; Saiyo_count <= 20; Saiyo_count ++)
                {
                    kako_mondai[1, Saiyo_count] = mondai[Saiyo_count];
                }
                mondai_bangou++;
            }

            // Row 1, the newest, becomes the first Question added. Each Question takes columns
            // 1–15 as its numbers and their sum as its answer; columns past kutisu hold 0 because
            // Settei_Reset zeroes mondai.
            for (mondai_bangou = 1; mondai_bangou <= 15; ++mondai_bangou)
            {
                Question QnA = new Question();
                for (int j2 = 1; j2 <= 15; ++j2)
                {
                    QnA.Numbers.Add((int)kako_mondai[mondai_bangou, j2]);
                    QnA.Answer += (int)kako_mondai[mondai_bangou, j2];

                }
                Questions.Add(QnA);
            }
        }
        
        /// <summary>
        /// Clears check3 if any category flagged must in either table has a count of zero, so
        /// Bunrui_Count has to run first.
        /// </summary>
        private void must_check()
        {
            for (int bunrui = 1; 46 >= bunrui; bunrui ++)
            {
                if (kasan_bunrui_must[bunrui])
                {
                    if (0 == kasan_bunrui_count[bunrui])
                    {
                        check3 = false;
                    }
                }
                if (genzan_bunrui_must[bunrui])
                {
                    if (0 == genzan_bunrui_count[bunrui])
                    {
                        check3 = false;
                    }
                }
            }
        }

        /// <summary>
        /// Replays the attempt term by term. Before each term it splits the running total into
        /// digits and counts, for each of the term's places, the table category for that total
        /// digit and the term's digit; then it adds the term. For example, 37 plus 25 looks up
        /// kasan_bunrui[7,5] = 43 and kasan_bunrui[3,2] = 21. The total must stay non-negative,
        /// because a minus sign would not parse as a digit.
        /// </summary>
        private void Bunrui_Count()
        {
            for (int bunrui = 1; 46 >= bunrui; bunrui ++)
            {
                kasan_bunrui_count[bunrui] = 0;
                genzan_bunrui_count[bunrui] = 0;
            }

            totyu_kotae = 0;
            for (int saikoro = 1; saikoro <= kutisu; saikoro ++)
            {
                for (int shousuu = 1; shousuu <= 20; shousuu ++)
                {
                    totyu_kotae_bunkai[shousuu] = 0;
                }
                string totyu_kotae_string = totyu_kotae.ToString();
                for (int shousuu = 1; shousuu <= totyu_kotae_string.Length; shousuu ++)
                {
                    // Writes the digits right to left so that index 1 is ones; "37" puts 7 at
                    // index 1 and 3 at index 2.
                    totyu_kotae_bunkai[totyu_kotae_string.Length + 1 - shousuu] = int.Parse(totyu_kotae_string.Substring(shousuu - 1, 1));
                }

                for (int shousuu = 1; shousuu <= ketasu[saikoro]; shousuu ++)
                {
                    if (!genzan[saikoro])
                    {
                        kasan_bunrui_count[kasan_bunrui[totyu_kotae_bunkai[shousuu], sakusei_suuzi[saikoro, shousuu]]] = kasan_bunrui_count[kasan_bunrui[totyu_kotae_bunkai[shousuu], sakusei_suuzi[saikoro, shousuu]]] + 1;
                    }
                    else if (genzan[saikoro])
                    {
                        genzan_bunrui_count[genzan_bunrui[totyu_kotae_bunkai[shousuu], sakusei_suuzi[saikoro, shousuu]]] = genzan_bunrui_count[genzan_bunrui[totyu_kotae_bunkai[shousuu], sakusei_suuzi[saikoro, shousuu]]] + 1;
                    }
                }
                for (int shousuu = 1; shousuu <= ketasu[saikoro]; shousuu ++)
                {
                    if (!genzan[saikoro])
                    {
                        totyu_kotae = totyu_kotae + sakusei_suuzi[saikoro, shousuu] * (int)Math.Pow(10, shousuu - 1);
                    }
                    else if (genzan[saikoro])
                    {
                        totyu_kotae = totyu_kotae - sakusei_suuzi[saikoro, shousuu] * (int)Math.Pow(10, shousuu - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Allowed when the category for adding suuzi to the total's digit at place gyo has either
        /// flag set; kuti is not read.
        /// </summary>
        private bool hantei(int kuti, int gyo, int suuzi)
        {
            bool allowed = false;
            int num = kasan_bunrui[totyu_kotae_bunkai[gyo], suuzi];
            
            if (kasan_bunrui_must[num])
            {
                allowed = true;
            }
            else if (kasan_bunrui_Whichever[num])
            {
                allowed = true;
            }
            else
            {
                allowed = false;
            }
            return allowed;
        }

        /// <summary>
        /// Works like hantei but for subtraction, through genzan_bunrui and the genzan flags;
        /// ReadSetting leaves only 11 and 21–23 enabled there.
        /// </summary>
        private bool mainasuhantei(int kuti, int gyo, int suuzi)
        {
            int num = genzan_bunrui[totyu_kotae_bunkai[gyo], suuzi];

            bool allowed = false;
            if (genzan_bunrui_must[num])
            {
                allowed = true;
            }
            else if (genzan_bunrui_Whichever[num])
            {
                allowed = true;
            }
            else
            {
                allowed = false;
            }
            return allowed;
        }

        /// <summary>
        /// Returns true when placing suuzi at place gyo of term kuti changes a place of the total
        /// together with the five-part of the next higher place. The starting total is terms
        /// 1..kuti-1 plus the higher places already chosen in term kuti, and any negative
        /// intermediate total returns false.
        /// </summary>
        private bool kuriagari_check(int kuti, int gyo, int suuzi)
        {
            string total_string = "";

            int[] total_bunkai_0 = new int[21];
            int[] total_bunkai_1 = new int[21];
            int[,] total_bunkai_2 = new int[21,2];
            int[,] total_bunkai_3 = new int[21,2];

            int total_gousei = 0;
            for (int bunrui = 1; bunrui <= 20; bunrui ++)
            {
                total_bunkai_0[bunrui] = 0;
                total_bunkai_1[bunrui] = 0;
            }
            total_gousei = 0;
            // Sum of all earlier terms.
            for (int bunrui = 1; bunrui <= kuti - 1; bunrui ++)
            {
                for (int bunrui2 = 1; bunrui2 <= ketasu[bunrui]; bunrui2 ++)
                {
                    if (!genzan[bunrui])
                    {
                        total_gousei = total_gousei + sakusei_suuzi[bunrui, bunrui2] * (int)Math.Pow(10, bunrui2 - 1);
                    }
                    else if (genzan[bunrui])
                    {
                        total_gousei = total_gousei - sakusei_suuzi[bunrui, bunrui2] * (int)Math.Pow(10, bunrui2 - 1);
                    }
                }
            }
            if (total_gousei < 0)
            {
                return false;
            }
            // Adds the current term's higher places from the top down to gyo+1, since its lower
            // places are not chosen yet.
            for (int bunrui = ketasu[kuti]; gyo + 1 <= bunrui; bunrui --)
            {
                if (!genzan[kuti])
                {
                    total_gousei = total_gousei + sakusei_suuzi[kuti, bunrui] * (int)Math.Pow(10, bunrui - 1);
                }
                else if (genzan[kuti])
                {
                    total_gousei = total_gousei - sakusei_suuzi[kuti, bunrui] * (int)Math.Pow(10, bunrui - 1);
                }
            }
            if (total_gousei < 0)
            {
                return false;
            }
            total_string = total_gousei.ToString();
            for (int bunrui = 1; bunrui <= total_string.Length; bunrui ++)
            {
                total_bunkai_0[total_string.Length + 1 - bunrui] = int.Parse(total_string.Substring(bunrui - 1, 1));
            }

            if (total_gousei < 0)
            {
                return false;
            }
            if (!genzan[kuti])
            {
                total_gousei = total_gousei + suuzi * (int)Math.Pow(10, gyo - 1);
            }
            else if (genzan[kuti])
            {
                total_gousei = total_gousei - suuzi * (int)Math.Pow(10, gyo - 1);
            }
            if (total_gousei < 0)
            {
                return false;
            }

            total_string = total_gousei.ToString();
            for (int bunrui = 1; bunrui <= total_string.Length; bunrui ++)
            {
                total_bunkai_1[total_string.Length + 1 - bunrui] = int.Parse(total_string.Substring(bunrui - 1, 1));
            }

            // This local hides the field of the same name.
            int kuriagari_count = 0;

            // Splits every digit into a five-part (5 or 0) and a remainder; for example, 8 becomes
            // (5,3) and 4 becomes (0,4).
            for (int bunrui = 1; bunrui <= 20; bunrui ++)
            {
                if (total_bunkai_0[bunrui] > 4)
                {
                    total_bunkai_2[bunrui, 1] = 5;
                    total_bunkai_2[bunrui, 0] = total_bunkai_0[bunrui] - 5;
                }
                else
                {
                    total_bunkai_2[bunrui, 1] = 0;
                    total_bunkai_2[bunrui, 0] = total_bunkai_0[bunrui];
                }
                if (total_bunkai_1[bunrui] > 4)
                {
                    total_bunkai_3[bunrui, 1] = 5;
                    total_bunkai_3[bunrui, 0] = total_bunkai_1[bunrui] - 5;
                }
                else
                {
                    total_bunkai_3[bunrui, 1] = 0;
                    total_bunkai_3[bunrui, 0] = total_bunkai_1[bunrui];
                }
            }

            
            // Example: 48 + 2 = 50. Place 1 goes from (5,3) to (0,0) while place 2's five-part
            // goes from 0 to 5, so both tests count and the result is true. By contrast, 3 + 4 = 7
            // changes only place 1, and place 2 keeps five-part 0, so the result is false.
            for (int bunrui = 1; bunrui <= 20; bunrui ++)
            {
                if (total_bunkai_2[bunrui, 1] != total_bunkai_3[bunrui, 1] && total_bunkai_2[bunrui + 1, 1] != total_bunkai_3[bunrui + 1, 1])
                {
                    kuriagari_count = kuriagari_count + 1;
                }
                if (total_bunkai_2[bunrui, 0] != total_bunkai_3[bunrui, 0] && total_bunkai_2[bunrui + 1, 1] != total_bunkai_3[bunrui + 1, 1])
                {
                    kuriagari_count = kuriagari_count + 1;
                }
            }

            if (kuriagari_count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the base flags: 11 and 21–23 allowed in both tables, 31–33 and 41–46 disabled in
        /// both. Settei_Reset later re-enables addition categories by level, and nothing re-enables
        /// the subtraction ones.
        /// </summary>
        private void ReadSetting()
        {
            kasan_bunrui_Whichever[11] = true;
            genzan_bunrui_Whichever[11] = true;
            kasan_bunrui_must[11] = false;
            genzan_bunrui_must[11] = false;
            for (int bunrui = 21; bunrui <= 23; bunrui ++)
            {
                kasan_bunrui_Whichever[bunrui] = true;
                genzan_bunrui_Whichever[bunrui] = true;
                kasan_bunrui_must[bunrui] = false;
                genzan_bunrui_must[bunrui] = false;
            }
            for (int bunrui = 31; bunrui <= 33; bunrui ++)
            {
                kasan_bunrui_Whichever[bunrui] = false;
                genzan_bunrui_Whichever[bunrui] = false;
                kasan_bunrui_must[bunrui] = false;
                genzan_bunrui_must[bunrui] = false;
            }
            for (int bunrui = 41; bunrui <= 46; bunrui ++)
            {
                kasan_bunrui_Whichever[bunrui] = false;
                genzan_bunrui_Whichever[bunrui] = false;
                kasan_bunrui_must[bunrui] = false;
                genzan_bunrui_must[bunrui] = false;
            }
        }

        /// <summary>
        /// Clears all per-attempt state, then sets the addition flags for 31–46 by level. It runs
        /// on every attempt, so any random choice made here is redrawn each time.
        /// </summary>
        private void Settei_Reset()
        {
            totyu_kotae = 0;
            for (int saikoro = 1; saikoro <= 20; saikoro ++)
            {
                totyu_kotae_bunkai[saikoro] = 0;
                mondai[saikoro] = 0;
                for (int shousuu = 1; shousuu <= 20; shousuu ++)
                {
                    sakusei_suuzi[saikoro, shousuu] = 0;
                }
            }
            kuriagari_count = 0;
            for (int suu = 0; suu <= 9; suu ++)
            {
                suuzi[suu] = true;
            }
            for (int bunrui = 31; bunrui <= 46; bunrui ++)
            {
                kasan_bunrui_Whichever[bunrui] = false;
                kasan_bunrui_must[bunrui] = false;
            }

            // Levels 11 and 12 make one random category mandatory: half the time 31 or 32,
            // otherwise one of 41–45. The rest of 31–46 stay disabled.
            if (Level == 12)
            {
                System.Random rnd = new System.Random();
                int haichi = rnd.Next(0, 2);
                if (haichi == 0)
                {
                    haichi = rnd.Next(1, 3);
                    haichi = haichi + 30;
                    kasan_bunrui_must[haichi] = true;
                }
                else if (haichi == 1)
                {
                    haichi = rnd.Next(1, 6);
                    haichi = haichi + 40;
                    kasan_bunrui_must[haichi] = true;
                }
            }
            else if (Level == 11)
            {
                System.Random rnd = new System.Random();
                int bunrui = rnd.Next(0, 2);
                if (bunrui == 0)
                {
                    bunrui = rnd.Next(1, 3);
                    bunrui = bunrui + 30;
                    kasan_bunrui_must[bunrui] = true;
                }
                else if (bunrui == 1)
                {
                    bunrui = rnd.Next(1, 6);
                    bunrui = bunrui + 40;
                    kasan_bunrui_must[bunrui] = true;
                }
            }
            else if (Level == 10 || Level == 9 || Level == 8)
            {
                if (this.bunrui46_7_10[mondai_bangou])
                {
                    kasan_bunrui_must[46] = true;

                }
                else
                {
                    kasan_bunrui_must[46] = false;
                }
                for (int bunrui = 31; bunrui <= 45; bunrui ++)
                {
                    kasan_bunrui_Whichever[bunrui] = true;
                }
            }
            else if (Level < 8)
            {
                for (int bunrui = 31; bunrui <= 46; bunrui ++)
                {
                    kasan_bunrui_Whichever[bunrui] = true;
                }
            }
            else if (Level > 20)
            {
                for (int bunrui = 31; bunrui <= 46; bunrui ++)
                {
                    kasan_bunrui_Whichever[bunrui] = true;
                }
            }
        }

        private void suuzi_reset_check()
        {
            bool suuzi = false;

            for (int num = 1; num <= 9; num++)
            {
                if (this.suuzi[num])
                {
                    suuzi = true;
                }
                if (!suuzi)
                {
                    for (int shousuu = 0; shousuu <= 9; shousuu ++)
                    {
                        this.suuzi[shousuu] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats whole attempts until check3 survives every check. Each attempt draws the terms
        /// in order, digit by digit from the highest place, then applies the level edits, category
        /// counts, digit counts, substitutions and the carry policy to the finished question.
        /// </summary>
        private void Not_Limit()
        {
            bool suuzi_all_used = true;
            do
            {
                Settei_Reset();
                check3 = true;
                int error = 0;
                int num = 0;
                System.Random rnd = new System.Random();
                for (int kuti = 1; kuti <= kutisu; kuti++)
                {
                    // The first term is never subtracted.
                    genzan[kuti] = false;

                    bool kuti_ok = true;
                    do
                    {
                        kuti_ok = true;
                        if (!Calculation_Type)
                        {
                            if (kuti != 1)
                            {
                                num = rnd.Next(0, 2);
                                if (num == 0)
                                {
                                    genzan[kuti] = true;
                                }
                                else
                                {
                                    genzan[kuti] = false;
                                }
                            }
                        }

                        // Each redraw of this term clears its digits and refreshes the digits of
                        // the running total.
                        for (int shousuu = 1; shousuu <= 20; shousuu ++)
                        {
                            totyu_kotae_bunkai[shousuu] = 0;
                            sakusei_suuzi[kuti, shousuu] = 0;
                        }

                        string totyu_kotae_string = totyu_kotae.ToString();
                        for (int shousuu = 1; shousuu <= totyu_kotae_string.Length; shousuu ++)
                        {
                            totyu_kotae_bunkai[totyu_kotae_string.Length + 1 - shousuu] = int.Parse(totyu_kotae_string.Substring(shousuu - 1, 1));
                        }

                        for (int shousuu = ketasu[kuti]; shousuu >= 1; shousuu--)
                        {
                            // A place gets at most 50 draws; past that the term is redrawn and
                            // error grows by one, and 30 such failures abandon the attempt.
                            int draw_count = 0;
                            bool suuzi_ok = true;
                            do
                            {
                                suuzi_ok = true;
                                draw_count = draw_count + 1;
                                if (draw_count > 50)
                                {
                                    suuzi_ok = false;
                                    kuti_ok = false;
                                    error = error + 1;
                                    break;
                                }
                                // When all of 1–9 are used, all ten digits become free again. The
                                // highest place, and every place at levels 5–7, draws from 1–9;
                                // other places may draw 0.
                                do
                                {
                                    suuzi_all_used = true;
                                    for (int saveNum = 1; saveNum < 10; saveNum ++)
                                    {
                                        if (suuzi[saveNum])
                                        {
                                            suuzi_all_used = false;
                                            break;
                                        }
                                    }
                                    if (suuzi_all_used)
                                    {
                                        for (int suu = 0; suu < 10; suu ++)
                                        {
                                            suuzi[suu] = true;
                                        }
                                    }
                                    if (shousuu == ketasu[kuti] || Level == 7 || Level == 6 || Level == 5)
                                    {
                                        num = rnd.Next(1, 10);
                                    }
                                    else
                                    {
                                        num = rnd.Next(0, 10);
                                    }
                                } while (!suuzi[num]);
                                if (!genzan[kuti])
                                {
                                    suuzi_ok = hantei(kuti, shousuu, num);
                                }
                                else if (genzan[kuti])
                                {
                                    suuzi_ok = mainasuhantei(kuti, shousuu, num);
                                }
                                // With kuriagari 0, a digit that makes kuriagari_check true is
                                // refused at this point already.
                                if (suuzi_ok)
                                {
                                    if (kuriagari == 0)
                                    {
                                        if (kuriagari_check(kuti, shousuu, num))
                                        {
                                            suuzi_ok = false;
                                        }
                                    }
                                }
                                // Refuses a digit equal to the same place of the previous term, to
                                // the next higher place of this term, or, for the ones place, to
                                // this term's highest place.
                                if (kuti > 1 && sakusei_suuzi[kuti - 1, shousuu] == num)
                                {
                                    suuzi_ok = false;
                                }
                                if (shousuu != ketasu[kuti] && sakusei_suuzi[kuti, shousuu + 1] == num)
                                {
                                    suuzi_ok = false;
                                }
                                if (shousuu == 1 && sakusei_suuzi[kuti, ketasu[kuti]] == num)
                                {
                                    suuzi_ok = false;
                                }
                                if (suuzi_ok)
                                {
                                    suuzi[num] = false;
                                }
                            }
                            while (!suuzi_ok);

                            // After a 50-draw break, num still holds the last refused digit; it is
                            // stored anyway, and the term is redrawn because kuti_ok is false.
                            sakusei_suuzi[kuti, shousuu] = num;
                            suuzi[num] = false;
                        }

                        // A term that would take the running total below zero is redrawn.
                        int gousei_mainasu = totyu_kotae;
                        for (int shousuu = 1; shousuu <= ketasu[kuti]; shousuu ++)
                        {
                            if (!genzan[kuti])
                            {
                                gousei_mainasu = gousei_mainasu + sakusei_suuzi[kuti, shousuu] * (int)Math.Pow(10, shousuu - 1);
                            }
                            else if (genzan[kuti])
                            {
                                gousei_mainasu = gousei_mainasu - sakusei_suuzi[kuti, shousuu] * (int)Math.Pow(10, shousuu - 1);
                            }
                        }
                        if (gousei_mainasu < 0)
                        {
                            kuti_ok = false;
                        }

                        if (error >= 30)
                        {
                            check3 = false;
                            break;
                        }
                    }
                    while (!kuti_ok);

                    // The running total advances only once the term is accepted.
                    if (check3)
                    {
                        for (int shousuu = 1; shousuu <= ketasu[kuti]; shousuu ++)
                        {
                            if (!genzan[kuti])
                            {
                                totyu_kotae = totyu_kotae + sakusei_suuzi[kuti, shousuu] * (int)Math.Pow(10, shousuu - 1);
                            }
                            else if (genzan[kuti])
                            {
                                totyu_kotae = totyu_kotae - sakusei_suuzi[kuti, shousuu] * (int)Math.Pow(10, shousuu - 1);
                            }
                        }
                    }
                    else if (!check3)
                    {
                        break;
                    }
                }

                // Edits after drawing. Level 7 keeps the ones digit of one of the first three
                // terms and zeroes the other two; Level 6 zeroes the ones digit of one of the
                // first three terms, and Level 5 of one of the first four.
                if (check3)
                {
                    if (Level == 7)
                    {
                        int gr1 = new System.Random().Next(1, 4);
                        for (int saikoro = 1; saikoro <= 3; saikoro ++)
                        {
                            if (saikoro != gr1)
                            {
                                sakusei_suuzi[saikoro, 1] = 0;
                            }
                        }
                    }
                    else if (Level == 6)
                    {
                        int saikoro = new System.Random().Next(1, 4);
                        sakusei_suuzi[saikoro, 1] = 0;
                    }
                    else if (Level == 5)
                    {
                        int saikoro = new System.Random().Next(1, 5);
                        sakusei_suuzi[saikoro, 1] = 0;
                    }
                }


                // Bunrui_Count recomputes the totals and category counts from the edited digits
                // before must_check runs.
                if (check3)
                {
                    Bunrui_Count();
                    must_check();
                }

                // Levels 11–19 allow each category in 31–46 at most once. Levels 9 and 10 need
                // exactly one category 46 in flagged questions, and Level 8 needs one or two.
                if (check3)
                {
                    if (Level > 10 && Level < 20)
                    {
                        for (int bunrui = 31; bunrui <= 46; bunrui ++)
                        {
                            if (kasan_bunrui_count[bunrui] > 1)
                            {
                                check3 = false;
                            }
                        }
                    }
                    else if (Level == 10 || Level == 9)
                    {
                        if (bunrui46_7_10[mondai_bangou] && kasan_bunrui_count[46] != 1)
                        {
                            check3 = false;
                        }
                    }
                    else if (Level == 8 && bunrui46_7_10[mondai_bangou] && (kasan_bunrui_count[46] > 2 || kasan_bunrui_count[46] == 0))
                    {
                        check3 = false;
                    }
                }

                if (check3)
                {
                    // Zeroes the digit counts before recounting.
                    for (int suu = 0; suu <= 9; suu ++)
                    {
                        count_suuzi[suu] = 0;
                    }
                    for (int bunrui = 1; bunrui <= 15; bunrui ++)
                    {
                        for (int saikoro = 1; saikoro <= 20; saikoro ++)
                        {
                            count_suuzi[sakusei_suuzi[bunrui, saikoro]] = 0;
                        }
                    }

                }

                // Counts how often each digit occurs across all terms; levels below 4 and above 20
                // reject a question that contains no 0.
                if (check3)
                {
                    for (int suu = 0; suu <= 9; suu ++)
                    {
                        this.change_suuzi_check[suu] = true;
                    }
                    for (int saikoro = 1; saikoro <= kutisu; saikoro ++)
                    {
                        for (int shousuu = 1; shousuu <= ketasu[saikoro]; shousuu ++)
                        {
                            count_suuzi[sakusei_suuzi[saikoro, shousuu]] = count_suuzi[sakusei_suuzi[saikoro, shousuu]] + 1;
                        }
                    }

                    if (check3)
                    {
                        if (Level < 4 || Level > 20)
                        {
                            if (count_suuzi[0] == 0)
                            {
                                check3 = false;
                            }
                        }
                    }
                }

                // Digits that already appear more than twice at Level 1, or more than three times
                // at Level 27, are barred as replacements.
                if (check3)
                {
                    for (int suu = 0; suu <= 9; suu ++)
                    {
                        if (Level == 1 && count_suuzi[suu] > 2)
                        {
                            change_suuzi_check[suu] = false;
                        }
                        if (Level == 27 && count_suuzi[suu] > 3)
                        {
                            change_suuzi_check[suu] = false;
                        }
                    }
                    // Replaces the ones digit of one or two random terms (indices 2 to kutisu-1).
                    // The new digit must differ from the current one, from the same place of the
                    // terms before and after, and from the term's tens digit, and the current
                    // digit must be nonzero. Each digit used is then barred. These edits come
                    // after the category checks.
                    if (Level == 1)
                    {
                        int saikoro2 = rnd.Next(1, 3);
                        for (int c = 1; c <= saikoro2; c ++)
                        {
                            num = 0;
                            int saikoro3 = 0;
                            int shousuu = 1;
                            do
                            {
                                rnd = new System.Random();
                                num = rnd.Next(0, 10);
                                saikoro3 = rnd.Next(2, kutisu);
                            } while (sakusei_suuzi[saikoro3, shousuu] == num
                            || !change_suuzi_check[num]
                            || sakusei_suuzi[saikoro3 + 1, shousuu] == num
                            || sakusei_suuzi[saikoro3 - 1, shousuu] == num
                            || sakusei_suuzi[saikoro3, shousuu + 1] == num
                            || sakusei_suuzi[saikoro3, shousuu] == 0);
                            change_suuzi_check[num] = false;
                            sakusei_suuzi[saikoro3, shousuu] = num;
                        }
                    }

                    // Works like the Level 1 step but also avoids the term's hundreds digit;
                    // Next(1, 2) always yields place 1.
                    if (Level > 20)
                    {
                        int saikoro2 = rnd.Next(1, 3);
                        for (int c = 1; c <= saikoro2; c ++)
                        {
                            num = 0;
                            int saikoro3 = 0;
                            int shousuu = 0;
                            
                            do
                            {
                                rnd = new System.Random();
                                num = rnd.Next(0, 10);
                                saikoro3 = rnd.Next(2, kutisu);
                                shousuu = rnd.Next(1, 2);
                            } while (sakusei_suuzi[saikoro3, shousuu] == num
                            || !change_suuzi_check[num]
                            || sakusei_suuzi[saikoro3 + 1, shousuu] == num
                            || sakusei_suuzi[saikoro3 - 1, shousuu] == num
                            || sakusei_suuzi[saikoro3, shousuu + 1] == num
                            || sakusei_suuzi[saikoro3, shousuu] == 0
                            || sakusei_suuzi[saikoro3, shousuu + 1] == num
                            || sakusei_suuzi[saikoro3, 3] == num);
                            change_suuzi_check[num] = false;
                            sakusei_suuzi[saikoro3, shousuu] = num;
                        }
                    }

                }

                // Final carry pass over terms 2..kutisu on the finished digits. With kuriagari 2,
                // a flagged question needs at least one carry digit and an unflagged one none;
                // with kuriagari 0, none is allowed.
                if (check3)
                {
                    if (kuriagari == 2 && kuriagarimondai[mondai_bangou] && check3)
                    {
                        bool kuriagari_num = false;
                        for (int saikoro = 2; saikoro <= kutisu; saikoro ++)
                        {
                            for (int shousuu = ketasu[saikoro]; 1 <= shousuu; shousuu --)
                            {
                                if (kuriagari_check(saikoro, shousuu, sakusei_suuzi[saikoro, shousuu]))
                                {
                                    kuriagari_num = true;
                                    break;
                                }
                            }
                            if (kuriagari_num)
                            {
                                break;
                            }
                        }
                        if (!kuriagari_num)
                        {
                            check3 = false;
                        }
                    }
                    else if (kuriagari == 2 && !kuriagarimondai[mondai_bangou] && check3)
                    {
                        for (int saikoro = 2; saikoro <= kutisu; saikoro ++)
                        {
                            for (int shousuu = ketasu[saikoro]; 1 <= shousuu; shousuu -- )
                            {
                                if (kuriagari_check(saikoro, shousuu, sakusei_suuzi[saikoro, shousuu]))
                                {
                                    check3 = false;
                                    break;
                                }
                            }
                            if (!check3)
                            {
                                break;
                            }
                        }
                    }
                    else if (kuriagari == 0 && check3)
                    {
                        for (int saikoro = 2; saikoro <= kutisu; saikoro ++)
                        {
                            for (int shousuu = ketasu[saikoro]; 1 <= shousuu; shousuu --)
                            {
                                if (kuriagari_check(saikoro, shousuu, sakusei_suuzi[saikoro, shousuu]))
                                {
                                    check3 = false;
                                    break;
                                }
                            }
                            if (!check3)
                            {
                                break;
                            }
                        }
                    }
                }
            } while (!check3);
        }

        
        /// <summary>
        /// Appends the current question to FA/FA_his2/ksswrite.txt under the Personal folder. A
        /// header of issue time, digit label, term count and time setting is written for the
        /// one-at-a-time format or the first question; after it come the answer, the terms one per
        /// line and a blank line. Any exception, such as a DigitLabel without a space, returns
        /// false.
        /// </summary>
        public bool WriteHistory()
        {
            try
            {
                string folder_name = "FA";
                string folder_name2 = "FA_his2";
                string file_name = "ksswrite.txt";
                
                string folder_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + folder_name + "/" + folder_name2;
                string file_path = folder_path + "/" + file_name;
                Directory.CreateDirectory(folder_path);

                List<string> log_strings = new List<string>();
                QuestionSetting settings = Instance.Settings;
                Question question = QuestionManager.Instance.CurrentQuestion;
                string datetime = DateTime.Now.ToString();
                // With no current question no lines are added, though the append still creates the
                // file if it is absent.
                if (question != null)
                {
                    if (settings.AnswerFormat == QuestionSetting.AnswerFormats.OneAtATime || Instance.Count == 1)
                    {
                        log_strings.Add("出題日時：" + datetime);
                        log_strings.Add("桁数：" + settings.DigitLabel.Split(' ')[1]);
                        log_strings.Add("口数：" + question.Numbers.Count);
                        log_strings.Add(string.Format("出題時間：{0}秒", settings.TimeString));
                    }

                    log_strings.Add(string.Format("{0}", question.Answer));
                    log_strings.Add(string.Format("{0}", string.Join("\n", question.Numbers)));
                    log_strings.Add("");
                }
                File.AppendAllLines(file_path, log_strings);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends the given lines to FA/FA_his/log.txt under the Personal folder; exceptions are
        /// swallowed, so callers get no sign of failure.
        /// </summary>
        public void WriteLog(List<string> logs)
        {
            try
            {
                string folder_name = "FA";
                string folder_name2 = "FA_his";
                string file_name = "log.txt";

                string folder_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + folder_name + "/" + folder_name2;
                string file_path = folder_path + "/" + file_name;
                Directory.CreateDirectory(folder_path);

                File.AppendAllLines(file_path, logs);
            }
            catch (Exception)
            {
                return ;
            }
        }
    }
}
