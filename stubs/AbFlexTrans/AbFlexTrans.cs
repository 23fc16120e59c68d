// Stand-in for the maker's AbFlexTrans library, which can't be had: language files in a plain text format of
// its own. Lines starting with '#' are comments; "@LanguageCultureName=de" and "@LanguageCultureString=de-DE"
// name the language; every other line is "Key=Value", with "\n" for a line break and "\\" for a backslash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AbSettingsKeeper;

namespace AbFlexTrans
{
    public class LanguageInfo
    {
        private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        public Dictionary<string, string> Entries
        {
            get { return entries; }
        }

        /// <summary>
        /// Two letters, such as "de".
        /// </summary>
        public string LanguageCultureName { get; set; }

        /// <summary>
        /// The full culture name, such as "de-DE".
        /// </summary>
        public string LanguageCultureString { get; set; }

        /// <summary>
        /// The text of the key, or null when the file has none.
        /// </summary>
        public string GetEntry(string key)
        {
            string value;
            return key != null && entries.TryGetValue(key, out value) ? value : null;
        }
    }

    public static class AbFlexTrans
    {
        private const string CultureNameKey = "@LanguageCultureName";
        private const string CultureStringKey = "@LanguageCultureString";

        public static LanguageInfo LoadFromFile(string path)
        {
            var language = new LanguageInfo();
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var separator = line.IndexOf('=');
                if (line.StartsWith("#") || separator <= 0)
                    continue;
                var key = line.Substring(0, separator).Trim();
                var value = Unescape(line.Substring(separator + 1));
                if (key == CultureNameKey)
                    language.LanguageCultureName = value;
                else if (key == CultureStringKey)
                    language.LanguageCultureString = value;
                else
                    language.Entries[key] = value;
            }
            return language;
        }

        public static void WriteToFile(LanguageInfo language, string path)
        {
            var lines = new List<string>
            {
                CultureNameKey + "=" + language.LanguageCultureName,
                CultureStringKey + "=" + language.LanguageCultureString
            };
            lines.AddRange(language.Entries.OrderBy(entry => entry.Key, StringComparer.Ordinal)
                .Select(entry => entry.Key + "=" + (entry.Value ?? "").Replace("\\", "\\\\").Replace("\r", "").Replace("\n", "\\n")));
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    result.Append(value[i] == 'n' ? '\n' : value[i]);
                }
                else
                {
                    result.Append(value[i]);
                }
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// Finds the languages a program offers: the *.lang files in the lang folder beside it.
    /// </summary>
    public class LanguageManager
    {
        private List<LanguageInfo> supportedLanguages;

        public static LanguageManager Instance { get; private set; }

        /// <summary>
        /// Starts a new manager, which reads the language files again when they are next asked for. The maker's
        /// manager keeps the user's choice of language in the settings; nothing here chooses one.
        /// </summary>
        public static void InitializeLanguageManager(SettingsKeeper settingsKeeper)
        {
            Instance = new LanguageManager();
        }

        public List<LanguageInfo> GetSupportedLanguages()
        {
            if (supportedLanguages == null)
            {
                var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang");
                supportedLanguages = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*.lang").OrderBy(file => file, StringComparer.Ordinal).Select(AbFlexTrans.LoadFromFile).ToList()
                    : new List<LanguageInfo>();
            }
            return supportedLanguages;
        }
    }
}
