// Stand-in for the maker's AbLiteRegistration library, the client of its licence server, which can't be had.
// It always refuses: no unlock code is valid, no e-mail is known, activated or clicked, no request is
// accepted. Only the local "registration performed" flag that DoRegister/DoUnRegisterInSettingsKeeper set is
// read back by IsRegistered.
using System;
using System.IO;
using System.Xml.Serialization;
using AbFlexTrans;
using AbSettingsKeeper;
using AlbeLix.Internet;

namespace AbLiteRegistration
{
    public enum RegistrationCodeQualifier
    {
        Invalid,
        Valid,
        Pending,
        Offline
    }

    public class AbUserInfo
    {
        public string abid;
        public string email;
        public string firstName;
        public string lastName;
    }

    /// <summary>
    /// The user's registration data, in a file at DefaultPath.
    /// </summary>
    public static class UserInfoHelper
    {
        public static string DefaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obrotia", ".data");

        /// <summary>
        /// Without an argument: the user data from the file, made and written with a new abid when there is
        /// none. With one: writes it and gives it back.
        /// </summary>
        public static AbUserInfo SetAndReturnUserInfoFromObrotiaFolderFile(AbUserInfo userInfo = null)
        {
            if (userInfo == null && File.Exists(DefaultPath))
            {
                using (var stream = File.OpenRead(DefaultPath))
                {
                    return (AbUserInfo)new XmlSerializer(typeof(AbUserInfo)).Deserialize(stream);
                }
            }
            userInfo = userInfo ?? new AbUserInfo { abid = Guid.NewGuid().ToString("N") };
            WriteToUserDataFile(userInfo);
            return userInfo;
        }

        public static void WriteToUserDataFile(AbUserInfo userInfo)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(DefaultPath)));
            using (var stream = File.Create(DefaultPath))
            {
                new XmlSerializer(typeof(AbUserInfo)).Serialize(stream, userInfo);
            }
        }

        public static void DeleteUserDataFile()
        {
            if (File.Exists(DefaultPath))
                File.Delete(DefaultPath);
        }
    }

    public class LiteRegistrationManager
    {
        public enum ClickedStatus
        {
            EmailNotFound,
            LinkHasNotBeenPress,
            LinkHasBeenPress
        }

        private const string RegistrationPerformedKey = "abcore.literegistration.performed";
        private const string RegistrationPerformedValue = "performed";

        private readonly LanguageInfo language;
        private readonly SettingsKeeper settingsKeeper;

        public AbUserInfo UserInfo { get; set; }

        public LiteRegistrationManager(LanguageInfo language, SettingsKeeper settingsKeeper, string affiliate,
            string appName = null, string displayAppName = null)
        {
            this.language = language;
            this.settingsKeeper = settingsKeeper;
            UserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile();
        }

        /// <summary>
        /// Only the local flag counts: the licence server, which the other arguments would ask, is not here.
        /// </summary>
        public bool IsRegistered(bool backgroundCheckNewsletter, string email, bool backgroundCheckClickedDb)
        {
            return settingsKeeper.GetValue(RegistrationPerformedKey, "") == RegistrationPerformedValue;
        }

        public void DoRegisterInSettingsKeeper()
        {
            settingsKeeper.SetEntry(RegistrationPerformedKey, RegistrationPerformedValue);
        }

        public void DoUnRegisterInSettingsKeeper()
        {
            settingsKeeper.SetEntry(RegistrationPerformedKey, (string)null);
        }

        public bool Register(string unlockCode)
        {
            return false;
        }

        public bool IsRegisteredInNewsletter(string email)
        {
            return false;
        }

        public bool CallCheckRegPhp(string email, string appName)
        {
            return false;
        }

        public ClickedStatus IsInClickedDb(string email, string appName, string affiliate)
        {
            return ClickedStatus.EmailNotFound;
        }

        public RegistrationCodeQualifier RequestRegistrationEmailWithActivationLink(AbUserInfo userInfo)
        {
            return RegistrationCodeQualifier.Invalid;
        }

        /// <summary>
        /// The text for an empty, malformed or throw-away address; empty when the address is fine.
        /// </summary>
        public string EmailInvalidFeedback(string email)
        {
            if (!InternetTools.IsEmailValidRegex(email) || InternetTools.IsEmailSpam(email))
                return language.GetEntry("AbCore.AbNewsletterAbo.InvalidEmail");
            return string.Empty;
        }
    }
}
