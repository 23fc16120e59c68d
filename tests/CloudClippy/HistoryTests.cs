/*
 * Checks the history view model in two ways: HistoryComparer's ordering of text and file elements
 * in one list, and how HistoryTextElement formats its Description from the text and Length.
 */
using System;
using System.Collections.Generic;
using CloudClippy.ViewModel;
using NUnit.Framework;

namespace Tests
{
    [TestFixture]
    public class HistoryTests
    {
        [Test]
        public void NewestElementComesFirst()
        {
            var older = new HistoryTextElement { CreatedOn = new DateTime(2026, 1, 1), Description = "older" };
            var newer = new HistoryFileElement { CreatedOn = new DateTime(2026, 1, 2), Description = "newer.txt" };
            var history = new List<HistoryElement> { older, newer };

            // Text and file elements sort together. The later CreatedOn goes first, so the order
            // ends up reversed from the list's.
            history.Sort(new HistoryComparer());

            Assert.That(history, Is.EqualTo(new HistoryElement[] { newer, older }));
        }

        /// <summary>
        /// A text is shown on one line, cut when long, with the length of the whole text.
        /// </summary>
        [Test]
        public void TextDescriptionIsTrimmedAndCarriesItsLength()
        {
            var text = new HistoryTextElement { Description = "  Hello\r\n\tworld  ", Length = 16 };
            var longText = new HistoryTextElement { Description = new string('x', 100), Length = 100 };

            // Leading and trailing blanks are removed, and the run of carriage return, newline and
            // tab becomes one space. The 16 comes from Length, not from the raw text, which is 17
            // characters.
            Assert.That(text.Description, Is.EqualTo("Hello world (16)"));
            // The 100 characters are cut to 60, then " ... (100)" is added with the whole length.
            Assert.That(longText.Description, Is.EqualTo(new string('x', 60) + " ... (100)"));
        }
    }
}
