/*
 * Holds every user-facing text of the program as a public string property, with English and German
 * fallback texts in a DefaultValue and a German attribute on that property. Load walks the cached
 * list of public property names and asks C.Language for an entry under each string property's own
 * name. When that entry is empty, it writes the attribute text for the current language instead,
 * then raises PropertyChanged once per name so bound views pick up the new texts. The static
 * Instance getter builds the object lazily, and the constructor runs Load and stores itself as the
 * cached instance. The link and manual getters append the lowercase culture name to a
 * Properties.Settings property name and read it through reflection, giving an empty string when
 * anything fails. WriteLanguageFiles goes the other way, collecting the attribute texts and
 * merging them into the default and German language files.
 */
namespace CloudClippy
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Forms;

    using AbFlexTrans;
    using AbSettingsKeeper;
    using AbSettingsKeeper.Managers;

    using CloudClippy.Utils;

    /// <summary>
    /// Implements INotifyPropertyChanged so views bound to these properties refresh after Load or
    /// WriteLanguageFiles swaps every text at once. The property name is the key used for lookup in
    /// C.Language and in the lang files, so renaming a property changes which entry it reads.
    /// </summary>
    public class Language : INotifyPropertyChanged
    {
        #region Static Properties

        /// <summary>
        /// Cached object returned by Instance. Both the Instance getter and the constructor write
        /// it, so a later direct `new Language()` replaces the object that Instance hands out.
        /// </summary>
        private static Language _instance;

        #endregion

        #region Instanceable Properties

        /// <summary>
        /// The text holds {0} twice; if a caller passes it through string.Format, one argument
        /// fills both places.
        /// </summary>
        [DefaultValue("The application {0} is running. Do you want to terminate it and open {0} again?")]
        [German("The Anwendung {0} läuft noch. Wollen Sie diese beenden und {0} erneut öffnen?")]
        public string IsRunning { get; set; }
        
        /// <summary>
        /// Attribute order does not matter: Load and the fallback look attributes up by type, not
        /// by position, so German may come before or after DefaultValue.
        /// </summary>
        [German("Die 30 Tage der Testversion sind abgelaufen. Bitte kaufen Sie das Programm, wenn Sie es weiter verwenden wollen.")]
        [DefaultValue("Sorry, the 30 days test period is up. Please buy the full version if you would like to continue using it.")]
        public string Sorry30daysUp { get; set; }

        [DefaultValue("Search")]
        [German("Suche")]
        public string OverviewSearch { get; set; }

        /// <summary>
        /// MainWindow_Manual and Manual carry the same texts but are separate keys, so each is
        /// looked up and written to the lang files on its own.
        /// </summary>
        [German("Handbuch")]
        [DefaultValue("Manual")]
        public string MainWindow_Manual { get; set; }

        [German("Handbuch")]
        [DefaultValue("Manual")]
        public string Manual { get; set; }
        
        [DefaultValue("Settings")]
        [German("Einstellungen")]
        public string MainWindow_Settings { get; set; }

        [DefaultValue("Close")]
        [German("Schließen")]
        public string MainWindow_Close { get; set; }
               
        [DefaultValue("Next")]
        [German("Weiter")]
        public string Next { get; set; }

        [German("Ja")]
        [DefaultValue("Yes")]
        public string MsgBox_Yes { get; set; }

        [German("Nein")]
        [DefaultValue("No")]
        public string MsgBox_No { get; set; }

        [DefaultValue("OK")]
        [German("OK")]
        public string MsgBox_OK { get; set; }

        [German("Abbrechen")]
        [DefaultValue("Cancel")]
        public string MsgBox_Cancel { get; set; }        

        [DefaultValue("Yes, i do like to buy the Premium version!")]
        [German("Ja, ich möchte die Premium-Version jetzt erwerben!")]
        public string BuyLinkYesTitle { get; set; }

        /// <summary>
        /// The {0} placeholder is left for the caller to fill; Load stores the text unformatted,
        /// whether it came from the language entry or from an attribute.
        /// </summary>
        [German("Die Premium-Version für {0} kaufen.")]
        [DefaultValue("Buy the Premium version for {0}")]
        public string BuyLinkYesDescription { get; set; }

        [German("Nein, jetzt nicht!")]
        [DefaultValue("No, not yet!")]
        public string BuyLinkNoTitle { get; set; }

        /// <summary>
        /// Long texts are stored exactly as written, including the double space, because the
        /// fallback copies the attribute value verbatim.
        /// </summary>
        [DefaultValue("This version of CloudClippy is the free version. Do you want to  buy the Premium version? The Premium version costs only {0} and then no further costs are charged.")]
        [German("Bei dieser Version von CloudClippy handelt es sich um die kostenfreie Version. Wollen Sie jetzt die Premium-Version erwerben? Die Premium-Version kostet nur {0} und es fallen keine weiteren Kosten mehr an.")]
        public string BuyDescriptionWindow { get; set; }
        
        [DefaultValue("Settings")]
        [German("Einstellungen")]
        public string SettingsView_Title { get; set; }

        [German("Sprache")]
        [DefaultValue("Language")]
        public string SettingsView_Language { get; set; }

        [German("Updates Suchen")]
        [DefaultValue("Find Updates")]
        public string SettingsView_CheckForUpdates { get; set; }

        [German("Bitte Spenden Sie!")]
        [DefaultValue("Please donate!")]
        public string Buy_Title { get; set; }

        [DefaultValue("Help us to update Creative Commons Finder with a small donation.")]
        [German("Helfen Sie mit einer Spende, dass wir den Creative Commons Finder weiterentwickeln können.")]
        public string Buy_InfoText { get; set; }

        [German("Wenn Sie nur ein bisschen Geld spenden, können wir die Entwicklung vom Creative-Commons-Finder weiterführen und Sie bekommen die Pro-Version als kleines Dankeschön.")]
        [DefaultValue("If you donate just a little money, we can continue working on the software and you'll get the CCFinder-Pro-Version as a small thankyou!")]
        public string Buy_InfoText2 { get; set; }
        
        [DefaultValue("Yes!")]
        [German("Ja!")]
        public string Buy_YesTitle { get; set; }

        [DefaultValue("Donate now!")]
        [German("Jetzt kaufen!")]
        public string Buy_YesText { get; set; }

        [German("Nein")]
        [DefaultValue("No")]
        public string Buy_NoTitle { get; set; }
        
        [German("Leer")]
        [DefaultValue("Empty")]
        public string Empty { get; set; }

        [DefaultValue("Error")]
        [German("Fehler")]
        public string Error { get; set; }

        [DefaultValue("There's an update available. It´s important to install this update before you use the program again. Do you want to update now, otherwise CloudClippy closes itself?")]
        [German("Es ist ein Update verfügbar. Es ist wichtig vor der weiteren Nutzung des Programms ein Update zu machen. Möchten Sie dieses Update jetzt durchführen, anderenfalls schließt sich CloudClippy?")]
        public string UpdateNowMessage { get; set; }

        [German("Die Update URL {0} ist momentan nicht erreichbar.")]
        [DefaultValue("Update URL {0} is not reachable at the moment")]
        public string UpdateUrlNotReachable { get; set; }

        [German("Speicher Gesamt")]
        [DefaultValue("Total Space")]
        public string UserLimitOverview_Gesamtspeicher { get; set; }

        [DefaultValue("Max. Simultaneously Saved Elements")]
        [German("max. gleichzeitig gespeicherte Elemente")]
        public string UserLimitOverview_SavedElements { get; set; }

        [German("max. Dateigröße")]
        [DefaultValue("Max. Filesize")]
        public string UserLimitOverview_FilesizeLimit { get; set; }

        [DefaultValue("Download operations per file")]
        [German("Downloadvorgänge pro Datei")]
        public string UserLimitOverview_DownloadFileLimit { get; set; }

        [German("Momentan genutzt")]
        [DefaultValue("Currently used")]
        public string UserLimitOverview_Currently { get; set; }

        [German("Kostenlose Version")]
        [DefaultValue("Free Version")]
        public string UserLimitOverview_CurrentLimit { get; set; }

        [DefaultValue("Account type:")]
        [German("Kontotyp:")]
        public string UserLimitOverview_CurrentAccountType { get; set; }

        [DefaultValue("Free version")]
        [German("Kostenlose Version")]
        public string UserLimitOverview_CurrentAccountTypeFree { get; set; }

        [DefaultValue("Premium")]
        [German("Premium")]
        public string Premium { get; set; }

        [DefaultValue("Hide this window next time.")]
        [German("Dieses Fenster beim nächsten Mal nicht mehr anzeigen.")]
        public string HideWindowNextTime { get; set; }

        [DefaultValue("Warning: This means, that this warning will be ignored the next time and the upload of new elements could lead to an automatic deletion of older elements if the memory limits are reached. (This is only important for the total sum of elements and if that limit is reached. Nevertheless a warning will be shown if the memory limits are reached.")]
        [German("Achtung: Das bedeutet, dass der Warnhinweis ignoriert wird und das Hochladen neuer Elemente automatisch dazu führen kann, dass ältere Elemente gelöscht werden, wenn das Limit erreicht wird. (Gilt nur bei Überschreitung des Limits für die Anzahl. Eine Warnung wird trotzdem ausgegeben, wenn der Speicherplatz zusätzlich überschritten wird.)")]
        public string HideWindowNextTimeDescription { get; set; }
    
        [DefaultValue("Close")]
        [German("Schließen")]
        public string Close { get; set; }

        [DefaultValue("Overview of User-Limits")]
        [German("Überblick über Nutzungs-Limits")]
        public string OverviewUserLimits { get; set; }

        [DefaultValue("E-Mail:")]
        [German("E-Mail:")]
        public string EMail { get; set; }

        [German("Passwort:")]
        [DefaultValue("Password:")]
        public string Password { get; set; }

        [German("Login")]
        [DefaultValue("Login")]
        public string Login { get; set; }

        [German("Login-Daten merken")]
        [DefaultValue("Remember Login data")]
        public string RememberLogin { get; set; }

        [DefaultValue("You don´t have an account?")]
        [German("Sie haben noch keinen Account?")]
        public string NoAccountQuestion { get; set; }

        [German("Neuen Account erstellen (1-Klick)")]
        [DefaultValue("Create new account (1-Click)")]
        public string CreateNewAccount { get; set; }

        [German("Beenden")]
        [DefaultValue("Exit")]
        public string Exit { get; set; }

        [DefaultValue("An element has been deleted automatically")]
        [German("Ein Element wurde automatisch gelöscht")]
        public string ReasonAutomaticDelete { get; set; }

        [German("Grund:")]
        [DefaultValue("Reason:")]
        public string Reason { get; set; }

        [DefaultValue("Don´t panic, this is normal behavior. CloudClippy is not designed to store data long term, but only to transfer data easily to another computer. That´s because CloudClippy automatically deletes the oldest elements, as soon as there are too many elements in your account.")]
        [German("Keine Panik, dies ist ein völlig normales Verhalten. CloudClippy wurde nicht für das langfristige Speichern von Dateien entwickelt, sondern nur für kurzfristige Übertragungen. Daher löscht CloudClippy selbständig die ältesten Elemente, sobald zuviele Elemente im CloudClippy-Account liegen.")]
        public string DontPanic { get; set; }

        [DefaultValue("Hide this window next time.")]
        [German("Dieses Fenster beim nächsten Mal nicht mehr anzeigen.")]
        public string HideNextTime { get; set; }

        [German("CloudClippy Nutzer-Limits")]
        [DefaultValue("CloudClippy User-Limits")]
        public string UserLimits { get; set; }

        [German("... heißt dich Willkommen!")]
        [DefaultValue("... welcomes you!")]
        public string WelcomesYou { get; set; }

        /// <summary>
        /// The welcome texts keep their leading and trailing spaces inside the values, and Load
        /// copies them unchanged, so the spacing of the joined sentence depends on these strings.
        /// </summary>
        [German("Lade ein Element in deine Zwischenablage mit ")]
        [DefaultValue("Load an element into your clipboard with ")]
        public string WelcomeForm_1Text { get; set; }

        [DefaultValue("Control + C")]
        [German("Steuerung + C")]
        public string WelcomeForm_StrgC { get; set; }

        [DefaultValue("Upload with only one click ")]
        [German("Lade mit nur einem Klick ")]
        public string WelcomeForm_2Text { get; set; }

        [German("Texte, Bilder oder Dateien ")]
        [DefaultValue("texts, pictures or files")]
        public string WelcomeForm_3Text { get; set; }

        [DefaultValue("directly from your")]
        [German("direkt aus deiner ")]
        public string WelcomeForm_4Text { get; set; }

        [German("Zwischenablage")]
        [DefaultValue("clipboard")]
        public string WelcomeForm_5Text { get; set; }

        [German(" hoch")]
        [DefaultValue("")]
        public string WelcomeForm_6Text { get; set; }

        [DefaultValue("Download everything on an other PC with CloudClippy")]
        [German("Lade alles auf einem anderen PC mit CloudClippy wieder herunter")]
        public string WelcomeForm_7Text { get; set; }
       
        [German("Der Upload wurde abgebrochen")]
        [DefaultValue("Upload has been aborted")]
        public string FailedForm_Text1 { get; set; }

        [DefaultValue("Upgrade to Premium now and upload files up to 150Mb.")]
        [German("Jetzt auf CloudClippy Premium upgraden und Dateien bis zu 150Mb hochladen.")]
        public string FailedForm_Text2 { get; set; }
       
        [DefaultValue("... suggests you ")]
        [German("... empfiehlt dir ")]
        public string ProtectForm_Text1 { get; set; }

        [DefaultValue("urgently")]
        [German("dringend")]
        public string ProtectForm_Text2 { get; set; }

        [DefaultValue(" to protect your account ")]
        [German(", dein Konto mit einem ")]
        public string ProtectForm_Text3 { get; set; }

        
        [German("Passwort zu schützen")]
        
        [DefaultValue("with a password")]
        public string ProtectForm_Text5 { get; set; }

        [DefaultValue("This increases the security level and ensures, that your account belongs to you long term. Also the account is then usable on more than one pc at the same time.")]
        [German("Dies erhöht die Sicherheit deines Kontos signifikant und nur so ist sichergestellt, dass dein Konto dauerhaft zu dir gehört und du es auf mehreren PCs gleichzeitig nutzen kannst")]
        public string ProtectForm_Text6 { get; set; }
               
        [German("Schütze dein Konto")]
        [DefaultValue("Protect your account")]
        public string ProtectForm_Text8 { get; set; }

        [DefaultValue(" by clicking on ")]
        
        [German(", indem du im Konto-Menü ")]
        public string ProtectForm_Text9 { get; set; }

        /// <summary>
        /// The value holds the entity text `&amp;quot;` spelled out rather than a quote character;
        /// it is shown that way unless the displaying code interprets entities.
        /// </summary>
        [DefaultValue("&quot;Protect Account with password&quot;")]
        [German("&quot;Konto mit einem Passwort schützen&quot;")]
        public string ProtectForm_Text10 { get; set; }

        [DefaultValue("in the menu.")]
        [German(" wählst.")]
        public string ProtectForm_Text11 { get; set; }

        [German("Fülle das Formular aus, um dich zu registrieren.")]
        [DefaultValue("Fill in the form for registering an account.")]
        public string ProtectForm_Text12 { get; set; }
                
        [DefaultValue("Upload to Cloud")]
        [German("In Cloud laden")]
        public string InCloudLaden { get; set; }

        [DefaultValue("Abort")]
        [German("Abbrechen")]
        public string Abort { get; set; }

        [DefaultValue("Picture data")]
        [German("Bildmaterial")]
        public string Bildmaterial { get; set; }

        [DefaultValue("Clipboard is empty")]
        [German("Zwischenablage leer")]
        public string UnknownClipboardData { get; set; }

        [German("Packe Dateien...")]
        [DefaultValue("Zipping data...")]
        public string PackingData { get; set; }

        [DefaultValue("Upgrade to full and password protected account")]
        [German("Zu vollwertigem passwortgeschützten Konto upgraden")]
        public string UpgradeToFullAccount { get; set; }

        [German("Warten auf Aktivierung des Kontos ...")]
        [DefaultValue("Waiting for activation of account...")]
        public string WaitForActivation { get; set; }

        [German("Registrierung abschließen und Konto mit Passwort schützen")]
        [DefaultValue("Finish registration and protect account with password")]
        public string ActivationStep3 { get; set; }

        [German("Konto ist aktiviert und geschützt")]
        [DefaultValue("Account is activated and protected")]
        public string ActivationStep4 { get; set; }

        [German("Initialisiere... ")]
        [DefaultValue("Initializing...")]
        public string Initializing { get; set; }

        [DefaultValue("Connecting ...")]
        [German("Verbinden ...")]
        public string Connecting { get; set; }

        [DefaultValue("The server is not reachable or the service is slow. Please try it again.")]
        [German("Der Server ist nicht erreichbar oder der Dienst ist überlastet. Bitte versuchen Sie es noch einmal.")]
        public string ServerNotReachable { get; set; }

        [German("Sie haben Ihren CloudClippy-Konto mit einem Passwort geschützt. Ab sofort ist es für Sie sicherheitshalber nur noch möglich sich mit Ihrer Email-Adresse und Passwort anzumelden.")]
        [DefaultValue("You have protected your CloudClippy-Account with a password. From now on it is required to log in with your e-mail and your password.")]
        public string AccountProtected { get; set; }

        [German("anonymer Account")]
        [DefaultValue("anonymous account")]
        public string AnonymerAccount { get; set; }
        
        [DefaultValue("Abort process...")]
        [German("Vorgang abbrechen...")]
        public string VorgangAbbrechen { get; set; }

        /// <summary>
        /// Like the other placeholder texts, {0} is filled by whoever formats the string, not by
        /// this class.
        /// </summary>
        [DefaultValue("Creating new CloudClippy account ({0} seconds time to abort) ...")]
        [German("Erstelle neuen anonymen CloudClippy Account ({0} Sekunden Zeit zum Abbrechen) ...")]
        public string CreatingNewAccount { get; set; }

        [German("Erstelle neuen anonymen CloudClippy Account ...")]
        [DefaultValue("Creating new anonymous CloudClippy account ...")]
        public string CreatingNewAccount2 { get; set; }

        [DefaultValue("Password field must not be empty")]
        [German("Passwortfeld darf nicht leer sein.")]
        public string PasswordFieldEmpty { get; set; }

        [DefaultValue("Abort now, if you already have an account")]
        [German("Jetzt abbrechen, falls du schon einen Account hast")]
        public string AbortIfAlreadyHaveAnAccount { get; set; }

        [DefaultValue("Protected account")]
        [German("Geschützter Account")]
        public string ProtectedAccount { get; set; }

        [DefaultValue("Wrong e-mail/password combination")]
        [German("Falsche E-Mail/Passwort-Kombination")]
        public string WrongLoginCredentials { get; set; }

        [German("Bitte geben Sie Ihre korrekte E-Mail und das dazugehörige Passwort ein.")]
        [DefaultValue("Please type in your correct e-mail address and password.")]
        public string PleaseTypeInEmail { get; set; }

        [DefaultValue("The server is not reachable or the service is slow. CloudClippy tries to reconnect in {0} seconds automatically.")]
        [German("Der Server ist nicht erreichbar oder der Dienst ist überlastet. CloudClippy versucht sich in {0} Sekunden noch einmal automatisch zu verbinden.")]
        public string ServerNotReachableTryAgain { get; set; }

        /// <summary>
        /// Two placeholders: {0} comes first and {1} second, in both the English and the German
        /// text.
        /// </summary>
        [DefaultValue("{0} selected items as {1}")]
        [German("{0} ausgewählte Elemente als {1}")]
        public string ChoosenElementsAs { get; set; }

        [DefaultValue("{0} as {1}")]
        [German("{0} als {1}")]
        public string As { get; set; }
              
        /// <summary>
        /// The text starts with a space, which suggests a number is put in front of it by the
        /// caller; Load does not add anything.
        /// </summary>
        [German(" Elemente wurden aus deinem Konto entfernt, weil sie zu alt waren.")]
        [DefaultValue(" elements have been removed from your account, because they were too old.")]
        public string ElementsHaveBeenRemoved { get; set; }

        [DefaultValue(" elements have been removed from your account, because they have been downloaded too often.")]
        [German(" Elemente wurden aus deinem Konto entfernt, weil sie zu oft heruntergeladen wurden.")]
        public string ElementsHaveBeenRemovedDownloadLimit { get; set; }

        [German("Fehler beim Löschen dieses Elements")]
        [DefaultValue("Error while deleting this element")]
        public string ErrorDelete { get; set; }

        
        [DefaultValue("Too many elements in your list. Your account allows {0} elements as maximum.")]
        [German("Zuviele Elemente in Ihrer Liste. Erlaubt sind in deinem Konto maximal {0}.")]
        public string TooManyElements { get; set; }
        
        [German("Eine oder mehrere Dateien konnten nicht korrekt gepackt werden. Vorgang wird abgebrochen.")]
        [DefaultValue("One or more files couldn´t be zipped correctly. Task is going to be aborted.")]
        public string PackingFailed { get; set; }

        [German("Lade Datei(en) hoch...")]
        [DefaultValue("Uploading data...")]
        public string UploadingDat { get; set; }

        /// <summary>
        /// Both texts use {0} and {1} in the same order, so one format call works for either
        /// language.
        /// </summary>
        [DefaultValue("File is too big ({0}). Your account allows {1} per file.")]
        [German("Datei ist zu groß ({0}). Erlaubt sind in deinem Konto pro Datei {1}.")]
        public string FileTooBig { get; set; }

        [German("Datei ist zu groß ({0}). Dein Konto hat nur noch {1} frei.")]
        [DefaultValue("File is too big ({0}). Your account has only {1} of free space.")]
        public string FileTooBigTotalSpace { get; set; }
        
        [DefaultValue("Converting Picture data to PNG-file.")]
        [German("Konvertiere Bildmaterial zu PNG-Datei")]
        public string ConvertingPicture { get; set; }

        [German("Bild")]
        [DefaultValue("Picture")]
        public string Bild { get; set; }

        [German("Dateien zusammenstellen...")]
        [DefaultValue("Collect files for upload...")]
        public string DateienZusammenstellen { get; set; }

        [DefaultValue(" Copy files...")]
        [German(" Dateien zusammenfassen...")]
        public string DateienZusammenfassen { get; set; }

        [DefaultValue(" check files...")]
        [German(" Dateien überprüfen...")]
        public string CheckFiles { get; set; }

        [DefaultValue("Connection error during upload")]
        [German("Verbindungsfehler während des Hochladens.")]
        public string ConnectionErrorUpload { get; set; }

        [German("Lade {0} ...")]
        [DefaultValue("Loading {0} ...")]
        public string Loading { get; set; }
        
        [German("Lade {0} ({1}) ...")]
        [DefaultValue("Loading {0} ({1}) ...")]
        public string Loading2 { get; set; }

        [DefaultValue("Your e-mail is valid. Please set a password for your account. Do you want to set a password now?")]
        [German("Ihre E-Mail ist gültig. Bitte setzen Sie nun ein Passwort für Ihr Konto. Möchten Sie das Passwort jetzt setzen?")]
        public string ValidEmail { get; set; }

        [German("Bitte klicken Sie nun den Link in der E-Mail an, um weiter fortzufahren")]
        [DefaultValue("Please click the link in the e-mail to proceed.")]
        public string ClickEmailLink { get; set; }

        [German("Zeige aktuelle Nutzer-Limits")]
        [DefaultValue("Show Current User-Limits")]
        public string CurrentUserLimits { get; set; }

        [DefaultValue("Logout")]
        [German("Ausloggen")]
        public string Logout { get; set; }

        [German("Mit Windows starten")]
        [DefaultValue("Start with Windows")]
        public string StartWithWindows { get; set; }
        
        [DefaultValue(" zipping files ...")]
        [German(" Dateien packen...")]
        public string Packen { get; set; }

        [German("Neues Text-Element wurde zur Liste hinzugefügt.")]
        [DefaultValue("A new text element has been added to the list.")]
        public string PostedNewTextElement { get; set; }

        [German("Neue Datei wurde zur Liste hinzugefügt.")]
        [DefaultValue("A new file element has been added to the list.")]
        public string PostedNewFileElement { get; set; }

        [DefaultValue("New File: \"{0}\"")]
        [German("Neue Datei: \"{0}\"")]
        public string NewFileArrived { get; set; }

        [German("Neuer Text: \"{0}\"")]
        [DefaultValue("New Text: \"{0}\"")]
        public string NewTextArrived { get; set; }

        [DefaultValue("Automatic deletion after reaching the download limit")]
        [German("Automatische Löschung nach Erreichen des Download-Limits")]
        public string AutomaticDeleteByDownloadLimit { get; set; }

        [German("Automatische Löschung nach Zeit")]
        [DefaultValue("Automatic deletion by time")]
        public string AutomaticDeleteByTime { get; set; }

        [DefaultValue("The bigger amount of memory in the Premium version will be unlocked only if you register an account. Please click onto the \"Account-Button\" and choose \"Upgrade to full and password protected account\".")]
        [German("Der erweiterte Speicher in der Premium-Version lässt sich erst nutzen sobald diese Version vollständig registriert wurde. Bitte klicken Sie dazu im Anschluss im Menü auf den Konto-Button und wählen Sie \"Zu vollwertigem passwortgeschützten Konto upgraden\"")]
        public string NotificationWindowRegister_Description { get; set; }

        [German("... bitte registrieren Sie Ihr CloudClippy-Konto")]
        [DefaultValue("... please register your CloudClippy account")]
        public string NotificationWindowRegister_RegisterNotification { get; set; }

        [DefaultValue("In Clipboard:")]
        [German("In Zwischenablage:")]
        public string MainWindow_InClipboard { get; set; }

        [German("Aktuell in der Cloud:")]
        [DefaultValue("Currently in Cloud:")]
        public string CurrentlyInCloud { get; set; }

        [DefaultValue("More...")]
        [German("Mehr...")]
        public string More { get; set; }

        /// <summary>
        /// Exit1 repeats Exit's texts under a second key; both are loaded separately, so editing
        /// one lang entry does not change the other.
        /// </summary>
        [German("Beenden")]
        [DefaultValue("Exit")]
        public string Exit1 { get; set; }

        [German("Element gelöscht")]
        [DefaultValue("Element has been deleted")]
        public string DeleteElementTray1 { get; set; }

        [German("Ein Element wurde aus CloudClippy gelöscht.")]
        [DefaultValue("An element has been deleted from CloudClippy.")]
        public string DeleteElementTray2 { get; set; }

        [DefaultValue("Deleting Element...")]
        [German("Lösche Element...")]
        public string DeletingElement { get; set; }

        [German("Achtung: Sie haben Ihr Konto nicht mit einem Passwort geschützt. Dadurch haben Sie noch kein vollwertiges Konto. Wenn Sie sich ausloggen, wird Ihre CloudClippy-ID verloren gehen Sie müssen ein neues Konto erstellen. Möchten Sie sich wirklich ausloggen?")]
        [DefaultValue("Warning: You did not protect your account with a password. That means you have no full account and as soon as you log out your CloudClippy-ID is lost and you have to create a new account. Do you really want to log out?")]
        public string ReallyLogoutQuestion { get; set; }

        [German("Jetzt auf CloudClippy Premium upgraden")]
        [DefaultValue("Upgrade now to CloudClippy Premium")]
        public string BuyDescription { get; set; }

        [DefaultValue("CloudClippy noticed that there is new content in the clipboard. Please click on the CloudClippy Tray Icon and then on \"Upload\" in order to put it in your CloudClippy account.")]
        [German("CloudClippy hat bemerkt, dass Sie einen neuen Inhalt in Ihre Zwischenablage kopiert haben. Um den Inhalt in Ihrem CloudClippy-Konto zwischenzuspeichern, klicken Sie bitte auf das Tray-Icon und anschließend auf \"Hochladen\".")]
        public string FirstTimeClipboardContent { get; set; }

        [German("CloudClippy ist nun aktiv und überwacht Ihre Zwischenablage. Sobald Sie etwas in der Zwischenablage kopieren, können Sie es nun, in Ihrem CloudClippy-Konto zwischenspeichern.")]
        [DefaultValue("CloudClippy is now active and monitors your clipboard. As soon as you copy something to your clipboard, you are able to upload it to your CloudClippy account.")]
        public string IsFirstTimeUsage { get; set; }
        
        [German("Screencast zeigen")]
        [DefaultValue("Show Screencast now")]
        public string ShowVideo { get; set; }
        
        [German("Jetzt Kaufen {0}")]
        [DefaultValue("Buy now {0}")]
        public string UserLimits_BuyPremiumBtn { get; set; }
        
        [DefaultValue("After 3 days of usage you have to register your account with your email and protect it with a password. Do you want to do that now? Otherwise CloudClippy closes itself.")]
        [German("Nach 3 Tagen der Nutzung müssen Sie Ihren CloudClippy Account mit Ihrer E-Mail registrieren und mit einem Passwort schützen. Möchten Sie dies nun tun? Anderenfalls wird das Programm geschlossen.")]
        public string PleaseRegisterAfter3DaysOfAnonymousUsage { get; set; }

        [German("Alternativ können Sie sich ausloggen, würden dann allerdings Ihren Account und Ihre Daten verlieren. (Dies kann Ihnen nur mit einem unregistrierten Account passieren)")]
        [DefaultValue("Alternatively you can logout but would then loose your account and data. (This can happen only to unregistered accounts)")]
        public string AlternativelyYouCanLogoutButWouldThenLooseYourAccount { get; set; }

        [German("Sie haben sich nun ausgeloggt")]
        [DefaultValue("You have been logged out")]
        public string LogoutBecauseOfRegistrationForceInfoTitle { get; set; }

        [German("Damit ist Ihr Account verloren gegangen. Dies kann ausschließlich mit unregistrierten Accounts passieren. Bitte legen Sie einen neuen Account an und registrieren Sie diesen rechtzeitig.")]
        [DefaultValue("Your account is now lost. This can happen only with unregistered accounts. Please create a new account and register it early.")]
        public string LogoutBecauseOfRegistrationForceInfo { get; set; }

        /// <summary>
        /// The lowercase start is part of the key; lang files must use btnShowAccountInfo exactly
        /// as spelled here.
        /// </summary>
        [DefaultValue("Show Premium Advantages Now!")]
        [German("Jetzt Vorteile der Premium-Version zeigen!")]
        public string btnShowAccountInfo { get; set; }

        [German("CloudClippy Webseite öffnen")]
        [DefaultValue("Go To CloudClippy Website")]
        public string GoToWebsite { get; set; }

        #endregion

        #region Instanced Methods
        /// <summary>
        /// Builds a settings property name from "BuyLink_" plus the lowercase culture name, for
        /// example "de" gives "BuyLink_de", and reads it from C.S by reflection.
        /// </summary>
        public string GetBuyLink()
        {
            try
            {
                // If no settings property has that name, GetProperty returns null and the call
                // throws. A null culture name yields just "BuyLink_", and a culture name with a
                // region such as "de-DE" yields "BuyLink_de-de"; these cases also fall into the
                // catch.
                return (string)typeof(Properties.Settings).GetProperty("BuyLink_" + GetLanguageShortLettersLowercase()).GetValue(C.S, null);
            }
            catch (Exception e)
            {
                // Any failure, including a missing property or a non-string value, yields an empty
                // string instead of an exception.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same reflection scheme as GetBuyLink, using the "WebsiteLink_" prefix plus the lowercase
        /// culture name.
        /// </summary>
        public string GetProgramWebsiteLink()
        {
            try
            {
                return (string)typeof(Properties.Settings)
                    .GetProperty("WebsiteLink_" + GetLanguageShortLettersLowercase())
                    .GetValue(C.S, null);
            }
            catch (Exception e)
            {
                // Missing or unreadable settings give an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the "WebSiteCompany_" setting for the current language, with the same empty-string
        /// result on failure.
        /// </summary>
        public string GetCompanyWebsiteLink()
        {
            try
            {
                return (string)typeof(Properties.Settings).GetProperty("WebSiteCompany_" + GetLanguageShortLettersLowercase()).GetValue(C.S, null);
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks up the "ManualName_" setting for the current language; HasManual is built on this
        /// result.
        /// </summary>
        public string GetManualName()
        {
            try
            {
                var name = "ManualName_" + GetLanguageShortLettersLowercase();
                return (string)typeof(Properties.Settings).GetProperty(name).GetValue(C.S, null);
            }
            catch (Exception e)
            {
                // An empty result here makes HasManual return false.
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when a ManualName_ setting exists for the current language and holds a
        /// non-empty value. Each read repeats the reflection lookup.
        /// </summary>
        public bool HasManual
        {
            get
            {
                return !string.IsNullOrEmpty(GetManualName());
            }
        }
        #endregion

        #region Instanceable PropertyChanged Event definition
        /// <summary>
        /// Raised once per public property name by allPropertyChanged after every load or write.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Instanceable Properties
        /// <summary>
        /// Read-only and without attributes, so Load skips it and WriteLanguageFiles filters it out
        /// through CanWrite. It is still in m_properties, so allPropertyChanged raises its name
        /// too.
        /// </summary>
        public string VersionInfo
        {
            get
            {
                return C.VersionInfo;
            }
        }

        #endregion
        #region static
        /// <summary>
        /// Creates the object on first use. Because the constructor runs Load, the first access
        /// also loads all texts.
        /// </summary>
        public static Language Instance
        {
            get
            {
                return _instance ?? (_instance = new Language());
            }
        }
        #endregion

        /// <summary>
        /// Exposes C.Language as a LanguageInfo. It is not a string property, so Load skips it, but
        /// it still gets a change notification.
        /// </summary>
        public LanguageInfo LanguageInfo
        {
            get
            {
                return C.Language;
            }
        }

        /// <summary>
        /// A null or empty culture name returns false before the comparison. Only the exact value
        /// "en" counts, so "en-us" returns false.
        /// </summary>
        public bool IsEnglish()
        {
            return
                !string.IsNullOrEmpty(GetLanguageShortLettersLowercase())
                && GetLanguageShortLettersLowercase() == "en";
        }

        /// <summary>
        /// True only for the exact lowercase name "de". This is the single switch that makes the
        /// fallback choose German attribute texts; every other language uses the English
        /// DefaultValue.
        /// </summary>
        public bool IsGerman()
        {
            return
                !string.IsNullOrEmpty(GetLanguageShortLettersLowercase()) && GetLanguageShortLettersLowercase() == "de";
        }

        /// <summary>
        /// Returns null rather than an empty string when C.Language is null. The link getters then
        /// build a bare prefix name, and IsEnglish and IsGerman return false.
        /// </summary>
        public string GetLanguageShortLettersLowercase()
        {
            if (C.Language == null)
            {
                return null;
            }

            // Lowercases the whole culture name, region part included, so the result is only a
            // two-letter code when LanguageCultureName is one.
            return C.Language.LanguageCultureName.ToLower();
        }

        /// <summary>
        /// Names of all public instance properties, taken once per object by the field initializer,
        /// which runs before the constructor body so Load can use it. It includes the non-string
        /// and read-only properties; Load and WriteLanguageFiles filter them out, while
        /// allPropertyChanged notifies for all of them.
        /// </summary>
        private readonly string[] m_properties = typeof(Language).GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(item => item.Name).ToArray();

        /// <summary>
        /// Loads the texts before registering itself as the cached instance, so during Load,
        /// Instance may still hand out a previous object or build a new one.
        /// </summary>
        public Language()
        {
            Load();
            _instance = this;
        }

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it reports the given property name
        /// with this object as sender.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Raises one event per name in m_properties rather than a single event for all properties,
        /// so every bound property, including VersionInfo, LanguageInfo and HasManual, is re-read.
        /// </summary>
        private void allPropertyChanged()
        {
            foreach (var propertyName in m_properties)
            {
                this.NotifyPropertyChanged(propertyName);
            }
        }
               
        /// <summary>
        /// Fills every attributed string property from the current language, falling back to
        /// attribute text, then notifies bindings. It can be called again after the language
        /// changes to refresh all texts.
        /// </summary>
        public void Load()
        {
            // Remembers the property being processed so the catch block can still apply the
            // fallback to the property that failed.
            string currentEntry = string.Empty;

            try
            {
                foreach (var property in m_properties)
                {
                    currentEntry = property;

                    // Non-string properties such as LanguageInfo and HasManual are not
                    // translatable texts and are skipped.
                    if (typeof(Language).GetProperty(currentEntry).PropertyType != typeof(string))
                    {
                        continue;
                    }

                    var defaultValue = typeof(Language).GetProperty(currentEntry).GetCustomAttributes(typeof(DefaultValueAttribute), false);
                    var germanValue = typeof(Language).GetProperty(currentEntry).GetCustomAttributes(typeof(GermanAttribute), false);

                    // Properties with neither attribute are skipped. This also keeps the read-only
                    // VersionInfo away from SetValue, which would throw on a property without a
                    // setter.
                    if (defaultValue.Length == 0 && germanValue.Length == 0)
                    {
                        continue;
                    }

                    var info = typeof(Language).GetProperty(currentEntry);
                    var entry = string.Empty;

                    // Without a current language, entry stays empty, so every property goes
                    // straight to the attribute fallback.
                    if (C.Language != null)
                    {
                        entry = C.Language.GetEntry(currentEntry);
                    }

                    // The property is overwritten even when the entry is empty, so text from a
                    // previously loaded language does not linger. The fallback below then replaces
                    // the empty value.
                    info.SetValue(this, entry, null);

                    // Example: if C.Language has no "Next" entry and the language is "de", Next
                    // ends up as "Weiter"; for any other language it becomes "Next".
                    if (string.IsNullOrEmpty(entry))
                    {
                        ExecutePropertySetterViaReflection(currentEntry);
                    }

                    // Cleared after a property is handled; the next iteration sets it again.
                    currentEntry = string.Empty;
                }
            }
            catch (NullReferenceException e)
            {
                // Only a NullReferenceException is caught here. The loop does not resume after it,
                // so properties after the failing one keep their earlier values, and any other
                // exception type leaves Load without raising change notifications.
                C.log("The value Settings.DevelopmentPath might not be set correctly,");
                C.log(" or you have a string not defined in your default.lang file, or via an Attribute");
                C.log(e.Message);
                C.log(e.StackTrace);
                // Applies the attribute fallback to the property that was being processed when the
                // exception occurred.
                ExecutePropertySetterViaReflection(currentEntry);
            }

            // Notifications are raised only after the whole loop, so bindings see the complete new
            // set of texts at once.
            this.allPropertyChanged();
        }

        /// <summary>
        /// Writes the attribute text for the current language into the named property. The German
        /// text is used only when IsGerman is true; otherwise the English DefaultValue is used.
        /// </summary>
        private void ExecutePropertySetterViaReflection(string propertyName)
        {
            object[] defaultValue = typeof(Language).GetProperty(propertyName).GetCustomAttributes(typeof(DefaultValueAttribute), false);
            object[] germanValue = typeof(Language).GetProperty(propertyName).GetCustomAttributes(typeof(GermanAttribute), false);

            string defaultValueStr = string.Empty;
            string germanValueStr = string.Empty;

            // Only a single DefaultValue attribute is read; with none, the English fallback stays
            // empty.
            if (defaultValue.Length == 1)
            {
                var defaultAttribute = (DefaultValueAttribute)defaultValue[0];
                // DefaultValueAttribute.Value is typed object, so the cast assumes the attribute
                // was given a string.
                defaultValueStr = defaultAttribute != null ? (string)defaultAttribute.Value : string.Empty;
            }

            if (germanValue.Length == 1)
            {
                var germanAttribute = (GermanAttribute) germanValue[0];

                // If the German attribute object were null, the English text stands in, so German
                // mode would still show something.
                germanValueStr = germanAttribute != null
                                     ? germanAttribute.Value
                                     : defaultValueStr;
            }

            // With no German attribute, germanValueStr stays empty in German mode, and the
            // property is left as Load set it.
            var fallbackText = this.IsGerman() ? germanValueStr : defaultValueStr;

            // An empty fallback writes nothing, so the property keeps its current, usually empty,
            // value. Each replacement is passed to C.log with the property name and the chosen
            // text.
            if (!string.IsNullOrEmpty(fallbackText))
            {
                C.log(string.Format("PROPERTY {0} NOT SET! Replacing with DefaultValue {1}", propertyName, fallbackText));

                typeof(Language).GetProperty(propertyName).SetValue(this, fallbackText, null);
            }
        }

        /// <summary>
        /// Reloads every writable string property from C.Language, fills gaps with the English
        /// DefaultValue, and merges all attribute texts into the lang files.
        /// </summary>
        public void WriteLanguageFiles()
        {
            try
            {
                var EnglishAttributeEntries = new Dictionary<string, string>();
                var GermanAttributeEntries = new Dictionary<string, string>();

                foreach (string s in m_properties)
                {
                    // Skips non-string and read-only properties, which keeps VersionInfo out.
                    if (typeof(Language).GetProperty(s).PropertyType != typeof(string) ||
                        !typeof(Language).GetProperty(s).CanWrite)
                    {
                        continue;
                    }

                    // Unlike Load, this has no null check on C.Language. A null language throws
                    // here, and the catch below logs the message and rethrows.
                    typeof(Language).GetProperty(s).SetValue(this, C.Language.GetEntry(s), null);
                    LanguageManager.InitializeLanguageManager(new SettingsKeeper(ManagerType.File, C.S.AppName, true));
                    LanguageManager.Instance.GetSupportedLanguages();

                    // Reads back the value just set, to decide whether the English default must
                    // fill in for it.
                    var currentvalue = (string)typeof(Language).GetProperty(s).GetValue(this, null);

                    var defaultValue = typeof(Language).GetProperty(s).GetCustomAttributes(typeof(DefaultValueAttribute), false);
                    var germanValue = typeof(Language).GetProperty(s).GetCustomAttributes(typeof(GermanAttribute), false);

                    string tempDefaultValue = null;

                    // Only properties with a DefaultValue go into the English dictionary. A
                    // missing current value is always replaced with the English text here,
                    // whatever the current language, unlike the language-dependent fallback in
                    // Load.
                    if (defaultValue.Length == 1)
                    {
                        var defaultvalueobject = (DefaultValueAttribute)defaultValue[0];                        
                        tempDefaultValue = (string)defaultvalueobject.Value;

                        if (string.IsNullOrEmpty(currentvalue))
                        {
                            C.log(string.Format("PROPERTY {0} NOT SET! Replacing with DefaultValue {1}", s, tempDefaultValue));
                            typeof(Language).GetProperty(s).SetValue(this, tempDefaultValue, null);
                        }

                        // Property names are unique, so Add cannot hit a duplicate key within one
                        // run.
                        EnglishAttributeEntries.Add(s, tempDefaultValue);
                    }

                    // German texts are collected independently of the English ones, so a property
                    // with only a German attribute still reaches the German file.
                    if (germanValue.Length == 1)
                    {
                        GermanAttributeEntries.Add(s, ((GermanAttribute)germanValue[0]).Value);
                    }
                }

                // The file merge runs only after every property has been handled, using both
                // complete dictionaries.
                this.writeAttributeValuesToLangFiles(EnglishAttributeEntries, GermanAttributeEntries);
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown with its original stack, so change
                // notifications below are raised only when the whole write succeeds.
                C.log(e.Message);
                throw;
            }

            this.allPropertyChanged();
        }

        /// <summary>
        /// Merges the collected attribute texts into the default (English) and German lang files.
        /// Each file is handled only when it has entries to merge and already exists.
        /// </summary>
        private void writeAttributeValuesToLangFiles(Dictionary<string, string> EnglishAttributeEntries, Dictionary<string, string> GermanAttributeEntries)
        {
            // Path.Combine with a single element returns that string as is, so this is simply
            // lang\default.lang under the current working directory.
            var fPath = Path.Combine(new [] { Directory.GetCurrentDirectory() + "\\lang\\default.lang" });

            // If there are no entries or the file does not exist in the working directory, no
            // English file is written.
            if (EnglishAttributeEntries.Count > 0 && File.Exists(fPath))
            {
                var quelledefault = AbFlexTrans.LoadFromFile(fPath);

                foreach (var entry in EnglishAttributeEntries)
                {
                    // Keys ending in "immutable" or "nochange", in any case, are protected: the
                    // attribute text is added only when the file has no non-empty entry for the
                    // key, and an existing translation is kept.
                    if (entry.Key.ToLower().EndsWith("immutable") || entry.Key.ToLower().EndsWith("nochange"))
                    {
                        var str = quelledefault.GetEntry(entry.Key);

                        if (string.IsNullOrEmpty(str))
                        {
                            quelledefault.Entries.Add(entry.Key, entry.Value);
                        }

                        continue;
                    }

                    // Every other key is overwritten with its attribute text, so manual edits to
                    // those entries in the file are replaced on each run.
                    quelledefault.Entries[entry.Key] = entry.Value;
                }

                // The result is read from lang under the working directory but written to lang two
                // directories above it, relative to that same working directory.
                var oPath = "../../lang/default.lang";
                AbFlexTrans.WriteToFile(quelledefault, oPath);
            }

            // Same merge for the German file, read from lang\de.lang under the working directory.
            var fPath2 = Path.Combine(new[] { Directory.GetCurrentDirectory() + "\\lang\\de.lang" });

            if (GermanAttributeEntries.Count > 0 && File.Exists(fPath2))
            {
                var quelleDe = AbFlexTrans.LoadFromFile(fPath2);

                foreach (var entry in GermanAttributeEntries)
                {
                    // The same protected-key rule applies to the German texts.
                    if (entry.Key.ToLower().EndsWith("immutable") || entry.Key.ToLower().EndsWith("nochange"))
                    {
                        var str = quelleDe.GetEntry(entry.Key);

                        if (string.IsNullOrEmpty(str))
                        {
                            quelleDe.Entries.Add(entry.Key, entry.Value);
                        }

                        continue;
                    }

                    // Unprotected German keys take the German attribute text, replacing what the
                    // file held.
                    quelleDe.Entries[entry.Key] = entry.Value;
                }

                // As with the default file, the German file is written two directories above the
                // working directory.
                var oPath2 = "../../lang/de.lang";
                AbFlexTrans.WriteToFile(quelleDe, oPath2);
            }
        }
    }
}
