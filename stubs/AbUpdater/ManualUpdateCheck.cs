// Stand-in for the maker's AbUpdater library, which can't be had. ManualUpdateCheck reads the program's update
// file from the maker's update address: <UpdateInfo><Version>1.05</Version><SettingsVersion>2</SettingsVersion>
// <DownloadUrl>...</DownloadUrl></UpdateInfo>. A major update is a higher whole version number; a settings
// update is a higher SettingsVersion than the one last installed.
using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using AbFlexTrans;
using AbSettingsKeeper;
using AlbeLix.Enums;

namespace AbUpdater
{
    public enum UpdateCheckResult
    {
        NoUpdate,
        UpdateAvailable,
        NotReachable
    }

    public class ManualUpdateCheck
    {
        private const string SettingsVersionKey = "AbUpdater.SettingsVersion";

        private readonly float version;
        private readonly SettingsKeeper settingsKeeper;

        public string UpdateUrl { get; private set; }

        public float NewVersion { get; private set; }

        public int NewSettingsVersion { get; private set; }

        public string DownloadUrl { get; private set; }

        public ManualUpdateCheck(string appName, float version, LicenseTypeEnum licenseType, LanguageInfo language, SettingsKeeper settingsKeeper)
        {
            this.version = version;
            this.settingsKeeper = settingsKeeper;
            UpdateUrl = string.Format("http://updates.example/updatedata/v2/{0}/UpdateInfo.xml", appName);
        }

        /// <summary>
        /// Throws when the file can't be had or read.
        /// </summary>
        public void DownloadUpdateInfo()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                var info = XDocument.Parse(client.DownloadString(UpdateUrl)).Root;
                NewVersion = float.Parse((string)info.Element("Version"), CultureInfo.InvariantCulture);
                NewSettingsVersion = (int?)info.Element("SettingsVersion") ?? 0;
                DownloadUrl = (string)info.Element("DownloadUrl");
            }
        }

        public bool HasMajorUpdate()
        {
            return Math.Floor(NewVersion) > Math.Floor(version);
        }

        public bool HasSettingsUpdate()
        {
            return NewSettingsVersion > settingsKeeper.GetValue(SettingsVersionKey, 0);
        }

        /// <summary>
        /// Downloads the update file and tells whether it offers anything newer.
        /// </summary>
        public UpdateCheckResult Check()
        {
            try
            {
                DownloadUpdateInfo();
            }
            catch (Exception)
            {
                return UpdateCheckResult.NotReachable;
            }
            return HasMajorUpdate() || HasSettingsUpdate() || NewVersion > version ? UpdateCheckResult.UpdateAvailable : UpdateCheckResult.NoUpdate;
        }
    }
}

namespace AbUpdater.Utils
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
