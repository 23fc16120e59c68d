/*
 * Checks whether the application is registered through a LiteRegistrationManager and, if it is
 * not, shows a modal MainWindow where the user can register. The synchronous entry point blocks
 * and returns the outcome. The asynchronous one runs the check on a thread-pool thread, queues the
 * dialog on the WPF dispatcher, can shut the application down, and then raises
 * RegistrationScreenClosed. Both entry points write the same static fields, so each call
 * overwrites what the previous call left there.
 */
using AbFlexTrans;
using AbLiteRegistration;
using AbSettingsKeeper;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace AbWpfRegistration
{
    /// <summary>
    /// Class to start the AbLiteRegistration.dll for WPF Applications
    /// </summary>
    public class AbWpfRegistration
    {
        /// <summary>
        /// Manager built by the most recent call of either entry method; null until one of them has
        /// run.
        /// </summary>
        public static LiteRegistrationManager lrm = null;


        /// <summary>
        /// Null until a check has run; then holds the IsRegistered result, overwritten by the
        /// dialog's result when the dialog is shown.
        /// </summary>
        public static Nullable<bool> RegistrationValid = null;

        /// <summary>
        /// Set to false just before the dialog opens and then to the dialog's result; left
        /// unchanged when no dialog is needed.
        /// </summary>
        public static bool NewlyRegistered = false;

        /// <summary>
        /// Blocks until any dialog closes and returns true only when RegistrationValid ends up
        /// non-null and true. Throws ApplicationException when no WPF Application exists, lang is
        /// null or has no entries, settingsKeeper is null, or affiliate or appName is blank.
        /// </summary>
        public static bool ShowRegistrationDialogIfNecessary(LanguageInfo lang, SettingsKeeper settingsKeeper,
            string affiliate, string appName, bool bckgrCheckNewsletter = false,
            bool bckgrCheckClickedDB = false, String usedNonDefaultEmail = null,
            String useDifferentDisplayAppName = null, String prefilledEmailAddress = null)
        {

            // safetey switch - aWPF app needed
            if (System.Windows.Application.Current == null)
                throw new System.ApplicationException("This is not a WPF Application, please make sure you have no Windows Forms Application running!");


            // some aditional validation
            if (lang == null || lang.Entries.Count == 0)
                throw new System.ApplicationException("lang parameter is null or has no entries!");

            // some aditional validation
            if (settingsKeeper == null)
                throw new System.ApplicationException("settingKeeper parameter is null!");

            // some aditional validation
            if (string.IsNullOrWhiteSpace(affiliate))
                throw new System.ApplicationException("affiliate parameter is null or empty!");

            // some aditional validation
            if (string.IsNullOrWhiteSpace(appName))
                throw new System.ApplicationException("appName parameter is null or empty!");


            // An empty alternative display name selects the constructor without it; otherwise the
            // manager gets that name.
            if (string.IsNullOrEmpty(useDifferentDisplayAppName))
            {
                lrm = new LiteRegistrationManager(lang, settingsKeeper, affiliate, appName);
            }
            else
            {
                lrm = new LiteRegistrationManager(lang, settingsKeeper, affiliate, appName, useDifferentDisplayAppName);
            }

            RegistrationValid = lrm.IsRegistered(bckgrCheckNewsletter, usedNonDefaultEmail, bckgrCheckClickedDB);
            if (!(bool)RegistrationValid)
            {
                try
                {
                    // Reset first so that, if building or showing the window throws, it stays
                    // false while RegistrationValid keeps the IsRegistered value.
                    NewlyRegistered = false;
                    var w = new MainWindow(lrm, lang, settingsKeeper, appName, prefilledEmailAddress);
                    w.ShowDialog();
                    // Read after ShowDialog returns, that is, once the user has closed the window.
                    NewlyRegistered = w.RegistrationValid;
                    RegistrationValid = w.RegistrationValid;
                }
                catch (Exception)
                {
                }
            }

            // return registration status, no matter if the window has been just displayed or not
            return RegistrationValid != null && (bool)RegistrationValid;
        }


        /// <summary>
        /// Returns at once after validation; the outcome arrives later through RegistrationValid
        /// and the RegistrationScreenClosed event. The dialog gets no prefilled email address.
        /// </summary>
        public static void ShowRegistrationDialogIfNecessaryAndKillAppIfNotRegisteredAsynch(LanguageInfo lang, SettingsKeeper settingsKeeper,
    string affiliate, string appName, bool bckgrCheckNewsletter = false,
    bool bckgrCheckClickedDB = false, String usedNonDefaultEmail = null, bool killIfNotRegistered = true,
            String useDifferentDisplayAppName = null)
        {

            // safetey switch - aWPF app needed
            if (System.Windows.Application.Current == null)
                throw new System.ApplicationException("This is not a WPF Application, please make sure you have no Windows Forms Application running!");


            // some aditional validation
            if (lang == null || lang.Entries.Count == 0)
                throw new System.ApplicationException("lang parameter is null or has no entries!");

            // some aditional validation
            if (settingsKeeper == null)
                throw new System.ApplicationException("settingKeeper parameter is null!");

            // some aditional validation
            if (string.IsNullOrWhiteSpace(affiliate))
                throw new System.ApplicationException("affiliate parameter is null or empty!");

            // some aditional validation
            if (string.IsNullOrWhiteSpace(appName))
                throw new System.ApplicationException("appName parameter is null or empty!");


            if (String.IsNullOrEmpty(useDifferentDisplayAppName))
                lrm = new LiteRegistrationManager(lang, settingsKeeper, affiliate, appName);
            else
                lrm = new LiteRegistrationManager(lang, settingsKeeper, affiliate, appName, useDifferentDisplayAppName);


            // The registration check runs on a pool thread, so the caller's thread is not held up
            // by it.
            ThreadPool.QueueUserWorkItem(delegate
            {


                RegistrationValid = lrm.IsRegistered(bckgrCheckNewsletter, usedNonDefaultEmail, bckgrCheckClickedDB);
                if (!(bool)RegistrationValid)
                {
                    // The window must be built on the UI thread, so creating and showing it is
                    // queued on the application's dispatcher.
                    System.Windows.Threading.Dispatcher disp = System.Windows.Application.Current.Dispatcher;
                    disp.BeginInvoke(new ThreadStart(() =>
                    {

                        try
                        {
                            NewlyRegistered = false;
                            var w = new MainWindow(lrm, lang, settingsKeeper, appName, null);
                            w.ShowDialog();
                            NewlyRegistered = w.RegistrationValid;
                            RegistrationValid = w.RegistrationValid;
                            // A null or false result both count as not registered.
                            if (RegistrationValid == null || !(bool)RegistrationValid)
                            {
                                if (killIfNotRegistered)
                                    System.Windows.Application.Current.Shutdown(); // kills ALL open windows, even from other threads
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Placed in finally so handlers are notified after the dialog even
                            // when showing it threw or Shutdown was requested.
                            InvokeRegistrationScreenClosed(EventArgs.Empty);
                        }


                    }));
                }
                else
                {
                    // raise event even when no registration is necessary
                    InvokeRegistrationScreenClosed(EventArgs.Empty);
                }


            });




        }

        /// <summary>
        /// INVOKE AND RAISE PUBLIC EVENT
        /// </summary>
        public static event EventHandler RegistrationScreenClosed;
        /// <summary>
        /// The delegate is copied into a local so that a handler removed between the null check and
        /// the call cannot leave a null reference; the sender is null because the event is static.
        /// </summary>
        public static void InvokeRegistrationScreenClosed(EventArgs e)
        {
            EventHandler handler = RegistrationScreenClosed;
            if (handler != null)
                handler(null, e);
        }

    }
}
