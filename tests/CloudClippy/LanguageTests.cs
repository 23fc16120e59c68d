using System.Globalization;
using CloudClippy;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class LanguageTests
    {
        /// <summary>
        /// A text comes from the file of the user's language; a key the file lacks gets the attribute's German
        /// text for German, else its English one.
        /// </summary>
        [Test]
        public void TextsComeFromTheLanguageFileElseFromTheAttributes()
        {
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                var french = new Language();
                Assert.That(french.Exit, Is.EqualTo("Quitter"));
                Assert.That(french.Abort, Is.EqualTo("Abort"));

                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                var german = new Language();
                Assert.That(german.Abort, Is.EqualTo("Abbrechen"));
                Assert.That(german.LanguageInfo.GetEntry("AbCore.AbLiteRegistrationGUI.Button.Cancel"), Is.EqualTo("Abbrechen"));

                CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
                var other = new Language();
                Assert.That(other.Exit, Is.EqualTo("Exit"));
                Assert.That(other.LanguageInfo.LanguageCultureName, Is.EqualTo("en"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                new Language();
            }
        }
    }
}
