/*
 * Turns configured storage locations into handler objects and gives them a shared base for opening
 * files, applying exclusion filters and building directory listings. CreateHandler normalizes each
 * path: a web root becomes an ImageHandler.ashx query, a wildcard takes the folder name, and a
 * relative local path is rooted at the current folder. BuildHandler then picks a WebDrive for
 * http(s) roots and a DirectoryStore otherwise, or a MirrorStore over two handlers when the path
 * holds a "|". Listings and background jobs live in static tables keyed by the caller's key and
 * shared by every handler, and EnumerateDirectories fills them either directly or through a job
 * that callers poll. CadFallbackStorage serves .jpg and .txt requests from an image store,
 * regenerating them from a matching .dwg drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Linq;

using GalriVan;
using Newtonsoft.Json;
using System.Drawing.Drawing2D;

using System.IO.Compression;


namespace QUANOVAN
{
    static class PathExtensions
    {
        /// <summary>
        /// Null or empty gives "". Otherwise the path is trimmed and ends in exactly one added
        /// backslash, so " C:\a " becomes "C:\a\".
        /// </summary>
        internal static string EnsureTrailingBackslash(this string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            path = path.Trim();
            if (!path.EndsWith("\\"))
                path += "\\";
            return path;
        }

        /// <summary>An http: or https: root, kept by a WebDrive.</summary>
        internal static bool IsWebPath(this string path)
        {
            return path.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https:", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Derived stores supply the abstract members, while this base cleans file names, keeps the
    /// exclusion lists and manages the shared listing cache.
    /// </summary>
    public abstract class StorageHandler
    {
        /// <summary>
        /// Passes StorageRoot.None, an empty folder name and an empty access string, so the path
        /// alone decides the handler type.
        /// </summary>
        public static StorageHandler CreateFromPath(string path)
        {
            return CreateHandler(StorageRoot.None, "", path, "");
        }
        /// <summary>
        /// Each part of a "|" path is normalized on its own with a fresh copy of the folder name,
        /// because NormalizePath may clear name through ref. A name that survives is appended as a
        /// subfolder. For example, name "Docs" and path @"C:\a|D:\b" give @"C:\a\Docs\|D:\b\Docs\".
        /// </summary>
        public static StorageHandler CreateHandler(StorageRoot root, string name, string path, string access)
        {
            if (path.Contains("|"))
            {
                string[] paths = path.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                path = "";
                var folderName = name;
                foreach (var part in paths)
                {
                    name = folderName;
                    string rootPath = NormalizePath(root, part, ref name);
                    if (path.Length > 0) path += "|";
                    if (!name.IsNullOrEmpty()) path += rootPath + name + "\\";
                    else path += rootPath;
                }
                // The name passed on is whatever the last part left behind.
                return BuildHandler(access, root, name, path);
            }
            else
            {
                path = NormalizePath(root, path, ref name);
                // A name that NormalizePath did not consume is appended here without a trailing
                // backslash; BuildHandler adds it through EnsureTrailingBackslash.
                return BuildHandler(access, root, name, path + name);
            }
        }
        public static string NormalizePath(StorageRoot root, string path, ref string name)
        {
            if (name == StorageFolder.None.ToString() || name.ToUpper()== "CUSTOM" || name.ToUpper()=="BACKUP")
                name = "";

            // transform the path into a standard web command

            // if the path doesn't have "webio=", add the http directive
            int x = path.ToLower().IndexOf("webio=");
            // A path that already carries "webio=" is taken as a finished command and left as it
            // is.
            if (x < 0 && path.IsWebPath())
            {
                if (!path.EndsWith("/")) path += "/";
                path += "ImageHandler.ashx?";
                // The OBRINIAFiles root is the one root that sends no root= parameter.
                if (root != StorageRoot.OBRINIAFiles)
                    path += "root=" + root.ToString() + "&";
                path += "webio=";
                // place the name here and force it into the path
                if (name.Contains(":") || root == StorageRoot.OBRINIAUser)
                {
                    path += name;
                    name = "";
                }
            }

            // finish by ensuring the name is handled as a path or as a path with wild *
            // if the name has a colon, use it as the path
            x = name.IndexOf(":");
            // A name with a colon counts as a full path and replaces the configured one, so "E:/x"
            // becomes "E:\x".
            if (x >= 0)
            {
                path = name.Replace("/", "\\");
                name = "";
            }
            else
            {
                // otherwise, if the path has a wildcard, replace it with the name
                x = path.IndexOf("*");
                // Only the first "*" takes the name, so "C:\data\*" with name "Docs" becomes
                // "C:\data\Docs" before the backslash is added.
                if (x >= 0)
                {
                    path = path.Substring(0, x) + name + path.Substring(x + 1);
                    name = "";
                }
            }
            if (!path.EndsWith("\\")) path += "\\";
            // a relative folder is taken from the current folder, as the file calls would take it
            if (!path.IsWebPath()) path = Path.Combine(Environment.CurrentDirectory, path);
            return path;
        }

        /// <summary>
        /// Both parts of a dual path come from the lowercased copy, so each sub-handler's
        /// OriginalPath is lowercase, while a single handler keeps the path's original case.
        /// </summary>
        public static StorageHandler BuildHandler(string access, StorageRoot root, string folderName, string fullPath)
        {
            fullPath = fullPath.Trim();
            string path = fullPath.EnsureTrailingBackslash();
            StorageHandler handler;

            string lowerPath = path.ToLower();
            if (lowerPath.Contains("|"))
            {
                // handle two drives for backup, copy, compare, etc
                string[] paths = lowerPath.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                // Exactly two non-empty parts are accepted, so a lone "|" or three drives throws.
                if (paths.Count() != 2)
                {
                    throw new Exception("Invalid setup drive1|drive2 for a dual drive.");
                }
                StorageHandler io1;
                if (paths[0].IsWebPath())
                    io1 = new WebDrive(paths[0], access);
                else
                {
                    io1 = new DirectoryStore (paths[0]);
                    // A folder name is applied only when the store's own constructor left Folder
                    // empty.
                    if (io1.Folder.IsNullOrEmpty())
                    io1.Folder = folderName; 
                }
                io1.OriginalPath = paths[0];
                io1.LowerPath = paths[0].ToLower();
                StorageHandler io2;
                if (paths[1].IsWebPath())
                    io2 = new WebDrive(paths[1], access);
                else
                {
                    io2 = new DirectoryStore (paths[1]);
                    if (io2.Folder.IsNullOrEmpty())
                        io2.Folder = folderName; 
                }
                io2.OriginalPath = paths[1];
                io2.LowerPath = paths[1].ToLower();

                io1.Root = root; io2.Root = root;

                return new MirrorStore (io1, io2);
            }

            // if not a dual drive, assume a single drive
            if (lowerPath.IsWebPath())
            {
                handler = new WebDrive (path, access);
            }
            else
            {
                handler = new DirectoryStore (path);
                if (handler.Folder.IsNullOrEmpty())
                handler.Folder = folderName; 
            }
            // LowerPath is what OpenFile strips from incoming names and what EnumerateDirectories
            // stamps on listings to tell paths apart.
            handler.OriginalPath = path;
            handler.LowerPath = lowerPath;
            handler.Root = root;
            return handler;
        }
    
        /// <summary>
        /// Allows both creation and overwrite. CadFallbackStorage overrides only this overload.
        /// </summary>
        public virtual VirtualFile OpenFile(string fileName)
        {
            return OpenFile(fileName, true, true);
        }
        /// <summary>
        /// A name that starts with the handler's path is made relative, so LowerPath "c:\data\"
        /// turns "C:\Data\Docs\a.txt" into "Docs\a.txt". An empty result throws. A name still
        /// holding a colon or ending in a backslash is redirected to "Documents\MapFileError.txt",
        /// and one leading backslash is dropped before the derived store opens the file.
        /// </summary>
        public VirtualFile OpenFile(string fileName, bool allowCreate, bool allowOverwrite = true)
        {
            if (string.IsNullOrEmpty(fileName)) throw new Exception("FileIO, filename is required!");
            if (LowerPath != null && fileName.ToLower().StartsWith(LowerPath)) fileName = fileName.Substring(LowerPath.Length);
            fileName = fileName.Trim();
            if (string.IsNullOrEmpty(fileName)) throw new Exception("FileIO, filename is required!");
            if (fileName.IndexOf(":") >= 0 || fileName.EndsWith("\\"))
            {
                fileName = "Documents\\MapFileError.txt"; // File name required
            }
            if (fileName.StartsWith("\\")) fileName = fileName.Substring(1);
            return OpenFileInternal(fileName, allowCreate, allowOverwrite);
        }

        /// <summary>
        /// An empty filter takes the "revitskip" config entry for a revit folder or a path holding
        /// "revit:", and the "mediaskip" entry otherwise. An unchanged filter returns early and
        /// keeps the parsed lists. "*.tmp,.bak,thumbs" gives the extensions tmp and bak and the
        /// name thumbs.
        /// </summary>
        public void SetExcludeFilter(string filter)
        {
            if (filter == null) filter = "";
            if (filter.Length == 0)
            {
                if (Folder.ToLower() == "revit" || LowerPath.Contains("revit:"))
                {
                    filter = AppResources.Config["revitskip"];
                }
                else
                {
                    filter = AppResources.Config["mediaskip"];
                }
            }
            if (ExcludeFilter == filter) return;
            ExcludeFilter = filter;
            ExcludedExtensions.Clear();
            ExcludedNames.Clear();

            if (!filter.IsNullOrEmpty())
            {
                string[] vs = filter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in vs)
                {
                    if (s.StartsWith("*."))
                    {
                        // *.ext goes to the extension list
                        ExcludedExtensions.Add(s.Substring(2).ToLower());
                    }
                    else if (s.StartsWith("."))
                    {
                        // .ext goes to the extension list too
                        ExcludedExtensions.Add(s.Substring(1).ToLower());
                    }
                    else
                    {
                        // all others are contains checks
                        ExcludedNames.Add(s.ToLower());
                    }
                }
            }
        }
        /// <summary>
        /// The first segment becomes Folder and the rest becomes SubPath, with forward slashes and
        /// without the trailing backslash. "\Docs\a\b\" gives Folder "Docs" and SubPath "a/b", each
        /// URL-encoded when asked.
        /// </summary>
        protected void ParsePath(string path, bool urlEncode)
        {
            if (path.StartsWith("\\")) path = path.Substring(1);
            int x = path.IndexOf("\\");
            if (x > 0)
            {
                SubPath = path.Substring(x + 1);
                if (SubPath.EndsWith("\\")) SubPath = SubPath.Substring(0, SubPath.Length - 1);
                SubPath = SubPath.Replace("\\", "/");
                if (urlEncode) SubPath = GalriVan.StringHelper.UrlEncode(SubPath);
                path = path.Substring(0, x);
            }
            else SubPath = "";
            Folder = path;
            if (urlEncode) Folder = GalriVan.StringHelper.UrlEncode(Folder);
        }
        /// <summary>
        /// Joins Folder and SubPath with "/" and adds a trailing slash, so the example above gives
        /// "Docs/a/b/".
        /// </summary>
        public string WebPath
        {
            get
            {
                if (Folder.IsNullOrEmpty())
                {
                    if (!SubPath.IsNullOrEmpty()) return SubPath + "/";
                    return "";
                }
                string path = Folder;
                if (!SubPath.IsNullOrEmpty()) path += "/" + SubPath;
                return path + "/";
            }
        }
        public string GetOriginalPath()
        {
            return OriginalPath;
        }
        /// <summary>
        /// Ticks of zero or less mean "since the beginning", so everything is listed. Positive
        /// ticks are decoded with FromBinary, the counterpart of the ToBinary value in GetEntryKey.
        /// The filter is set before the listing so that exclusions apply to it.
        /// </summary>
        protected void LoadDirectory(DirectoryListing listing, long ticks, string filter)
        {
            DateTime since = DateTime.MinValue;
            if (ticks > 0) since = DateTime.FromBinary(ticks);
            SetExcludeFilter(filter);

            LoadListing(listing, since);
            return;
        }
        protected abstract VirtualFile OpenFileInternal(string fileName, bool allowCreate, bool allowOverwrite);
        public abstract bool Exists(bool refresh = false);
        public abstract string[] GetFiles(string path, string searchPattern);
        protected abstract void LoadListing(DirectoryListing listing, DateTime since);
        public abstract string ReadText(string path, string filter);
        public abstract void CreateDirectory(string path, bool force = false);
        public abstract int GetFileCount(string filePattern);
        /// <summary>
        /// Returns the entry count when a listing is ready, 0 after a clear, and -1 while a
        /// background job is running or has just started, so async callers repeat the call with the
        /// same key. An existing job is discarded when it is older than four hours, when clear is
        /// set, or when it was built for a different LowerPath; a finished job's listing moves into
        /// Listings.
        /// </summary>
        public virtual int EnumerateDirectories(string key, long ticks, bool clear, bool runAsync, string filter)
        {
            Console.WriteLine("Processing EnumerateDirectories " + key + " from ticks " + ticks.ToString());

            if (runAsync)
            {
                lock (Jobs)
                {
                    if (Jobs.ContainsKey(key))
                    {
                        GalriVan.BackgroundJob bw = Jobs[key];
                        DirectoryListing jobListing = bw.Tag as DirectoryListing;
                        if ((DateTime.UtcNow.Subtract(bw.StartedUtc).TotalHours > 4) | clear || jobListing.Path != LowerPath)
                        {
                            // restarting the work
                            if (bw != null && bw.WorkerThread != null) bw.WorkerThread.Abort();
                            Jobs.Remove(key);
                        }
                        else
                        {
                            // if the job is done, send results back
                            if (bw.IsDone)
                            {
                                // load the prepared job into the cache
                                Jobs.Remove(key);
                                Listings[key] = jobListing;
                                return jobListing.Entries.Count;
                            }
                            else return -1; // -1 starts next step
                        }
                    }
                }
            }
            // Clearing drops the cached listing and loads nothing. In async mode this comes after
            // any old job has been removed.
            if (clear)
            {
                if (Listings.ContainsKey(key)) Listings.Remove(key);
                return 0;
            }
            // The path is stamped on the listing so that a later call under the same key can tell
            // that it came from another location.
            DirectoryListing listing = new DirectoryListing();
            listing.Path = LowerPath;
            if (runAsync)
            {
                // start bgwork
                GalriVan.BackgroundJob bwWorker = new GalriVan.BackgroundJob();
                bwWorker.WorkerReportsProgress = true;
                bwWorker.WorkerSupportsCancellation = false;
                bwWorker.Tag = listing;
                lock (Jobs)
                {
                    // The job is registered under the lock before it starts, so a concurrent call
                    // finds it and gets -1 instead of starting a second one.
                    Jobs[key] = bwWorker;
                }
                bwWorker.DoWork += (object bwSender, System.ComponentModel.DoWorkEventArgs args) =>
                {
                    LoadDirectory(listing, ticks, filter);
                };
                bwWorker.Start();
                return -1; // one worker at a time
            }
            // The listing is cached under the key before loading, and the loading is done on the
            // caller's thread.
            Listings[key] = listing;
            LoadDirectory(listing, ticks, filter);
            return listing.Entries.Count;
        }
        /// <summary>
        /// Returns "folder\name|ticks", with the time encoded by ToBinary, or "" when the key is
        /// not cached or the index is out of range. For example, Folder "Docs" and Name "a.txt"
        /// give "Docs\a.txt|" followed by the ticks.
        /// </summary>
        public virtual string GetEntryKey(string key, int index)
        {
            if (Listings.ContainsKey(key))
            {
                DirectoryListing listing = Listings[key];
                if (index >= 0 && index < listing.Entries.Count)
                {
                    FileEntry entry = listing.Entries[index];
                    string fileName = entry.Name;
                    if (!entry.Folder.IsNullOrEmpty())
                    {
                        fileName = entry.Folder + "\\" + entry.Name;
                    }
                    return fileName + "|" + entry.Modified.ToBinary();
                }
            }
            return "";
        }
        public abstract void DeleteDirectory(string path);
        public abstract bool Exists(string path);
        public abstract void SetLastWriteTime(string path, DateTime utc);
        /// <summary>
        /// Empty hooks here; derived stores may override them.
        /// </summary>
        public virtual void NotifyModified(string key, DateTime utc)
        { }
        public virtual void NotifyRemoved(string key)
        { }

        public bool IncludeSubfolders { get; set; }
        public virtual bool SupportsUpload
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// One level by default; derived stores may report more.
        /// </summary>
        public virtual int MaxDepth
        {
            get
            {
                return 1;
            }
        }
        public bool IsLoaded { get; protected set; }
        public bool IsBusy { get; protected set; }
        public bool IsReady { get; protected set; }
        /// <summary>
        /// Combines the prefix and the name into a single, readable name
        /// </summary>
        public string DisplayName
        {
            // Gives "Prefix-Name", or only Prefix when Name is empty.
            get
            {
                if (string.IsNullOrEmpty(Name)) return Prefix ;
                else return Prefix  + "-" + Name;
            }
        }
   
        public string Name = "";
        protected string SubPath = "";
        public string Prefix ;
        protected string Folder;
        /// <summary>
        /// Static and keyed only by the caller's key, so every handler shares one cache, and keys
        /// must differ across locations.
        /// </summary>
        public static GalriVan.KeyedFlags<DirectoryListing> Listings = new GalriVan.KeyedFlags<DirectoryListing>() ;
        /// <summary>
        /// Every read and write of Jobs happens inside lock (Jobs).
        /// </summary>
        protected static GalriVan.KeyedFlags<GalriVan.BackgroundJob> Jobs = new GalriVan.KeyedFlags<GalriVan.BackgroundJob>();
        protected List<string> ExcludedNames = new List<string>();
        public List<string> ExcludedExtensions = new List<string>();
        public string ExcludeFilter = "";
        protected string OriginalPath;
        protected string LowerPath;

        protected System.Nullable<bool> ExistsFlag = null;
        /// <summary>
        /// The storage root this handler is connected to
        /// </summary>
        protected StorageRoot Root;
        /// <summary>
        /// Every handler starts with the configured prefix used by DisplayName.
        /// </summary>
        public StorageHandler()
        {
            Prefix  = AppResources.Config.Prefix;
        }
    }

    /// <summary>
    /// Apart from the one-argument OpenFile, every override passes straight to the files store.
    /// </summary>
    public class CadFallbackStorage : StorageHandler
    {
        private StorageHandler Files;
        private StorageHandler Images;

        public CadFallbackStorage(StorageHandler files, StorageHandler images)
        {
            Files = files; 
            Images = images; 
        }
        /// <summary>
        /// "plans\A1.jpg" looks for "plans\A1.dwg" in the files store. Without that drawing the
        /// request goes to the image store as it is. With the drawing, the jpg and txt are rebuilt
        /// when either is missing or its write time differs from the drawing's. Other extensions go
        /// to the files store. The extension match ignores case.
        /// </summary>
        public override VirtualFile OpenFile(string fileName)
        {
            // A JPG or TXT call is asking for a JPG or a TXT file
            if (fileName.EndsWith(".jpg", StringComparison.CurrentCultureIgnoreCase) ||
                fileName.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
            {
                string baseName = fileName.Substring(0, fileName.Length - 4);
                string fnDWG = baseName + ".dwg";

                VirtualFile fileDWG = Files.OpenFile(fnDWG);
                if (!fileDWG.Exists())
                {
                    // no drawing, fall back to the image store
                    return Images.OpenFile(fileName);
                }
                VirtualFile fileJPG = Images.OpenFile(baseName + ".jpg");
                VirtualFile fileTXT = Images.OpenFile(baseName + ".txt");
                if (!fileJPG.Exists() || fileJPG.GetLastWriteTime() != fileDWG.GetLastWriteTime() ||
                    !fileTXT.Exists() || fileTXT.GetLastWriteTime() != fileDWG.GetLastWriteTime())
                {
                    // regenerate the preview and the text from the drawing
                    string info;

                    // Each output is written only when the conversion produced it, and it is
                    // stamped with the drawing's time so that the next request's time comparison
                    // skips regeneration. An output that is not written leaves the check failing,
                    // so the next request converts again.
                    byte[] jpg = StorageLocations.ConvertToJpg(fileDWG.ReadBytes(0, 0), out info);
                    if (jpg != null)
                    {
                        fileJPG.WriteAndCount(jpg, null);
                        fileJPG.SetModifiedTime(fileDWG.GetLastWriteTime());
                    }
                    if (info != null)
                    {
                        fileTXT.WriteText(info);
                        fileTXT.SetModifiedTime(fileDWG.GetLastWriteTime());
                    }
                }
                // Once any regeneration is done, the file is always served from the image store.
                return Images.OpenFile(fileName);
            }
            return Files.OpenFile(fileName);
        }
        public override int GetFileCount(string filePattern)
        {
            return Files.GetFileCount(filePattern);
        }
        public override void CreateDirectory(string path, bool force = false)
        {
            Files.CreateDirectory(path, force);
        }
        public override string[] GetFiles(string path, string searchPattern)
        {
            return Files.GetFiles(path, searchPattern);
        }
        public override bool Exists(bool refresh = false)
        {
            return Files.Exists(refresh);
        }
        public override bool Exists(string path)
        {
            return Files.Exists(path);
        }
        public override string ReadText(string path, string filter)
        {
            return Files.ReadText(path, filter);
        }
        public override void DeleteDirectory(string path)
        {
            Files.DeleteDirectory(path);
        }
        public override void SetLastWriteTime(string path, DateTime utc)
        {
            Files.SetLastWriteTime(path, utc);
        }
        protected override VirtualFile OpenFileInternal(string fileName, bool allowCreate, bool allowOverwrite)
        {
            return null;
        }
        protected override void LoadListing(DirectoryListing listing, DateTime since)
        { 
        }
        static object SyncRoot = new object();
    }

}
