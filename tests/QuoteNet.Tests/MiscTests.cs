/*
 * Covers several small components: a StyleContext that spreads style edits over a range of cells,
 * the XML round trip of an InteriorStyle, masked text formatting and keystroke filtering, and
 * trace events. The non-public WriteXml and ReadXml of InteriorStyle are reached through
 * reflection. Each test builds its own objects, so no state is shared between them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml;
using GalriVan;
using QUANOVAN;
using Xunit;

namespace QuoteNet.Tests
{
    public class MiscTests
    {
        /// <summary>
        /// Each cell gets its own column index and row; Range(0) gives an empty range.
        /// </summary>
        private static StyleContext Range(int cells) =>
            new StyleContext(Enumerable.Range(0, cells).Select(i => new RangeCell { ColumnIndex = i, ParentRow = new RangeRow() }));

        [Fact]
        public void StyleSettersWriteOneFieldOnEveryCellAndGettersReadTheRange()
        {
            StyleContext range = Range(3);
            range.Font.Bold = true;
            range.Alignment.HorizontalAlignment = QUANOVAN.HorizontalAlignment.Center;
            range.Interior.Color = Color.Red;

            // A setter writes only its own field: Bold becomes true while Name stays "Arial" and
            // Italic stays false.
            Assert.All(range.Cells, c => Assert.True(c.Style.Font.Bold));
            Assert.All(range.Cells, c => Assert.Equal("Arial", c.Style.Font.Name));
            Assert.All(range.Cells, c => Assert.False(c.Style.Font.Italic));
            Assert.True(range.Font.Bold);
            Assert.Equal(QUANOVAN.HorizontalAlignment.Center, range.Alignment.HorizontalAlignment);
            Assert.Equal(Color.Red, range.Interior.Color);
            Assert.Equal(Pattern.Solid, range.Interior.Pattern);

            // Cells that disagree read as the first cell; an empty range as a new style.
            range.Cells[1].Style.Font.Bold = false;
            Assert.True(range.Font.Bold);
            Assert.Equal(Pattern.Solid, Range(0).Interior.Pattern);
        }

        [Fact]
        public void InteriorWithDefaultColoursKeepsItsPatternThroughXml()
        {
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Style");
                // The ss prefix is declared on the wrapper element so the Interior element written
                // inside it can use that namespace.
                writer.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
                // Only Pattern is set and Color stays Color.Empty, so the test checks that the
                // pattern survives a round trip with no colour written.
                InteriorXml("WriteXml", new InteriorStyle { Pattern = Pattern.Gray50 }, writer);
                writer.WriteEndElement();
            }

            var read = new InteriorStyle();
            XmlReader reader = XmlReader.Create(new StringReader(text.ToString()));
            // ReadXml runs only if the reader finds the Interior element written above.
            if (reader.ReadToDescendant("Interior")) InteriorXml("ReadXml", read, reader);
            Assert.Equal(Pattern.Gray50, read.Pattern);
            Assert.Equal(Color.Empty, read.Color);
        }

        /// <summary>
        /// Calls the non-public instance method by name with the XmlWriter or XmlReader as its
        /// single argument.
        /// </summary>
        private static void InteriorXml(string method, InteriorStyle style, object xml) =>
            typeof(InteriorStyle).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(style, new[] { xml });

        [Fact]
        public void MaskIsAppliedToFittingTextAndFiltersKeystrokes()
        {
            var masks = new MaskedTextController();
            // Text that fits the Phone mask gets its dash literal; an unknown mask name returns
            // the text unchanged and empty text stays empty.
            Assert.Equal("555-1234", masks.ApplyMask("5551234", "Phone"));
            Assert.Equal("abc", masks.ApplyMask("abc", "NoSuchMask"));
            Assert.Equal("", masks.ApplyMask("", "Phone"));

            var phone = new MaskedTextController(MaskCatalog.GetMask("Phone", MaskCatalog.Culture), 0, MaskCatalog.Culture);
            int pos = 4;
            bool changed;
            // Editing "5551" with the caret at 4 and key D1 is expected to give "555-1" with
            // changed set to true.
            Assert.Equal("555-1", phone.TryEditText("5551", ref pos, Key.D1, false, out changed));
            Assert.True(changed);
            // Letters fit no digit slot and are left out.
            pos = -1;
            Assert.Equal("555", phone.TryEditText("55x5", ref pos, Key.None, false, out changed));

            // A maxLength that cuts the mask right after an escaped literal.
            var cut = new MaskedTextController("99\\-99", 3, MaskCatalog.Culture);
            // With maxLength 3, the mask "99\-99" keeps two digit slots and the escaped dash, and
            // only the third slot is flagged as literal, so the backslash takes no slot of its
            // own.
            Assert.Equal(new[] { false, false, true }, cut.LiteralSlots);
        }

        [Fact]
        public void TraceNoticesReachEverySubscriber()
        {
            var notifier = new TraceNotifier();
            var seen = new List<string>();
            notifier.Traced += (text, newLine) => seen.Add("a:" + text + newLine);
            // "before" reaches only the first handler; the second one, added later, sees only
            // "after", and the one-argument Trace passes newLine as true.
            notifier.Trace("before");
            notifier.Traced += (text, newLine) => seen.Add("b:" + text);
            notifier.Trace("after");
            Assert.Equal(new[] { "a:beforeTrue", "a:afterTrue", "b:after" }, seen);
        }
    }
}
