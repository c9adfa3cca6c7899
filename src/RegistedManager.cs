/*
 * Keeps the registered pupils in memory and stores them as a tab-separated text file in the user's
 * personal folder, one pupil per line. Callers read the file, select a pupil by ID, then read
 * fields through the getters, add or edit through SetRegistedInfo and save with
 * WriteRegistedInfos. WriteExamInfos updates the selected pupil and saves in one call. The
 * selection ID and the isSelect flag are shared state: every getter follows the selection, and
 * isSelect decides whether SetRegistedInfo replaces the selected pupil or adds a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// 登録者（受験者）の情報を管理する。
    /// 登録者はドキュメントのフラッシュ暗算ソフトフォルダのファイルに1人1行で保存する。
    /// </summary>
    public class RegistedManager
    {
        // シングルトン
        static public RegistedManager Instance = null;

        /// <summary>
        /// 登録者の一覧
        /// </summary>
        public List<RegistedInfo> RegistedInfos = new List<RegistedInfo>();

        /// <summary>
        /// 選択された登録者のID（未選択は-1）
        /// </summary>
        public int selectInfoNo = -1;

        /// <summary>
        /// 選択された登録者を修正するならTrue、新しく登録するならFalse
        /// </summary>
        public bool isSelect = false;

        /// <summary>
        /// Each new manager replaces Instance, so Instance always reaches the most recently
        /// constructed manager.
        /// </summary>
        public RegistedManager()
        {
            Instance = this;
        }

        // 登録者ファイルのパス
        private string FilePath
        {
            get
            {
                // SpecialFolder.Personal is the user's Documents folder, and the file sits in a
                // subfolder of it.
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                return Path.Combine(dir, "フラッシュ暗算ソフト", "registed_test_personal.txt");
            }
        }

        /// <summary>
        /// ファイルの登録者で一覧を置き換える
        /// </summary>
        public void ReadRegistedInfos()
        {
            // Clearing first means that reading twice still leaves each pupil once, and a missing
            // file leaves the list empty.
            RegistedInfos.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                // Each line must hold at least eight tab-separated fields, in the order
                // WriteRegistedInfos writes them, and the first must be an integer. Otherwise
                // Parse or the index throws and reading stops with the pupils read so far.
                string[] values = line.Split('\t');
                RegistedInfos.Add(new RegistedInfo
                {
                    userID = int.Parse(values[0]),
                    firstName = values[1],
                    secondName = values[2],
                    year = values[3],
                    month = values[4],
                    day = values[5],
                    level = values[6],
                    lastDay = values[7]
                });
            }
        }

        /// <summary>
        /// 一覧をファイルに書き込む
        /// </summary>
        public void WriteRegistedInfos()
        {
            // The folder is created on the first save, and CreateDirectory does nothing if it
            // already exists. WriteAllLines then overwrites the whole file.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Values must not contain tabs or line breaks, or the file will not read back into the
            // same fields.
            File.WriteAllLines(FilePath, RegistedInfos.Select(x => string.Join("\t",
                x.userID, x.firstName, x.secondName, x.year, x.month, x.day, x.level, x.lastDay)));
        }

        /// <summary>
        /// Only the ID is stored and it is not checked, so for an unknown ID every getter returns
        /// an empty string.
        /// </summary>
        public void SetSelectInfoNo(int userID)
        {
            selectInfoNo = userID;
        }

        /// <summary>
        /// Each getter looks the selected pupil up again, so it reflects edits made through
        /// SetRegistedInfo.
        /// </summary>
        public string GetName() { return GetSelected(x => x.name); }
        public string GetBirthday() { return GetSelected(x => x.birthday); }
        public string GetFirstName() { return GetSelected(x => x.firstName); }
        public string GetSecondName() { return GetSelected(x => x.secondName); }
        public string GetYear() { return GetSelected(x => x.year); }
        public string GetMonth() { return GetSelected(x => x.month); }
        public string GetDay() { return GetSelected(x => x.day); }
        public string GetLevel() { return GetSelected(x => x.level); }
        public string GetLastDay() { return GetSelected(x => x.lastDay); }

        // 選択された登録者の項目（見つからなければ空）
        private string GetSelected(Func<RegistedInfo, string> item)
        {
            // The pupil is matched by userID, not by position. IDs assigned by SetRegistedInfo
            // start at 1, so the unselected value -1 finds none of them.
            RegistedInfo info = RegistedInfos.Find(x => x.userID == selectInfoNo);
            return info == null ? "" : item(info);
        }

        /// <summary>
        /// 登録者を新しく登録する、またはisSelectなら選択された登録者を修正する。
        /// 他の登録者と氏名と生年月日が同じならFalseを返す（登録済み）。
        /// </summary>
        public bool SetRegistedInfo(string firstName, string secondName, string year, string month, string day, string level, string lastDay)
        {
            // A new ID is one above the highest existing ID: with IDs 1 and 3 it is 4, and with an
            // empty list it is 0 + 1 = 1. Month and day go through int.Parse, which throws on
            // empty or non-numeric text.
            var info = new RegistedInfo
            {
                userID = isSelect ? selectInfoNo : RegistedInfos.Select(x => x.userID).DefaultIfEmpty(0).Max() + 1,
                firstName = firstName,
                secondName = secondName,
                year = year,
                // 月と日は先頭の0を除いて保存する（"03" → "3"）
                month = int.Parse(month).ToString(),
                day = int.Parse(day).ToString(),
                level = level,
                lastDay = lastDay
            };

            // The pupil's own ID is excluded, so an edit that keeps the same name and birth date
            // is allowed. The comparison runs after normalising, so a month typed "03" matches a
            // stored "3".
            if (RegistedInfos.Exists(x => x.userID != info.userID
                && x.firstName == info.firstName && x.secondName == info.secondName
                && x.year == info.year && x.month == info.month && x.day == info.day))
            {
                return false;
            }

            // When editing, the whole record at the selected ID is replaced, so the caller must
            // pass every field again, lastDay included. If that ID is not in the list, the record
            // is appended instead.
            int index = RegistedInfos.FindIndex(x => x.userID == info.userID);
            if (index < 0)
            {
                RegistedInfos.Add(info);
            }
            else
            {
                RegistedInfos[index] = info;
            }
            // Nothing is saved here; the caller must call WriteRegistedInfos.
            return true;
        }

        /// <summary>
        /// 選択された登録者に受験結果を記録して保存する。
        /// 受験日を最後の受験日にし、合格（10問以上正解）なら受験級を現在の級にする。
        /// </summary>
        public void WriteExamInfos(string level, int result)
        {
            // A pupil must be selected and present in the list, because Find returns null
            // otherwise and the next line dereferences the result. isSelect is not consulted.
            RegistedInfo info = RegistedInfos.Find(x => x.userID == selectInfoNo);
            // In this custom format, "/" becomes the current culture's date separator.
            info.lastDay = DateTime.Today.ToString("yyyy/MM/dd");
            // result is the number of correct answers: 9 keeps the old level, and 10 or more sets
            // the level just taken.
            if (10 <= result)
            {
                info.level = level;
            }
            // The whole list is saved, including any earlier unsaved edits.
            WriteRegistedInfos();
        }
    }
}
