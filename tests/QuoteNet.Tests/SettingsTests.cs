/*
 * Checks the XML settings stores and the options view model against a temporary folder created in
 * the constructor and removed in Dispose. Stores go through Save and back through
 * XMLSettings.Create, or are written into that folder so that a new SettingsViewModel on it loads
 * them as a later start would. LocalFileStore and ScheduleSettings are checked against files
 * placed there as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GalriVan;
using SoltaRia;
using Xunit;

namespace QuoteNet.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// The path ends with a separator, so file names can be appended directly. xUnit builds a
        /// new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "settings_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public SettingsTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Writes the store's Save text under the given name, where SettingsViewModel looks for it.
        /// </summary>
        private void WriteStore(string fileName, XMLSettings store) => File.WriteAllText(dir + fileName, store.Save());

        [Fact]
        public void EachStoreSavesAndReadsBack()
        {
            // Labels joined with CRLF are split back into two entries by GetUserFieldLabels.
            var company = XMLSettings.Create<CompanySettings>(new CompanySettings { ShowCost = true, ItemCustomerMarkup = 1.25, UserFieldLabels = "Voltage\r\nPhase" }.Save());
            Assert.True(company.ShowCost);
            Assert.Equal(1.25, company.ItemCustomerMarkup);
            Assert.Equal(new[] { "Voltage", "Phase" }, company.GetUserFieldLabels());

            var personal = new PersonalSettings { BalloonUnit = "mm", SearchPDF = false, NapkinSketchTextLayerName = "NOTES" };
            personal.MfrUserPreferred.Add(7);
            personal = XMLSettings.Create<PersonalSettings>(personal.Save());
            Assert.Equal("mm", personal.BalloonUnit);
            Assert.False(personal.SearchPDF);
            Assert.Equal("NOTES", personal.NapkinSketchTextLayerName);
            Assert.Equal(new List<short> { 7 }, personal.MfrUserPreferred);

            // The zoom entry is created with true as its third argument, yet after the round trip
            // IsDefault is expected to be false.
            var local = new LocalSettings { CurrentTheme = "Dark", ExprationWarningLevel = 5, GridZoom = new List<ZoomSetting> { new ZoomSetting("Catalog", 1.5, true) } };
            local = XMLSettings.Create<LocalSettings>(local.Save());
            Assert.Equal("Dark", local.CurrentTheme);
            Assert.Equal(5, local.ExprationWarningLevel);
            Assert.Equal("Catalog", local.GridZoom[0].Name);
            Assert.Equal(1.5, local.GridZoom[0].Zoom);
            Assert.False(local.GridZoom[0].IsDefault);

            var quote = new ItemXMLSettings();
            quote.Reset();
            // Water and gas overrides go in through different Update overloads. The water one is
            // later read back by the same key, 2, while the gas catalog list stays empty.
            quote.Update(new UtilOverridesWater { WaterSize = "3/4" }, true, 2);
            quote.Update(new UtilOverridesGas(), 3);
            quote = XMLSettings.Create<ItemXMLSettings>(quote.Save());
            Assert.Equal("3/4", quote.GetUtilOverrideWater(2, true, true).WaterSize);
            Assert.Empty(quote.CatalogOverridesGas);
        }

        [Fact]
        public void StoresRejectEmptyOrForeignText()
        {
            var quote = new ItemXMLSettings();
            quote.Reset();
            // A store that has only been reset saves as null, not as empty text.
            Assert.Null(quote.Save());
            // Create rejects text saved by a different store type with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => XMLSettings.Create<PersonalSettings>(new LocalSettings().Save()));
        }

        [Fact]
        public void OptionsViewModelSavesAndTheNextStartReadsThem()
        {
            var options = new SettingsViewModel(dir.TrimEnd(Path.DirectorySeparatorChar));
            options.LocalTheme = "Dark";
            options.BalloonNumber = "12";
            options.DwgViewerMode = 2;
            options.GridZoom.Add(new ZoomSetting("Quote", 1.25));
            options.SaveSettings();
            options.LocalTheme = "Light";
            // The second save replaces the first, so the next start reads Light.
            options.SaveSettings();

            var next = new SettingsViewModel(dir);
            Assert.Equal(dir + SettingsViewModel.ProgramSettingsFileName, next.ProgramSettingsPath);
            Assert.Equal("Light", next.LocalTheme);
            Assert.Equal("12", next.BalloonNumber);
            Assert.Equal(2, next.DwgViewerMode);
            Assert.Equal(1.25, next.GridZoom[0].Zoom);
        }

        [Fact]
        public void DefaultSettingsFolderIsTheProgramFolder()
        {
            // The parameterless constructor points at a folder that already exists.
            string path = new SettingsViewModel().ProgramSettingsPath;
            Assert.EndsWith(Path.DirectorySeparatorChar + SettingsViewModel.ProgramSettingsFileName, path);
            Assert.True(Directory.Exists(Path.GetDirectoryName(path)));
        }

        /// <summary>
        /// An empty unit counts as inch, while cm is neither inch nor metres.
        /// </summary>
        [Theory]
        [InlineData("in", true, false)]
        [InlineData("", true, false)]
        [InlineData("m", false, true)]
        [InlineData("cm", false, false)]
        public void BalloonUnitsFollowTheOptionList(string unit, bool inch, bool metres)
        {
            WriteStore(SettingsViewModel.PersonalSettingsFileName, new PersonalSettings { BalloonUnit = unit });
            var options = new SettingsViewModel(dir);
            Assert.Equal(inch, options.BalloonUnitIsInch);
            Assert.Equal(inch, options.Imperial);
            Assert.Equal(metres, options.BalloonUnitIsM);
        }

        [Fact]
        public void CompanyOverridesAndRenamesReadBackWithoutChangingTheBuiltInList()
        {
            var builtIn = new Dictionary<string, string>(CompanySettings.AQMfrMap);
            var company = new CompanySettings();
            var map = company.MapManufacturers();
            map["HOBART"] = "Hobart Canada";
            map["TRUE"] = "TRUE FOOD SERVICE";
            company.SetMapManufacturers(map);
            company.SetRenameCategories(new KeyedFlags<string> { ["User Category 1"] = "Bar|Lounge" });
            WriteStore(SettingsViewModel.CompanySettingsFileName, company);

            var options = new SettingsViewModel(dir);
            Assert.Equal("Hobart Canada", options.MapManufacturers["HOBART"]);
            // This entry reads back with different casing from how it was set, while the first
            // keeps its text unchanged.
            Assert.Equal("True Food Service", options.MapManufacturers["TRUE"]);
            Assert.True(options.HasCategoryRenames);
            Assert.Equal("Bar|Lounge", options.RenameCategories["User Category 1"]);
            Assert.Equal(builtIn, CompanySettings.AQMfrMap);

            company.SetMapManufacturers(options.MapManufacturers);
            // After the options' map is set back, only one key|value pair ends up in the saved
            // user text.
            Assert.Equal("HOBART|Hobart Canada", company.MapUserManufacturers);
        }

        [Fact]
        public void LocalFileCacheSavesReadsExpiresAndDeletes()
        {
            string file = dir + "cache" + Path.DirectorySeparatorChar + "quote.bin";
            LocalFileStore.SaveFile(file, new byte[] { 1, 2, 3 });
            // Saving an empty array leaves the earlier three bytes in place, as the next read
            // shows.
            LocalFileStore.SaveFile(file, new byte[0]);
            Assert.True(LocalFileStore.FileExists(file));
            Assert.Equal(new byte[] { 1, 2, 3 }, LocalFileStore.ReadCachedFile(file, 1));
            // With 0 as the second argument the read returns null and the file is deleted.
            Assert.Null(LocalFileStore.ReadCachedFile(file, 0));
            Assert.False(File.Exists(file));

            LocalFileStore.SaveFile(file, new byte[] { 4 });
            LocalFileStore.DeleteFile(file);
            // After DeleteFile the one-argument read also returns null.
            Assert.Null(LocalFileStore.ReadCachedFile(file));
            Assert.Equal(Path.Combine(LocalFileStore.DataStorePath, "a.bin"), LocalFileStore.ResolvePath("a.bin"));
        }

        [Fact]
        public void ScheduleTemplateReadsFromItsFiles()
        {
            // Rows mix CRLF and LF endings, and the last row is malformed. Only the two valid rows
            // become columns, and err stays empty.
            File.WriteAllText(dir + "template.txt", "1,Item,1,1,0.5,kclcellc.DWG,ITEM,kclh1c.DWG\r\n2,User Field(1),true,2,1.25,kclreml1.DWG,User?Field(1),kclh2lr.DWG\nx,bad,row\n");
            var template = ScheduleSettings.GetScheduleSettings(out string err, dir + "template.txt", isFile: true);
            Assert.Equal("", err);
            Assert.Equal(new[] { "Item", "User Field(1)" }, template.IncludeItems.ConvertAll(c => c.Name));
            var column = template.ItemColumns[1];
            Assert.True(column.RemarkEnabled && column.Header2LineColumn && column.HeaderRotate);
            Assert.False(column.Remark2Line || column.CenterCell);
            // A column rebuilt from its ToString text gives the same text again.
            Assert.Equal(column.ToString(), ScheduleSettingColumn.MakeColumn(column.ToString()).ToString());

            File.WriteAllText(dir + "template.xml", template.Save());
            Assert.Equal(1.25, ScheduleSettings.GetScheduleSettings(out err, dir + "template.xml", isXML: true).ItemColumns[1].ColumnWidth);
            File.WriteAllText(dir + "other.xml", new LocalSettings().Save());
            // XML saved by another store type gives no columns and sets err.
            Assert.Empty(ScheduleSettings.GetScheduleSettings(out err, dir + "other.xml", isXML: true).ItemColumns);
            Assert.NotEqual("", err);

            // A named library starts with its default template name, and its embedded template
            // supplies the columns.
            ScheduleSettings kclatlst = ScheduleSettings.InitDefault("KCLATLST");
            Assert.Equal("Short Equipment List", kclatlst.DefaultTemplate);
            // The embedded template of the library gives the columns.
            Assert.Equal("Item", kclatlst.IncludeItems[0].Name);
            // With no name the library's default template gives the columns.
            Assert.Equal(new[] { "Item", "Quantity", "Description", "Manufacturer", "Model" }, ScheduleSettings.GetScheduleSettings(out err).IncludeItems.ConvertAll(c => c.Name));
            Assert.Equal("Long Equipment List", ScheduleSettings.InitDefault("Long Equipment List").DefaultTemplate);
        }
    }
}
