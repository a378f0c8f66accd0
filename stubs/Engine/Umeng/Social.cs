// Stand-in for Umeng's social-share service: settings are recorded, DirectShare answers through its callback.
using System.Collections.Generic;
using System.IO;

namespace Umeng
{
    public enum Platform { SINA, WEIXIN, WEIXIN_CIRCLE, QQ, QZONE }

    public static class Social
    {
        public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

        public static string AppKey { get; private set; }
        public static bool LogOpen { get; private set; }
        // "QQ" and "Wechat" → app id and key/secret; each platform → its share content.
        public static Dictionary<string, string[]> Settings { get; } = new Dictionary<string, string[]>();

        public static void SetAppKey(string appKey) { AppKey = appKey; }
        public static void OpenLog(bool open) { LogOpen = open; }
        public static void SetQQAppIdAndAppKey(string appId, string appKey) { Settings["QQ"] = new[] { appId, appKey }; }
        public static void SetWechatAppIdAndSecret(string appId, string secret) { Settings["Wechat"] = new[] { appId, secret }; }
        public static void SetPlatformShareContent(Platform platform, string text, string imagePath, string title, string targetUrl)
        {
            Settings[platform.ToString()] = new[] { text, imagePath, title, targetUrl };
        }

        // 200 when the image file exists, else 404 and a reason.
        public static void DirectShare(Platform platform, string text, string imagePath, ShareDelegate callback)
        {
            if (File.Exists(imagePath)) callback(platform, 200, null);
            else callback(platform, 404, "image not found: " + imagePath);
        }
    }

    public static class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { AppKey = appKey; ChannelId = channelId; }
    }
}
