using System;
using System.IO;
using System.Xml.Serialization;

namespace CloudClippy.Utils
{
    public static class SerializationHelper
    {
        /// <summary>
        /// The caller casts the result to type. XML that is malformed or doesn't fit type throws an
        /// InvalidOperationException.
        /// </summary>
        public static object Deserialize(Type type, string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
