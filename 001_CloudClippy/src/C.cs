using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AbFlexTrans;
using AbSettingsKeeper;
using AbSettingsKeeper.Managers;
using AlbeLix.Enums;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace CloudClippy
{
    /// <summary>
    /// The program's static hub: settings, texts, the settings keeper, logging, and the values that outlive a
    /// run, which are kept in the settings keeper.
    /// </summary>
    internal static class C
    {
        /// <summary>
        /// Null until the first read of Sk creates it.
        /// </summary>
        private static SettingsKeeper settingsKeeper;
        private static ILog logger;

        public static Properties.Settings S
        {
            get { return Properties.Settings.Default; }
        }

        public static Language L
        {
            get { return CloudClippy.Language.Instance; }
        }

        public static SettingsKeeper Sk
        {
            // Created on first use; every later read returns the same file-backed keeper, named
            // after S.AppName.
            get { return settingsKeeper ?? (settingsKeeper = new SettingsKeeper(ManagerType.File, S.AppName, true)); }
        }

        /// <summary>
        /// The language file of the user's interface culture, else the English default one.
        /// </summary>
        public static LanguageInfo Language
        {
            get
            {
                // The language manager has to be set up with the settings keeper before its
                // instance can list languages; the first read of Language does that.
                if (LanguageManager.Instance == null)
                    LanguageManager.InitializeLanguageManager(Sk);
                var languages = LanguageManager.Instance.GetSupportedLanguages();
                // Matching is by the two-letter name only, so a UI culture of "de-AT" looks for
                // "de". If neither that nor "en" is listed, this gives null.
                return languages.FirstOrDefault(l => l.LanguageCultureName == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                    ?? languages.FirstOrDefault(l => l.LanguageCultureName == "en");
            }
        }

        /// <summary>
        /// Writes to the program's log file, beside its settings; without args the text is written as it is.
        /// </summary>
        public static void log(string format, params object[] args)
        {
            // The first call sets up the log file in LocalApplicationData under S.AppName, e.g.
            // ...\AppName\AppName.log.
            if (logger == null)
            {
                var appender = new FileAppender
                {
                    File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), S.AppName, S.AppName + ".log"),
                    Layout = new PatternLayout("%date %message%newline")
                };
                // log4net applies File and Layout only when the options are activated, so this
                // must come before the appender is handed to the repository.
                appender.ActivateOptions();
                BasicConfigurator.Configure(LogManager.GetRepository(typeof(C).Assembly), appender);
                logger = LogManager.GetLogger(typeof(C));
            }
            // With no args the text goes to Info unformatted, so a message holding "{" or "}"
            // can't throw a FormatException as it would in InfoFormat.
            if (args.Length == 0)
                logger.Info(format);
            else
                logger.InfoFormat(format, args);
        }

        public static void ReportBug(Exception exception)
        {
            App.BugReporter.ReportBug(exception);
        }

        public static float VersionFloat
        {
            // The invariant culture reads "1.5" as 1.5 even where the decimal separator is a
            // comma. A version such as "1.2.3" throws a FormatException.
            get { return float.Parse(S.AppVersion, CultureInfo.InvariantCulture); }
        }

        public static string VersionInfo
        {
            get { return string.Format("{0} {1} (Build {2})", S.ApplicationTitle, S.AppVersion, S.HudsonBuildNumber); }
        }

        public static LicenseTypeEnum LicenseType
        {
            get { return App.LicenseType; }
        }

        public static bool AutomaticUpdatesEnabledStatic
        {
            get { return Sk.GetValue("AutomaticUpdatesEnabled", true); }
        }

        public static string GetAppDirectory()
        {
            // BaseDirectory ends with a separator, e.g. "C:\App\" becomes "C:\App".
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Kept in memory only, so it starts over each run, unlike the keeper-backed values below.
        /// </summary>
        public static TimeSpan DaysToGo { get; set; }

        public static int CountUploads { get; set; }

        /// <summary>
        /// Each of these reads its entry from the settings keeper, giving the stated default while
        /// no entry is stored, and its setter stores the new value.
        /// </summary>
        public static bool LongIdGenerated
        {
            get { return Sk.GetValue("LongIdGenerated", false); }
            set { Sk.SetEntry("LongIdGenerated", value); }
        }

        public static string LongId
        {
            get { return Sk.GetValue("LongId", (string)null); }
            set { Sk.SetEntry("LongId", value); }
        }

        public static string Email
        {
            get { return Sk.GetValue("Email", (string)null); }
            set { Sk.SetEntry("Email", value); }
        }

        public static string PasswordMd5
        {
            get { return Sk.GetValue("PasswordMd5", (string)null); }
            set { Sk.SetEntry("PasswordMd5", value); }
        }

        public static bool IsFirstTimeUsage
        {
            // Read-only here; stays true while no entry is stored.
            get { return Sk.GetValue("IsFirstTimeUsage", true); }
        }

        public static bool IsFirstTimeClipboardContentChanged
        {
            get { return Sk.GetValue("IsFirstTimeClipboardContentChanged", true); }
            set { Sk.SetEntry("IsFirstTimeClipboardContentChanged", value); }
        }

        public static bool NotificationWindowWelcomeAutoHide
        {
            get { return Sk.GetValue("NotificationWindowWelcomeAutoHide", false); }
            set { Sk.SetEntry("NotificationWindowWelcomeAutoHide", value); }
        }

        public static bool NotificationWindowAutomaticDeleteAutoHide
        {
            get { return Sk.GetValue("NotificationWindowAutomaticDeleteAutoHide", false); }
            set { Sk.SetEntry("NotificationWindowAutomaticDeleteAutoHide", value); }
        }

        public static bool NotificationWindowUploadFailedAutoHide
        {
            get { return Sk.GetValue("NotificationWindowUploadFailedAutoHide", false); }
            set { Sk.SetEntry("NotificationWindowUploadFailedAutoHide", value); }
        }

        public static bool NotificationWindowRegisterAutoHide
        {
            get { return Sk.GetValue("NotificationWindowRegisterAutoHide", false); }
            set { Sk.SetEntry("NotificationWindowRegisterAutoHide", value); }
        }
    }
}
