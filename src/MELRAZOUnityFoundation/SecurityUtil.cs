using System;
using System.Security.Cryptography;
using System.Text;

namespace MELRAZOUnityFoundation
{
    /// <summary>
    /// 加密工具: digests of text.
    /// </summary>
    public static class SecurityUtil
    {
        /// <summary>Lower-case hex of the MD5 of the text's UTF-8 bytes (null counts as "").</summary>
        public static string MD5String(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));
        }
    }
}
