namespace FlashAnzanKyogi
{
    /// <summary>
    /// 登録者（受験者）1人分の情報
    /// </summary>
    public class RegistedInfo
    {
        public int userID;
        /// <summary>
        /// 姓
        /// </summary>
        public string firstName = "";
        /// <summary>
        /// 名
        /// </summary>
        public string secondName = "";
        /// <summary>
        /// 生年月日（月と日は先頭の0なし）
        /// </summary>
        public string year = "";
        public string month = "";
        public string day = "";
        /// <summary>
        /// 現在の級（未設定は空）
        /// </summary>
        public string level = "";
        /// <summary>
        /// 最後に受験した日（未受験は空）
        /// </summary>
        public string lastDay = "";

        /// <summary>
        /// 氏名（姓 名）
        /// </summary>
        public string name
        {
            get { return firstName + " " + secondName; }
        }

        /// <summary>
        /// 生年月日（例：1999年3月5日生）
        /// </summary>
        public string birthday
        {
            get { return year + "年" + month + "月" + day + "日生"; }
        }
    }
}
