/*
 * Exposes the app's configuration through one synchronized instance shared by every caller, with a
 * single read-only flag.
 */
namespace FA_Test_Personal.Properties
{
    /// <summary>
    /// アプリケーションの設定
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that setting access is locked across threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 時間計測のログを出力するならTrue
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool OutputLog
        {
            // The setting is application-scoped, so it has no setter. Its value comes from
            // configuration, or else from the False default.
            get { return (bool)this["OutputLog"]; }
        }
    }
}
