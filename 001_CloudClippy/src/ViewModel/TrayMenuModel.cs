/*
 * Runs a tray menu's view model for a clipboard-sync account: it reflects the current clipboard in
 * bindable properties, logs into the server and uploads, downloads or deletes stored elements. The
 * constructor captures the UI dispatcher, wires the Account events and sets up two timers;
 * Initialize loads stored credentials and calls Connect. Connect picks email login, long-id login
 * or generation of a new long id, then connects on a pool thread and handles the result back on
 * the dispatcher. Once connected, timeSync polls notifications every five seconds and re-arms
 * itself, while Account events rebuild the history list and raise tray messages. Transfers set
 * IsWorking, run on pool threads and end in account_RequestCompleted or a dispatcher callback that
 * clears it again; registrationStatus drives AccountStatus and the 15-second timeReg.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AlbeLix.Enums;
using AlbeLix.Internet;
using AbLiteRegistration;
using AbWpfRegistration;
using CloudClippy.Model;
using CloudClippy.Properties;
using CloudClippy.Utils;
using Application = System.Windows.Application;
using Brush = System.Drawing.Brush;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using DataFormats = System.Windows.DataFormats;

#endregion

namespace CloudClippy.ViewModel
{
    public class TrayMenuModel : INotifyPropertyChanged
    {
        
        /// <summary>
        /// Working folder under the user's local application data. Folders, multi-file selections
        /// and clipboard images are packed or saved here before upload, and
        /// account_RequestCompleted empties it after every finished upload. The constructor creates
        /// it if it is missing.
        /// </summary>
        private readonly string tempDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Obrotia\CloudClippy\Temp");

        /// <summary>
        /// Set once in the constructor to the creating thread's dispatcher. All pool-thread work
        /// posts its results back through this dispatcher with BeginInvoke, and
        /// SetClipboardText/SetClipboardFile use it to reach the thread that owns the clipboard.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Notification poll timer, 5 seconds. It starts only after a successful connect; each tick
        /// stops it and it is restarted only when that poll has finished, so a new poll is not
        /// queued while one is running.
        /// </summary>
        private readonly DispatcherTimer timeSync = new DispatcherTimer();
        /// <summary>
        /// Registration poll timer, 15 seconds. SetAccountStatus starts it when the status becomes
        /// WaitingForActivation and stops it for any other status.
        /// </summary>
        private readonly DispatcherTimer timeReg = new DispatcherTimer();

        #region Model

        /// <summary>
        /// Server session object. Every network call, the cached text and file element lists and
        /// the AccountInfo limits go through it; its events are subscribed in the constructor and
        /// in Initialize.
        /// </summary>
        private Account account;
        /// <summary>
        /// Backing delegate of PropertyChanged, changed only by the compare-exchange loops in the
        /// event accessors.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Assigned only in SetAccountStatus, which also raises AccountStatus and
        /// IsAccountStatusEnabled and toggles timeReg, so change it only through that method.
        /// </summary>
        private CloudClippyRegistrationStatus registrationStatus;
        /// <summary>
        /// Clipboard snapshot filled by UpdateClipboardBox; after each refresh at most one of the
        /// text, the file name and the image flag is set, in that priority.
        /// </summary>
        private string clipboardText;
        private string clipboardFileName;
        private bool clipboardContainsImage;

        /// <summary>
        /// Progress text for the clipboard box, set by upload, download, delete and packing steps;
        /// a download clears it back to null when it ends.
        /// </summary>
        private string clipboardBoxWorkingStatus;

        /// <summary>
        /// Replaced as a whole by UpdateHistoryList and stays null until that method first runs.
        /// </summary>
        private List<HistoryElement> historyElements;

        private string email;
        /// <summary>
        /// Plain password as typed; Connect hashes it into passwordMd5 only when no hash is present
        /// yet.
        /// </summary>
        private string password;
        /// <summary>
        /// Hash passed to account.SetAccount. Once set it is reused by every reconnect and, with
        /// RememberLoginData, persisted, so a later login needs no typed password; Logout clears
        /// it.
        /// </summary>
        private string passwordMd5;
        /// <summary>
        /// Anonymous account id, used by Connect only when no email is set.
        /// </summary>
        private string longId;

        /// <summary>
        /// Registration user info read from the user-data file; its email is the key for the
        /// clicked-link checks in DetectRegistrationStatus, ActivateAccount and
        /// CheckIfRegistrationStatusChangedToRegistered.
        /// </summary>
        private AbUserInfo abUserInfo;

        /// <summary>
        /// Custom add/remove accessors so subscribing and unsubscribing from several threads never
        /// loses a handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free update: read the current delegate, build the combined one and store it
                // only if the field still holds what was read; if another thread changed it
                // meanwhile, CompareExchange returns that newer delegate and the loop retries with
                // it.
                var handler = PropertyChangedEvent;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = Interlocked.CompareExchange(ref PropertyChangedEvent,
                        (PropertyChangedEventHandler) Delegate.Combine(assumed, value), assumed);
                } while (handler != assumed);
            }
            remove
            {
                // Same compare-exchange retry loop as in add, building the new delegate with
                // Delegate.Remove instead.
                var handler = PropertyChangedEvent;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = Interlocked.CompareExchange(ref PropertyChangedEvent,
                        (PropertyChangedEventHandler) Delegate.Remove(assumed, value), assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// Raises PropertyChanged on whatever thread calls it; several setters here are reached
        /// from pool threads, so subscribers can be called off the UI thread.
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            // Empty or null names are dropped silently instead of being raised as an
            // all-properties change.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }
            if (PropertyChangedEvent != null)
            {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region View-properties

        #region BusinessProperties

        private bool isConnecting;
        private bool rememberLoginData;
        private bool connectionError;
        private bool isWorking;
        private int clipboardBoxWorkingProgress;

        /// <summary>
        /// Chooses the clipboard box icon: design mode or no content gives the close image, then
        /// text, then files (image icon for PNG, GIF, JPG and JPEG extensions, else the file icon),
        /// then bitmap images.
        /// </summary>
        public string ClipboardBoxStatusImage
        {
            get
            {
                // Every getter that checks design mode returns fixed sample values so the designer
                // can render the view without a live account or clipboard.
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return @"..\Images\close-bright.png";
                }
                if (!ClipboardHasContent)
                {
                    return @"..\Images\close-bright.png";
                }
                if (ClipboardContainsText)
                {
                    return @"..\Images\TextElement.png";
                }
                if (ClipboardContainsFile)
                {
                    // Path.GetExtension keeps the dot and upper-casing makes the test
                    // case-insensitive: "C:\a\shot.Jpeg" gives ".Jpeg", then ".JPEG", which
                    // selects ImageElement.png; a name with no extension gives an empty string and
                    // falls to FileElement.png.
                    string extension = Path.GetExtension(ClipboardFileName);
                    if (extension.ToUpper().EndsWith(@".PNG") || extension.ToUpper().EndsWith(@".GIF") ||
                        extension.ToUpper().EndsWith(@".JPG") || extension.ToUpper().EndsWith(@".JPEG"))
                    {
                        return @"..\Images\ImageElement.png";
                    }
                    return @"..\Images\FileElement.png";
                }
                if (ClipboardContainsImage)
                {
                    return @"..\Images\ImageElement.png";
                }
                return @"..\Images\close-bright.png";
            }
        }

        /// <summary>
        /// True while an upload, download or delete runs; UpdateClipboardBox does nothing while it
        /// is set, so the box keeps showing the item being transferred. The setter also raises
        /// ClipboardBoxActionButton, whose text depends on it.
        /// </summary>
        public bool IsWorking
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return false;
                }
                return isWorking;
            }
            set
            {
                isWorking = value;
                InvokePropertyChanged("IsWorking"); 
                InvokePropertyChanged("ClipboardBoxActionButton");
            }
        }

        /// <summary>
        /// The action button reads C.L.InCloudLaden while idle and C.L.Abort while IsWorking is
        /// true.
        /// </summary>
        public string ClipboardBoxActionButton
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return C.L.InCloudLaden;
                }
                if (!IsWorking)
                {
                    return C.L.InCloudLaden;
                }
                return C.L.Abort;
            }
        }

        /// <summary>
        /// For a single file this is just the file name; for a folder or a multi-file selection
        /// UpdateClipboardBox stores a formatted description that includes the generated zip name.
        /// </summary>
        private string ClipboardFileName
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return @"C:\Test";
                }
                return clipboardFileName;
            }
        }

        private string ClipboardText
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return "DesignMode-ClipboardExample";
                }
                return clipboardText;
            }
        }

        public bool ClipboardContainsImage
        {
            get { return clipboardContainsImage; }
        }

        /// <summary>
        /// Derived purely from which snapshot field is non-null, so it changes only when
        /// UpdateClipboardBox runs.
        /// </summary>
        public bool ClipboardContainsText
        {
            get { return ClipboardText != null; }
        }

        public bool ClipboardContainsFile
        {
            get { return ClipboardFileName != null; }
        }

        /// <summary>
        /// False after a refresh that found none of text, file list or image on the clipboard.
        /// </summary>
        public bool ClipboardHasContent
        {
            get { return ClipboardContainsFile || ClipboardContainsText || ClipboardContainsImage; }
        }

        /// <summary>
        /// Percentage in the range 0 to 100; Upload resets it to 0 and account_transferDataReceived
        /// sets it during a transfer.
        /// </summary>
        public int ClipboardBoxWorkingProgress
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return 33;
                }
                return clipboardBoxWorkingProgress;
            }
            set
            {
                clipboardBoxWorkingProgress = value;
                InvokePropertyChanged("ClipboardBoxWorkingProgress");
            }
        }

        /// <summary>
        /// Checks file before text, the reverse of ClipboardBoxStatusImage, which causes no
        /// conflict because UpdateClipboardBox never sets both at once.
        /// </summary>
        public string ClipboardBoxStatus
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return
                        @"Lorem Ipsum Lorem Ipsum Lorem Ipsum Lorem Ipsum Lorem Ipsum Lorem Ipsum Lorem Ipsum ";
                }
                if (ClipboardContainsFile)
                {
                    return ClipboardFileName;
                }
                if (ClipboardContainsText)
                {
                    return ClipboardText;
                }
                if (ClipboardContainsImage)
                {
                    return C.L.Bildmaterial;
                }
                return C.L.UnknownClipboardData;
            }
        }

        public string ClipboardBoxWorkingStatus
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return C.L.PackingData;
                }
                return clipboardBoxWorkingStatus;
            }
            set
            {
                clipboardBoxWorkingStatus = value;
                InvokePropertyChanged("ClipboardBoxWorkingStatus");
            }
        }

        /// <summary>
        /// Outside design mode this returns the last list built by UpdateHistoryList, or null if
        /// none was built yet; GetHistoryElement searches it directly.
        /// </summary>
        public List<HistoryElement> HistoryElements
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return new List<HistoryElement>()
                    {
                        new HistoryTextElement() {
                            // Design-time rows, all dated one day back, with IDs 1 to 20
                            // alternating between text and file elements.
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 1
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 2
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 3
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 4
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 5
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 6
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 7
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 8
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 9
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 10
                        },
                        new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 11
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 12
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 13
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 14
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 15
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 16
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 17
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 18
                        },
                         new HistoryTextElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy",
                            ForeignId = "asdfasdfasdf",
                            ID = 19
                        },
                        new HistoryFileElement() {
                            CreatedOn = DateTime.Now.Subtract(TimeSpan.FromDays(1)),
                            Description = "testy2",
                            ForeignId = "asdf",
                            ID = 20
                        }
                    };
                }
                return historyElements;
            }
        }

        public bool IsPremium
        {
            // Compares against C.LicenseType on every read; nothing raises a change notification
            // for it.
            get { return LicenseTypeEnum.Premium == C.LicenseType; }
        }

        /// <summary>
        /// Built fresh on every read: the fixed name, the Settings.Default.Year value, then " FREE"
        /// or " Premium" by licence type; any other licence type adds no suffix.
        /// </summary>
        public string Title
        {
            get
            {
                var result = "CloudClippy ";
                result += Settings.Default.Year;
                switch (C.LicenseType)
                {
                    case LicenseTypeEnum.Free:
                        result += " FREE";
                        break;
                    case LicenseTypeEnum.Premium:
                        result += " Premium";
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Maps registrationStatus to the status text; any value not listed, including the field's
        /// value before SetAccountStatus first runs, shows C.L.Initializing.
        /// </summary>
        public string AccountStatus
        {
            get
            {
                switch (registrationStatus)
                {
                    case CloudClippyRegistrationStatus.Unregistered:
                        return C.L.UpgradeToFullAccount;
                    case CloudClippyRegistrationStatus.WaitingForActivation:
                        return C.L.WaitForActivation;
                    case CloudClippyRegistrationStatus.WaitingForPasswordCreation:
                        return C.L.ActivationStep3;
                    case CloudClippyRegistrationStatus.Registered:
                        return C.L.ActivationStep4;
                    default:
                        return C.L.Initializing;
                }
            }
        }

        /// <summary>
        /// Enabled only in the two states where ActivateAccount has something for the user to do:
        /// showing the registration dialog (Unregistered) or opening the register page
        /// (WaitingForPasswordCreation).
        /// </summary>
        public bool IsAccountStatusEnabled
        {
            get
            {
                switch (registrationStatus)
                {
                    case CloudClippyRegistrationStatus.Unregistered:
                        return true;
                    case CloudClippyRegistrationStatus.WaitingForPasswordCreation:
                        return true;
                    case CloudClippyRegistrationStatus.WaitingForActivation:
                        return false;
                    case CloudClippyRegistrationStatus.Registered:
                        return false;
                    default:
                        return false;
                }
            }
        }

        #endregion
        #region Connection

        /// <summary>
        /// Initial texts; Connect resets both on every call, and the long-id generation path
        /// replaces the abort text.
        /// </summary>
        private string connectingStatus = C.L.Connecting;
        private string abortConnectionString = C.L.Abort;

        public string ConnectingStatus
        {
            get { return connectingStatus; }
            set
            {
                connectingStatus = value;
                InvokePropertyChanged("ConnectingStatus");
            }
        }

        public string AbortConnectionString
        {
            get { return abortConnectionString; }
            set
            {
                abortConnectionString = value;
                InvokePropertyChanged("AbortConnectionString");
            }
        } 
        #endregion

        /// <summary>
        /// When true, a successful connect writes email and password hash into C.Email and
        /// C.PasswordMd5; Initialize sets it when a stored email exists and Logout clears it.
        /// </summary>
        public bool RememberLoginData
        {
            get { return rememberLoginData; }
            set
            {
                rememberLoginData = value;
                InvokePropertyChanged("RememberLoginData");
            }
        }

        /// <summary>
        /// The getter also reports true while ConnectionError is set, so the connecting view stays
        /// up during the retry countdown.
        /// </summary>
        public bool IsConnecting
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return false;
                }
                return isConnecting || ConnectionError;
            }
            set
            {
                // Setting either value first clears ConnectionError; since that setter raises
                // formConnectionErrorPopup only for true, clearing it here raises no popup.
                isConnecting = value;
                ConnectionError = false;
                InvokePropertyChanged("IsConnecting");
                InvokePropertyChanged("IsWorking");
            }
        }

        /// <summary>
        /// The setter also raises IsConnecting, whose getter includes this flag, and raises
        /// formConnectionErrorPopup each time it is set to true, on whichever thread sets it;
        /// RetryLostConnection sets it from a pool thread.
        /// </summary>
        public bool ConnectionError
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return false;
                }
                return connectionError;
            }
            set
            {
                connectionError = value;
                InvokePropertyChanged("ConnectionError");
                InvokePropertyChanged("IsConnecting");
                // Copies the handler first so the null check and the call use the same delegate
                // even if a subscriber is removed in between.
                var handler = formConnectionErrorPopup;
                if (value && handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private string connectionErrorStatusMessage;
        public string ConnectionErrorStatusMessage
        {
            // Falls back to C.L.ServerNotReachable when unset; Connect resets the backing field to
            // null directly, without raising a notification.
            get { return connectionErrorStatusMessage ?? C.L.ServerNotReachable; }
            set
            {
                connectionErrorStatusMessage = value;
                InvokePropertyChanged("ConnectionErrorStatusMessage");
            }
        }

        private bool isLoggedIn;

        /// <summary>
        /// Gates the notification poll: timeSync_Tick returns early and does not re-arm the timer
        /// when this is false. Set true after a successful connect and false by Logout and
        /// RetryLostConnection.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return true;
                }
                return isLoggedIn;
            }
            set
            {
                isLoggedIn = value;
                InvokePropertyChanged("IsLoggedIn");
            }
        }

        private string loginNotificationTitle;

        public string LoginNotificationTitle
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return "Geschützter Account";
                }
                return loginNotificationTitle;
            }
            set
            {
                loginNotificationTitle = value;
                InvokePropertyChanged("LoginNotificationTitle");
            }
        }

        private string loginNotification;

        public string LoginNotification
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return C.L.AccountProtected;
                }
                return loginNotification;
            }
            set
            {
                loginNotification = value;
                InvokePropertyChanged("LoginNotification");
            }
        }

        /// <summary>
        /// Shows the email when set, otherwise the anonymous-account text used for long-id logins.
        /// </summary>
        public string LoggedInDisplayName
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return "Test: anonymer Acount";
                }
                return (Email == null) ? C.L.AnonymerAccount : Email;
            }
        }

        /// <summary>
        /// The setter also notifies EmailBrush and LoggedInDisplayName, which are computed from
        /// this value.
        /// </summary>
        public string Email
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return null;
                }
                return email;
            }
            set
            {
                email = value;
                InvokePropertyChanged("Email");
                InvokePropertyChanged("EmailBrush");
                InvokePropertyChanged("LoggedInDisplayName");
            }
        }

        /// <summary>
        /// The setter also raises the Email-related notifications, so the display name is re-read
        /// whenever the login identity switches.
        /// </summary>
        public string LongId
        {
            get
            {
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return null;
                }
                return longId;
            }
            set
            {
                longId = value;
                InvokePropertyChanged("LongId");
                InvokePropertyChanged("Email");
                InvokePropertyChanged("EmailBrush");
                InvokePropertyChanged("LoggedInDisplayName");
            }
        }

        /// <summary>
        /// The setter notifies PasswordBrush, which is computed from the field's length.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                InvokePropertyChanged("Password");
                InvokePropertyChanged("PasswordBrush");
            }
        }

        /// <summary>
        /// Reads the backing field: null or up to 3 characters gives gray, longer gives
        /// GreenYellow. For example "a@b" (3 chars) stays gray, while "a@bc" turns GreenYellow.
        /// </summary>
        public Brush EmailBrush
        {
            get
            {
                Brush defaultBrush = System.Drawing.Brushes.Gray;
                if (email == null)
                {
                    return defaultBrush;
                }
                if (email.Length <= 3)
                {
                    return defaultBrush;
                }
                return System.Drawing.Brushes.GreenYellow;
            }
        }

        public Brush PasswordBrush
        {
            get
            {
                // The default brush is built from a fixed base-16 ARGB string on every read;
                // passwords longer than 3 characters switch to black.
                var defaultColor = Convert.ToInt32("FF706666", 16);
                Brush defaultBrush = new System.Drawing.SolidBrush(Color.FromArgb(defaultColor));
                if (password == null)
                {
                    return defaultBrush;
                }
                if (password.Length <= 3)
                {
                    return defaultBrush;
                }
                return System.Drawing.Brushes.Black;
            }
        }

        /// <summary>
        /// The getter asks AutostartHelper each time; the setter registers or removes the
        /// executable from the application base directory and then notifies.
        /// </summary>
        public bool StartWithWindows
        {
            get { return AutostartHelper.IsRegisteredForAutostart(); }
            set
            {

                var assemblyLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudClippy.exe");
                AutostartHelper.RegisterForAutostart(value, assemblyLocation);
                InvokePropertyChanged("StartWithWindows");
            }
        }
        #endregion
        #region ViewModelEvents

        /// <summary>
        ///     Eventhandler für neue angekommene Nachrichten
        /// </summary>
        public event EventHandler<CollectionChangedEventArgs> trayMessageCollectionChanged;

        /// <summary>
        ///     Eventhandler für die Anzeige der Hauptform
        /// </summary>
        public event EventHandler formPopup;

        /// <summary>
        /// Raised by the ConnectionError setter each time the flag becomes true.
        /// </summary>
        public event EventHandler formConnectionErrorPopup;
        /// <summary>
        /// Takes the form type and message text; raised for server auto-delete notices, premium
        /// connections that are not registered, and rejected uploads.
        /// </summary>
        public event Action<NotificationFormType, string> notificationPopup;

        /// <summary>
        ///     Eventhandler für die Anzeige von Fehlermeldungen
        /// </summary>
        public event EventHandler<ErrorMessageEventArgs> errorMessage;

        /// <summary>
        ///     Eventhandler für die Anzeige von Informationsmeldungen im Infobereich den Hauptform
        /// </summary>
        public event Action<string> infoMessage;

        /// <summary>
        ///     Eventhandler für die Anzeige von Informationsmeldungen in TrayBereich
        /// </summary>
        public event Action<string> infoTrayMessage;

        /// <summary>
        ///     Eventhandler um die Anwendung zu schließen
        /// </summary>
        public event Action closeApp;

        #endregion
        #region Model-Manipulation
        /// <summary>
        /// Checked by RequestNewLongIdDelayed, Connect's completion callback, Upload's error branch
        /// and each step of PrepareFileUpload; Connect and Upload reset it to false first.
        /// </summary>
        private bool isAborting;

        /// <summary>
        /// Counts consecutive WebExceptions in notification polls; timeSync_Tick starts a reconnect
        /// on the third and a good poll resets it to 0.
        /// </summary>
        private int failConnectionCounts;
        /// <summary>
        /// Set by AbortRetryTimer; the countdown loop in RetryLostConnection checks it once per
        /// second and breaks out, after which it goes straight to Connect(false).
        /// </summary>
        private bool abortRetryCounter;
        /// <summary>
        /// Guard so only one retry countdown runs at a time; RetryLostConnection returns at once
        /// while it is true.
        /// </summary>
        private bool retryCounterRunning;

        /// <summary>
        ///     Bricht beim Setzen einen laufenden Upload ab
        /// </summary>
        public bool IsAborting
        {
            get { return isAborting; }
            // Setting true shows the abort status text and calls account.AbortUpload; setting
            // false only clears the flag. No change notification is raised.
            set
            {
                isAborting = value;
                if (isAborting)
                {
                    ClipboardBoxWorkingStatus = C.L.VorgangAbbrechen;
                    account.AbortUpload();
                }
            }
        }

        #endregion

        /// <summary>
        /// Must be constructed on the UI thread, because the dispatcher captured here is used to
        /// marshal all background results. The timers are configured but left stopped.
        /// </summary>
        public TrayMenuModel()
        {
            // Sets the default user-data file location that UserInfoHelper reads and deletes later
            // in DetectRegistrationStatus, ActivateAccount and Logout.
            AbLiteRegistration.UserInfoHelper.DefaultPath = Environment.GetEnvironmentVariable("LocalAppData") +
                                                            "\\Obrotia\\CloudClippy\\.data";

            dispatcher = Dispatcher.CurrentDispatcher;
            timeSync.Tick += timeSync_Tick;
            timeSync.Interval = TimeSpan.FromSeconds(5);

            timeReg.Tick += timeReg_Tick;
            timeReg.Interval = TimeSpan.FromSeconds(15);

            // The account is created once and kept for the object's lifetime; Logout only clears
            // its connection, so these subscriptions stay in place.
            account = new Account();
            account.collectionChanged += account_collectionChanged;
            account.notificationArrived += account_notificationArrived;
            account.transferDataStatusChanged += account_transferDataReceived;

            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
        }

        /// <summary>
        ///     Reagiert auf neue Nachrichten vom Server
        /// </summary>
        /// <param name="notification"></param>
        private void account_notificationArrived(Notification notification)
        {
            // Dispatches server notifications: both auto-delete kinds open a notification popup, a
            // new element raises a tray message with a shortened preview, a deletion raises a
            // fixed tray message, and any other type is ignored.
            switch (notification.Type)
            {
                case NotificationType.AutomaticDeleteByDownloadLimit:
                    if (notificationPopup != null)
                    {
                        notificationPopup(NotificationFormType.AutomaticDelete,
                            C.L.AutomaticDeleteByDownloadLimit);
                    }
                    break;
                case NotificationType.AutomaticDeleteByTime:
                    if (notificationPopup != null)
                    {
                        notificationPopup(NotificationFormType.AutomaticDelete,
                            C.L.AutomaticDeleteByTime);
                    }
                    break;
                case NotificationType.PostedNewElement:
                    // A new element that is neither a text nor a file element produces no message.
                    if (notification.CloudElement is TextElement)
                    {
                        // Sende den Inhalt
                        var textElement = (notification.CloudElement as TextElement);
                        string notificationString = textElement.Content;
                        // Previews are cut to 50 characters: a 120-character text shows only its
                        // first 50 in the formatted NewTextArrived message, while a 30-character
                        // text is used whole.
                        if (notificationString.Length > 50)
                        {
                            notificationString = notificationString.Substring(0, 50);
                        }
                        var message = string.Format(C.L.NewTextArrived,
                            notificationString);
                        if (trayMessageCollectionChanged != null)
                        {
                            trayMessageCollectionChanged(
                                this,
                                new CollectionChangedEventArgs
                                {
                                    Title = C.L.PostedNewTextElement,
                                    Description = message
                                });
                        }
                    }
                    else if (notification.CloudElement is FileElement)
                    {
                        var fileElement = (notification.CloudElement as FileElement);
                        string notificationString = fileElement.Filename;
                        // File names are shortened the same way before being formatted into
                        // NewFileArrived.
                        if (notificationString.Length > 50)
                        {
                            notificationString = notificationString.Substring(0, 50);
                        }
                        var message = string.Format(C.L.NewFileArrived,
                            notificationString);
                        if (trayMessageCollectionChanged != null)
                        {
                            trayMessageCollectionChanged(
                                this,
                                new CollectionChangedEventArgs
                                {
                                    Title = C.L.PostedNewFileElement,
                                    Description = message
                                });
                        }
                    }
                    break;
                case NotificationType.DeletedElement:
                    if (trayMessageCollectionChanged != null)
                    {
                        trayMessageCollectionChanged(
                            this,
                            new CollectionChangedEventArgs
                            {
                                Title = C.L.DeleteElementTray1,
                                Description = C.L.DeleteElementTray2
                            });
                    }
                    break;
            }
        }

        /// <summary>
        ///     Lädt beim Start die gespeicherten zugangsdaten.
        ///     Stellt eine Verbindung zum Server her.
        /// </summary>
        public void Initialize()
        {
            // Loads the stored long id unconditionally, then email and hash only if an email is
            // stored; the plain password is never stored, so the saved hash is what makes a silent
            // login possible.
            LongId = C.LongId;

            if (C.Email != null)
            {
                RememberLoginData = true;
                Email = C.Email;
                // A stored hash without a stored email is ignored.
                if (C.PasswordMd5 != null)
                {
                    passwordMd5 = C.PasswordMd5;
                }
            }

            // The upload completion handler is subscribed here, so each call to Initialize adds
            // one more subscription; the Connect(true) that follows may generate a new long id.
            account.UploadRequestCompleted += account_RequestCompleted;
            Connect(true);
        }

        /// <summary>
        /// Returns the account's current info object, the same one Upload reads limits and free
        /// space from.
        /// </summary>
        internal AccountInfo GetAccountInfo()
        {
            return account.AccountInfo;
        }

        /// <summary>
        /// Runs on a pool thread and blocks for about ten seconds, updating ConnectingStatus once a
        /// second (10 down to 1) and checking IsAborting after each sleep; an abort returns false
        /// before any server call, otherwise it returns account.RequestNewLongId().
        /// </summary>
        internal bool RequestNewLongIdDelayed()
        {
            for (int i = 10; i > 0; i--)
            {
                ConnectingStatus = string.Format(C.L.CreatingNewAccount, i);

                Thread.Sleep(1000);
                if (IsAborting)
                {
                    return false;
                }
            }
            ConnectingStatus = C.L.CreatingNewAccount2;

            return account.RequestNewLongId();
        }
        /// <summary>
        ///     Verbindet mittels gespeicherter zugangsdaten zum Server.
        /// </summary>
        /// <param name="createLongIdIfNeeded"> Ist der Wert true, wird bei fehlender Email eine LongId erstellt.</param>
        internal void Connect(bool createLongIdIfNeeded)
        {
            // Resets error text, abort flag and connecting texts, then picks the login: email with
            // password hash, else stored long id, else (if allowed) generation of a new long id,
            // else a connection error. Registration detection and the actual connect follow.
            connectionErrorStatusMessage = null;
            IsAborting = false;
            IsConnecting = true;
            AbortConnectionString = C.L.Abort;
            ConnectingStatus = C.L.Connecting;


            if (email != null)
            {
                // Versuche einzuloggen
                if (passwordMd5 == null)
                {
                    // Without a stored hash and with an empty password, it reports
                    // C.L.PasswordFieldEmpty, ends the connecting state and makes no server call.
                    if (password == null || password.Length <= 0)
                    {
                        if (errorMessage != null)
                        {
                            errorMessage(this,
                                new ErrorMessageEventArgs(C.L.PasswordFieldEmpty,
                                    MessageBoxImage.Error));
                        }
                        IsConnecting = false;
                        return;
                    }
                    // The hash is cached so reconnects started by RetryLostConnection, which pass
                    // no password, still log in.
                    passwordMd5 = Md5.GetMd5Sum(password);
                }
                account.SetAccount(email, passwordMd5);
            }
            else
            {
                if (longId != null)
                {
                    account.SetAccount(longId);
                }
                else
                {
                    // With neither email nor long id, a new id is generated only when the
                    // C.LongIdGenerated flag is false and the caller allowed it; every other case
                    // ends in the connection-error branch below.
                    if (!C.LongIdGenerated)
                    {
                        if (createLongIdIfNeeded)
                        {
                            // Changes the abort button text so a user who already has an account
                            // can cancel the countdown, and raises formPopup to show the main
                            // form.
                            AbortConnectionString = C.L.AbortIfAlreadyHaveAnAccount;
                            var handler = formPopup;
                            if (handler != null)
                            {
                                handler(this, EventArgs.Empty);
                            }

                            // Generation runs on a pool thread because RequestNewLongIdDelayed
                            // sleeps; the result is handled on the dispatcher.
                            ThreadPool.QueueUserWorkItem(delegate
                            {
                                var success = RequestNewLongIdDelayed();
                                dispatcher.BeginInvoke((ThreadStart) delegate
                                {
                                    // On success the new id is stored in memory and in C, the
                                    // generated flag is set and Connect(false) logs in with it;
                                    // false keeps a further failure from starting another
                                    // generation. On failure or abort Logout resets everything.
                                    if (success)
                                    {
                                        LongId = account.CloudClippyID;
                                        C.LongId = account.CloudClippyID;
                                        C.LongIdGenerated = true;
                                        Connect(false);

                                        if (C.IsFirstTimeUsage && infoTrayMessage != null)
                                        {
                                            infoTrayMessage(C.L.IsFirstTimeUsage);
                                        }
                                    }
                                    else
                                    {
                                        Logout();
                                    }
                                });
                            });
                            return;
                        }
                    }
                    // Setting ConnectionError raises formConnectionErrorPopup; the IsConnecting =
                    // false setter that follows clears ConnectionError again, so the raised event
                    // is what remains.
                    ConnectionError = true;
                    IsConnecting = false;
                    return;
                }
            }

            // Verbindung anstossen
            DetectRegistrationStatus();

            // Registration status was detected synchronously just before this, so
            // registrationStatus is already set when the pool thread reads it.
            ThreadPool.QueueUserWorkItem(delegate
            {
                var connected = false;
                Exception exConnect = null;
                try
                {
                    // registerIfFree becomes true only for a premium licence with Registered
                    // status; a premium licence in any other status raises the register
                    // notification from this pool thread and connects with false.
                    bool registerIfFree = false;

                    if (LicenseTypeEnum.Premium == C.LicenseType )
                    {
                        if (registrationStatus == CloudClippyRegistrationStatus.Registered)
                        {
                            registerIfFree = true;
                        }
                        else
                        {
                            if (notificationPopup != null)
                            {
                                notificationPopup(NotificationFormType.IsFullPleaseRegisterForUnlock, C.L.NotificationWindowRegister_Description);
                            }
                        }
                    }
                    // Any exception from the connect is captured and classified later on the
                    // dispatcher instead of escaping the pool thread.
                    connected = account.Connect(registerIfFree);
                }
                catch (Exception ex)
                {
                    exConnect = ex;
                }
                dispatcher.BeginInvoke((ThreadStart) delegate
                {
                    // An abort requested during the connect discards a successful result; with no
                    // exception captured, this path then ends in RetryLostConnection.
                    if (IsAborting)
                    {
                        connected = false;
                    }
                    if (connected)
                    {
                        try
                        {
                            // The two list fetches run on the dispatcher thread, each in its own
                            // try, so a failure of one still tries the other; a WebException
                            // starts the retry countdown, but the code still builds the history
                            // and marks the session logged in.
                            account.GetFileElements();
                        }
                        catch (WebException)
                        {
                            RetryLostConnection();
                        }

                        try
                        {
                            account.GetTextElements();
                        }
                        catch (WebException)
                        {
                            RetryLostConnection();
                        }

                        UpdateHistoryList();

                        IsLoggedIn = true;
                        IsConnecting = false;

                        // Credentials are persisted only after a successful connect, so a failed
                        // login never overwrites the stored ones.
                        if (RememberLoginData)
                        {
                            C.Email = email;
                            C.PasswordMd5 = passwordMd5;
                        }

                        // Free, unregistered anonymous accounts older than three days are pushed
                        // to register: an account created four days ago gives more than 3 days and
                        // the prompt. Yes runs ActivateAccount; No asks again, where Yes logs out
                        // with a notice and No closes the app.
                        if (C.LicenseType == LicenseTypeEnum.Free && registrationStatus == CloudClippyRegistrationStatus.Unregistered)
                        {
                            if (DateTime.Now.Subtract(account.AccountInfo.CreatedOn) > TimeSpan.FromDays(3))
                            {
                                var result =
                                    MessageBox.Show(
                                        C.L.PleaseRegisterAfter3DaysOfAnonymousUsage,
                                        C.S.AppName, MessageBoxButton.YesNo);

                                if (result == MessageBoxResult.Yes)
                                {
                                    ActivateAccount();
                                }
                                else
                                {
                                    var result2 =
                                        MessageBox.Show(
                                            C.L.AlternativelyYouCanLogoutButWouldThenLooseYourAccount,
                                            C.S.AppName, MessageBoxButton.YesNo);
                                    if (result2 == MessageBoxResult.Yes)
                                    {
                                        LogoutWithInfoNotification(LoginErrorEnum.LogoutBecauseOfRegistrationForce);
                                    }
                                    else
                                    {
                                        if (closeApp != null)
                                        {
                                            closeApp();
                                        }
                                    }
                                }
                            }
                        }

                        // The poll timer starts only after a successful connect; from here
                        // timeSync_Tick re-arms it after each poll.
                        timeSync.Start();
                    }
                    else
                    {
                        // Failures are sorted: a login error logs out with its reason, an
                        // ApiException is rethrown on the dispatcher thread, and anything else
                        // (network errors or an abort without exception) starts the retry
                        // countdown.
                        if (exConnect is LoginException)
                        {
                            LogoutWithInfoNotification((exConnect as LoginException).LoginErrorEnum);
                        }
                        else
                        {
                            if (exConnect is ApiException)
                            {
                                // Manipulation am Client ist unwahrscheinlich.
                                // Daher soll hier die Ausnahme interessieren
                                throw exConnect;
                            }
                            else
                            {
                                RetryLostConnection();
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// An email login counts as Registered without further checks. Otherwise this loads the
        /// user-data file, creates the shared registration manager in AbWpfRegistration.lrm (later
        /// used by Logout and ActivateAccount) and derives the status from its registered and
        /// clicked-link checks.
        /// </summary>
        private void DetectRegistrationStatus()
        {
            if (email != null)
            {
                SetAccountStatus(CloudClippyRegistrationStatus.Registered);
                return;
            }
            abUserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile();

            AbWpfRegistration.AbWpfRegistration.lrm = new LiteRegistrationManager(Language.Instance.LanguageInfo, C.Sk,
                                                                                  C.S.OverrideAffiliate);

            // Registered, or a pressed activation link, means only the password step is left; a
            // link that was sent but not pressed means WaitingForActivation, which starts timeReg;
            // any other answer means Unregistered.
            if (AbWpfRegistration.AbWpfRegistration.lrm.IsRegistered(true, abUserInfo.email, true) ||
                AbWpfRegistration.AbWpfRegistration.lrm.IsInClickedDb(abUserInfo.email, C.S.AppName, null) ==
                LiteRegistrationManager.ClickedStatus.LinkHasBeenPress)
            {
                SetAccountStatus(CloudClippyRegistrationStatus.WaitingForPasswordCreation);
            }
            else
                if (AbWpfRegistration.AbWpfRegistration.lrm.IsInClickedDb(abUserInfo.email, C.S.AppName, null) ==
                    LiteRegistrationManager.ClickedStatus.LinkHasNotBeenPress)
                {
                    SetAccountStatus(CloudClippyRegistrationStatus.WaitingForActivation);
                }
                else
                {
                    SetAccountStatus(CloudClippyRegistrationStatus.Unregistered);
                }
        }

        /// <summary>
        /// Logout runs first because it clears both notification texts; afterwards the texts for
        /// the given reason are set, and reasons not listed leave them empty. formPopup then shows
        /// the main form with the notice.
        /// </summary>
        private void LogoutWithInfoNotification(LoginErrorEnum loginErrorEnum)
        {
            Logout();
            if (loginErrorEnum == LoginErrorEnum.AnonymousLoginNotAllowed)
            {
                LoginNotificationTitle = C.L.ProtectedAccount;
                LoginNotification = C.L.AccountProtected;
            }
            else
            {
                if (loginErrorEnum == LoginErrorEnum.WrongPasswordOrEmail)
                {
                    LoginNotificationTitle = C.L.WrongLoginCredentials;
                    LoginNotification = C.L.PleaseTypeInEmail;
                }
                else
                {
                    if (loginErrorEnum == LoginErrorEnum.LogoutBecauseOfRegistrationForce)
                    {
                        LoginNotificationTitle = C.L.LogoutBecauseOfRegistrationForceInfoTitle;
                        LoginNotification = C.L.LogoutBecauseOfRegistrationForceInfo;
                    }
                }
            }
            var handler = formPopup;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Startet den Abgleich ob neue Notifications anstehen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeSync_Tick(object sender, EventArgs e)
        {
            // Stopping first means a slow poll cannot overlap the next tick; when not logged in
            // the timer stays stopped until Connect starts it again.
            timeSync.Stop();
            if (!IsLoggedIn)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    // The poll runs on a pool thread, so the logout in the LoginException branch
                    // also runs there.
                    account.CheckNotificationList();
                }
                catch (LoginException le)
                {
                    IsWorking = false;
                    LogoutWithInfoNotification(le.LoginErrorEnum);
                }
                catch (ApiException ae)
                {
                    throw ae;
                }
                catch (WebException)
                {
                    // Post-increment compares the old count: the first failure sees 0, the second
                    // sees 1, and both only restart the timer; the third sees 2, so 2 >= 2 starts
                    // RetryLostConnection and the timer is not restarted here.
                    if (failConnectionCounts++ >= 2)
                    {
                        RetryLostConnection();
                    }
                    else
                    {
                        if (IsLoggedIn)
                        {
                            timeSync.Start();
                        }
                    }
                    return;
                }

                dispatcher.BeginInvoke((ThreadStart) delegate
                {
                    // A good poll resets the failure count and re-arms the timer on the dispatcher
                    // if the session is still logged in.
                    failConnectionCounts = 0;
                    if (IsLoggedIn)
                    {
                        timeSync.Start();
                    }
                });
            });
        }

        /// <summary>
        ///     Eine Änderung in gesendeten Texten und Dateien anzeigen. Liste aktualisieren
        /// </summary>
        private void account_collectionChanged()
        {
            // Raised by the account when its element lists change; the history is rebuilt from
            // those lists.
            UpdateHistoryList();
        }

        public void AbortRetryTimer()
        {
            // Clearing retryCounterRunning here lets a new RetryLostConnection start before the
            // current countdown has noticed the abort flag.
            abortRetryCounter = true;
            retryCounterRunning = false;
        }

        /// <summary>
        ///     Von verlorener Connection beim API-Service zum Webservice. Versucht nach 10 Sekunden eine neue Verbindung
        /// </summary>
        private void RetryLostConnection()
        {
            // Returns at once while a countdown is already running, so the many callers that hit
            // network errors start at most one reconnect.
            if (retryCounterRunning)
            {
                return;
            }
            retryCounterRunning = true;
            abortRetryCounter = false;
            ThreadPool.QueueUserWorkItem(delegate
            {
                // Runs on a pool thread: it drops the login, sets ConnectionError (raising
                // formConnectionErrorPopup) and counts 10 down to 1, showing the remaining seconds
                // in ConnectionErrorStatusMessage.
                IsLoggedIn = false;
                ConnectionError = true;
                for (int i = 10; i > 0; i--)
                {
                    if (abortRetryCounter)
                    {
                        break;
                    }
                    ConnectionErrorStatusMessage = string.Format(C.L.ServerNotReachableTryAgain, i);

                    Thread.Sleep(1000);
                    // IsConnecting stays true while ConnectionError is set, so the loop continues
                    // until something clears ConnectionError, for example Logout or a Connect; the
                    // countdown then ends without reconnecting.
                    if (!IsConnecting || !ConnectionError)
                    {
                        retryCounterRunning = false;
                        return;
                    }
                }
                // After the full countdown, or a break caused by AbortRetryTimer, Connect(false)
                // runs on the dispatcher; false keeps a reconnect from starting long-id
                // generation.
                dispatcher.BeginInvoke((ThreadStart) delegate
                {
                    Connect(false);
                });
                retryCounterRunning = false;
            });
        }

        /// <summary>
        ///     Bricht einen eventuell laufenden Verbindungsversuch ab
        /// </summary>
        internal void AbortConnection()
        {
            IsAborting = true;
        }

        /// <summary>
        ///     Bricht die Verbindung zum Server ohne Benachrichtigung ab
        /// </summary>
        public void Logout()
        {
            // Both timers stop first so no poll or registration check runs against the cleared
            // session.
            timeSync.Stop();
            timeReg.Stop();

            account.ClearConnection();

            IsLoggedIn = false;
            LoginNotification = null;
            LoginNotificationTitle = null;
            IsConnecting = false;
            // Clearing ConnectionError here also makes a running retry countdown return without
            // reconnecting.
            ConnectionError = false;
            LongId = null;

            
            // Deletes the registration user-data file and, when a registration manager has been
            // created, unregisters it, so the next start detects the status from scratch.
            UserInfoHelper.DeleteUserDataFile();

            var lrm = AbWpfRegistration.AbWpfRegistration.lrm;
            if (lrm != null)
            {
                lrm.DoUnRegisterInSettingsKeeper();
            }

            // Credentials are cleared both in memory and in the persisted C values, so the next
            // Initialize has nothing to log in with.
            Email = null;
            Password = null;
            passwordMd5 = null;

            C.Email = null;
            C.PasswordMd5 = null;
            C.LongId = null;

            RememberLoginData = false;
        }

        public void UpdateClipboardBox()
        {
            // Skipped while IsWorking is true; otherwise all snapshot fields are reset and at most
            // one is filled, in the order text, file list, image, before the derived properties
            // are notified.
            if (!IsWorking)
            {
                clipboardText = null;
                clipboardFileName = null;
                clipboardContainsImage = false;
                if (Clipboard.ContainsText())
                {
                    // The text is read through the Windows Forms clipboard and passed through
                    // GeneralHelper's trimming and length-info helpers before display; Upload
                    // sends the untrimmed text.
                    clipboardText = GeneralHelper.AttachLengthInfo(GeneralHelper.GetTrimmedString(System.Windows.Forms.Clipboard.GetText()));
                }
                else
                {
                    if (Clipboard.ContainsFileDropList())
                    {
                        var itemToCopyCollection = Clipboard.GetFileDropList();

                        // Only the display name is computed here, from the common root folder name
                        // plus a new zip name in the temp folder; nothing is written until
                        // PrepareFileUpload builds the archive the same way.
                        if (itemToCopyCollection.Count > 1)
                        {
                            // Mehrere Dateien werden komprimiert
                            var folderName = CopyFileHelper.GetFolderName(CopyFileHelper.GetRootFolder( itemToCopyCollection ) );
                            var newFile = CopyFileHelper.GetNewFilename(folderName, tempDirectory, ".zip");
                            newFile = Path.GetFileName(newFile);
                            clipboardFileName = string.Format(C.L.ChoosenElementsAs,
                                itemToCopyCollection.Count, newFile);
                        }
                        else
                        {
                            // A single folder is shown with the zip name it will be packed into; a
                            // single plain file is shown by its bare name and later uploaded
                            // unchanged.
                            if (Directory.Exists(itemToCopyCollection[0]))
                            {
                                // Ein Ordner wird im Ordner "Temp" mit dem Ordnernamen + .zip gespeichert
                                var folderName = CopyFileHelper.GetFolderName(itemToCopyCollection[0]);
                                var newFile = CopyFileHelper.GetNewFilename(folderName, tempDirectory, ".zip");
                                newFile = Path.GetFileName(newFile);
                                clipboardFileName = string.Format(C.L.As, folderName, newFile);
                            }
                            else
                            {
                                // Einzelne Datei wird im Ordner "Temp" mit dem Dateinamen abgelegt
                                clipboardFileName = Path.GetFileName(itemToCopyCollection[0]);
                            }
                        }
                    }
                    else
                    {
                        if (Clipboard.ContainsImage())
                        {
                            clipboardContainsImage = true;
                        }
                    }
                }
                InvokePropertyChanged("ClipboardHasContent");
                InvokePropertyChanged("ClipboardFileName");
                InvokePropertyChanged("ClipboardText");
                InvokePropertyChanged("ClipboardContainsText");
                InvokePropertyChanged("ClipboardContainsFile");
                InvokePropertyChanged("ClipboardBoxStatus");
                InvokePropertyChanged("ClipboardBoxStatusImage");
            }
        }

        /// <summary>
        ///     Die HistoryListe erstellen
        /// </summary>
        private void UpdateHistoryList()
        {
            // Built apart and then swapped in, so the view never reads a list being filled.
            var historyElements = new List<HistoryElement>();
            // IDs count text elements first, then files, before sorting, so they follow build
            // order rather than the server; ForeignId keeps the server id. Every rebuild
            // renumbers, so an ID is valid only for the list it came from, and lookups use Find
            // instead of indexing.
            int index = 0;
            foreach (TextElement element in account.TextElements)
            {
                var historyElement = new HistoryTextElement();
                {
                    historyElement.ID = index;
                    historyElement.CreatedOn = element.CreatedOn;
                    historyElement.ForeignId = element.Id;
                    historyElement.Description = element.Content;
                    historyElement.Length = element.Length;
                }
                historyElements.Add(historyElement);
                index++;
            }
            foreach (FileElement element in account.FileElements)
            {
                var historyElement = new HistoryFileElement();
                {
                    historyElement.ID = index;
                    historyElement.CreatedOn = element.CreatedOn;
                    historyElement.ForeignId = element.Id;
                    historyElement.Description = element.Filename;
                }
                historyElements.Add(historyElement);
                index++;
            }
            // The display order comes from HistoryComparer; after sorting, an element's ID no
            // longer equals its position in the list.
            historyElements.Sort(new HistoryComparer());
            this.historyElements = historyElements;
            InvokePropertyChanged(@"HistoryElements");
        }

        /// <summary>
        ///     Einen Inhalt vom Server löschen
        /// </summary>
        /// <param name="id"></param>
        public void DeleteElement(int id)
        {
            // IsWorking is set on the caller's thread before the element is looked up, and the
            // server element is taken from the account's cached list before the pool work starts.
            IsWorking = true;
            var element = GetHistoryElement(id);
            if (element is HistoryFileElement)
            {
                var singleFileElement = account.GetFileElement(element.ForeignId);
                ThreadPool.QueueUserWorkItem(delegate
                {
                    DateTime startOperation = DateTime.Now;
                    // Versuche den Eintrag zu löschen.
                    ClipboardBoxWorkingStatus = C.L.DeletingElement;

                    // A failed delete still falls through to the list refresh and history rebuild,
                    // so the view shows the server's actual state; IsWorking is cleared again on
                    // the dispatcher at the end.
                    try
                    {
                        account.DeleteElement(singleFileElement.Id);
                    }
                    catch (LoginException ex)
                    {
                        IsWorking = false;
                        LogoutWithInfoNotification(ex.LoginErrorEnum);
                    }
                    catch (ApiException ae)
                    {
                        IsWorking = false;
                        C.ReportBug(ae);
                    }
                    catch
                    {
                        IsWorking = false;
                        RetryLostConnection();
                    }
                    try
                    {
                        account.GetTextElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    try
                    {
                        account.GetFileElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    UpdateHistoryList();
                    // The start time taken at the top and a two-second span are passed to
                    // GeneralHelper.BrakeOperation before the working state is cleared.
                    GeneralHelper.BrakeOperation(startOperation, TimeSpan.FromSeconds(2));
                    dispatcher.BeginInvoke((ThreadStart) delegate
                    {
                        IsWorking = false;
                    });
                });
                return;
            }
            if (element is HistoryTextElement)
            {
                var singleElement = account.GetTextElement(element.ForeignId);
                ThreadPool.QueueUserWorkItem(delegate
                {
                    DateTime startOperation = DateTime.Now;
                    // Versuche den Eintrag zu löschen.
                    ClipboardBoxWorkingStatus = C.L.DeletingElement;

                    // The text branch matches the file branch except that BrakeOperation is also
                    // called right after a successful delete, and an ApiException leaves IsWorking
                    // to the final dispatcher callback.
                    try
                    {
                        account.DeleteElement(singleElement.Id);
                        GeneralHelper.BrakeOperation(startOperation, TimeSpan.FromSeconds(2));
                    }
                    catch (LoginException ex)
                    {
                        IsWorking = false;
                        LogoutWithInfoNotification(ex.LoginErrorEnum);
                    }
                    catch (ApiException ae)
                    {
                        C.ReportBug(ae);
                    }
                    catch
                    {
                        IsWorking = false;
                        RetryLostConnection();
                    }

                    try
                    {
                        account.GetTextElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    try
                    {
                        account.GetFileElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    UpdateHistoryList();
                    GeneralHelper.BrakeOperation(startOperation, TimeSpan.FromSeconds(2));
                    dispatcher.BeginInvoke((ThreadStart) delegate
                    {
                        IsWorking = false;
                    });
                });
            }
        }

        /// <summary>
        ///     Den Inhalt des Clipboards auf den Server hochladen
        /// </summary>
        internal void Upload()
        {
            // Rejects the upload before any work when the saved element count has reached the
            // limit and C.NotificationWindowUploadFailedAutoHide is false: with 10 saved and a
            // limit of 10, the popup shows the limit and IsWorking is never set. When the flag is
            // true this check is skipped.
            if (account.AccountInfo.SavedElements >= account.AccountInfo.ElementCountLimit && !C.NotificationWindowUploadFailedAutoHide)
            {
                notificationPopup(NotificationFormType.UploadFailed, string.Format(C.L.TooManyElements, account.AccountInfo.ElementCountLimit));
                return;
            }
            // Resets the abort flag and progress, then uploads whichever clipboard content comes
            // first: text, file list, then image, the same order UpdateClipboardBox uses.
            IsAborting = false;
            IsWorking = true;
            ClipboardBoxWorkingProgress = 0;
            if (Clipboard.ContainsText())
            {
                ClipboardBoxWorkingStatus = C.L.UploadingDat;
                // The poll timer pauses during the transfer; account_RequestCompleted, reached
                // through UploadRequestCompleted from Initialize, restarts it and clears
                // IsWorking.
                var clipboardTextToSend = System.Windows.Forms.Clipboard.GetText();
                timeSync.Stop();
                account.PostTextAsync(clipboardTextToSend);
                return;
            }
            if (Clipboard.ContainsFileDropList())
            {
                var itemToCopyCollection = Clipboard.GetFileDropList();
                ClipboardBoxWorkingStatus = C.L.PackingData;
                // Packing can copy and zip many files, so it runs on a pool thread and the result
                // is checked on the dispatcher.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    var resultFileInfo = PrepareFileUpload(itemToCopyCollection);

                    dispatcher.BeginInvoke((ThreadStart) delegate
                    {
                        // Null covers an abort, a root-folder failure, a failed directory creation
                        // or a missing copied file; the error message is skipped for aborts, and
                        // account_RequestCompleted(null) runs the normal cleanup of emptying temp,
                        // refreshing lists and clearing IsWorking.
                        if (resultFileInfo == null)
                        {
                            if (!IsAborting && errorMessage != null)
                            {
                                errorMessage(this,
                                    new ErrorMessageEventArgs(C.L.PackingFailed,
                                        MessageBoxImage.Error));
                            }
                            account_RequestCompleted(null);
                            return;
                        }
                        ClipboardBoxWorkingStatus = C.L.UploadingDat;
                        timeSync.Stop();

                        
                        
                        // Both limits reject sizes equal to the limit: a 5 MB archive with a 5 MB
                        // size limit fails the first check, and one equal to the remaining free
                        // space fails the second. Each rejection shows the sizes as text and then
                        // runs the same cleanup as a finished upload.
                        if (resultFileInfo.Length >= account.AccountInfo.FilesizeLimit)
                        {
                            notificationPopup(NotificationFormType.UploadFailed, string.Format(C.L.FileTooBig, GeneralHelper.GetSizeAsString( resultFileInfo.Length ),  GeneralHelper.GetSizeAsString(account.AccountInfo.FilesizeLimit )));
                            account_RequestCompleted(null);
                            return;
                        }
                        if (resultFileInfo.Length >= account.AccountInfo.FreeSpace)
                        {
                            notificationPopup(NotificationFormType.UploadFailed, string.Format(C.L.FileTooBigTotalSpace, GeneralHelper.GetSizeAsString( resultFileInfo.Length ),  GeneralHelper.GetSizeAsString(account.AccountInfo.FreeSpace)));
                            account_RequestCompleted(null);
                            return;
                        }
                        
                        
                        
                        account.PostFileAsync(resultFileInfo);
                    });
                });
                return;
            }
            if (System.Windows.Clipboard.ContainsImage())
            {
                // Freezing makes the bitmap readable from the pool thread; otherwise it could be
                // used only on the thread that created it.
                var imageClipboard = System.Windows.Clipboard.GetImage();
                imageClipboard.Freeze();
                ClipboardBoxWorkingStatus = C.L.ConvertingPicture;
                ThreadPool.QueueUserWorkItem(delegate
                {
                    // The image is saved as a new PNG in the temp folder, named from C.L.Bild, and
                    // uploaded from there; the upload completion empties the folder afterwards.
                    var newPng = CopyFileHelper.GetNewFilename(C.L.Bild, tempDirectory, ".png");
                    SaveClipboardImageToFile(newPng, imageClipboard);

                    ClipboardBoxWorkingStatus = C.L.UploadingDat;
                    timeSync.Stop();
                    account.PostFileAsync(new FileInfo(newPng));
                });
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file at the path; the bitmap is written as a
        /// single-frame PNG and the stream is closed even if encoding throws.
        /// </summary>
        public static void SaveClipboardImageToFile(string filePath, BitmapSource bitmapSource)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(fileStream);
            }
        }

        /// <summary>
        /// One plain file is returned as is and uploaded from its own location. Anything else is
        /// copied into a new temp folder, checked and zipped in five steps; an abort or any failed
        /// step returns null and leaves partial files for account_RequestCompleted to delete.
        /// </summary>
        private FileInfo PrepareFileUpload(StringCollection itemToCopyCollection)
        {
            FileInfo resultFileInfo;
            // nur eine Datei muss nicht verarbeitet werden
            if (itemToCopyCollection.Count == 1 && !Directory.Exists(itemToCopyCollection[0]))
            {
                resultFileInfo = new FileInfo(itemToCopyCollection[0]);
            }
            else
            {
                // Schritte 01: Erstelle Temp Verzeichnis mit Struktur
                ClipboardBoxWorkingStatus = C.L.DateienZusammenstellen;
                string rootFolder = null;
                try
                {
                    // When CopyFileHelper cannot determine a common root folder for the selection,
                    // packing stops with null.
                    rootFolder = CopyFileHelper.GetRootFolder(itemToCopyCollection);
                }
                catch (RootFolderException)
                {
                    return null;
                }
                var folderName = CopyFileHelper.GetFolderName(rootFolder);
                var newTempDir = CopyFileHelper.GetNewTemporaryFolder(folderName, tempDirectory);
                Directory.CreateDirectory(newTempDir);
                //Binde die Dateien in das temporäre Verzeichnis
                var fileLists = new Dictionary<int, List<string>>();
                // Both dictionaries are keyed by the item's position in the collection; the later
                // loops walk the same collection in the same order and use folderIndex to find
                // each item's collected folders and files.
                var folders = new Dictionary<int, List<string>>();
                int folderIndex = 0;
                int filesLeft = 0;
                foreach (var itemToCopy in itemToCopyCollection)
                {
                    if (IsAborting)
                    {
                        return null;
                    }
                    ClipboardBoxWorkingStatus = C.L.DateienZusammenstellen;
                    //Schritt 02: Sammle alle Verzeichnisse und Dateien
                    List<string> fileList = new List<string>();
                    List<string> localFolders = new List<string>();
                    fileLists.Add(folderIndex, fileList);
                    folders.Add(folderIndex, localFolders);
                    // A folder is walked recursively into its own folder and file lists; a plain
                    // file becomes a one-entry file list. filesLeft ends as the total number of
                    // files to copy.
                    if (Directory.Exists(itemToCopy))
                    {
                        CopyFileHelper.TraverseTree(itemToCopy, localFolders, fileList);
                        filesLeft += fileList.Count;
                    }
                    else
                    {
                        fileList.Add(itemToCopy);
                        filesLeft++;
                    }
                    folderIndex++;
                }
                // Schritt 03: Erstelle die Verzeichnisse
                ClipboardBoxWorkingStatus = C.L.DateienZusammenfassen;
                folderIndex = 0;
                foreach (var itemToCopy in itemToCopyCollection)
                {
                    if (IsAborting)
                    {
                        return null;
                    }
                    // The status shows the remaining file count in front of the text, for example
                    // 12 files left gives "12" followed by C.L.DateienZusammenfassen; CopyFiles
                    // gets filesLeft by ref and decrements it as it copies.
                    ClipboardBoxWorkingStatus = filesLeft + C.L.DateienZusammenfassen;
                    //Schritt 03: Kopiere Verzeichnisse und Dateien
                    var localFolderName = CopyFileHelper.GetFolderName(itemToCopy);
                    // A plain file has no folder name and is copied straight into the temp root; a
                    // folder gets a subfolder of its own name, and its directory tree is created
                    // before any file is copied.
                    var target = Path.Combine(newTempDir, localFolderName ?? "");
                    if (localFolderName != null)
                        if (!CopyFileHelper.CreateDirectories(folders[folderIndex], itemToCopy, target))
                            return null;
                    CopyFileHelper.CopyFiles(fileLists[folderIndex], itemToCopy, target, this, ref filesLeft);
                    folderIndex++;
                    filesLeft--;
                }
                // Schritt 04: Prüfen, ob alle Dateien vorhanden sind
                folderIndex = 0;
                foreach (var itemToCopy in itemToCopyCollection)
                {
                    if (IsAborting)
                    {
                        return null;
                    }
                    ClipboardBoxWorkingStatus = C.L.CheckFiles;
                    var localFolderName = CopyFileHelper.GetFolderName(itemToCopy);
                    var target = Path.Combine(newTempDir, localFolderName ?? "");
                    // Every collected file is verified in its target location before zipping; one
                    // missing file aborts the whole upload with null.
                    if (!CopyFileHelper.CheckFilesExist(fileLists[folderIndex], itemToCopy, target))
                        return null;
                    folderIndex++;
                }
                // Schritt 05 verpacke alle Dateien
                var newFile = CopyFileHelper.GetNewFilename(folderName, tempDirectory, ".zip");
                ClipboardBoxWorkingStatus = C.L.PackingData;
                // The temp tree is zipped under the same name UpdateClipboardBox displayed; the
                // abort flag is checked again once zipping returns, so an abort during zipping
                // still drops the result.
                ZipUtil.ZipFiles(newTempDir, newFile, "", this);
                if (IsAborting)
                {
                    return null;
                }
                resultFileInfo = new FileInfo(newFile);
            }
            return resultFileInfo;
        }

        /// <summary>
        ///     Wird eine Anfrage vom Service an das API beendet wird sie hier verarbeitet.
        /// </summary>
        /// <param name="exRequest"></param>
        private void account_RequestCompleted(Exception exRequest)
        {
            // May be called from any thread, so everything runs on the dispatcher. The captured
            // exception is rethrown to sort it by type: a cancellation is silent, network, IO and
            // TargetInvocation errors show the upload error, and a login error logs out and skips
            // the cleanup below.
            dispatcher.BeginInvoke((ThreadStart) delegate
            {
                try
                {
                    if (exRequest != null)
                    {
                        throw exRequest;
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (WebException)
                {
                    if (errorMessage != null)
                    {
                        errorMessage(this,
                            new ErrorMessageEventArgs(C.L.ConnectionErrorUpload,
                                MessageBoxImage.Error));
                    }
                }
                catch (LoginException le)
                {
                    LogoutWithInfoNotification(le.LoginErrorEnum);
                    IsWorking = false;
                    return;
                }
                catch (IOException)
                {
                    if (errorMessage != null)
                    {
                        errorMessage(this,
                            new ErrorMessageEventArgs(C.L.ConnectionErrorUpload,
                                MessageBoxImage.Error));
                    }
                }
                catch (TargetInvocationException)
                {
                    if (errorMessage != null)
                    {
                        errorMessage(this,
                            new ErrorMessageEventArgs(C.L.ConnectionErrorUpload,
                                MessageBoxImage.Error));
                    }
                }

                // Temp leeren
                CopyFileHelper.EmptyDirectory(tempDirectory);
                // After temp is emptied, the lists are refreshed on a pool thread; back on the
                // dispatcher the clipboard box is refreshed, the poll timer restarted and
                // IsWorking cleared.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        account.GetTextElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    try
                    {
                        account.GetFileElements();
                    }
                    catch (WebException)
                    {
                        RetryLostConnection();
                    }
                    UpdateHistoryList();
                    dispatcher.BeginInvoke((ThreadStart) delegate
                    {
                        UpdateClipboardBox();
                        timeSync.Start();
                        IsWorking = false;
                    });
                });
            });
        }

        /// <summary>
        /// Opens the server URL of a history entry; an unknown ID or an element missing from the
        /// account's cache does nothing.
        /// </summary>
        internal void OpenHistoryElementInBrowser(int id)
        {
            CloudElement element = null;
            var historyElement = GetHistoryElement(id);
            if (historyElement == null)
            {
                return;
            }
            if (historyElement is HistoryTextElement)
            {
                element = account.GetTextElement(historyElement.ForeignId);
            }
            else
            {
                if (historyElement is HistoryFileElement)
                {
                    element = account.GetFileElement(historyElement.ForeignId);
                }
            }
            if (element == null)
            {
                return;
            }
            InternetTools.OpenURL(string.Format("{0}", element.Url));
        }

        /// <summary>
        /// Returns null when no entry has the given ID, for example an ID taken from a list that
        /// has been rebuilt since.
        /// </summary>
        private HistoryElement GetHistoryElement(int id)
        {
            return HistoryElements.Find(element => element.ID == id);
        }

        /// <summary>
        /// Defaults to putting the downloaded content on the clipboard instead of saving it to the
        /// desktop.
        /// </summary>
        public void DownloadElement(int id)
        {
            DownloadElement(id, true);
        }
        /// <summary>
        ///     Einen Inhalt vom Server herunterlagen
        /// </summary>
        /// <param name="id"></param>
        public void DownloadElement(int id, bool downloadToClipboard)
        {
            // IsWorking is set before the type check; the cloud element comes from the account
            // cache by the history entry's ForeignId.
            IsWorking = true;
            var element = GetHistoryElement(id);
            CloudElement cloudElement = null;
            if (element is HistoryFileElement)
            {
                cloudElement = account.GetFileElement(element.ForeignId);
            }
            else
            {
                if (element is HistoryTextElement)
                {
                    cloudElement = account.GetTextElement(element.ForeignId);
                }
            }
            if (cloudElement is TextElement)
            {
               
               var textElement = (cloudElement as TextElement);
                ClipboardBoxWorkingStatus =
                    string.Format(
                        C.L.Loading,
                        textElement.Content);
                ThreadPool.QueueUserWorkItem(delegate
                {
                    DateTime startOperation = DateTime.Now;
                    string downloadText = null;
                    // Network and API errors are swallowed and leave downloadText null, which the
                    // dispatcher callback answers with RetryLostConnection.
                    try
                    {
                        downloadText = account.DownloadText(cloudElement.Id);
                    }
                    catch (WebException)
                    {
                         
                    }
                    catch (ApiException)
                    {
                    }
                    GeneralHelper.BrakeOperation(startOperation, TimeSpan.FromSeconds(2));
                    dispatcher.BeginInvoke((ThreadStart)delegate
                    {
                        ClipboardBoxWorkingStatus = null;
                        
                        IsWorking = false;
                        if (downloadText != null)
                        {
                            if (downloadToClipboard)
                            {
                                SetClipboardText(downloadText);
                            }
                            else
                            {
                                // The text is saved on the desktop under a fixed base name with
                                // ".txt"; if that file exists the loop tries base-0.txt,
                                // base-1.txt and so on, using the first free name.
                                var filename = "CloudClippy";
                                var extension = ".txt";
                                var fullFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Format("{0}{1}",filename, extension));
                                if (File.Exists(fullFilename))
                                {
                                    int iFile = 0;
                                    do
                                    {
                                        fullFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Format("{0}-{1}{2}", filename, iFile, extension));
                                        iFile++;
                                    } while (File.Exists(fullFilename));
                                }
                                File.WriteAllText(fullFilename, downloadText);
                            }
                            UpdateClipboardBox();
                            // After a successful download the lists are refreshed on the
                            // dispatcher thread, and each WebException starts the retry countdown.
                            try
                            {
                                account.GetTextElements();
                            }
                            catch (WebException)
                            {
                                RetryLostConnection();
                            }
                            try
                            {
                                account.GetFileElements();
                            }
                            catch (WebException)
                            {
                                RetryLostConnection();
                            }
                            UpdateHistoryList();
                        }
                        else
                        {
                            RetryLostConnection();
                        }
                    });
                });
                return;
            }
                if (cloudElement is FileElement)
                {
                   var fileElement = cloudElement as FileElement;
                ClipboardBoxWorkingStatus =
                    string.Format(
                        C.L.Loading2,
        fileElement.Filename, GeneralHelper.GetSizeAsString(fileElement.Size));

                ThreadPool.QueueUserWorkItem(delegate
                {
                    string filename = null;
                    try
                    {
                        // Returns the path of the downloaded local file, or stays null on a
                        // swallowed network or API error, which leads to RetryLostConnection.
                        filename = account.DownloadFile(cloudElement.Id);
                    }
                    catch (WebException)
                    {
                    }
                    catch (ApiException)
                    {
                    }
                    dispatcher.BeginInvoke((ThreadStart)delegate
                    {
                        IsWorking = false;
                        ClipboardBoxWorkingStatus = null;
                        if (filename != null)
                        {
                            if (downloadToClipboard)
                            {
                                SetClipboardFile(filename);
                            }
                            else
                            {
                                // The extension is cut from the file name: for "report.final.pdf"
                                // the name without extension is "report.final" (12 chars) and the
                                // substring from 12 is ".pdf", so clashes become
                                // "report.final-0.pdf", "report.final-1.pdf" and so on.
                                var filenameWithoutExtension =
                                  Path.GetFileNameWithoutExtension(filename);
                            var extensionWithPoint =
                                Path.GetFileName(filename)
                                    .Substring(filenameWithoutExtension.Length);

                                var fullFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),string.Format("{0}{1}", filenameWithoutExtension, extensionWithPoint));

                                if (File.Exists(fullFilename))
                                {
                                    int iFile = 0;
                                    do
                                    {
                                        fullFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),string.Format("{0}-{1}{2}", filenameWithoutExtension, iFile, extensionWithPoint));
                                        iFile++;
                                    } while (File.Exists(fullFilename));
                                }
                                // The downloaded file is copied, so the original stays where
                                // DownloadFile put it.
                                File.Copy(filename, fullFilename);
                            }
                            UpdateClipboardBox();
                            try
                            {
                                account.GetTextElements();
                            }
                            catch (WebException)
                            {
                                RetryLostConnection();
                            }
                            try
                            {
                                account.GetFileElements();
                            }
                            catch (WebException)
                            {
                                RetryLostConnection();
                            }
                            UpdateHistoryList();
                        }
                        else
                        {
                            RetryLostConnection();
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Calls from a non-dispatcher thread re-post themselves through BeginInvoke, so the
        /// clipboard is written on the thread that owns it.
        /// </summary>
        private void SetClipboardText(string text)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke((SimpleDelegate) SetClipboardText, text);
                return;
            }
            Clipboard.SetText(text);
        }

        /// <summary>
        /// Puts one file path on the clipboard as a file drop list, marshaled to the dispatcher
        /// like SetClipboardText.
        /// </summary>
        private void SetClipboardFile(string filename)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke((SimpleDelegate) SetClipboardFile, filename);
                return;
            }
            Clipboard.SetFileDropList(new StringCollection {filename});
        }

        /// <summary>
        /// Progress is 100 times the received bytes divided by the total in integer arithmetic: 250
        /// of 1000 bytes gives 25000 / 1000 = 25. If the computation throws, the value reached so
        /// far is kept, and the result is clamped to 0–100 before it is set.
        /// </summary>
        private void account_transferDataReceived(object sender, TransferDataStatusEventArgs e)
        {
            long progress = 0;
            try
            {
                progress = 100*e.BytesReceived;
                progress /= e.TotalBytesToReceive;
            }
            catch
            {
            }
            if (progress < 0)
            {
                progress = 0;
            }
            else
            {
                if (progress > 100)
                {
                    progress = 100;
                }
            }
            ClipboardBoxWorkingProgress = (int) progress;
        }

        private delegate FileInfo PrepareFileUploadDelegate(StringCollection itemToCopyCollection);

        /// <summary>
        /// The check runs only while waiting for activation; the timer restarts on every tick, so
        /// after the status has moved on it keeps ticking without doing anything.
        /// </summary>
        private void timeReg_Tick(object sender, EventArgs e)
        {
            timeReg.Stop();
            if (registrationStatus == CloudClippyRegistrationStatus.WaitingForActivation)
            {
                CheckIfRegistrationStatusChangedToRegistered();
            }
            timeReg.Start();
        }

        private delegate void SimpleDelegate(string filename);

        /// <summary>
        /// Acts by registration state. It relies on the registration manager and abUserInfo set by
        /// DetectRegistrationStatus, and with an email login (Registered) it does nothing.
        /// </summary>
        internal void ActivateAccount()
        {
            switch (registrationStatus)
            {
                case CloudClippyRegistrationStatus.Unregistered:
                    // Old user data and the earlier registration are cleared before the dialog,
                    // then the dialog's user info is written back to the user-data file for later
                    // status checks.
                    UserInfoHelper.DeleteUserDataFile();
                    AbWpfRegistration.AbWpfRegistration.lrm.DoUnRegisterInSettingsKeeper();
                    var accepted =
                        AbWpfRegistration.AbWpfRegistration.ShowRegistrationDialogIfNecessary(Language.Instance.LanguageInfo,
                                                                        C.Sk, C.S.OverrideAffiliate, C.S.AppName);
                    abUserInfo = AbWpfRegistration.AbWpfRegistration.lrm.UserInfo;
                    UserInfoHelper.WriteToUserDataFile(abUserInfo);
                    // Acceptance or an already pressed link leads to the password step, with an
                    // offer to open the register page; a link not yet pressed moves to
                    // WaitingForActivation, which starts timeReg; any other answer leaves the
                    // status unchanged.
                    if (accepted ||
                        AbWpfRegistration.AbWpfRegistration.lrm.IsInClickedDb(abUserInfo.email, C.S.AppName, null) ==
                        LiteRegistrationManager.ClickedStatus.LinkHasBeenPress)
                    {
                        if (MessageBoxResult.Yes == MessageBox.Show(C.L.ValidEmail, "CloudClippy", MessageBoxButton.YesNo))
                        {
                            account.OpenRegisterUrl(abUserInfo.email);
                        }
                        SetAccountStatus(CloudClippyRegistrationStatus.WaitingForPasswordCreation);
                    }
                    else
                        if (AbWpfRegistration.AbWpfRegistration.lrm.IsInClickedDb(abUserInfo.email, C.S.AppName, null) ==
                            LiteRegistrationManager.ClickedStatus.LinkHasNotBeenPress)
                        {
                            MessageBox.Show(C.L.ClickEmailLink, "CloudClippy");
                            SetAccountStatus(CloudClippyRegistrationStatus.WaitingForActivation);
                        }
                    break;
                case CloudClippyRegistrationStatus.WaitingForActivation:
                    CheckIfRegistrationStatusChangedToRegistered();
                    break;
                case CloudClippyRegistrationStatus.WaitingForPasswordCreation:
                    // Reloads the user info from the file so the register page opens for the email
                    // stored there.
                    abUserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile();
                    account.OpenRegisterUrl(abUserInfo.email);
                    break;
            }
        }

        /// <summary>
        /// Called from timeReg_Tick and ActivateAccount while waiting for activation; once the link
        /// has been pressed it moves to the password step, reloads the user info and offers to open
        /// the register page.
        /// </summary>
        private void CheckIfRegistrationStatusChangedToRegistered()
        {
            if (AbWpfRegistration.AbWpfRegistration.lrm.IsInClickedDb(abUserInfo.email, C.S.AppName, null) ==
                LiteRegistrationManager.ClickedStatus.LinkHasBeenPress)
            {
                SetAccountStatus(CloudClippyRegistrationStatus.WaitingForPasswordCreation);
                abUserInfo = UserInfoHelper.SetAndReturnUserInfoFromObrotiaFolderFile();
                if (MessageBoxResult.Yes == MessageBox.Show(C.L.ValidEmail, "CloudClippy", MessageBoxButton.YesNo))
                {
                    account.OpenRegisterUrl(abUserInfo.email);
                }
            }
        }

        /// <summary>
        /// Sole setter of registrationStatus; besides raising the dependent properties it keeps
        /// timeReg running only for WaitingForActivation.
        /// </summary>
        private void SetAccountStatus(CloudClippyRegistrationStatus cloudClippyRegistrationStatus)
        {
            registrationStatus = cloudClippyRegistrationStatus;
            InvokePropertyChanged("AccountStatus");
            InvokePropertyChanged("IsAccountStatusEnabled");
            if (cloudClippyRegistrationStatus == CloudClippyRegistrationStatus.WaitingForActivation)
            {
                timeReg.Start();
            }
            else
            {
                timeReg.Stop();
            }


        }

        /// <summary>
        /// Copies the server URL of a history entry; an unknown ID leaves historyElement null,
        /// neither type check matches and nothing is copied.
        /// </summary>
        internal void CopyLinkToClipboard(int id)
        {
            CloudElement element = null;
            var historyElement = GetHistoryElement(id);
            if (historyElement is HistoryTextElement)
            {
                element = account.GetTextElement(historyElement.ForeignId);
            }
            else
            {
                if (historyElement is HistoryFileElement)
                {
                    element = account.GetFileElement(historyElement.ForeignId);
                }
            }
            if (element == null)
            {
                return;
            }
            System.Windows.Clipboard.SetText(element.Url);
        }
    }
}
