/*
 * Sets and saves the font size used by the flash display. The constructor makes sure the settings
 * folder exists under the user's Personal folder, then reads the size from an ini file or, failing
 * that, asks FlashWindow for its default. Page_Loaded fills the size list, and the OK handler
 * passes the chosen size to FlashWindow, rewrites the file, and calls FlashWindow.Finish.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace FlashAnzanKyogi.Views
{
    public partial class SettingView : BaseView
    {
        //iniファイルの名前
        private string filePath = "";

        /// <summary>
        /// 問題設定画面の初期化
        /// </summary>
        public SettingView()
        {
            InitializeComponent();
            int fontSize = 0;

            // The folder is created if it is missing, so the writer in the OK handler can always
            // open the file.
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\フラッシュ暗算ソフト";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            filePath = folderPath + "\\setting_test_personal.ini";
            

            if (File.Exists(filePath))
            {
                //読み込み
                //文字サイズ
                StreamReader fsr = new StreamReader(filePath);
                // The flag records whether the key line was found; without it fontSize would stay
                // 0.
                bool flag = false;
                //iniファイルを1行ずつ読み込む
                while (fsr.Peek() != -1)
                {
                    // Each line is split at the colon, so "flashFontSize_test_personal:400" gives
                    // 400. If the key appears more than once, the last match wins.
                    string[] values = fsr.ReadLine().Split(new char[] { ':' });

                    if (values[0] == "flashFontSize_test_personal")        //文字サイズ
                    {
                        flag = true;
                        fontSize = int.Parse(values[1]);
                    }
                }

                //ファイルから文字サイズのデータが消えていた場合
                //デフォルトの値を求める
                if (!flag)
                    fontSize = FlashWindow.Instance.GetflashFontSize_test_personal();

                fsr.Close();
            }
            else
            {
                //デフォルトの値を求める
                fontSize = FlashWindow.Instance.GetflashFontSize_test_personal();
            }

            // The text is set before Page_Loaded adds the list items, so it shows even when the
            // value is not one of them.
            Combo_FontSize_input_type.Text = fontSize.ToString();
            
        }

        /// <summary>
        /// ページが読み込まれたら
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //文字サイズをコンボボックスに格納
            for (int i = 30; i <= 60; i++)
            {
                // This fills 31 sizes, from 300 to 600 in steps of 10.
                Combo_FontSize_input_type.Items.Add((i*10).ToString());
            }

            
        }

        /// <summary>
        /// 出題数のドロップダウンリストが閉じたら
        /// </summary>
        private void Combo_qes_count_DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 問題設定のOKボタンが押された
        /// </summary>
        private void button_question_setting_Click(object sender, RoutedEventArgs e)
        {
            FlashWindow.Instance.SetflashFontSize_test_personal (int.Parse(Combo_FontSize_input_type.Text));


            //iniファイルに文字サイズを書き込む
            if (filePath != "")
            {
                string iniStr;
                // The file is overwritten with only this one line, so any other lines in it are
                // dropped.
                iniStr = "flashFontSize_test_personal:";      //文字サイズ
                iniStr += Combo_FontSize_input_type.Text;
                iniStr += "\n";
                System.Text.Encoding enc = new System.Text.UTF8Encoding(false);
                //最後の引数にはBOM付きかBOMなしかを指定する。falseでBOMなし。
                StreamWriter file = new StreamWriter(filePath, false, enc);
                file.Write(iniStr);
                file.Close();
            }
            

            this.StopAutoStart();
            //連打防止
            (sender as Button).IsHitTestVisible = false;  
            // Finish runs only after the size has been stored and saved.
            FlashWindow.Finish();
        }
    }
}
