/*
 * Runs xUnit checks on the catalogue model. They parse a "{,{"-delimited quote line into a
 * QuoteRecord and test its equality, and filter entries through a CategoryStore after a Json.NET
 * round trip. They read category labels and a drawing scale from a SettingsViewModel.Instance
 * swapped in for the test. They also check package label text and checksum, and a PackageRecord
 * binary round trip. Tests that replace SettingsViewModel.Instance restore the saved one in a
 * finally block, so later tests see the original settings even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;
using Newtonsoft.Json;
using QuoteNetDBEntity;
using SoltaRia;
using Xunit;
using Product = SoltaRia.Product;
using QuoteLine = SoltaRia.QuoteLine;

namespace QuoteNet.Tests
{
    public partial class CatalogTests
    {
        // Job 2: a catalogue line in the "{,{" format, and record equality.
        private static string Line(string categoryKeys)
        {
            // Builds 47 placeholders F0 to F46 so each parsed property can be traced to its index.
            // Field 3 becomes the name, and the category keys are appended as a 48th field.
            var fields = Enumerable.Range(0, 47).Select(i => "F" + i).ToList();
            fields[3] = "Sink";
            fields.Add(categoryKeys);
            // The leading "{" plus the "{,{" joins gives "{F0{,{F1{,{...". Ticker is asserted to
            // be "F0", so the parser must drop that first brace.
            return "{" + string.Join("{,{", fields);
        }

        [Fact]
        public void QuoteRecordParsesTheFieldsAndCategoryKeys()
        {
            // The category keys form a comma list. From the assertions, the fifth key is
            // CategoryId and the ninth is CategoryEight. CategoryName is expected as "Sinks"
            // although the first key is "BalloonSinks".
            var record = new QuoteRecord(Line("BalloonSinks,12345AB,67890,111,ID9,c5,c6,c7,c8"));
            Assert.Equal("F0", record.Ticker);
            Assert.Equal("Sink", record.Name);
            Assert.Equal("F19", record.Label);
            Assert.Equal("F46", record.Detail9);
            Assert.Equal("ID9", record.CategoryId);
            Assert.Equal("c8", record.CategoryEight);
            Assert.Equal("Sinks", record.CategoryName);
            // ToString is expected as ticker, name and field 19 (Label) in the form "F0 - Sink
            // (F19)".
            Assert.Equal("F0 - Sink (F19)", record.ToString());

            // sameId shares only the id ID9. sameKeys has an empty id, but its second and third
            // keys start with the same digits as the record's ("12345", "67890") and its fourth
            // key is equal. otherId matches those keys yet has id ID8.
            var sameId = new QuoteRecord(Line("x,y,z,w,ID9,,,,"));
            var sameKeys = new QuoteRecord(Line("x,12345XY,67890Q,111,,,,,"));
            var otherId = new QuoteRecord(Line("x,12345AB,67890,111,ID8,,,,"));
            Assert.True(record.Equals(sameId));
            // Checked from the sameKeys side, so the key match must also hold when the record with
            // the empty id is the receiver.
            Assert.True(sameKeys.Equals(record));
            // Keys that match do not outweigh differing non-empty ids: this pair is expected
            // unequal.
            Assert.False(record.Equals(otherId));
        }

        [Fact]
        public void ShortQuoteLineKeepsTheFieldsReadBeforeIt()
        {
            // Only three fields are given. The third is read as Currency, and properties further
            // along are expected null rather than the parse throwing.
            var record = new QuoteRecord("A{,{B{,{C");
            Assert.Equal("C", record.Currency);
            Assert.Null(record.Name);
            Assert.Null(record.CategoryOne);
        }

        // Job 3: the category / manufacturer filter tree.
        private static QuoteEntry Entry(short group, short category, short extra, short rows) =>
            new QuoteEntry { MrkMfrSeq = group, MrkCatSeqMain = category, MrkCatSeqExtra1 = extra, DefaultRowNumber = rows };

        [Fact]
        public void CategoryStoreFiltersEntriesByCategoryAndGroup()
        {
            // The store is saved and read back through Json.NET. The lookup maps and
            // CategoryStore.Instance must therefore be usable on the deserialized object built
            // from the three lists alone.
            var saved = new CategoryStore
            {
                Entries = new List<QuoteEntry> { Entry(1, 10, 0, 2), Entry(1, 20, 0, 3), Entry(2, 10, 20, 5), Entry(2, 0, 0, 7) },
                Groups = new List<PricingGroup> { new PricingGroup { GroupId = 1, GroupCode = "Acme" }, new PricingGroup { GroupId = 2, GroupCode = "Bolt" } },
                Categories = new List<CategoryItem> { new CategoryItem { Id = 10, Name = "Sinks" }, new CategoryItem { Id = 20, Name = "Tables" } }
            };
            var store = JsonConvert.DeserializeObject<CategoryStore>(JsonConvert.SerializeObject(saved));
            QuoteEntry e1 = store.Entries[0], e2 = store.Entries[1], e3 = store.Entries[2], e4 = store.Entries[3];
            CategoryItem c10 = store.CategoriesById[10], c20 = store.CategoriesById[20];
            PricingGroup g1 = store.GroupsById[1], g2 = store.GroupsById[2];
            Assert.Same(store, CategoryStore.Instance);
            // The one entry with main category 0 is expected under key -1 of EntriesByCategory.
            Assert.Same(e4, store.EntriesByCategory[-1].Single());

            // Selecting a category marks entries whose main or extra category is selected, so c10
            // marks e1 and e3. g1.Count is then 2, which is e1's DefaultRowNumber, as e1 is the
            // only marked entry in group 1.
            c10.IsSelected = true;
            Assert.Equal(new[] { true, false, true, false }, new[] { e1, e2, e3, e4 }.Select(e => e.IsSelected));
            Assert.Equal(2, g1.Count);
            c20.IsSelected = true;
            Assert.Equal(new[] { c10, c20 }, store.SelectedCategories);
            // With 10 and 20 selected, g1 sums e1 and e2 (2 + 3 = 5) and g2 sums e3 alone (5). e4,
            // in category 0, is in neither count.
            Assert.Equal(new[] { 5, 5 }, new[] { g1.Count, g2.Count });
            c10.IsSelected = false;
            // After 10 is cleared, e3 stays marked through its extra category 20.
            Assert.Equal(new[] { false, true, false }, new[] { e1, e2, e3 }.Select(e => e.IsSelected));
            c20.IsSelected = false;
            Assert.Empty(store.SelectedCategories);
            // With no category selected, e1 to e3 are all marked again, so an empty selection
            // filters nothing.
            Assert.True(new[] { e1, e2, e3 }.All(e => e.IsSelected));

            // Selecting g1 makes only its entries e1 and e2 visible. Its text carries x5, the sum
            // of their rows (2 + 3).
            g1.IsSelected = true;
            Assert.Equal(new[] { true, true, false, false }, new[] { e1, e2, e3, e4 }.Select(e => e.IsVisible));
            Assert.Equal(2, c10.TotalCount);
            Assert.Equal("Acme x5", g1.ToString());
            g2.IsVisible = false;
            g1.IsSelected = false;
            // With g2 hidden and no group selected, e3 and e4 stay invisible.
            Assert.Equal(new[] { true, true, false, false }, new[] { e1, e2, e3, e4 }.Select(e => e.IsVisible));
            // g2's text gains "(!F)", and its x12 is the sum of e3's and e4's rows (5 + 7).
            Assert.Equal("Bolt (!F) x12", g2.ToString());
        }

        private class RenamingSettings : SettingsViewModel
        {
            /// <summary>
            /// Builds settings on a new folder name under the temp path, then installs the given
            /// user-category rename map in CompanyConfig.
            /// </summary>
            public RenamingSettings(KeyedFlags<string> renames) : base(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString()))
            {
                CompanyConfig.SetRenameCategories(renames);
            }
        }

        [Fact]
        public void VisibleCategoriesTakeTheUserCategoryLabelsFromTheSettings()
        {
            var saved = SettingsViewModel.Instance;
            // The map holds a plain rename, a rename onto the existing name "Sinks", a key not
            // ending in a digit and an empty target. Only category 30's name changes in the
            // visible list.
            SettingsViewModel.Instance = new RenamingSettings(new KeyedFlags<string> { { "User Category 1", "Carts" }, { "User Category 2", "Sinks" }, { "User Category x", "Bad" }, { "User Category 3", "" } });
            try
            {
                var store = new CategoryStore { Categories = new List<CategoryItem> { new CategoryItem { Id = 10, Name = "Sinks" }, new CategoryItem { Id = 30, Name = "User Category 1" }, new CategoryItem { Id = 20, Name = "Tables" } } };
                store.Load();

                var visible = store.VisibleCategories;
                // Visible categories come out in name order, so the renamed id 30 shows first as
                // "Carts" and is flagged user-defined.
                Assert.Equal(new[] { "Carts", "Sinks", "Tables" }, visible.Select(c => c.Name));
                Assert.True(visible[0].IsUserDefined);
                visible[0].IsSelected = true;
                Assert.Same(visible[0], store.SelectedCategories.Single());
                // TextHelper is expected to give the same rename while the test settings are
                // installed.
                Assert.Equal("Carts", TextHelper.GetCategoryLabel("User Category 1"));
            }
            finally
            {
                SettingsViewModel.Instance = saved;
            }
        }

        private class UnitSettings : SettingsViewModel
        {
            public UnitSettings(string unit, string scale) : base(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString()))
            {
                // Sets the personal unit and scale that DrawingSettings reads from the installed
                // settings.
                PersonalConfig.BalloonUnit = unit;
                PersonalConfig.BalloonScale = scale;
            }
        }

        [Fact]
        public void DrawingScaleTakesTheMetreFactorOfTheListedUnit()
        {
            var saved = SettingsViewModel.Instance;
            // UnitNames[3] is expected to have the factor 0.0254. With a "100:1" scale,
            // ComputedScale becomes 100 × 0.0254 = 2.54.
            SettingsViewModel.Instance = new UnitSettings(DrawingSettings.UnitNames[3], "100:1");
            try
            {
                Assert.Equal("0.0254", new DrawingSettings().ScaleFactor);
                // The expectation is built with 2.54f.ToString(), so it follows the current
                // culture's float format.
                Assert.Equal(2.54f.ToString(), new DrawingSettings().ComputedScale);
            }
            finally
            {
                SettingsViewModel.Instance = saved;
            }
        }

        // Job 1 (labels): a content group's labels give the package label text and checksum.
        [Fact]
        public void PackageLabelsSetTextAndChecksumOnlyForLongText()
        {
            // With two short labels, LabelText is the TextJoiner join of the labels and
            // LabelChecksum stays 0.
            var group = new ContentGroup(Guid.NewGuid(), 1);
            group.Items.Add(new ItemRecord(1) { Label = "Stainless sink" });
            group.Items.Add(new ItemRecord(2) { Label = "Work table" });
            var package = new PackageRecord(Guid.NewGuid(), 1, true, false) { Labels = group };
            Assert.Equal(GalriVan.TextJoiner.Join(new[] { "Stainless sink", "Work table" }), package.LabelText);
            Assert.Equal(0, package.LabelChecksum);

            // After a longer third label is added and Labels is assigned again, the checksum
            // equals SQZip's Compute over the UTF-8 bytes of LabelText with 0 as second argument,
            // cast to int.
            group.Items.Add(new ItemRecord(3) { Label = "Wall shelf with brackets and hooks" });
            package.Labels = group;
            Assert.Contains("Wall shelf", package.LabelText);
            Assert.Equal((int)SQZip.ChecksumCalculator.Compute(System.Text.Encoding.UTF8.GetBytes(package.LabelText), 0), package.LabelChecksum);
            Assert.NotEqual(0, package.LabelChecksum);

            package.Labels = new ContentGroup();
            // An empty ContentGroup is expected to leave a non-zero checksum. Null clears the text
            // to null and the checksum to 0.
            Assert.NotEqual(0, package.LabelChecksum);
            package.Labels = null;
            Assert.Null(package.LabelText);
            Assert.Equal(0, package.LabelChecksum);
        }

        [Fact]
        public void PackageRecordRoundTripsThroughTheBinarySerializer()
        {
            var package = new PackageRecord(Guid.NewGuid(), 3, true, true) { Revision = 7, CodeList = new List<ushort> { 4, 9 }, ExtraCodeList = new List<ushort>() };
            var product = new Product(Guid.NewGuid()) { Name = "Sink", Rank = 2, Flags = new List<ushort> { 1, 2 }, Media = new List<KeyedName> { new KeyedName(Guid.NewGuid(), Guid.NewGuid(), "Spec", "PDF") } };
            product.PriceTiers = new List<QuoteLine> { new QuoteLine { Quantity = 5, UnitName = "cs", Retail = 12.5 } };
            package.Items.Add(product);
            package.Annotations.Add(new CatalogEntry(Guid.NewGuid()) { Title = "Note", ItemIds = new List<ushort> { 3 } });
            package.Attachments = new List<IndexEntry> { new IndexEntry(Guid.NewGuid(), "Drawings", EnumIndexType.Folders, 1) };

            // The second argument is passed as true on both sides. Labels is never set, so it must
            // read back null.
            byte[] bytes = GarneVel.ObjectSerializer.Serialize(package, true);
            var back = GarneVel.ObjectSerializer.Deserialize<PackageRecord>(new System.IO.MemoryStream(bytes), true);

            Assert.Equal(7, back.Revision);
            Assert.Equal(new ushort[] { 4, 9 }, back.CodeList);
            var item = Assert.Single(back.Items);
            Assert.Equal(product.Id, item.Id);
            Assert.Equal(new ushort[] { 1, 2 }, item.Flags);
            Assert.Equal("PDF", item.Media.Single().Label);
            // "5 Cases" is built from Quantity 5 and UnitName "cs", so the binary round trip keeps
            // both fields of the price tier.
            Assert.Equal("5 Cases", item.PriceTiers.Single().DisplayQuantity);
            Assert.Equal(new ushort[] { 3 }, back.Annotations.Single().ItemIds);
            Assert.Equal("Drawings", back.Attachments.Single().Name);
            Assert.Null(back.Labels);
        }
    }
}
