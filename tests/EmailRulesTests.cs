/*
 * Checks the two InternetTools address checks the registration dialog uses. Syntax and spam are
 * judged by separate calls, so an address can pass the first and still be flagged by the second.
 */
using AlbeLix.Internet;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class EmailRulesTests
    {
        /// <summary>
        /// The rules the registration dialog checks an address by.
        /// </summary>
        [Test]
        public void BadAddressesAreRefusedOrFlagged()
        {
            // Addresses lacking a domain, lacking the at sign, or empty are all refused.
            Assert.That(InternetTools.IsEmailValidRegex("tester@"), Is.False);
            Assert.That(InternetTools.IsEmailValidRegex("tester"), Is.False);
            Assert.That(InternetTools.IsEmailValidRegex(""), Is.False);
            Assert.That(InternetTools.IsEmailValidRegex("tester@mailinator.com"), Is.True);
            // This address passes the syntax check above yet is flagged, while the address below
            // is not.
            Assert.That(InternetTools.IsEmailSpam("tester@mailinator.com"), Is.True);
            Assert.That(InternetTools.IsEmailSpam("tester@mailhost.example"), Is.False);
        }
    }
}
