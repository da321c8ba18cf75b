using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using QUANOVAN;
using Xunit;

namespace QuoteNet.Tests
{
    public class StorageTests
    {
        private static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path + "\\";
        }

        private static readonly DateTime Stamp = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

        [Fact]
        public void DirectoryStoreWritesReadsListsAndDeletes()
        {
            string root = NewFolder();
            StorageHandler store = StorageHandler.CreateFromPath(root);
            Assert.IsType<DirectoryStore>(store);

            VirtualFile file = store.OpenFile("docs\\a.txt");
            file.WriteBytes(Encoding.UTF8.GetBytes("hello"), Stamp);
            store.OpenFile("docs\\b.bak").WriteText("skipped");
            store.CreateDirectory("docs\\sub");

            Assert.True(file.Exists());
            Assert.Equal("hello", Encoding.UTF8.GetString(file.ReadBytes()));
            Assert.Equal("ll", Encoding.UTF8.GetString(store.OpenFile("docs\\a.txt").ReadBytes(2, 2)));
            // A name given with the store's own path is taken relative to it.
            Assert.Equal("hello", Encoding.UTF8.GetString(store.OpenFile(root + "docs\\a.txt").ReadBytes()));
            Assert.Equal(5, file.GetLength());
            Assert.Equal(Stamp, file.GetLastWriteTime());
            Assert.True(store.Exists("docs\\a.txt"));
            Assert.Equal(new[] { "a.txt" }, store.GetFiles("docs", "*.txt"));
            Assert.Equal(2, store.GetFileCount("docs\\*.*"));

            // The listing has "name||time" for folders and "name|length|time" for files; the
            // configured media filter leaves out *.bak.
            string[] lines = store.ReadText("docs", "").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains(lines, l => l.StartsWith("sub||"));
            Assert.Contains("a.txt|5|" + Stamp.ToBinary(), lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("b.bak"));
            // Another filter takes the place of the one before.
            string textSkipped = store.ReadText("docs", "*.txt");
            Assert.Contains("b.bak|7|", textSkipped);
            Assert.DoesNotContain("a.txt", textSkipped);

            // HasSizeAndTime only tells whether the file already has that size and time.
            Assert.True(file.HasSizeAndTime(5, Stamp));
            Assert.False(file.HasSizeAndTime(6, Stamp));

            file.Delete();
            Assert.False(file.Exists());
            store.DeleteDirectory("docs");
            Assert.False(store.Exists("docs"));
        }

