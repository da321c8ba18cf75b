/*
 * Exercises QuoteSheet and its utility rows from end to end: parsing "~"-separated row text, value
 * parsing, formatting and validation, export to item text and XML, import through ObjectMapping
 * and TableData, per-item overrides stored in ItemXMLSettings, plain and coded remarks, and the
 * PDF wrappers over a CaseRecord. ParsedSheet builds one sheet with a row of each kind, and the
 * parse and export tests share it. One test swaps the static QuoteSheetCodedRemark.TextLookup and
 * puts it back in a finally block, so other tests still see the original lookup if an assert
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GalriVan;
using QUANOVAN;
using QuoteNetDBEntity;
using SoltaRia;
using Xunit;

namespace QuoteNet.Tests
{
    public class QuoteSheetTests
    {
        /// <summary>
        /// No trimming is done, so an empty field between two tildes stays as an empty string and
        /// later fields keep their positions.
        /// </summary>
        private static string[] Parts(string row) => row.Split('~');

        /// <summary>A sheet with one row of every kind, parsed from "~" text as the sheet's export writes it.</summary>
        private static QuoteSheet ParsedSheet()
        {
            // With ParseFromText set, the row constructors turn the text fields into numbers; a
            // sheet without it keeps the text as typed.
            var sheet = new QuoteSheet { ParseFromText = true };
            // The export of this row starts at the amps, so "lead" is not kept; the rest reads as
            // amps 20, kW 1.50, an empty hp that becomes 0, label 120, poles 1, and the last field
            // E1 becomes the Tag.
            sheet.ElectricalItems = new List<ElectricalItem> { new ElectricalItem(sheet, Parts("lead~20~1.50~~120~1~60~X~~~18~~E1")) };
            // The fraction "3/4" is expected to parse to a Gas1 of 0.75.
            sheet.GasItems = new List<GasItem> { new GasItem(sheet, Parts("3/4~100~~~G1")) };
            // The bool argument picks the kind of row: true gives the direct drain, and on the
            // rows below it gives makeup HVAC, hot water and steam in, while false gives indirect
            // drain, exhaust, cold water and steam return.
            sheet.DrainItems = new List<DrainItem>
            {
                new DrainItem(sheet, Parts("2~~~D1"), true),
                new DrainItem(sheet, Parts("1 1/2~12~~I1"), false)
            };
            sheet.HvacItems = new List<HvacItem>
            {
                new HvacItem(sheet, Parts("12.5x20~400~0.5~96~M1"), true),
                new HvacItem(sheet, Parts("8~250~~90~X1"), false)
            };
            sheet.WaterItems = new List<WaterItem>
            {
                new WaterItem(sheet, Parts("1/2~~~C1"), false),
                new WaterItem(sheet, Parts("3/4~5~18~~H1"), true)
            };
            sheet.SteamItems = new List<SteamItem>
            {
                new SteamItem(sheet, Parts("1~40~15~~~S1"), true),
                new SteamItem(sheet, Parts("0.50~~~R1"), false)
            };
            var data = new DataConnection();
            ((IUtilityHolder)data).Utility = sheet;
            data.CodeText = "RJ45";
            data.QuantityText = "2";
            sheet.DataConnections = new List<DataConnection> { data };
            sheet.Dimensions = new List<EquipmentDimension> { new EquipmentDimension(sheet, new DimensionDetail { Height = 30, Depth = 24, Length = 48, Label = "Crate" }) };
            return sheet;
        }

        [Fact]
        public void RowsOfEveryKindParseIntoTheSheet()
        {
            QuoteSheet sheet = ParsedSheet();

            ElectricalItem e = sheet.ElectricalItems[0];
            Assert.Equal(new[] { 20f, 1.5f, 0f }, new[] { e.Amps, e.Kw, e.Hp });
            Assert.Equal("120", e.Label);
            Assert.Equal((short)1, e.Poles);
            Assert.Equal("Y", e.EnabledFlag);
            Assert.Equal("E1", e.Tag);
            Assert.Equal(0.75f, sheet.GasItems[0].Gas1);
            Assert.Equal(1.5f, sheet.DrainItems[1].PrimaryLevel);
            Assert.True(sheet.DrainItems[0].IsDirect);
            Assert.Equal(96f, sheet.HvacItems[0].Depth);
            Assert.True(sheet.HvacItems[0].IsMakeUp);
            Assert.Equal(5f, sheet.WaterItems[1].Depth);
            Assert.Equal(new[] { 1f, 40f, 15f }, new[] { sheet.SteamItems[0].StartValue, sheet.SteamItems[0].PressureIn, sheet.SteamItems[0].PressureOut });
            Assert.Equal(2, sheet.DataConnections[0].Quantity);
            // The sheet is expected to be invalid: a drain row with all fields blank passes
            // validation, while the filled gas row fails it.
            Assert.False(sheet.IsValid());

            var blank = new DrainItem(sheet, Parts("~~~"), false);
            Assert.True(((IValidatable)blank).IsValid());
            Assert.False(((IValidatable)sheet.GasItems[0]).IsValid());
        }

        [Fact]
        public void UtilityRowsWithTheirCopySwitchedOffKeepTheirValues()
        {
            var sheet = new QuoteSheet();
            var data = new DataConnection();
            var drain = new DrainItem();
            var hvac = new HvacItem();
            var steam = new SteamItem();
            var water = new WaterItem();
            var gas = new GasItem();
            var electrical = new ElectricalItem();
            // Each row is attached to the sheet with UseDraft off before any value is set, and the
            // asserts check that the setters still store and return their values in that mode.
            foreach (IUtilityHolder row in new IUtilityHolder[] { data, drain, hvac, steam, water, gas, electrical })
            {
                row.SetUtility(sheet);
                row.UseDraft = false;
            }

            data.Code = "RJ45";
            drain.PrimaryLevel = 2f;
            hvac.Length = 12f;
            steam.StartValue = 1f;
            water.Amount = 0.5f;
            gas.Gas1 = 0.75f;
            electrical.Amps = 20f;
            Assert.Equal("RJ45", data.Code);
            Assert.Equal(new[] { 2f, 12f, 1f, 0.5f, 0.75f, 20f }, new[] { drain.PrimaryLevel, hvac.Length, steam.StartValue, water.Amount, gas.Gas1, electrical.Amps });
        }

        [Fact]
        public void ValuesFormatAndParseByTheSheetsRules()
        {
            var sheet = new QuoteSheet { ParseFromText = true };
            string text = "1-1/4";
            // "1-1/4" reads as 1.25 and the ref text is cleared on success; "yes" reads as true,
            // while formatting gives "" for 0f and "Y" for true.
            Assert.Equal(1.25f, sheet.ParseValue(0f, ref text));
            Assert.Equal("", text);
            text = "yes";
            Assert.True(sheet.ParseValue(false, ref text));
            Assert.Equal("", sheet.FormatValue(0f, null));
            Assert.Equal("Y", sheet.FormatValue(true, ""));

            // Bad text is refused and cleared; with ParseFromText off it is kept as typed.
            text = "12 amps";
            // The exception is matched by its type name, and the bad text is still cleared; "x"
            // given for a short also throws.
            Exception ex = Assert.ThrowsAny<Exception>(() => sheet.ParseValue(0f, ref text));
            Assert.Equal("ValidationException", ex.GetType().Name);
            Assert.Equal("", text);
            text = "x";
            Assert.ThrowsAny<Exception>(() => sheet.ParseValue((short)0, ref text));

            var raw = new QuoteSheet();
            // Without ParseFromText, "1/2 in" stays as AmountText and Amount stays 0.
            var water = new WaterItem(raw, Parts("1/2 in~~~C1"), false);
            Assert.Equal("1/2 in", water.AmountText);
            Assert.Equal(0f, water.Amount);
            // An index past the end of the array gives an empty string.
            Assert.Equal("", QuoteSheet.ArgumentAt(new[] { "a" }, 3));
        }

        [Fact]
        public void ItemTextAndXmlExportPerUtilityGroup()
        {
            QuoteSheet sheet = ParsedSheet();

            // The group name still matches with a capital letter and a trailing space, and an
            // unknown name gives "". Numbers are written back normalised, so 1.50 becomes 1.5, 3/4
            // becomes 0.75 and 1 1/2 becomes 1.5, while "12.5x20" stays as typed.
            Assert.Equal("20~1.5~~120~1~60~X~~~18~~E1", sheet.BuildItemText("Electrical "));
            Assert.Equal("0.75~100~~~G1", sheet.BuildItemText("gas"));
            Assert.Equal("12.5x20~400~0.5~96~M1", sheet.BuildItemText("hvac makeup"));
            Assert.Equal("8~250~~90~X1", sheet.BuildItemText("hvac exhaust"));
            Assert.Equal("0.75~5~18~~H1", sheet.BuildItemText("hot water"));
            Assert.Equal("1.5~12~~I1", sheet.BuildItemText("indirect drain"));
            Assert.Equal("1~40~15~~~S1", sheet.BuildItemText("steam in"));
            Assert.Equal("0.5~~~R1", sheet.BuildItemText("steam return"));
            Assert.Equal("", sheet.BuildItemText("nothing"));

            var root = new XElement("Sheet");
            // With true, each group is written both as flat text elements such as "electrical" and
            // as Col collections with one element per row holding its fields.
            sheet.AppendToXml(root, true);
            Assert.Equal("20~1.5~~120~1~60~X~~~18~~E1", (string)root.Element("electrical"));
            Assert.Equal("12.5x20~400~0.5~96~M1", (string)root.Element("hvacmakeup"));
            XElement elec = root.Element("ColElec").Element("ElecItem");
            Assert.Equal("20", (string)elec.Element("Elec.Amps"));
            Assert.Equal("E1", (string)elec.Element("Elec.RoughIn"));
            Assert.Equal("96", (string)root.Element("ColHVM").Element("HVMItem").Element("HVM.AFH"));
            Assert.Equal("0.5", (string)root.Element("ColHVM").Element("HVMItem").Element("HVM.SPWG"));
            Assert.Equal("RJ45", (string)root.Element("ColData").Element("DataConnectionItem").Element("Data.Connection"));
            Assert.Single(root.Element("ColInlet").Elements("ItemInlet"));
            XElement dim = root.Element("ColDimension").Element("DimensionItem");
            // Height, Depth and Length are joined as H, W and L, so 30, 24 and 48 give
            // 30"Hx24"Wx48"L, and the Label goes to Packaging.
            Assert.Equal("30\"Hx24\"Wx48\"L", (string)dim.Element("Dimension.EquipmentDimensions"));
            Assert.Equal(new[] { "Crate", "48" }, new[] { (string)dim.Element("Dimension.Packaging"), (string)dim.Element("Dimension.Length") });
            Assert.Equal("30\"Hx24\"Wx48\"L", sheet.DimensionsText());
        }

        /// <summary>
        /// The import works on a copy made through Serialize and Deserialize, so the test also
        /// covers a table that has been through its serialized form.
        /// </summary>
        private static TableData ReadTable(XElement sheetXml)
        {
            var table = new TableData();
            table.ReadXmlRow(sheetXml, 0);
            var copy = new TableData();
            copy.Deserialize(table.Serialize());
            return copy;
        }

        /// <summary>
        /// Records each object handed to AddImport, so the test can check that the built sheet
        /// reached its parent instance.
        /// </summary>
        private class Target : IImportTarget
        {
            public readonly List<object> Items = new List<object>();
            public void AddImport(object item, string summary) => Items.Add(item);
        }

        [Fact]
        public void ImportedRowsReachTheirSheetAndBadValuesAreLogged()
        {
            XElement xml = XElement.Parse(
                "<Sheet><Gas><Row><Gas1>2</Gas1><Code>G1</Code></Row><Row><Gas1>abc</Gas1><Code>G2</Code></Row><Row><Gas1></Gas1></Row></Gas>" +
                "<Drain><Row><PrimaryLevel>3</PrimaryLevel></Row></Drain></Sheet>");
            var gas = new ObjectMapping(typeof(GasItem), "Gas") { TableName = "Gas", Fields = new List<FieldMapping> { new FieldMapping("Gas1", true, null, "Gas1"), new FieldMapping("Code", false, null, "Code") } };
            // The drain rows have no Code element, and the log is expected to report Code, mapped
            // with false, as an OPTIONAL field that was not found.
            var drain = new ObjectMapping(typeof(DrainItem), "Direct") { TableName = "Drain", Fields = new List<FieldMapping> { new FieldMapping("PrimaryLevel", true, null, "Primary Level"), new FieldMapping("Code", false, null, "Code") } };
            var root = new ObjectMapping(typeof(QuoteSheet), "Sheet") { Children = new List<ObjectMapping> { gas, drain } };
            var log = new ImportLog();
            var target = new Target();
            root.ParentInstance = target;

            // LinkRows first links the table read from the XML to the mappings, then Build creates
            // the sheet and its rows.
            root.LinkRows(log, ReadTable(xml), new Dictionary<string, List<string>>());
            var sheet = (QuoteSheet)root.Build(log, null, ImportType.Xml, -1);

            Assert.Same(sheet, target.Items.Single());
            Assert.Equal(new[] { "G1", "G2" }, sheet.GasItems.Select(g => g.Code));
            Assert.Equal(2f, sheet.GasItems[0].Gas1);
            // "abc" cannot be converted, so the second row is still added with Gas1 left at 0, and
            // the log names it as row 1; the third row has an empty Gas1 and no Code and is not
            // added, leaving G1 and G2.
            Assert.Equal(0f, sheet.GasItems[1].Gas1);
            // The drain mapping's name, "Direct", is what makes the imported drain direct.
            Assert.True(sheet.DrainItems.Single().IsDirect);
            Assert.Equal(3f, sheet.DrainItems[0].PrimaryLevel);
            Assert.Contains(log.Messages, m => m.Contains("Could not convert value abc") && m.Contains("row 1"));
            Assert.Contains(log.Messages, m => m.Contains("Direct could not find OPTIONAL field for Code"));
        }

        [Fact]
        public void RepeatedNamesInARowJoinOneColumn()
        {
            var table = new TableData();
            // The two Color elements are joined into one column holding both values, and the
            // nested Size element becomes a child table whose Unit column holds both units.
            table.ReadXmlRow(XElement.Parse("<Row><Color>red</Color><Color>green</Color><Size><Unit>in</Unit><Unit>mm</Unit></Size></Row>"), 0);

            Column color = table.GetScalarColumns().Single();
            Assert.Equal(new[] { "red", "green" }, color.Values);
            // The child table is found as "size" even though the element is "Size".
            TableData size = table["size"].Children.Single();
            Assert.Equal(new[] { "in", "mm" }, size.GetScalarColumns().Single().Values);
        }

        [Fact]
        public void ColumnAddedWithoutIdTakesAFreeId()
        {
            var table = new TableData();
            table.AddColumn(3, "a");
            table.AddColumn(4, "b");
            // An id of -1 asks for a free id; with 3 and 4 taken, the new column is expected to
            // get 5.
            Column c = table.AddColumn(-1, "c");

            Assert.Equal(new[] { 3, 4, 5 }, new[] { table[3].Id, table[4].Id, c.Id });
            Assert.Same(c, table[5]);
            Assert.Equal("a", table[3].DisplayName);
        }

        [Fact]
        public void EditedOverridesAreStoredAndReadBack()
        {
            var settings = new ItemXMLSettings();
            var sheet = new QuoteSheet { ParseFromText = true, XmlSettings = settings };
            // The row is built with sequence 3 and the override entry for that sequence, so the
            // display edit below lands in the settings.
            var row = new ElectricalItem(sheet, 3, new Reading(), settings.GetUtilOverrideElectric(3, true));
            row.AmpsDisplay = "20 A";
            sheet.ElectricalItems = new List<ElectricalItem> { row };

            // The sheet is appended to XML before Save, and the saved settings are then expected
            // to hold the edited display text.
            sheet.AppendToXml(new XElement("Sheet"));
            string saved = settings.Save();

            var loaded = XMLSettings.Create<ItemXMLSettings>(saved);
            var again = new ElectricalItem(new QuoteSheet(), 3, new Reading(), loaded.GetUtilOverrideElectric(3, true));
            Assert.Equal("20 A", again.AmpsDisplay);
            // No override was stored for sequence 4, so its display text is empty.
            Assert.Equal("", new ElectricalItem(new QuoteSheet(), 4, new Reading(), loaded.GetUtilOverrideElectric(4, true)).AmpsDisplay);

            // Save trims blank entries off the end of each list, and gives null when nothing is left.
            loaded.CatalogOverridesGas = new List<UtilOverridesGas> { new UtilOverridesGas { GasSize = "1" }, new UtilOverridesGas(), new UtilOverridesGas { AFF = " " } };
            loaded.Save();
            // The second entry is empty and the third holds only a space, so both are trimmed and
            // only the GasSize entry stays.
            Assert.Single(loaded.CatalogOverridesGas);
            var empty = new ItemXMLSettings { CatalogOverridesHVAC = new List<UtilOverridesHVAC> { new UtilOverridesHVAC() } };
            // Its one blank HVAC entry is trimmed, which leaves nothing to save.
            Assert.Null(empty.Save());
        }

        [Fact]
        public void UntypedOverridesAreFoundByTheirOwnSequence()
        {
            var stored = new UtilOverrides { Sequence = 5 };
            var settings = new ItemXMLSettings { CatalogOverrides = new List<UtilOverrides> { stored } };

            // Sequence 3 is not stored, so a different object comes back; sequence 5 returns the
            // stored entry, and that lookup is expected to set its UtilType to 1.
            Assert.NotSame(stored, settings.GetUtilOverride(3, true, true));
            Assert.Same(stored, settings.GetUtilOverride(5, true, false));
            Assert.Equal((byte)1, stored.UtilType);
        }

        /// <summary>
        /// In-memory lookup keyed by index; an unknown index reads as "", and LoadAsync reports
        /// false at once.
        /// </summary>
        private class Labels : IRemarkTextLookup
        {
            public readonly Dictionary<int, string> Items = new Dictionary<int, string>();
            public string GetItem(int index) => Items.TryGetValue(index, out string s) ? s : "";
            public void SetItem(int index, string text) => Items[index] = text;
            public void LoadAsync(Action<bool> callback) => callback(false);
            public void Reset() => Items.Clear();
        }

        [Fact]
        public void RemarksAreSetReadAndValidated()
        {
            var sheet = new QuoteSheet();
            var committed = new QuoteSheetRemark(sheet, 0, new ExtraRemark { RemarkType = EnumUtilRemarkType.HVAC }, false);
            var user = new QuoteSheetRemark(sheet, 1, new ExtraRemark { RemarkType = EnumUtilRemarkType.UserEquip }, false);
            sheet.Remarks = new List<QuoteSheetRemark> { committed, user };
            // With no remark text set, the sheet is valid.
            Assert.True(sheet.IsValid());

            user.RemarkText = "Owner supplies stand";
            // A remark built with false for its last argument edits its committed row.
            Assert.Same(user.CommittedRow, user.ActiveRow);
            Assert.False(sheet.IsValid());
            // Text on the user-equipment remark makes IsValid() fail, while IsValid(true) passes.
            Assert.True(sheet.IsValid(true));

            committed.RemarkText = "Vent to roof";
            Assert.Equal("Vent to roof", committed.CommittedRow.Text);
            var xml = new XElement("Sheet");
            sheet.AppendToXml(xml);
            Assert.Equal("Vent to roof", (string)xml.Element("HVACRemarks"));
            Assert.Equal("Owner supplies stand", (string)xml.Element("UserEquipmentRemarks"));

            // The default lookup is a SettingsViewModel; it is saved here and restored in the
            // finally block because TextLookup is static.
            IRemarkTextLookup saved = QuoteSheetCodedRemark.TextLookup;
            Assert.IsAssignableFrom<SettingsViewModel>(saved);
            var labels = new Labels();
            QuoteSheetCodedRemark.TextLookup = labels;
            try
            {
                var row = new WashMethod { Priority = 2, Content = "Yes" };
                // Setting LookupText stores the label at the row's Priority, 2, and a new coded
                // remark with Code 2 reads the same label back.
                var coded = new QuoteSheetCodedRemark(sheet, 0, row, false) { LookupText = "Seismic" };
                Assert.Same(row, coded.ActiveRow);
                Assert.Equal("Seismic", labels.Items[2]);
                Assert.Equal("Seismic", new QuoteSheetCodedRemark { Code = 2 }.LookupText);
                sheet.UserFields = new List<QuoteSheetCodedRemark> { coded };
                sheet.AppendToXml(xml);
                // The 2 in UserLabel2 and UserData2 is the row's Priority, and UserData2 holds the
                // row's Content.
                Assert.Equal("Seismic", (string)xml.Element("UserLabel2"));
                Assert.Equal("Yes", (string)xml.Element("UserData2"));
                committed.RemarkText = user.RemarkText = "";
                // With both plain remark texts cleared the sheet is invalid; a FallbackText of a
                // single space on the coded remark makes it valid again.
                Assert.False(sheet.IsValid());
                coded.FallbackText = " ";
                Assert.True(sheet.IsValid());
            }
            finally
            {
                QuoteSheetCodedRemark.TextLookup = saved;
            }
        }

        [Fact]
        public void RemarksLoadedAsDraftsTakeTheEdits()
        {
            var row = new ExtraRemark { RemarkType = EnumUtilRemarkType.HVAC };
            // Built with true for its last argument, the remark sends edits to the draft row and
            // has no committed row.
            var remark = new QuoteSheetRemark(new QuoteSheet(), 0, row, true);
            remark.RemarkText = "Vent to roof";
            Assert.Same(row, remark.DraftRow);
            Assert.Null(remark.CommittedRow);
            Assert.Equal("Vent to roof", row.Text);
        }

        [Fact]
        public void PdfWrappersOfAQuotesLinesItemsAndRecords()
        {
            var quote = new CaseRecord();
            var file = new Invoice { Id = Guid.NewGuid(), Depth = 4 };
            quote.Occurrences.Add(file);
            quote.Occurrences.Add(new Invoice { Depth = 2, Title = "first" });
            quote.Occurrences.Add(new Invoice { Depth = 1, IsDeleted = true });
            // Deleted files are hidden, and the rest are ordered by Depth: 2 ("first"), then 4,
            // whose Notes are null because it has no Title.
            Assert.Equal(new[] { "first", null }, quote.VisibleFiles.Select(f => f.Notes));

            QuoteLineWrapper line = quote.VisibleFiles[1];
            // An amount of 0 adds no payment; 12.5 adds one whose AccountId is the file's Id and
            // whose Method is the file's Depth, 4.
            line.Amount = 0m;
            Assert.Empty(file.Items);
            line.Amount = 12.5m;
            Payment payment = file.Items.Single();
            Assert.Equal(new object[] { file.Id, (short)4, 12.5m }, new object[] { payment.AccountId, payment.Method, line.Amount });

            var vendor = new Vendor { AccountId = Guid.NewGuid(), Rank = 2 };
            quote.Dependencies.Add(vendor);
            QuoteItemWrapper item = quote.VisibleRecords.Single();
            // "$1,250.00" is read as 1250 into a new price item that takes the vendor's Rank, 2;
            // text that is not a number, such as "call", reads back as "" and sets the price to 0.
            item.TextValue = "$1,250.00";
            VendorPriceItem price = vendor.PriceItems.Single();
            Assert.Equal(1250m, price.Price);
            Assert.Equal((short)2, price.Rank);
            item.TextValue = "call";
            Assert.Equal("", item.TextValue);
            Assert.Equal(0m, price.Price);

            var product = new QuoteNetDBEntity.Product { Name = "Fryer" };
            quote.Links.Add(product);
            // A linked product becomes the link wrapper's SecondarySection.
            Assert.Same(product, quote.VisibleLinks.Single().SecondarySection);
        }
    }
}
