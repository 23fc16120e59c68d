// Stand-in for the maker's AbBugReporter library, which can't be had. BugReportManager writes the report of an
// exception to a file, where the maker's sends it to its report service; AbApiCall is a plain stand-in for
// the start-up call to the maker's service.
using System;
using System.Globalization;
using System.IO;
using AbFlexTrans;
using AbSettingsKeeper;
using AlbeLix.Enums;

namespace AbBugReporter
{
    public class BugReportManager
    {
        private readonly string appName;
        private readonly float version;
        private readonly LicenseTypeEnum licenseType;
        private readonly LanguageInfo language;

        public BugReportManager(string appName, float version, LicenseTypeEnum licenseType, LanguageInfo language, SettingsKeeper settingsKeeper)
        {
            this.appName = appName;
            this.version = version;
            this.licenseType = licenseType;
            this.language = language;
        }

        /// <summary>
        /// Writes the report to a new file in the program's BugReports folder and gives back its path.
        /// </summary>
        public string ReportBug(Exception exception)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName, "BugReports");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "bug-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + ".txt");
            File.WriteAllText(path, string.Format(CultureInfo.InvariantCulture,
                "Application: {0} {1}\nLicense: {2}\nLanguage: {3}\nDate: {4:o}\n\n{5}\n",
                appName, version, licenseType, language != null ? language.LanguageCultureString : "", DateTime.Now, exception));
            return path;
        }
    }

    public class AbApiCall
    {
        /// <summary>
        /// The maker's service is not here: nothing is called.
        /// </summary>
        public void Call()
        {
        }
    }
}
