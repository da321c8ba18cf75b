/*
 * Tests the library's zip archive, using python3's zipfile as an outside reader and writer, and
 * then the layers built on it: a VirtualFile view of a zip entry and an .xlsx reader. Each test
 * instance gets its own temp folder, created in the constructor and removed in Dispose, and writes
 * its archives there. The Python helper runs a one-line script with quoted arguments and returns
 * its trimmed output; it fails the test with stderr when the script exits non-zero. Tests that
 * call it need python3 on the path. Other tests damage saved archives byte by byte to check that a
 * bad CRC, truncation and a moved central directory raise ZipException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GalriVan;
using QUANOVAN;
using SQZip;
using Xunit;

namespace QuoteNet.Tests
{
    public class ZipTests : IDisposable
    {
        /// <summary>
        /// Per-instance folder: xUnit creates a new instance for each test, so tests never see each
        /// other's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ziptests_" + Guid.NewGuid().ToString("N"));

        public ZipTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// Cleanup is best effort; an IOException from a file still open is ignored.
        /// </summary>
        public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

        private static string Python(string script, params string[] args)
        {
            var psi = new ProcessStartInfo("python3") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // Double quotes in the script are backslash-escaped so the whole script stays one -c
            // argument. Each extra argument is wrapped in quotes, so a path with spaces passes
            // whole.
            psi.Arguments = "-c \"" + script.Replace("\"", "\\\"") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\""));
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd(), error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // The script's stderr becomes the failure message, so a Python traceback shows in
                // the test report.
                Assert.True(p.ExitCode == 0, error);
                return output.Trim();
            }
        }

        private static byte[] Read(ZipEntry entry)
        {
            var ms = new MemoryStream();
            // Rewound first, since the stream may already have been read.
            entry.DataStream.Position = 0;
            entry.DataStream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// 14 characters repeated 300 times, giving 4200 bytes of repeating text. Raw is 5000 bytes
        /// of i*7 cut down to a byte.
        /// </summary>
        private static readonly byte[] Text = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("quote line 42;", 300)));
        private static readonly byte[] Raw = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

        // Job 1: stored + deflated entries, save, another tool checks it, read back, extract by mask.
        [Fact]
        public void ArchiveSavesReadsAndExtractsByMask()
        {
            string path = Path.Combine(dir, "a.zip");
            var zip = new ZipArchive();
            // The backslash path is saved with forward slashes, as the Python listing below shows.
            zip.Add("docs\\readme.txt", Text, new DateTime(2024, 5, 6, 7, 8, 10));
            // Stored overrides the default method, so this entry lists compress type 0 beside the
            // two entries of type 8.
            zip.Add("data/raw.bin", Raw, DateTime.Now).Method = CompressionMethod.Stored;
            zip.Add("notes.txt", Encoding.ASCII.GetBytes("n"), DateTime.Now);
            zip.Save(path, false);

            // testzip prints None when every CRC checks. The script then prints the name, compress
            // type and size of each entry in order.
            Assert.Equal("None docs/readme.txt:8:4200 data/raw.bin:0:5000 notes.txt:8:1", Python(
                "import sys,zipfile; z=zipfile.ZipFile(sys.argv[1]); print(z.testzip(), ' '.join('%s:%d:%d' % (i.filename, i.compress_type, i.file_size) for i in z.infolist()))", path));

            // The second argument names the entry that becomes SelectedEntry.
            var back = new ZipArchive(path, "data/raw.bin", true);
            Assert.Equal(5000, back.SelectedEntry.UncompressedSize);
            Assert.Equal(Raw, Read(back.SelectedEntry));
            // NoCase matches while ignoring case and slash direction. Exact fails on the case
            // difference alone, so the next lookup gives null.
            Assert.Equal(Text, Read(back.GetEntry("DOCS\\README.TXT", ZIPUtilMatch.NoCase)));
            Assert.Null(back.GetEntry("DOCS/README.TXT", ZIPUtilMatch.Exact));

            string outDir = Path.Combine(dir, "out");
            // The *.txt mask picks both text entries, including the one in the subfolder, and
            // leaves raw.bin out. The saved time is set on the extracted file.
            back.Extract(outDir, "*.txt", true, false, true, true, null);
            Assert.Equal(Text, File.ReadAllBytes(Path.Combine(outDir, "docs", "readme.txt")));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 10), File.GetLastWriteTime(Path.Combine(outDir, "docs", "readme.txt")));
            Assert.True(File.Exists(Path.Combine(outDir, "notes.txt")));
            Assert.False(File.Exists(Path.Combine(outDir, "data", "raw.bin")));

            // Opened again with no entry selected. With StreamingInflate set, the DataStream is
            // read in 4096-byte chunks and must still give the full text.
            ZipEntry streamed = new ZipArchive(path, null, true).GetEntry("docs/readme.txt", ZIPUtilMatch.Exact);
            streamed.StreamingInflate = true;
            Assert.Equal(Text, StreamUtils.ReadAllBytes(streamed.DataStream, 4096));
        }

        [Fact]
        public void EntryLetsGoOfASourceStreamAlreadyClosed()
        {
            // As when the finalizer runs after the file stream's own.
            FileStream source = File.Create(Path.Combine(dir, "source.bin"));
            source.Write(Raw, 0, Raw.Length);
            // The entry takes the stream as its source, and the stream is then closed under it.
            var entry = new ZipEntry(new ZipArchive(), "source.bin", source, true, FileAttributes.Archive);
            source.Close();
            Exception error = Record.Exception(() => entry.Dispose());
            // Suppressed so the entry's finalizer does not run Dispose again later.
            GC.SuppressFinalize(entry);
            Assert.Null(error);
        }

        [Fact]
        public void DamagedCrcOrArchiveIsReported()
        {
            string path = Path.Combine(dir, "c.zip");
            var zip = new ZipArchive();
            zip.Add("a.txt", Text, DateTime.Now);
            zip.Save(path, true);
            byte[] bytes = File.ReadAllBytes(path);
            // Finds the first central directory header by its PK 1 2 signature; its CRC-32 sits 16
            // bytes in, and the XOR flips the first byte of it.
            int central = Enumerable.Range(0, bytes.Length - 4).First(i => bytes[i] == 'P' && bytes[i + 1] == 'K' && bytes[i + 2] == 1 && bytes[i + 3] == 2);
            bytes[central + 16] ^= 0xFF;
            var damaged = new ZipArchive(bytes, false);
            // The archive still opens; the mismatch is found only when the entry's data is read.
            Assert.Equal("Wrong Crc value.", Assert.Throws<ZipException>(() => damaged.GetEntry("a.txt", ZIPUtilMatch.Exact).DataStream).Message);

            // Dropping the last 10 bytes cuts into the end-of-central-directory record, so even
            // opening the archive fails.
            Assert.Throws<ZipException>(() => new ZipArchive(bytes.Take(bytes.Length - 10).ToArray(), false));

            // An entry of unknown size (-1) with no central directory after it: the central record moved to the front.
            int end = bytes.Length - 22, start = BitConverter.ToInt32(bytes, end + 16);
            byte[] record = bytes.Skip(start).Take(end - start).ToArray(), last = bytes.Skip(end).ToArray();
            // The compressed size at record offset 20 becomes -1. The local header offset at 42
            // becomes the record's length, which is where the local header now sits.
            BitConverter.GetBytes(-1).CopyTo(record, 20);
            BitConverter.GetBytes(record.Length).CopyTo(record, 42);
            // The end record now says the directory starts at offset 0.
            BitConverter.GetBytes(0).CopyTo(last, 16);
            // Run on a task so that a reader looping on the unknown size fails the test after 10
            // seconds instead of hanging it. Wait wraps the ZipException in an AggregateException.
            var read = System.Threading.Tasks.Task.Run(() => new ZipArchive(record.Concat(bytes.Take(start)).Concat(last).ToArray(), false));
            Assert.IsType<ZipException>(Record.Exception(() => read.Wait(10000))?.InnerException);
        }

        [Fact]
        public void ReadsArchiveWrittenByAnotherTool()
        {
            string path = Path.Combine(dir, "py.zip");
            // The archive has a folder entry, a deflated entry with a non-ASCII name, a stored
            // entry, an empty deflated entry and an archive comment.
            Python("import sys,zipfile; z=zipfile.ZipFile(sys.argv[1],'w'); z.comment=b'made elsewhere';"
                + " z.writestr('sub/', b''); z.writestr('sub/d\u00fcn.txt', b'x'*3000, zipfile.ZIP_DEFLATED);"
                + " z.writestr('s.bin', bytes(range(256)), zipfile.ZIP_STORED); z.writestr('empty.txt', b'', zipfile.ZIP_DEFLATED); z.close()", path);

            // Windows keeps each entry's data unread until it is used.
            var zip = new ZipArchive(File.ReadAllBytes(path), true);
            // A backslash name finds the slash entry, and the ü in the name is read back
            // correctly.
            Assert.Equal(Enumerable.Repeat((byte)'x', 3000).ToArray(), Read(zip.GetEntry("sub\\d\u00fcn.txt", ZIPUtilMatch.Exact)));
            Assert.Equal(Enumerable.Range(0, 256).Select(i => (byte)i).ToArray(), Read(zip.GetEntry("s.bin", ZIPUtilMatch.Exact)));
            Assert.Empty(Read(zip.GetEntry("empty.txt", ZIPUtilMatch.Exact)));

            // With these flags every file lands directly in flat, without its subfolder.
            zip.Extract(Path.Combine(dir, "flat"), "*", true, true, true, false, null);
            Assert.True(File.Exists(Path.Combine(dir, "flat", "d\u00fcn.txt")));
        }

        [Fact]
        public void ExtractKeepsFilesWithoutOverwriteAndTopLevelWithoutRecurse()
        {
            var zip = new ZipArchive();
            zip.Add("top.txt", Encoding.ASCII.GetBytes("new"), DateTime.Now);
            zip.Add("sub/deep.txt", Encoding.ASCII.GetBytes("deep"), DateTime.Now);
            string path = Path.Combine(dir, "e.zip");
            zip.Save(path, true);
            // A file with the same name exists before the extraction.
            File.WriteAllText(Path.Combine(dir, "top.txt"), "old");

            var list = new System.Collections.Generic.List<string>();
            // With all flags off, the existing top.txt is kept, sub/deep.txt is not written and
            // the callback gets no names.
            new ZipArchive(path, null, true).Extract(dir, "*.*", false, false, false, false, list.Add);
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "top.txt")));
            Assert.False(Directory.Exists(Path.Combine(dir, "sub")));
            Assert.Empty(list);
        }

        [Fact]
        public void OverflowEntryIsReadFromTheNumberedArchiveBeside()
        {
            var main = new ZipArchive();
            // In set.zip, big.bin holds four bytes; the 5000 bytes read back come from set_001.zip
            // beside it.
            main.Add("big.bin", new byte[] { 0, 0x3F, 0, 1 }, DateTime.Now);
            main.Save(Path.Combine(dir, "set.zip"), true);
            var part = new ZipArchive();
            part.Add("big.bin", Raw, DateTime.Now);
            part.Save(Path.Combine(dir, "set_001.zip"), true);

            ZipArchive overflow;
            var entry = new ZipArchive(Path.Combine(dir, "set.zip"), null, true).GetEntry("big.bin", ZIPUtilMatch.Exact);
            // OpenReadStream hands back the neighbouring archive it opened, so that value is
            // non-null here.
            Assert.Equal(Raw, StreamUtils.ReadAllBytes(entry.OpenReadStream(out overflow), 4096));
            Assert.NotNull(overflow);

            // An archive loaded from bytes has no path, so there is no neighbour to open and
            // reading throws.
            var bytesOnly = new ZipArchive(File.ReadAllBytes(Path.Combine(dir, "set.zip")), false);
            Assert.Throws<ZipException>(() => bytesOnly.GetEntry("big.bin", ZIPUtilMatch.Exact).DataStream);
        }

        // Job 2: a file inside a zip through the VirtualFile interface of ZipDrive's ZipArchiveFile.
        [Fact]
        public void ZipArchiveFileWritesReadsAndListsThroughVirtualFile()
        {
            string path = Path.Combine(dir, "drive.zip");
            // Write mode on a zip file that does not exist yet.
            VirtualFile file = new ZipDrive(path, null, false).OpenFile("docs\\a.txt", true, true);
            Assert.False(file.Exists());
            // A time set before any write is kept: WriteBytes with MinValue leaves it in place.
            file.SetLastWriteTime(new DateTime(2023, 1, 2, 3, 4, 6));
            file.WriteBytes(Encoding.UTF8.GetBytes("hello zip"), DateTime.MinValue);
            Assert.True(file.Exists());
            Assert.Equal("hello zip", Encoding.UTF8.GetString(file.ReadBytes()));
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 6), file.GetLastWriteTime());

            // Reopened in read mode with an upper-case name, which still finds docs/a.txt.
            VirtualFile back = new ZipDrive(path, null, true).OpenFile("DOCS\\A.TXT", false, false);
            Assert.True(back.Exists());
            Assert.Equal(9, back.GetLength());
            Assert.Equal(new DateTime(2023, 1, 2, 3, 4, 6), back.GetLastWriteTime());
            Assert.Equal("hello zip", Encoding.UTF8.GetString(back.ReadBytes()));
            // The local path is the zip path and the name as given, joined by |.
            Assert.Equal(path + "|DOCS\\A.TXT", back.GetLocalPath());
            // Read mode refuses writes.
            Assert.Throws<NotSupportedException>(() => back.WriteBytes(new byte[1], DateTime.Now));
            Assert.Equal("hello zip", Python("import sys,zipfile; print(zipfile.ZipFile(sys.argv[1]).read('docs/a.txt').decode())", path));
            // Read mode on a zip not made yet finds an empty archive.
            Assert.False(new ZipDrive(Path.Combine(dir, "none.zip"), null, true).OpenFile("docs\\a.txt", false, false).Exists());
        }

        // Job 3: cells and sheet names of an .xlsx made here with the framework's zip writer.
        [Fact]
        public void ExcelWorkbookReadsSheetNamesAndCells()
        {
            // The SpreadsheetML and relationships namespaces, used on the root of each part.
            const string ns = "xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";
            var ms = new MemoryStream();
            using (var x = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                Action<string, string> part = (name, xml) => { using (var w = new StreamWriter(x.CreateEntry(name).Open())) w.Write(xml); };
                // Two sheets, but only the first gets a worksheet part, so the second has no
                // cells.
                part("xl/workbook.xml", "<workbook " + ns + "><sheets><sheet name=\"Prices\" sheetId=\"1\" r:id=\"rId1\"/><sheet name=\"Empty\" sheetId=\"2\" r:id=\"rId2\"/></sheets></workbook>");
                part("xl/sharedStrings.xml", "<sst " + ns + "><si><t>Item</t></si><si><t>Widget</t></si></sst>");
                // The cells are out of order and sparse: AA before B in row 2, rows 3 and 4
                // missing, and an empty D5.
                part("xl/worksheets/sheet1.xml", "<worksheet " + ns + "><sheetData>"
                    + "<row r=\"2\"><c r=\"AA2\"><v>7</v></c><c r=\"B2\" t=\"s\"><v>0</v></c></row>"
                    + "<row r=\"5\"><c r=\"B5\" t=\"s\"><v>1</v></c><c r=\"C5\"><v>12.5</v></c><c r=\"D5\"/></row></sheetData></worksheet>");
            }

            var book = new ExcelWorkbook(ms.ToArray());
            Assert.Equal(new[] { "Prices", "Empty" }, book.Sheets.Select(s => s.SheetName));
            ExcelSheet sheet = book.Sheets[0];
            // Shared-string cells (t="s") show their string and number cells show their value. D5,
            // which has no value, is left out.
            Assert.Equal(new[] { "7 AA2 type ", "Item B2 type s", "Widget B5 type s", "12.5 C5 type " }, sheet.Cells.Select(c => c.ToString()));
            // Column names come in column order, so AA follows C even though AA2 appears first in
            // the XML.
            Assert.Equal(new[] { "B", "C", "AA" }, sheet.ColumnNames);
            Assert.Equal(2, sheet.FirstRow);
            Assert.Equal(5, sheet.LastRow);
            // Rows is keyed by sheet row number, while RowIndex and ColumnIndex count positions:
            // row 5 is the second row present, and B is the first column name.
            ExcelCell widget = sheet.Rows[5][0];
            Assert.Equal(1, widget.RowIndex);
            Assert.Equal(0, widget.ColumnIndex);
            // Reading sheet 1 directly gives the same cells as the first entry of Sheets.
            Assert.Equal(sheet.Cells.Select(c => c.ToString()), book.ReadSheetCells(1).Select(c => c.ToString()));
            Assert.Null(book.Sheets[1].Cells);
        }
    }
}
