using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace AlbeLix.Internet {
    public static class InternetTools {
        /// <summary>
        /// Letters of any script, digits and . _ % + - before the @, a dotted domain after it.
        /// </summary>
        private static readonly Regex EmailRegex = new Regex(@"^[\p{L}\p{N}._%+\-]+@[\p{L}\p{N}\-]+(\.[\p{L}\p{N}\-]+)*\.\p{L}{2,}$");

        /// <summary>
        /// Throw-away mail services.
        /// </summary>
        private static readonly string[] SpamDomains = {
            "mailinator.com", "trashmail.com", "trash-mail.com", "10minutemail.com", "guerrillamail.com",
            "wegwerfmail.de", "spambog.com", "yopmail.com", "discardmail.com", "einrot.com"
        };

        public static bool IsEmailValidRegex(string email) {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email.Trim());
        }

        public static bool IsEmailSpam(string email) {
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
                return false;
            var domain = email.Trim().Substring(email.Trim().LastIndexOf('@') + 1).ToLowerInvariant();
            return SpamDomains.Any(spam => domain == spam || domain.EndsWith("." + spam));
        }

        /// <summary>
        /// The body of the page, or null when it can't be had.
        /// </summary>
        public static string DownloadURL(string url) {
            try {
                using (var client = new WebClient { Encoding = Encoding.UTF8 }) {
                    return client.DownloadString(url);
                }
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Opens the address in the default browser.
        /// </summary>
        public static void OpenURL(string url) {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
