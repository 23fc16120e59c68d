// Stand-in for the maker's AbSettingsKeeper library, which can't be had: a program's settings, kept in an
// XML file of its own under the local application data folder, so that they outlive a run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AbSettingsKeeper.Managers;

namespace AbSettingsKeeper.Managers
{
    public enum ManagerType
    {
        File
    }
}

namespace AbSettingsKeeper
{
    public class SettingsEntry
    {
        public string Value { get; set; }

        /// <summary>
        /// The value as a date, or null when it holds none.
        /// </summary>
        public DateTime? DateValue
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : (DateTime?)null;
            }
        }
    }

    public class SettingsKeeper
    {
        private readonly string filePath;
        private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        /// <summary>
        /// perUser: the file lies in the user's local application data, else in the machine's.
        /// </summary>
        public SettingsKeeper(ManagerType managerType, string appName, bool perUser)
        {
            var folder = Environment.GetFolderPath(perUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData);
            filePath = Path.Combine(folder, appName, appName + ".settings.xml");
            if (File.Exists(filePath))
            {
                foreach (var element in XDocument.Load(filePath).Root.Elements("entry"))
                    entries[(string)element.Attribute("key")] = element.Value;
            }
        }

        /// <summary>
        /// Gives defaultValue only when the key has no entry at all; an entry that is no bool reads false.
        /// </summary>
        public bool GetValue(string key, bool defaultValue)
        {
            string value;
            if (!TryGet(key, out value))
                return defaultValue;
            bool result;
            return bool.TryParse(value, out result) && result;
        }

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return TryGet(key, out value) ? value : defaultValue;
        }

        public int GetValue(string key, int defaultValue)
        {
            string value;
            if (!TryGet(key, out value))
                return defaultValue;
            int result;
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// The entry of the key, or null when it has none.
        /// </summary>
        public SettingsEntry GetEntry(string key)
        {
            string value;
            return TryGet(key, out value) ? new SettingsEntry { Value = value } : null;
        }

        public void SetEntry(string key, bool value)
        {
            Set(key, value.ToString());
        }

        public void SetEntry(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetEntry(string key, DateTime value)
        {
            Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A null value removes the entry.
        /// </summary>
        public void SetEntry(string key, string value)
        {
            Set(key, value);
        }

        private bool TryGet(string key, out string value)
        {
            lock (entries)
            {
                return entries.TryGetValue(key, out value);
            }
        }

        private void Set(string key, string value)
        {
            lock (entries)
            {
                if (value == null)
                    entries.Remove(key);
                else
                    entries[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                new XDocument(new XElement("settings",
                    entries.Select(entry => new XElement("entry", new XAttribute("key", entry.Key), entry.Value)))).Save(filePath);
            }
        }
    }
}
