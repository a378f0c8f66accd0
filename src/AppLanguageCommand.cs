/*
 * On Start, picks the UI language once per install. On the first run it maps the device's system
 * language to one of the AppLanguageType codes, sets Localization.language, and records in player
 * prefs that a choice was made. On later runs that mapping is skipped and Localization.language is
 * left as it is. In both cases an empty language then falls back to zh_CN, and the active language
 * is logged.
 */
using MELRAZOUnityFoundation;
using UnityEngine;

namespace DorriRo
{
    /// <summary>
    /// App多国语言
    /// </summary>
    public class AppLanguageCommand : MonoBehaviour
    {
        /// <summary>
        /// 语言类型存储键
        /// </summary>
        public const string SET_LANGUAGE_KEY = "APP_LANGUAGE";

        // Use this for initialization
        void Start()
        {
            InitAppLanguage();
        }

        void InitAppLanguage()
        {
            LogUtil.Log("设备系统当前语言：" + Application.systemLanguage.ToString());
            // The stored bool acts as a first-run flag: it reads false until the SetBool below
            // stores true, so the mapping runs only on that first start.
            bool _languageChosen = EXPlayerPrefs.GetBool(SET_LANGUAGE_KEY);
            if (_languageChosen == false)  //游戏第一次启动,要初始化语言
            {
                // Example: a device set to Japanese reaches the final else and gets en_US. Chinese
                // and ChineseSimplified both give zh_CN, and ChineseTraditional gives zh_HK. zh_TW
                // is never chosen by this mapping.
                if (Application.systemLanguage == SystemLanguage.English)
                {
                    Localization.language = AppLanguageType.en_US;
                    LogUtil.Log("首次启动游戏,设置UI语言为英语");
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    Localization.language = AppLanguageType.zh_CN;
                    LogUtil.Log("首次启动游戏,设置UI语言为简体中文");
                }
                else if (Application.systemLanguage == SystemLanguage.Chinese)
                {
                    Localization.language = AppLanguageType.zh_CN;
                    LogUtil.Log("首次启动游戏,设置UI语言为简体中文");
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    Localization.language = AppLanguageType.zh_HK;
                    LogUtil.Log("首次启动游戏,设置UI语言为香港繁体中文");
                }
                else
                {
                    Localization.language = AppLanguageType.en_US;
                    LogUtil.Log("首次启动游戏,设置UI语言为英语");
                }
                // The flag is written only after a language has been assigned, and Save is called
                // at once rather than left to a later save.
                EXPlayerPrefs.SetBool(SET_LANGUAGE_KEY, true);
                EXPlayerPrefs.Save();
            }
            // Covers later runs, where nothing above sets the language. The fallback here is
            // zh_CN, unlike the en_US default used for unknown system languages on first run.
            if (string.IsNullOrEmpty(Localization.language))
                Localization.language = AppLanguageType.zh_CN;

            ///log当前languag
            if (Localization.language == AppLanguageType.en_US)
            {
                LogUtil.Log("当前游戏UI语言为英语");
            }
            else if (Localization.language == AppLanguageType.zh_CN)
            {
                LogUtil.Log("当前游戏UI语言为简体中文");
            }
            else if (Localization.language == AppLanguageType.zh_HK)
            {
                LogUtil.Log("当前游戏UI语言为香港繁体中文");
            }
            else if (Localization.language == AppLanguageType.zh_TW)
            {
                LogUtil.Log("当前游戏UI语言为台湾繁体中文");
            }
        }

        /// <summary>
        /// Only logs; this component holds nothing to release.
        /// </summary>
        private void OnDestroy()
        {
            LogUtil.Log("OnDestroy : " + base.GetType().Name);
        }
    }
}
