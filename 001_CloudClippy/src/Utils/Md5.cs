using System;
using System.Security.Cryptography;
using System.Text;

namespace CloudClippy.Utils
{
    public static class Md5
    {
        /// <summary>
        /// The MD5 sum of the text's UTF-8 bytes, in lowercase hex.
        /// </summary>
        public static string GetMd5Sum(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
