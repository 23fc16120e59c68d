/*
 * Works out once which Windows release and bitness the process runs on and stores them in public
 * static fields. The static constructor runs before the first use of the class and reads
 * Environment.OSVersion. It maps the platform and the major and minor version to a WindowsVersion
 * value and a display name. It then appends the bitness, the revision and any service pack to that
 * name. Bitness and is64bit use the same probe: GetSystemWow64Directory returns a nonzero length
 * only when a WOW64 system directory exists, that is, on 64-bit Windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Drarirex {
    public static class WindowsVersionInfo {

        /// <summary>
        /// Starts empty so that the check below can tell that no version branch matched.
        /// </summary>
        public static string VersionString = "";
        public static WindowsVersion Version = WindowsVersion.unknownVersion;
        static WindowsVersionInfo() {
            var os = System.Environment.OSVersion;
            // http://www.microsoft.com/sqlserver/learning/kits/Win2003SP1/Win2003_Server_Edition_Comparison.xml
            // http://msdn.microsoft.com/en-us/library/ms724833(VS.85).aspx
            if (os.Platform == PlatformID.Win32Windows) {
                // Only minors 10 and 90 are mapped here; any other Win32Windows minor leaves
                // Version as unknownVersion.
                if (os.Version.Minor == 10) {
                    VersionString = "Windows 98";
                    Version = WindowsVersion.Win98;
                }

                if (os.Version.Minor == 90) {
                    VersionString = "Windows Me";
                    Version = WindowsVersion.WinME;
                }

            } else if (os.Platform == PlatformID.Win32NT) {
                if (os.Version.Major == 4) {
                    VersionString = "Windows NT 4.0";
                    Version = WindowsVersion.WinNT;
                } else if (os.Version.Major == 5) {
                    // http://msdn.microsoft.com/en-us/library/windows/desktop/ms724833(v=vs.85).aspx
                    switch (os.Version.Minor) {
                        case 0:
                            VersionString = "Windows 2000";
                            Version = WindowsVersion.Win2000;
                            break;

                        case 1:
                            VersionString = "Windows XP";
                            Version = WindowsVersion.WinXP;
                            break;

                        case 2:
                            VersionString = "Windows Server 2003";
                            Version = WindowsVersion.WinServer2003;
                            break;
                    }

                } else if (os.Version.Major == 6) {
                    if (os.Version.Minor == 0) {
                        VersionString = "Windows Vista";
                        Version = WindowsVersion.WinVista;
                    } else if (os.Version.Minor == 1) {
                        VersionString = "Windows 7";
                        Version = WindowsVersion.Win7;
                    } else if (os.Version.Minor == 2) {
                        VersionString = "Windows 8";
                        Version = WindowsVersion.Win8;
                    }
                } else if (os.Version.Major == 7)  {
                    VersionString = "Windows 8";
                    Version = WindowsVersion.Win8;
                } else if (os.Version.Major == 8) {
                    VersionString = "Windows 8";
                    Version = WindowsVersion.Win8;
                }
            }

            // Reached when no branch matched, for example NT 6.3 or 5.3, or a platform that is
            // neither Win32Windows nor Win32NT.
            if (VersionString == "")
                VersionString = "Unknown Windows-Version";

            // For example, NT 6.1 on 64-bit with service pack "Service Pack 1" gives "Windows 7,
            // x64bit, Revision N, Service Pack: Service Pack 1", because the enum's ToString gives
            // its member name.
            VersionString += ", " + Bitness().ToString();
            VersionString += ", Revision " + os.Version.Revision;

            if (!string.IsNullOrEmpty(os.ServicePack))
                VersionString += ", Service Pack: " + os.ServicePack;
        }

        /// <summary>
        /// Returns x64bit when the call writes a directory path and returns its length. A zero
        /// result, or a missing export, gives x32bit.
        /// </summary>
        internal static WindowsVersionBitness Bitness() {
            // The 260-character capacity matches the uSize passed to the call, so the call never
            // writes past the buffer.
            StringBuilder sb = new StringBuilder(260);
            uint result = 0;
            try {
                result = GetSystemWow64Directory(sb, 260u);
            } catch (EntryPointNotFoundException) {
                // Windows 2000, NT 4.0 and 98/Me lack this export; they have no 64-bit edition.
            }
            if (result > 0)
                return WindowsVersionBitness.x64bit;
            else
                return WindowsVersionBitness.x32bit;
        }

        /// <summary>
        /// Runs the same probe as Bitness but gives a bool instead of the enum.
        /// </summary>
        public static bool is64bit() {
            StringBuilder sb = new StringBuilder(260);
            uint result = 0;
            try {
                result = GetSystemWow64Directory(sb, 260u);
            } catch (EntryPointNotFoundException) {
                // Windows 2000, NT 4.0 and 98/Me lack this export; they have no 64-bit edition.
            }
            if (result > 0)
                return true;
            else
                return false;
        }

        [DllImport("kernel32.dll")]
        static extern uint GetSystemWow64Directory(System.Text.StringBuilder lpBuffer, uint uSize);
    }

    /// <summary>
    /// The members are not in release order (Win7 comes before WinVista), so their numeric values
    /// cannot be compared to mean newer or older.
    /// </summary>
    public enum WindowsVersion {
        unknownVersion,
        Win98,
        WinME,
        Win2000,
        WinNT,
        WinServer2003,
        WinXP,
        Win7,
        WinVista,
        Win8
    };

    public enum WindowsVersionBitness {
        x32bit,
        x64bit
    };
}
