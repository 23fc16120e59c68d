/*
 * Reads AccountInfo from XML through SerializationHelper.Deserialize and checks the parsing rules
 * with two documents. The first document holds one bad value per limit field. The second document
 * differs only in its premium flag.
 */
using CloudClippy.Model;
using CloudClippy.Utils;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class AccountInfoTests
    {
        /// <summary>
        /// Only "0" is not premium; a number that doesn't parse, or is too big for its type, reads 0.
        /// </summary>
        [Test]
        public void XmlValuesAreReadByTheirRules()
        {
            // SpaceLimit "abc" does not parse, so it reads 0. The same 3000000000 reads whole as
            // FilesizeLimit but 0 as ElementCountLimit, because it is above the Int32 maximum of
            // 2147483647 and so too big for that field's type.
            var free = Read("<AccountInfo><CreatedOn>2026-01-02 03:04:05</CreatedOn><IsPremium>0</IsPremium>"
                + "<SpaceLimit>abc</SpaceLimit><FilesizeLimit>3000000000</FilesizeLimit><ElementCountLimit>3000000000</ElementCountLimit></AccountInfo>");
            // "false" is not the text "0", so this account reads as premium. The flag is compared
            // as text, not parsed as a boolean.
            var premium = Read("<AccountInfo><CreatedOn>2026-01-02 03:04:05</CreatedOn><IsPremium>false</IsPremium></AccountInfo>");

            Assert.That(free.IsPremium, Is.False);
            Assert.That(premium.IsPremium, Is.True);
            Assert.That(free.SpaceLimit, Is.EqualTo(0));
            Assert.That(free.FilesizeLimit, Is.EqualTo(3000000000L));
            Assert.That(free.ElementCountLimit, Is.EqualTo(0));
        }

        private static AccountInfo Read(string xml)
        {
            // The helper returns object, so the cast to the requested type is needed here.
            return (AccountInfo)SerializationHelper.Deserialize(typeof(AccountInfo), xml);
        }
    }
}
