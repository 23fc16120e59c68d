/*
 * Starts the WPF application. At startup it hooks three unhandled-exception reporters, then
 * InitApp fires a background API call, validates and defaults the settings, starts an update
 * check, records a first-install date and enforces a single running instance through a named
 * system mutex. That mutex is kept in a static field until Exit releases it, after which the
 * process kills itself. CheckForUpdates uses a shared flag to prevent overlapping runs, and either
 * shows the update dialog directly or checks in the background and prompts on the UI thread. Other
 * members compute a 30-day trial countdown into C.DaysToGo, bring windows to the front and verify
 * files in the program directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using AbBugReporter;
using System.Diagnostics;
using AlbeLix.Enums;
using UpdateCheckResult = AbUpdater.UpdateCheckResult;
using System.Linq;

namespace CloudClippy
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App: Application
    {
		/// <summary>
		/// Default license level, passed to the bug reporter when it is first created.
		/// </summary>
		public static LicenseTypeEnum LicenseType = LicenseTypeEnum.Lite;
        /// <summary>
        /// Backing field for BugReporter; null until the first access.
        /// </summary>
        public static BugReportManager s_bugReporter = null;
        /// <summary>
        /// While set, a further call to CheckForUpdates returns at once; each path through the
        /// check clears it again, failures included.
        /// </summary>
        private static bool checkingUpdates = false;

        /// <summary>
        /// Every process with the same AppName opens the same system-wide mutex, which is what the
        /// single-instance check relies on.
        /// </summary>
        private static readonly string MUTEXNAME = "Obrotia." + C.S.AppName;

        [System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetForegroundWindow(IntPtr hwnd);
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Created lazily on first access from the current C values; later changes to LicenseType
        /// or language do not reach an instance that already exists.
        /// </summary>
        public static BugReportManager BugReporter
        {
            get
            {
                return s_bugReporter ?? (s_bugReporter = new BugReportManager(
              C.S.AppName, 
              C.VersionFloat,
              LicenseType, 
              C.Language, 
              C.Sk));
            }
        }

        /// <summary>
        /// With duringStartup false, the check runs synchronously on the caller's thread and the
        /// update dialog does the work. With true, it is skipped when automatic updates are off,
        /// runs on a pool thread, and prompts only when a major or settings update exists.
        /// </summary>
        public static void CheckForUpdates(bool duringStartup = true)
        {
            if ((duringStartup) && (!C.AutomaticUpdatesEnabledStatic)) {
                return;
            }

            if(checkingUpdates)
                return;

            checkingUpdates = true;
            C.log("INFO: Starting search for Update");

            // Falls back to AppName when no separate update name is set; InitApp fills in the same
            // fallback.
            string upAppName = C.S.UpdateAppName;
            if (string.IsNullOrWhiteSpace(upAppName))
            {
                upAppName = C.S.AppName;
            }

            // Used only in the failure log messages below.
            string updateUrl = string.Format("http://updates.example/updatedata/v2/{0}/UpdateInfo.xml", upAppName);

            if(!duringStartup){
                try
                {
                    AbUpdater.ManualUpdateCheck muc = new AbUpdater.ManualUpdateCheck(upAppName, C.VersionFloat, C.LicenseType, C.Language, C.Sk);
                    var dlg = new AbUpdater.GUI.GuiBasedUpdateCheck(muc, C.Language, C.S.ApplicationTitle);
                    dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    // Modal, so the flag is cleared only after the user closes the dialog.
                    dlg.ShowDialog();

                    checkingUpdates = false;
                }
                catch(Exception ex)
                {
                    checkingUpdates = false;
                    C.log(C.L.UpdateUrlNotReachable + " \n\n Exception: " + ex.Message + ex.StackTrace, updateUrl);
                }
            }
            else
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        AbUpdater.ManualUpdateCheck muc = new AbUpdater.ManualUpdateCheck(upAppName, C.VersionFloat, C.LicenseType, C.Language, C.Sk);
                        // The download runs on the pool thread, so startup is not blocked by the
                        // network.
                        muc.DownloadUpdateInfo();

                        if (muc.HasMajorUpdate() || muc.HasSettingsUpdate())
                        {
                            // MessageBox and the dialog need the UI thread. Invoke is synchronous,
                            // so the worker waits here and clears the flag only after the prompt
                            // and any dialog have closed.
                            Current.Dispatcher.Invoke((ThreadStart)delegate
                                {
                                    try
                                    {
                                        //info window
                                        MessageBoxResult res = MessageBox.Show(C.L.UpdateNowMessage, C.S.AppName, MessageBoxButton.YesNo);

                                        // In this branch duringStartup is always true, so only Yes
                                        // opens the update dialog.
                                        if (!duringStartup || res == MessageBoxResult.Yes)
                                        {
                                            var dlg = new AbUpdater.GUI.GuiBasedUpdateCheck(muc, C.Language, C.S.ApplicationTitle);
                                            dlg.ShowDialog();
                                        }
                                        else if (res == MessageBoxResult.No)
                                        {
                                            // Declining a found update ends the application.
                                            Application.Current.Shutdown();
                                        }
                        
                                    } catch (Exception exDialg) {
                                        MessageBox.Show(exDialg.Message, C.L.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    }

                                });
                        }

                        checkingUpdates = false;
                    }
                    catch (Exception ex)
                    {
                        checkingUpdates = false;
                        C.log(C.L.UpdateUrlNotReachable + " \n\n Exception: " + ex.Message + ex.StackTrace, updateUrl);
                    }

                });
            }
        }

        public static Language CurrentLanguage { get; private set; }

        /// <summary>
        /// The handlers are attached before InitApp, so its exceptions, including the settings
        /// checks that throw, reach the bug reporter.
        /// </summary>
        void Application_Startup(object sender, StartupEventArgs e)
        {
            CurrentLanguage = (Language)FindResource("static_language");
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            this.Dispatcher.UnhandledException +=
                new DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            InitApp();
        }

        public static void InitApp()
        {
            // Fire-and-forget on a pool thread; any failure is swallowed and never affects
            // startup.
            ThreadPool.QueueUserWorkItem(
                delegate
                {
                    try
                    {
                        new AbApiCall().Call();
                    }
                    catch (Exception)
                    { }
                }
            );

            // AppName feeds the mutex name, the process lookup and the executable path below, so
            // an empty value stops startup here.
            if (string.IsNullOrEmpty(C.S.AppName))
                throw new ApplicationException("Settings.AppName may not be empty");

            if (string.IsNullOrEmpty(C.S.AppVersion))
                throw new ApplicationException("Settings.AppVersion may not be empty");

            if(string.IsNullOrEmpty(C.S.ApplicationTitle)){
                C.S.ApplicationTitle = C.S.AppName;
            }

            if (string.IsNullOrEmpty(C.S.UpdateAppName))
            {
                C.S.UpdateAppName = C.S.AppName;
            }

            // Runs before the single-instance check, so a second instance that is about to exit
            // still queues a startup check.
            CheckForUpdates(true);

            C.log("Logging initialize");

            // A missing key yields the default true, so the first run writes the current date
            // under this same key.
            var firstTimeInstall = C.Sk.GetValue("SettingKeyVeryFirstTimeInstallDate", true);
            if (firstTimeInstall)
            {
                C.Sk.SetEntry("SettingKeyVeryFirstTimeInstallDate", DateTime.Now);
                C.Sk.SetEntry("SettingKeyIsVeryFirstTimeInstall", false);
            }

            /* Evaluate bool var to only run one instance of CloudClippy */
            
            bool createdNew;
            // Asks for initial ownership. createdNew is false when another process already created
            // the mutex, and this process then does not own it.
            Mutex mutex_ = new Mutex(true, MUTEXNAME, out createdNew);

            if (!createdNew)
            {
                // The lookup includes the current process, since it has the same name.
                Process[] processes = Process.GetProcessesByName(C.S.AppName);
                foreach (Process p in processes)
                {
                    IntPtr hwnd = p.MainWindowHandle;
                    SetForegroundWindow(hwnd);
                }

                // On Yes, all other same-named processes are killed and a fresh copy is started;
                // this process first closes its mutex handle, so the copy is the first instance, and
                // then shuts down.
                if (MessageBox.Show(string.Format(C.L.IsRunning, C.S.AppName), C.S.AppName, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Process[] myProcesses = Process.GetProcessesByName(C.S.AppName);
                    if (myProcesses.Length > 0)
                    {
                        foreach (var myProcess in myProcesses)
                        {
                            int myCurrentProcessId = Process.GetCurrentProcess().Id;
                            // Only other instances are killed; failures to kill are ignored.
                            if (myProcess.Id != myCurrentProcessId)
                            {
                                try
                                {
                                    myProcess.Kill();
                                }
                                catch (Exception) { }
                            }
                        }
                    }

                    //reopen app:
                    C.log("Other instance closed");
                    mutex_.Close();

                    // The path is the program directory plus AppName.exe, so the executable's file
                    // name must match AppName.
                    Process.Start(C.GetAppDirectory() + "\\" + C.S.AppName +".exe");
                    Current.Shutdown();
                }
                else
                {
                    Current.Shutdown();
                }

                // Returns without storing the mutex, so ReleaseMyMutex does nothing in this
                // process.
                return;
            }

            // Keeping the mutex in a static field holds it for the process lifetime so that Exit
            // can release it.
            mutex = mutex_;
        }

        /// <summary>
        /// Checks if the trial period is over
        /// </summary>
        private static bool Is30DayTrialOverCheck(NewMajorVersionDefinedBy definedBy)
        {
            // Returns true once 30 days have passed since the stored install date, and writes the
            // remaining time to C.DaysToGo whenever a usable date is stored. A missing key reads
            // as true, so the first call stamps the date and the current year.
            bool firstTimeInstall = C.Sk.GetValue("SettingKeyFirstTimeInstallDate", true);
            if (firstTimeInstall)
            {
                try
                {
                    C.Sk.SetEntry("SettingKeyFirstTimeInstallDate", DateTime.Now);
                    C.Sk.SetEntry("SettingKeyIsFirstTimeInstall", false);
                    C.Sk.SetEntry("SettingKeyLastTimeVersionYear", C.S.Year);
                }
                catch (Exception) { }
            }

            /* Evaluate trial period */
            var ske = C.Sk.GetEntry("SettingKeyFirstTimeInstallDate");
            // With no stored date, or a zero date below, the trial counts as not over and
            // C.DaysToGo is left unchanged.
            if ((ske.DateValue != null) && (ske.DateValue.HasValue))
            {
                DateTime firstInstallDate = ske.DateValue.Value;

                //get timespan from now on
                if (firstInstallDate.Ticks != 0)
                {
                    bool resetInstallDateBecauseNewMajorVersionReleased = false;
                    if (definedBy == NewMajorVersionDefinedBy.HigherMajorVersionNumber
                        || definedBy == NewMajorVersionDefinedBy.HigherAppYearAndMajorVersionNumber)
                    {
                        var thisMajorVersion = C.Sk.GetValue("SettingKeyThisMajorVersion", "");
                        // Example: a stored "3.2.1" against an AppVersion of "4.0.0" compares with
                        // the prefix "4." and triggers a reset. This method writes the stored
                        // version only during a reset, so while it is empty this check does not
                        // fire.
                        if ((!String.IsNullOrEmpty(thisMajorVersion)) && (!thisMajorVersion.StartsWith(C.S.AppVersion.Substring(0, 2))))
                        {
                            resetInstallDateBecauseNewMajorVersionReleased = true;
                        }
                    }
                    if (definedBy == NewMajorVersionDefinedBy.HigherAppYear
                     || definedBy == NewMajorVersionDefinedBy.HigherAppYearAndMajorVersionNumber)
                    {
                        var lastTimeVersionYear = C.Sk.GetValue("SettingKeyLastTimeVersionYear", "");
                        // A stored year that differs from C.S.Year restarts the trial.
                        if ((!String.IsNullOrEmpty(lastTimeVersionYear)) && (lastTimeVersionYear != C.S.Year))
                        {
                            resetInstallDateBecauseNewMajorVersionReleased = true;
                        }
                    }

                    //set new install date when new app version released: major or year:

                    if (resetInstallDateBecauseNewMajorVersionReleased)
                    {
                        C.Sk.SetEntry("SettingKeyFirstTimeInstallDate", DateTime.Now);
                        C.Sk.SetEntry("SettingKeyIsFirstTimeInstall", false);
                        C.Sk.SetEntry("SettingKeyThisMajorVersion", C.S.AppVersion);
                        C.Sk.SetEntry("SettingKeyLastTimeVersionYear", C.S.Year);
                        var se = C.Sk.GetEntry("SettingKeyFirstTimeInstallDate");
                        // Re-read from the store, so the elapsed time below is near zero and about
                        // 30 days remain.
                        firstInstallDate = se.DateValue.Value;
                    }

                    // Example: installed 12 days ago gives 30 − 12 = 18 days left and returns
                    // false; installed 31 days ago gives −1 day, which is negative, so it returns
                    // true.
                    long elapsedTicks = DateTime.Now.Ticks - firstInstallDate.Ticks;
                    var define = new TimeSpan(30, 0, 0, 0).Ticks;
                    C.DaysToGo = new TimeSpan(define - elapsedTicks);
                    if (C.DaysToGo < new TimeSpan(0))
                    {
                        //30 Tage sind um
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Overload for WPF windows; the interop handle is zero until the window's native window
        /// exists.
        /// </summary>
        public static bool SetForegroundWindow(Window window)
        {
            return SetForegroundWindow(new WindowInteropHelper(window).Handle);
        }

        public static bool SetForegroundWindow()
        {
            // Finds a top-level window of any class whose title exactly matches ApplicationTitle.
            IntPtr hWnd = FindWindow(null, C.S.ApplicationTitle);
            if (hWnd == IntPtr.Zero)
            {
                hWnd = FindWindow(null, C.S.ApplicationTitle);
            }
            return SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// Collects the file names in the program directory. It throws on the first required file
        /// that is missing, then on any listed file that must not be present; matching is
        /// case-sensitive.
        /// </summary>
        public static void CheckIfAllFilesAreThere()
        {
            /* Check that all files are there */
            var myfiles = System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory);
            Console.WriteLine("Checking if files are (not) present in directory: " + AppDomain.CurrentDomain.BaseDirectory);
            var filesInFolderList = myfiles.Select(file => new System.IO.FileInfo(file)).Select(fi => fi.Name).ToList();

            List<string> filesNotInFolderList = new List<string>
            {
                "README.txt"
            };

            List<string> filesToCheck = new List<string>
            {
                "AbFlexTransEditor.exe",
                "AbBugReporter.dll", 
                "AlbeLix.dll",
                "AbFlexTrans.dll",        
                "AbLiteRegistration.dll",              
                "AbSettingsKeeper.dll",
                "AbUpdater.dll",                
                "AbWpfRegistration.dll", 
                "ICSharpCode.SharpZipLib.dll",
                "GuiUtils.dll",                 
                "log4net.dll",                       
            };
            
            foreach (var f in filesToCheck)
            {
                if (!filesInFolderList.Contains(f))
                {
                    C.log("File {0} missing in Application Directory!!!", f);
                    throw new Exception("File " + f + " is missing in the applications directory!");
                }
            }

            foreach (var f in filesNotInFolderList)
            {
                if (filesInFolderList.Contains(f))
                {
                    C.log("File {0} should not be in Application Directory!!!", f);
                    throw new Exception("File " + f + " should not be in the applications directory!");
                }
            }
        }

        void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running instead of terminating
            // it; the dispatcher thread is then blocked for two seconds before the report.
            e.Handled = true;
            Thread.Sleep(2000);

            C.ReportBug(e.Exception);
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Raised for exceptions on Windows Forms UI threads, such as those running the update
            // dialogs.
            C.ReportBug(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is cast to Exception; this handler only reports and cannot stop the
            // process from ending.
            C.ReportBug((Exception) e.ExceptionObject);
        }

        internal static void ReleaseMyMutex()
        {
            try
            {
                // ReleaseMutex throws when the calling thread does not own the mutex; that and any
                // other failure are ignored.
                if (mutex != null)
                    mutex.ReleaseMutex();
            }
            catch(Exception)
            {}
        }

        /// <summary>
        /// Non-null only in the first instance, where InitApp sets it last.
        /// </summary>
        private static Mutex mutex = null;

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ReleaseMyMutex();
            
            C.log("Exit");

            try
            {
                // Ends the process right after logging, so any threads still running stop with it;
                // failures are ignored.
                Process.GetCurrentProcess().Kill();
            }   
            catch {}
      }
    }
}