        /// <summary>Runs what an async void method posts to it, keeps an error it throws, and tells when it ends.</summary>
        private sealed class WaitingContext : SynchronizationContext
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public Exception Error;
            public override void Post(SendOrPostCallback d, object state) { try { d(state); } catch (Exception e) { Error = e; } }
            public override void OperationCompleted() { Done.Set(); }
        }

        private static Exception WriteWithProgress(VirtualFile file, byte[] data)
        {
            var context = new WaitingContext();
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { file.WriteBytesWithProgress(data, Stamp); }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
            Assert.True(context.Done.Wait(30000));
            return context.Error;
        }

        [Fact]
        public void DirectoryStoreWriteWithProgressReplacesTheFileAndKeepsItsErrors()
        {
            // A relative root keeps the dated backup folders below the test folder.
            var store = new DirectoryStore("./storage-" + Guid.NewGuid().ToString("N") + "\\") { IncludeSubfolders = true };
            VirtualFile file = store.OpenFile("docs\\a.txt");
            file.WriteBytes(Encoding.UTF8.GetBytes("the older longer text"), Stamp);
            // A folder on the backup name makes the move of the old file fail; the write still
            // leaves only the new bytes.
            Directory.CreateDirectory(file.DatedCachePath);
            Assert.Null(WriteWithProgress(file, Encoding.UTF8.GetBytes("new text")));
            Assert.Equal("new text", Encoding.UTF8.GetString(file.ReadBytes()));
            Assert.Equal(Stamp, file.GetLastWriteTime());

            // A failed write (a file stands where its folder should be) does not throw into the
            // caller's context.
            Assert.Null(WriteWithProgress(store.OpenFile("docs\\a.txt\\b.txt"), new byte[1]));
            Assert.False(store.OpenFile("docs\\a.txt\\b.txt").Exists());
        }

        [Fact]
        public void MirrorStoreWritesBothSidesAndReadsTheLocalCopy()
        {
            string master = NewFolder(), cache = NewFolder();
            StorageHandler store = StorageHandler.CreateFromPath(master + "|" + cache);
            Assert.IsType<MirrorStore>(store);

            store.OpenFile("m.txt").WriteBytes(Encoding.UTF8.GetBytes("both"), Stamp);
            Assert.Equal("both", File.ReadAllText(Path.Combine(master.TrimEnd('\\'), "m.txt")));
            Assert.Equal("both", File.ReadAllText(Path.Combine(cache.TrimEnd('\\'), "m.txt")));

            // A cache copy with the master's size and time is the one read; another is passed over.
            string cached = Path.Combine(cache.TrimEnd('\\'), "m.txt");
            File.WriteAllText(cached, "LOCL");
            File.SetLastWriteTimeUtc(cached, Stamp);
            Assert.Equal("LOCL", Encoding.UTF8.GetString(store.OpenFile("m.txt").ReadBytes()));
            File.WriteAllText(cached, "stale copy");
            Assert.Equal("both", Encoding.UTF8.GetString(store.OpenFile("m.txt").ReadBytes()));
        }
    
        [Fact]
        public void WebStoreKeepsFilesOnTheServer()
        {
            using (var server = new ServiceStub.StubServer(ServiceStub.StubServer.FreePort(), NewFolder().TrimEnd('\\')))
            {
                server.Start();
                StorageHandler store = StorageHandler.CreateFromPath(server.BaseUrl + "/");
                Assert.IsType<WebDrive>(store);
                Assert.IsType<WebDrive>(StorageHandler.CreateFromPath("https://127.0.0.1:1/"));

                VirtualFile file = store.OpenFile("docs\\w.txt");
                file.WriteBytes(Encoding.UTF8.GetBytes("on the web"), Stamp);
                Assert.True(file.Exists());
                Assert.Equal("on the web", Encoding.UTF8.GetString(store.OpenFile("docs\\w.txt").ReadBytes()));
                Assert.Equal(10, file.GetLength());
                Assert.Equal(Stamp, file.GetLastWriteTime());
                Assert.True(store.Exists("docs"));
                Assert.Contains("w.txt|10|" + Stamp.ToBinary(), store.ReadText("docs", ""));
                // As the library's own stores: the filter leaves names out, a listing since a
                // ToBinary time holds what changed after it, and no time leaves the time alone.
                Assert.DoesNotContain("w.txt", store.ReadText("docs", "*.txt"));
                Assert.Equal(1, store.EnumerateDirectories("k", Stamp.AddDays(-1).ToBinary(), false, false, null));
                file.SetLastWriteTime(DateTime.MinValue);
                Assert.Equal(Stamp, file.GetLastWriteTime());
                store.OpenFile("docs\\n.txt").WriteText("no time");
                Assert.True(DateTime.UtcNow - store.OpenFile("docs\\n.txt").GetLastWriteTime() < TimeSpan.FromMinutes(1));

                file.Delete();
                Assert.False(file.Exists());
                store.DeleteDirectory("docs");
                Assert.False(store.Exists("docs"));
            }
        }

        [Fact]
        public void RevitStoreReadsMissingFamilyFilesFromTheCacheZip()
        {
            string root = NewFolder();
            StorageHandler revit = StorageHandler.CreateHandler(StorageRoot.OBRINIAFiles, "Revit", root, "Revit");
            var zip = new GalriVan.ZipArchive();
            zip.Add("doors/fam/a.txt", Encoding.UTF8.GetBytes("from the zip"), Stamp);
            Directory.CreateDirectory(root + "Revit\\Lib\\Out");
            zip.Save(root + "Revit\\Lib\\Out\\Fam.zip", true);

            // Lib\Doors\Fam.rfa\A.txt is not on disk: it is read from Lib\Out\Fam.zip.
            VirtualFile file = revit.OpenFile("Lib\\Doors\\Fam.rfa\\A.txt");
            Assert.IsType<ZipArchiveFile>(file);
            Assert.True(file.Exists());
            Assert.Equal("from the zip", Encoding.UTF8.GetString(file.ReadBytes()));
            Assert.Equal(12, file.GetLength());
            // A write goes into the cache zip.
            file.WriteText("changed");
            Assert.Equal("changed", Encoding.UTF8.GetString(revit.OpenFile("Lib\\Doors\\Fam.rfa\\A.txt").ReadBytes()));
            // An entry the zip lacks leaves the plain (missing) disk file.
            Assert.False(revit.OpenFile("Lib\\Doors\\Fam.rfa\\Missing.txt").Exists());
        }

        [Fact]
        public void LibraryResourcesReadAsFilesOfAnyDirectoryStore()
        {
            StorageHandler store = StorageHandler.CreateFromPath(NewFolder());
            VirtualFile template = store.OpenFile("Resources\\KCLATLST.TXT");
            Assert.IsType<EmbeddedResourceFile>(template);
            Assert.True(template.Exists());
            Assert.StartsWith("1,Item,", Encoding.UTF8.GetString(template.ReadBytes()));
            Assert.Throws<NotSupportedException>(() => template.WriteText("read only"));
            // A name the library does not hold is looked up on disk.
            Assert.IsType<DirectoryFile>(store.OpenFile("Resources\\NOSUCH.TXT"));
            // An assembly with no file on disk has no date.
            Assembly fromBytes = Assembly.Load(File.ReadAllBytes(typeof(Xunit.Abstractions.ITest).Assembly.Location));
            Assert.Equal(DateTime.MinValue, new AssemblyResourceSource("bytes", fromBytes, "").LastWriteTime);
            Assembly dynamic = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("dynamic"), System.Reflection.Emit.AssemblyBuilderAccess.Run);
            Assert.Equal(DateTime.MinValue, new AssemblyResourceSource("dynamic", dynamic, "").LastWriteTime);
        }

        [Fact]
        public void NamedAreasResolveFromMachineSectionAndPlainKeys()
        {
            // The app.config read in a fresh domain: the shipped keys, plus a machine-name key and
            // a section key for this machine.
            string machineFolder = NewFolder(), sectionFolder = NewFolder();
            string machine = Environment.MachineName.ToLower().Trim();
            XDocument config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            config.Root.Element("appSettings").Add(
                new XElement("add", new XAttribute("key", machine + ":ImagesFiles"), new XAttribute("value", machineFolder)),
                new XElement("add", new XAttribute("key", "section:" + machine), new XAttribute("value", "nosuchsection,teststorage")),
                new XElement("add", new XAttribute("key", "teststorage:DownloadFiles"), new XAttribute("value", sectionFolder)));
            string configFile = Path.Combine(NewFolder().TrimEnd('\\'), "areas.config");
            config.Save(configFile);

            AppDomain domain = AppDomain.CreateDomain("areas", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                domain.DoCallBack(OpenAreas);
                // SpecbookFiles has only the plain key of app.config, a folder below the current one.
                Assert.Equal(Path.Combine(Environment.CurrentDirectory, "StorageData\\Specbook\\Doc\\"), domain.GetData("specbook"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            Assert.True(File.Exists(Path.Combine(machineFolder.TrimEnd('\\'), "Symbols", "s.txt")));
            Assert.True(File.Exists(Path.Combine(sectionFolder.TrimEnd('\\'), "d.txt")));
            Assert.True(File.Exists(Path.Combine("StorageData", "User", "UserMedia", "u.txt")));
        }

        private static void OpenAreas()
        {
            StorageLocations.ImageSymbols.OpenFile("s.txt").WriteText("machine");
            StorageLocations.Downloads.OpenFile("d.txt").WriteText("section");
            StorageLocations.UserMedia.OpenFile("u.txt").WriteText("shipped");
            AppDomain.CurrentDomain.SetData("specbook", StorageLocations.SpecbookDocs.GetOriginalPath());
        }
    }
}
