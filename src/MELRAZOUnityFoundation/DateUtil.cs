using System;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 时间工具: wall-clock timestamps.
    /// </summary>
    public static class DateUtil
    {
        /// <summary>13 位时间戳: milliseconds since 1970-01-01 UTC.</summary>
        public static long TimeStamp13()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
