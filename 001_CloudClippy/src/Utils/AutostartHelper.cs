/*
 * Adds, removes or checks the current user's Windows Run registry entry that starts the program at
 * logon. RegisterForAutostart writes or deletes the named value under HKCU.
 * IsRegisteredForAutostart reports whether that value exists, using the same key path and value
 * name.
 */
using System;


using Microsoft.Win32;

using System.IO;
using System.Windows.Interop;

namespace CloudClippy.Utils
{
    public static class AutostartHelper
    {
        //helper methods for autostart:
            private const String AutostartRegistryKey =
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
            /// <summary>
            /// Name of the value under the Run key; both methods must use this same name to find
            /// the entry.
            /// </summary>
            private const String AutostartRegistryValueName = "CloudClippy";

            public static void RegisterForAutostart(bool bRegister, string exePath)
            {
                try
                {
                    string cmdLine;

                    // ReSharper disable NotAccessedVariable
                    bool exists;
                    // ReSharper restore NotAccessedVariable
                    exists = System.IO.File.Exists(exePath);

                    // Opened writable under HKCU; if the key is absent, nothing is written or
                    // deleted.
                    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(
                        AutostartRegistryKey, true);
                    if (registryKey != null)
                    {
                        try
                        {
                            // When unregistering, the value is deleted with throwOnMissingValue
                            // false, so removing an entry that is not there does nothing.
                            if (bRegister)
                            {
                                string args = " /state:auto";
                                // Quoting keeps paths with spaces intact; for example,
                                // C:\Tools\app.exe gives "C:\Tools\app.exe" /state:auto as the
                                // stored command line.
                                cmdLine = "\"" + exePath + "\"";
                                if (!String.IsNullOrEmpty(args))
                                {
                                    cmdLine += args;
                                }
                                registryKey.SetValue(AutostartRegistryValueName, cmdLine.Trim(),
                                    RegistryValueKind.String);
                            }
                            else
                            {
                                // ReSharper disable RedundantAssignment
                                registryKey.DeleteValue(AutostartRegistryValueName, false);
                                // ReSharper restore RedundantAssignment
                            }
                        }
                        finally
                        {
                            // Closed in finally so the handle is released even if setting or
                            // deleting fails; the outer catch then drops any exception, so callers
                            // see no error.
                            registryKey.Close();
                        }
                    }
                }
                // ReSharper disable EmptyGeneralCatchClause
                catch (Exception)
                {
                }
                // ReSharper restore EmptyGeneralCatchClause
            }// end of RegisterForAutostart()


            /// <summary>
            /// Opens the Run key read-only; true means some value with this name exists, whatever
            /// command line it holds.
            /// </summary>
            public static bool IsRegisteredForAutostart()
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(AutostartRegistryKey);
                // ReSharper disable AssignNullToNotNullAttribute
                object val = key.GetValue(AutostartRegistryValueName);
                key.Close();
                // ReSharper restore AssignNullToNotNullAttribute
                if (val != null)
                {
                    return true;
                }
                return false;
            }
    }
}
