/*
 * Holds the four language code strings that AppLanguageCommand assigns to, and checks against,
 * Localization.language.
 */
namespace DorriRo
{
    /// <summary>
    /// App当前语言表
    /// </summary>
    public class AppLanguageType
    {
        public static string en_US = "en_US";
        public static string zh_CN = "zh_CN";
        public static string zh_HK = "zh_HK";
        public static string zh_TW = "zh_TW";           
    }
}
