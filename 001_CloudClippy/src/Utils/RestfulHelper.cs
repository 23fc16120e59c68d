using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CloudClippy.Utils
{
    /// <summary>
    /// Requests to the service. A failed connection or an error status throws a WebException.
    /// </summary>
    public static class RestfulHelper
    {
        public static string ExecuteGetRequest(Uri uri)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }

        /// <summary>
        /// Posts the parameters form-encoded; a null value is sent empty.
        /// </summary>
        public static string ExecutePostRequest(Uri uri, Dictionary<string, string> parameters)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(uri, string.Join("&",
                    parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? ""))));
            }
        }

        public static Stream GenerateStreamFromString(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Writes each pair as a part of a multipart/form-data body.
        /// </summary>
        public static void WriteMultipartFormData(this Dictionary<string, string> fields, Stream stream, string boundary)
        {
            foreach (var field in fields)
            {
                Write(stream, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value));
            }
        }

        /// <summary>
        /// Writes the file as the part formKey of a multipart/form-data body.
        /// </summary>
        public static void WriteMultipartFormData(this FileInfo file, Stream stream, string boundary, string mimeType, string formKey)
        {
            Write(stream, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n", boundary, formKey, file.Name, mimeType));
            using (var fileStream = file.OpenRead())
            {
                fileStream.CopyTo(stream);
            }
            Write(stream, "\r\n");
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
