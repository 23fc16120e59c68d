using System;

namespace CloudClippy.Utils
{
    /// <summary>
    /// Provides static base64 decoding
    /// </summary>
    public class Base64Helper
    {
        /// <summary>
        /// Decodes base64 string
        /// </summary>
        /// <param name="encodedData">base64 string</param>
        /// <returns>decoded string</returns>
        public static String DecodeFrom64(String encodedData)
        {
            // Null passes through unchanged. Input that is not valid base64 throws
            // FormatException.
            if (encodedData == null) return encodedData;
            // ReSharper disable once RedundantAssignment
            byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData);
            System.Text.Encoding.GetEncoding("ISO-8859-1");
            // The decoded bytes are read as UTF-8.
            encodedData = System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
            return encodedData;
        }
    }
}
