using System;

namespace CloudClippy
{
    /// <summary>
    /// The German text of a Language property, beside the English one in its DefaultValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GermanAttribute : Attribute
    {
        public GermanAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
