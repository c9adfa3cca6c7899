/*
 * Holds the settings for one round of questions as public fields with defaults: the grade label,
 * digit count, shown number, display time, question count, answer format, text alignment and font.
 */
namespace FlashAnzanKyogi
{
    public class QuestionSetting
    {
        public enum DigitTypes
        {
            _1 = 1,
            _2 = 2,
            _3 = 3,
            _4 = 4
        }

        //フォーマット
        public enum AnswerFormats
        {
            None = 0,
            OneAtATime = 1,
            Collect = 2
        }

        //フォント
        public enum Fonts
        {
            Soroban = 1,
            Mincho = 2
        }

        //文字の揃え方
        public enum TextAlgments
        {
            Center = 1,
            Left = 2,
        }

        /// <summary>
        /// 級情報
        /// </summary>
        public string level = "20級";
        /// <summary>
        /// 1～2桁
        /// </summary>
        public DigitTypes DigitType = DigitTypes._1;
        public string DigitLabel = "";
        /// <summary>
        /// 問題の数値
        /// </summary>
        public int Number = 10;
        /// <summary>
        /// 表示時間
        /// </summary>
        public decimal Time = 2;
        /// <summary>
        /// Formats Time with at most two decimal places and no trailing zeros, so the default 2
        /// gives "2" and 1.5 gives "1.5".
        /// </summary>
        public string TimeString { get { return string.Format("{0:0.##}",Time);}}
        /// <summary>
        /// 出題数
        /// </summary>
        public int NumberOfQuestions = 1;
        /// <summary>
        /// Has no initializer, so it starts as None, the enum's zero value.
        /// </summary>
        public AnswerFormats AnswerFormat;
        public TextAlgments TextAlgnment = TextAlgments.Center;
        public Fonts Font = Fonts.Soroban;
    }
}
