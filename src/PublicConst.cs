/*
 * Holds compile-time constants: two feature switches, per-platform app IDs and keys for analytics
 * and sharing, a store page link, a share callback URL and a default base URL for network
 * requests. Because they are const, their values are copied into the code that reads them when it
 * is compiled.
 */
namespace DorriRo
{  
    public class PublicConst
    {  
        //是否启用QACAR调试模式接口
        public const bool OPEN_DEBUG_API = false;

        //开启分离模型API
        public const bool OPEN_SEPARATE_MODEL = true;

        //友盟统计AppKey
        public const string UMENG_GAME_APPKEY_FOR_ANDROID = "YOUR_UMENG_APPKEY_FOR_ANDROID";

        public const string UMENG_GAME_APPKEY_FOR_IOS = "YOUR_UMENG_APPKEY_FOR_IOS";

        // share_qq
        public const string QQ_APPID_FOR_ANDROID = "YOUR_QQ_APPID";
        /// <summary>
        /// App ID and key come as a pair for each platform, Android here and iOS below.
        /// </summary>
        public const string QQ_APPKEY_FOR_ANDROID = "YOUR_QQ_APPKEY";

        public const string QQ_APPID_FOR_IOS = "YOUR_QQ_APPID";
        public const string QQ_APPKEY_FOR_IOS = "YOUR_QQ_APPKEY";

        // share_wechat
        public const string WECHAT_APPID = "YOUR_WECHAT_APPID";
        public const string WECHAT_APPSECRET = "YOUR_WECHAT_APPSECRET";

        //应用在AppStore的详情下载页面URL
        public const string APPSTORE_DETAIL_URL = "itms-apps://itunes.apple.com/app/idYOUR_APPSTORE_APPID";

        // share_sina
        public const string SINA_Redirect_URL = "http://sns.whalecloud.com/sina2/callback";

        //缺省的网络请求API地址
        public const string HTTP_DEFAULT_API_URL = "http://api.example/Api/";

    }
}
