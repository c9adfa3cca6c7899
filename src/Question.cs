using System.Collections.Generic;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// 1問分の数字と答え
    /// </summary>
    public class Question
    {
        /// <summary>
        /// 各口の数字（減算の口は負の数）
        /// </summary>
        public List<int> Numbers = new List<int>();
        /// <summary>
        /// Numbersの合計
        /// </summary>
        public int Answer;
    }
}
