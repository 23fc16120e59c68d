/*
 * NUnit tests that check that LanguageSelection.ExtractCulture gives a non-empty result for every
 * entry of LanguageSelection.possibleLanguages, and that InternetTools.IsEmailValidRegex accepts
 * two sample addresses.
 */
using System;
using AlbeLix.Internet;
using AlbeLix.Language;
using NUnit.Framework;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace AlbeLix.Tests {
    [TestFixture]
    [SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes")]
    class AlbeLixTests {
        [Test]
        public void ExtractCultureTest() {
            DateTime start = DateTime.Now;
            foreach (string lang in LanguageSelection.possibleLanguages) {
                Assert.That(LanguageSelection.ExtractCulture(lang), Is.Not.Null.And.Not.Empty);
            }
            // Only prints the elapsed wall-clock time of the loop and asserts nothing about it.
            Console.WriteLine("Took " + (DateTime.Now - start).TotalMilliseconds);
        }

        [Test]
        public void IsEmailValidTest() {
            List<string> list = new List<string>();
            // A plus sign in the local part must be accepted.
            list.Add("tester+test@mailhost.example");
            // Letters outside ASCII in both the local part and the domain, so this passes only if
            // the regex allows them.
            list.Add("tüztrükfleßner@beispielurl.de");

            foreach (string entry in list) {
                Assert.True(InternetTools.IsEmailValidRegex(entry), entry + " is not valid by this IsEmailValidRegex test");
            }
        }
    }
}
