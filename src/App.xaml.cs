using System.Windows;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 起動時にスプラッシュ画面を表示するならTrue（スプラッシュ画面が空の履歴を記録する）
        /// </summary>
        public static bool IsSplashScreenEnabled = true;
    }
}
