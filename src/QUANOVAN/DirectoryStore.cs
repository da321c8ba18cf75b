/*
 * Stores files in a local folder tree rooted at OriginalPath, to which most path methods append a
 * relative path by plain string joining. DirectoryStore resolves names to files: names whose first
 * folder is a key in PathMappings can be served by an AssemblyResourceSource, and in a Revit
 * folder a missing file may be opened through ZipDrive.OpenFromRfa. It also builds change listings
 * by walking subfolders and writes a text listing of one folder. DirectoryFile reads and writes
 * single files through ResolvedPath. A full write first calls Delete, which in upload stores with
 * IncludeSubfolders moves the old file to a backup name, then recreates the parent folder and
 * stamps the write time with retries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace QUANOVAN {
    public class DirectoryStore : StorageHandler {
        /// <summary>
        /// Being static, this table is shared by every DirectoryStore; OpenFileInternal matches its
        /// keys against the first folder of a requested name, so a name under Resources is looked
        /// up in the embedded source before disk.
        /// </summary>
        public static GalriVan.KeyedFlags<AssemblyResourceSource> PathMappings = new GalriVan.KeyedFlags<AssemblyResourceSource>() {
            // "Resources\name" is read from this library's embedded Resources folder.
            { "Resources", new AssemblyResourceSource("Resources", typeof(DirectoryStore), "QuoteNet") } };

        public override bool SupportsUpload {
            get { return true; }
        }

        public override int GetFileCount(string relativePath) {
            return GalriVan.FileHelper.CountFiles(OriginalPath + relativePath);
        }

        public DirectoryStore(string path) {

            if (!Directory.Exists(path)) {
                try  {
                    Directory.CreateDirectory(path); }
                catch (Exception e) {
                    // The first error is dropped only when the path is on J:, no J:\ root exists
                    // and MapJDrive returns true; in every other case, including a J: root that is
                    // already present, it is rethrown wrapped.
                    if (path.StartsWith("J:", StringComparison.CurrentCultureIgnoreCase) && !Directory.Exists("J:\\") && GalriVan.DriveMapper.MapJDrive()) {
                        // After mapping, the folder may already exist on the new drive, so
                        // creation is retried only when it is still missing.
                        if (!Directory.Exists(path)) {
                            try { Directory.CreateDirectory(path); }
                            catch (Exception e1) { throw new Exception("failed to create J mapping: " + path, e1); }    
                        }
                    }
                    else { throw new Exception("failed to create: " + path, e); }
                }
            }

            // Kept exactly as given; relative paths are appended with no separator added, so one
            // side must supply it.
            this.OriginalPath = path;
        }

        /// <summary>
        /// Case-sensitive exact match on Folder or SubPath; this gates the .rfa zip fallback in
        /// OpenFileInternal.
        /// </summary>
        private bool IsRevit() {
            if (this.Folder == "Revit") { return true; }
            if (this.SubPath == "Revit") { return true; }
            return false;
        }

        protected override VirtualFile OpenFileInternal(string fileName, bool allowZip, bool allowExternal) {

            // Mapping is tried only for external opens of a non-blank name; a name with a colon is
            // taken as drive-qualified and goes straight to disk.
            if (allowExternal && PathMappings.Count > 0 && !GalriVan.StringHelper.IsBlank(fileName) && !fileName.Contains(":")) {

                // A mapping key must be a first folder, so a bare name with no separator is mapped
                // only when the store has a Folder to put in front of it.
                if (!GalriVan.StringHelper.IsBlank(Folder) || fileName.Replace("/", "\\").Contains("\\")) {
                    string mappedName = fileName.Replace("/", "\\");
                    
                    string rootName;

                    if (GalriVan.StringHelper.IsBlank(Folder)) {
                        // With no Folder, Resources/a.txt becomes Resources\a.txt with root
                        // Resources.
                        rootName = GalriVan.StringHelper.LeftOf(mappedName, "\\");
                    }
                    else {
                        // With a Folder, the root is the Folder's first segment and the name is
                        // joined under Folder without doubling a leading separator; Folder
                        // Resources\img and name x.png give Resources\img\x.png with root
                        // Resources.
                        rootName = GalriVan.StringHelper.LeftOf(Folder, "\\");
                        if (mappedName.StartsWith("\\")) { mappedName = Folder + mappedName; }
                        else { mappedName = Folder + "\\" + mappedName; }

                    }

                    if (PathMappings.ContainsKey(rootName)) {
                        // A null from the source falls through to the ordinary disk file below.
                        VirtualFile mapped = PathMappings[rootName].GetFile(this, mappedName);
                        if (mapped != null) {
                            return mapped;
                        }
                    }
                }

            }

            // The file keeps the unmapped name as passed, not mappedName.
            DirectoryFile file = new DirectoryFile(this, fileName);
            // A missing Revit file not itself named .zip is offered to ZipDrive.OpenFromRfa; if
            // that returns null, the missing plain file is returned.
            if (allowZip && IsRevit()) {
                if (!file.Exists()) {
                    if (!fileName.ToLower().EndsWith(".zip")) {
                        VirtualFile zipped = ZipDrive.OpenFromRfa(this, file, fileName);
                        if (zipped != null) {
                            return zipped;
                        }
                    }
                }
            }

            return file;
        }

        public override bool Exists(bool refresh = false) {
            // Checks the disk on every call and caches the result in ExistsFlag.
            this.ExistsFlag = Directory.Exists(this.OriginalPath);
            return ExistsFlag.GetValueOrDefault();
        }

        /// <summary>
        /// Replaces listing.Entries with the folders changed after since; the root is listed, with
        /// its time only, when it changed itself.
        /// </summary>
        protected override void LoadListing(DirectoryListing listing, DateTime since) {
            DirectoryInfo root = new DirectoryInfo(this.OriginalPath);
            listing.Entries = new List<FileEntry>();
            if (root.LastWriteTimeUtc > since) {
                listing.Entries.Add(new FileEntry(root.LastWriteTimeUtc));
            }
            LoadListing(listing, since, "", root, true, 0);
        }

        /// <summary>
        /// Walks every non-excluded subfolder depth first. Only folders written after since are
        /// added, but all are descended into, as a change deeper down need not update a parent's
        /// time.
        /// </summary>
        private void LoadListing(DirectoryListing listing, DateTime since, string prefix, DirectoryInfo dir, bool isRoot, int level) {
            // The root adds no name, so prefixes are relative to OriginalPath: root, then A, then
            // B gives A and then A\B, each name passed through ExtensionFilter.Capitalize.
            if (!isRoot) {
                if (prefix.Length > 0) { prefix += "\\"; }
                prefix += ExtensionFilter.Capitalize(dir.Name);
            }
            // Progress is logged for levels 1 and 2 only.
            if (level < 3 && level > 0) { Console.WriteLine("Processing (" + level + "): " + prefix); }

            List<DirectoryInfo> directories = new List<DirectoryInfo>();

            foreach (DirectoryInfo child in dir.EnumerateDirectories()) {
                // Names are lowercased before the lookup, so ExcludedNames must hold lowercase
                // entries.
                if (!ExcludedNames.Contains(child.Name.ToLower())) {
                    if (child.LastWriteTimeUtc <= since) {
                        //no need to do anything if the folder is not changed
                        directories.Add(child);
                    }
                    else {
                        // Logged only on incremental runs, when since is later than MinValue.
                        if (since > DateTime.MinValue) { Console.WriteLine("             Detected updated folder " + prefix + "\\" + child.Name + "  " + GalriVan.DateFormatter.Format(child.LastWriteTimeUtc, "", "", "_")); }
                        listing.Entries.Add(new FileEntry(prefix, child));
                        directories.Add(child);
                    }
                }
            }
            // Recursion starts only after this folder's enumeration is finished.
            foreach (DirectoryInfo child in directories) {
                LoadListing(listing, since, prefix, child, false, level + 1);
            }
        }

        /// <summary>
        /// Lists one folder: subfolders as name||time, then files as name|length|time, with times
        /// from DateTime.ToBinary; excludeFilter is applied through SetExcludeFilter before
        /// ExcludedExtensions is read.
        /// </summary>
        public override string ReadText(string path, string excludeFilter) {
            NormalizePath(ref path);

            SetExcludeFilter(excludeFilter);

            System.Text.StringBuilder text = new System.Text.StringBuilder(1000);

            DirectoryInfo root = new DirectoryInfo(this.OriginalPath + path);

            foreach (DirectoryInfo child in root.EnumerateDirectories()) {
                if (!ExcludedNames.Contains(child.Name.ToLower())) {
                    text.AppendLine(child.Name + "||" + child.LastWriteTimeUtc.ToBinary().ToString());
                }
            }

            foreach (FileInfo file in root.GetFiles()) {
                string name = file.Name;
                // A name without a dot keeps this placeholder as its extension.
                string ext = "#$%^";

                int index = name.LastIndexOf(".");
                // The extension is the text after the last dot, without the dot: a.b.txt gives
                // txt.
                if (index >= 0) { ext = name.Substring(index + 1); }

                if (!ExcludedExtensions.Contains(ext)) {
                    text.AppendLine(name + "|" + file.Length.ToString() + "|" + file.LastWriteTimeUtc.ToBinary().ToString());
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// With isFullPath the path is used as it is; DirectoryFile passes an absolute parent
        /// folder this way.
        /// </summary>
        public override void CreateDirectory(string path, bool isFullPath = false) {
            NormalizePath(ref path);

            string p;
            if (isFullPath) { p = path; }
            else { p = this.OriginalPath + path; }

            if (!Directory.Exists(p)) {
                try { Directory.CreateDirectory(p); }
                catch (Exception e) { throw new Exception("failed to create: " + p, e); }
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override void SetLastWriteTime(string path, DateTime utc) {
            // MinValue means no time was given, and a missing folder or a failed stamp is ignored.
            NormalizePath(ref path);

            if (utc == DateTime.MinValue) { return; }
            DirectoryInfo di = new DirectoryInfo(this.OriginalPath + path);
            if (di.Exists) {
                try { di.LastWriteTimeUtc = utc; }
                catch { }
            }
        }

        public override void DeleteDirectory(string path) {
            NormalizePath(ref path);

            // Deletes recursively; Directory.Delete throws when the folder is missing.
            Directory.Delete(this.OriginalPath + path, true);
        }

        /// <summary>
        /// Null becomes empty and one trailing forward slash is dropped, so a/b/ becomes a/b;
        /// backslashes are left alone.
        /// </summary>
        private void NormalizePath(ref string path) {
            if (string.IsNullOrEmpty(path)) {
                path = "";
            }

            if (path.EndsWith("/")) {
                path = path.Substring(0, path.Length - 1);
            }
        }

        public override bool Exists(string path) {
            NormalizePath(ref path);

            bool exists = Directory.Exists(this.OriginalPath + path);

            if (!exists) {
                int index = path.LastIndexOf(".");
                int index2 = path.LastIndexOf("\\");

                // Falls back to a file check only when the last dot comes after the last backslash
                // and not at index 0: sub\x.txt is checked, sub.d\x and .cfg are not.
                if (index > 0 && index > index2) {
                    exists = File.Exists(OriginalPath + path);
                }
            }

            return exists;
        }

        /// <summary>
        /// Returns bare file names, or an empty array when the folder does not exist.
        /// </summary>
        public override string[] GetFiles(string path, string searchPattern) {
            List<string> names = new List<string>();
            if (Directory.Exists(this.OriginalPath + path)) {
                foreach (string file in Directory.EnumerateFiles(OriginalPath + path, searchPattern)) {
                    names.Add(System.IO.Path.GetFileName(file));
                }
            }
            return names.ToArray();
        }
    }

    public class DirectoryFile : VirtualFile {

        public DirectoryStore Owner;

        public override StorageHandler Directory {
            get { return Owner; }
        }

        public DirectoryFile(DirectoryStore owner, string fileName) {
            this.Owner = owner;
            // FullPath keeps the name as passed; disk access goes through ResolvedPath.
            this.FullPath = fileName;
        }

        public override bool Exists() {
            // A missing store root makes every file report missing.
            if (!Owner.Exists()) { return false; }
            return File.Exists(ResolvedPath);
        }

        /// <summary>
        /// maxBytes at 0 or less means the whole file; otherwise up to maxBytes are returned from
        /// position, or an empty array when position is at or past the end.
        /// </summary>
        public override byte[] ReadBytes(int maxBytes = 0, long position = 0) {

            FileInfo fi = new FileInfo(ResolvedPath);

            bool isFullRead = false;

            // Whole reads of files over the 32 MB limit switch to chunked reads into one buffer
            // sized to the whole file, starting at 0.
            if (maxBytes <= 0 && fi.Exists && fi.Length > GalriVan.MathHelpers.FromMegabytes(32)) {
                isFullRead = true;
                maxBytes = 32 * 1024 * 1024;
                position = 0;
            }

            if (maxBytes > 0) {
                if (fi.Length > position) {
                    using (FileStream fs = File.OpenRead(ResolvedPath)) {
                        fs.Position = position;
                        long remaining = fs.Length - fs.Position;
                        int count;
                        // Capped by what is left: a 100-byte file with position 90 and maxBytes 50
                        // gives count 10.
                        if (remaining > maxBytes) { count = maxBytes; } else { count = (int)remaining; }
                        byte[] buffer;
                        if (isFullRead) { buffer = new byte[fs.Length]; }
                        else { buffer = new byte[count]; }

                        int offset;

                        if (count > 0) {
                            offset = 0;
                            fs.Read(buffer, offset, count);
                            remaining -= count;
                            // Each pass reads the next chunk after the previous one: an 80 MiB
                            // file is read as 32, 32 and 16 MiB at offsets 0, 32 and 64 MiB.
                            while (isFullRead && remaining > 0) {
                                offset = offset + count;
                                if (remaining > maxBytes) { count = maxBytes; } else { count = (int)remaining; }
                                fs.Read(buffer, offset, count);
                                remaining -= count;
                            }
                        }

                        fs.Close();

                        return buffer;
                    }

                }
                else {
                    return new byte[0];
                }
            }
            else {
                // Files at or under the limit are read in one call.
                return File.ReadAllBytes(ResolvedPath);
            }
        }

        public override void Delete() {
            if (File.Exists(ResolvedPath)) {

                // Here the file is moved to a backup name, not deleted. When DatedCachePath is
                // taken, suffixes are added before the last dot one after another: f.rvt, then
                // f_1.rvt, then f_1_2.rvt.
                if (Directory.SupportsUpload && Directory.IncludeSubfolders) {
                    string rbak = DatedCachePath;
                    int ct = 0;
                    while (File.Exists(rbak)) {
                        ct++;
                        int index = rbak.LastIndexOf(".");
                        // A backup name without a dot cannot take a suffix, so the old backup is
                        // deleted to free the name.
                        if (index < 0) {
                            File.Delete(rbak);
                            break;
                        }
                        rbak = rbak.Substring(0, index) + "_" + ct + rbak.Substring(index);
                    }
                    try {
                        File.Move(ResolvedPath, rbak);
                        // After a short pause, any copy still at the original path is removed.
                        System.Threading.Thread.Sleep(250);
                        if (File.Exists(ResolvedPath)) { File.Delete(ResolvedPath); }
                    }
                    catch (Exception e) { Console.WriteLine("*Failed to move preexisting backup file " + ResolvedPath + " ==>> " + e.Message); }
                    // Returns without the numbered-zip cleanup below.
                    return;
                }

                File.Delete(ResolvedPath);
                // Also removes numbered parts f_001.zip, f_002.zip and so on up to f_099.zip,
                // stopping at the first one that is missing.
                if (ResolvedPath.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase)) {
                    for (int ct = 1; ct < 100; ct++) {
                        string rbak = ResolvedPath.Substring(0, ResolvedPath.Length - 4) + "_" + ct.ToString("D3") + ".zip";
                        if (File.Exists(rbak)) { File.Delete(rbak); } else { break; }
                    }
                }
            }
        }

        public override void WriteBytes(byte[] data, DateTime utc, bool setTime = true, long position=0) {
            // Any position above 0 appends at the current end: position 10 on a 500-byte file
            // writes at byte 500. Empty data is a no-op, and no time is stamped.
            if (position>0) {
                if (data.Length == 0) { return; }
                using (FileStream fs = OpenWriteWithRetry(ResolvedPath)) {
                    fs.Position = fs.Length;
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                    fs.Close();
                }
            }
            else {
                // The parent folder is taken up to the last backslash of ResolvedPath and created
                // as a full path.
                this.Delete();
                this.Owner.CreateDirectory(ResolvedPath.Substring(0, ResolvedPath.LastIndexOf('\\')), true);

                // Data over 64 MB is written in 32 MiB chunks, with a flush after each one.
                if (data.Length > GalriVan.MathHelpers.FromMegabytes(64)) {
                    int remaining = data.Length;

                    using (FileStream fs = OpenWriteWithRetry(ResolvedPath)) {
                        // The old file is still there when its backup move failed, so it is
                        // emptied first; no stale bytes may remain past the new data.
                        fs.SetLength(0);
                        fs.Position = 0;

                        int offset = 0;
                        int count = 32 * 1024 * 1024;
                        while (offset < data.Length) {
                            if (count > remaining) { count = remaining; }
                            fs.Write(data, offset, count);
                            fs.Flush();
                            offset += count;
                            remaining -= count;
                        }
                        fs.Close();
                    }

                }
                else {
                    File.WriteAllBytes(ResolvedPath, data);
                }

            }

            // MinValue skips stamping, leaving the time set by the write.
            if (utc == DateTime.MinValue) { return; }
            StampFileWithRetry(ResolvedPath, utc);
        }

        /// <summary>
        /// async void: the caller cannot await completion or catch errors; progress through
        /// onProgress is the only signal, reported as a 0 to 100 percentage. An error is written
        /// to the console here, as nothing could catch it and it would end the process.
        /// </summary>
        public override async void WriteBytesWithProgress(byte[] data, DateTime utc, bool setTime = true, long position = 0, Action<int> onProgress = null) {

            try {
                await Task.Run(() => {

                    if (position > 0) {
                        if (data.Length == 0) { return; }
                        using (FileStream fs = OpenWriteWithRetry(ResolvedPath)) {
                            fs.Position = fs.Length;
                            fs.Write(data, 0, data.Length);
                            fs.Flush();
                            fs.Close();
                        }
                    }
                    else {
                        this.Delete();
                        this.Owner.CreateDirectory(ResolvedPath.Substring(0, ResolvedPath.LastIndexOf('\\')), true);

                        // Unlike WriteBytes, the full write is always chunked, whatever the size.
                        int remaining = data.Length;

                        using (FileStream fs = OpenWriteWithRetry(ResolvedPath)) {
                            // The old file is still there when its backup move failed, so it is
                            // emptied first; no stale bytes may remain past the new data.
                            fs.SetLength(0);
                            fs.Position = 0;

                            int offset = 0;
                            int count = 32 * 1024 * 1024;

                            while (offset < data.Length) {
                                if (count > remaining) { count = remaining; }
                                fs.Write(data, offset, count);
                                fs.Flush();
                                offset += count;
                                remaining -= count;
                                // The long cast keeps offset * 100 from overflowing int; an 80 MiB
                                // write reports 40, 80 and 100.
                                onProgress?.Invoke((int)((long)offset * 100 / data.Length));
                            }

                            fs.Close();
                        }


                    }

                    // These returns end only the task body, not the outer method.
                    if (utc == DateTime.MinValue) { return; }
                    StampFileWithRetry(ResolvedPath, utc);
                    return;

                } );
            }
            catch (Exception e) { Console.WriteLine("*Failed to write " + ResolvedPath + " ==>> " + e.Message); }
        }

        /// <summary>
        /// Tries up to 100 times with 300 ms between attempts, about 30 seconds, retrying on any
        /// exception. File.OpenWrite keeps existing content, so callers set the position or length
        /// themselves.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private static FileStream OpenWriteWithRetry(string filePath) {
            int ct = 100;
            while (ct > 0) {
                if (ct < 100) { System.Threading.Thread.Sleep(300); }
                ct--;
                try { return File.OpenWrite(filePath); }
                catch { continue; }
            }
            throw new Exception("Failed to get a OpenWrite FileStream for: " + filePath);
        }

        /// <summary>
        /// Uses the same retry schedule as OpenWriteWithRetry and throws after 100 failed attempts.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private static void StampFileWithRetry(string filePath, DateTime utc) {
            FileInfo fi = new FileInfo(filePath);
            int ct = 100;
            while (ct > 0) {
                if (ct < 100) { System.Threading.Thread.Sleep(300); }
                ct--;
                try { fi.LastWriteTimeUtc = utc; }
                catch { continue; }
                return;
            }
            throw new Exception("Failed to Time stamp file: " + filePath);
        }

        public override void SetLastWriteTime(DateTime utc, bool setTime = true) {
            // Unlike StampFileWithRetry, there is no retry here; a missing file is ignored, and
            // errors propagate.
            if (utc == DateTime.MinValue) { return; }
            FileInfo fi = new FileInfo(ResolvedPath);
            if (fi.Exists) { fi.LastWriteTimeUtc = utc; }
        }

        public override long GetLength() {
            FileInfo fi = new FileInfo(ResolvedPath);
            // A missing file reports 0, the same as an empty one.
            if (fi.Exists) { return fi.Length; }
            return 0;
        }

        public override DateTime GetLastWriteTime() {
            FileInfo fi = new FileInfo(ResolvedPath);
            if (fi.Exists) { return fi.LastWriteTimeUtc; }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Only compares length and time and changes nothing; true means the
        /// file already matches.
        /// </summary>
        public override bool HasSizeAndTime(long size, DateTime utc) {
            // A missing file reports length 0 and time MinValue, so it matches only those values;
            // times must be equal to the tick.
            if (GetLength() == size && GetLastWriteTime() == utc) { return true; }
            return false;
        }
    }
}
