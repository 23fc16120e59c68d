namespace CloudClippy.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings() {
        }

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CloudClippy")]
        public string AppName {
            get {
                return ((string)(this["AppName"]));
            }
            set {
                this["AppName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.02")]
        public string AppVersion {
            get {
                return ((string)(this["AppVersion"]));
            }
            set {
                this["AppVersion"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("cloudclippy")]
        public string OverrideAffiliate {
            get {
                return ((string)(this["OverrideAffiliate"]));
            }
            set {
                this["OverrideAffiliate"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Obrotia")]
        public string CompanyName {
            get {
                return ((string)(this["CompanyName"]));
            }
            set {
                this["CompanyName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2013")]
        public string Year {
            get {
                return ((string)(this["Year"]));
            }
            set {
                this["Year"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CloudClippy")]
        public string ApplicationTitle {
            get {
                return ((string)(this["ApplicationTitle"]));
            }
            set {
                this["ApplicationTitle"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UpdateAppName {
            get {
                return ((string)(this["UpdateAppName"]));
            }
            set {
                this["UpdateAppName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AppWebSite_de {
            get {
                return ((string)(this["AppWebSite_de"]));
            }
            set {
                this["AppWebSite_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AppWebSite_en {
            get {
                return ((string)(this["AppWebSite_en"]));
            }
            set {
                this["AppWebSite_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop.obrotia.example/index?add=1052,15")]
        public string BuyLink_de {
            get {
                return ((string)(this["BuyLink_de"]));
            }
            set {
                this["BuyLink_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop.obrotia.example/index?add=1053,1015")]
        public string BuyLink_en {
            get {
                return ((string)(this["BuyLink_en"]));
            }
            set {
                this["BuyLink_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ManualName_en {
            get {
                return ((string)(this["ManualName_en"]));
            }
            set {
                this["ManualName_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ManualName_de {
            get {
                return ((string)(this["ManualName_de"]));
            }
            set {
                this["ManualName_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Deluxe")]
        public string ProVersionAppender {
            get {
                return ((string)(this["ProVersionAppender"]));
            }
            set {
                this["ProVersionAppender"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.obrotia.example")]
        public string CompanyUrl_en {
            get {
                return ((string)(this["CompanyUrl_en"]));
            }
            set {
                this["CompanyUrl_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.obrotia.example")]
        public string CompanyUrl_de {
            get {
                return ((string)(this["CompanyUrl_de"]));
            }
            set {
                this["CompanyUrl_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.obrotia.example/kontakt.php")]
        public string ContactUrl_de {
            get {
                return ((string)(this["ContactUrl_de"]));
            }
            set {
                this["ContactUrl_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.obrotia.example/kontakt.php")]
        public string ContactUrl_en {
            get {
                return ((string)(this["ContactUrl_en"]));
            }
            set {
                this["ContactUrl_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("software@obrotia.example")]
        public string ContactEmail_de {
            get {
                return ((string)(this["ContactEmail_de"]));
            }
            set {
                this["ContactEmail_de"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("contact@obrotia.example")]
        public string ContactEmail_en {
            get {
                return ((string)(this["ContactEmail_en"]));
            }
            set {
                this["ContactEmail_en"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SponsorHeadline {
            get {
                return ((string)(this["SponsorHeadline"]));
            }
            set {
                this["SponsorHeadline"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SponsorUrl {
            get {
                return ((string)(this["SponsorUrl"]));
            }
            set {
                this["SponsorUrl"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("307")]
        public string HudsonBuildNumber {
            get {
                return ((string)(this["HudsonBuildNumber"]));
            }
            set {
                this["HudsonBuildNumber"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2013-10-25_10-58-54")]
        public string HudsonBuildID {
            get {
                return ((string)(this["HudsonBuildID"]));
            }
            set {
                this["HudsonBuildID"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HudsonSVNRevision {
            get {
                return ((string)(this["HudsonSVNRevision"]));
            }
            set {
                this["HudsonSVNRevision"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CloudClippy")]
        public string ABAppName {
            get {
                return ((string)(this["ABAppName"]));
            }
            set {
                this["ABAppName"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Obrotia")]
        public string ABCompany {
            get {
                return ((string)(this["ABCompany"]));
            }
            set {
                this["ABCompany"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://connection.example/cloudclippyconnection-v1-02.xml")]
        public string ConnectionUrl {
            get {
                return ((string)(this["ConnectionUrl"]));
            }
            set {
                this["ConnectionUrl"] = value;
            }
        }
    }
}
