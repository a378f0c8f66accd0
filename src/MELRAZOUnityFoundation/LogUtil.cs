namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 日志工具: prints through Unity's console while LOG_PRINT is true.
    /// </summary>
    public static class LogUtil
    {
        public static bool LOG_PRINT = true;

        public static void Log(string message)
        {
            if (LOG_PRINT)
            {
                UnityEngine.Debug.Log(message);
            }
        }
    }
}
