namespace QUANOVAN
{
    using GalriVan;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    #region EmbeddedResourceFile

    /// <summary>
    /// Provides import of file from embedded resources within an assembly.
    /// </summary>
    public class EmbeddedResourceFile : VirtualFile
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EmbeddedResourceFile(StorageHandler storage, AssemblyResourceSource storageArea
            , string fileName, out string resourceKey)
            : base()
        {
            _fileName = fileName;
            _storage = storage;
            _storageArea = storageArea;

            // The root always gets a trailing backslash so the folder part of the file name can be
            // appended directly.
            string tPath = StringHelper.EnsureEndsWith(_storageArea.RootPath, @"\");
            string tFName = _fileName;
            // Only the folder part has hyphens replaced below; the file name itself keeps its
            // hyphens.
            int idxSep = _fileName.LastIndexOf(@"\");
            if (idxSep >= 0)
            {
                // Leading backslashes are trimmed so the root's own trailing separator is not
                // doubled.
                tPath += StringHelper.TrimLeading(_fileName.Substring(0, idxSep + 1), @"\", StringComparison.CurrentCulture);
                tFName = _fileName.Substring(idxSep + 1);
            }

            // Builds a manifest-style name: hyphens in folders become underscores, separators
            // become dots, spaces become underscores. For example, root "App" with file "my-dir\a
            // b.txt" gives "App.my_dir.a_b.txt".
            string tKey = (tPath.Replace("-", "_") + tFName).Replace(@"\", ".").Replace(@" ", "_");
            resourceKey = tKey;
            // ResourceName stays null when no resource matches, which is what Exists reports.
            ResourceName = FindResourceName(storageArea.SourceAssembly, tKey);
        }

        /// <summary>
        /// Looks up the exact resource name in a per-assembly cache and returns null when it is
        /// absent.
        /// </summary>
        public static string FindResourceName(Assembly assembly, string name)
        {
            // The static buffer is shared by all instances, so filling and reading it happen under
            // one lock.
            lock (_assemblyResourceBuffer)
            {
                if (!_assemblyResourceBuffer.ContainsKey(assembly))
                {
                    var cache = new KeyedFlags<string>();
                    // The entry is stored before it is filled, but the lock keeps other threads
                    // from seeing it half built.
                    _assemblyResourceBuffer[assembly] = cache;
                    string[] names = assembly.GetManifestResourceNames();
                    foreach (string s in names)
                    {
                        cache[s] = s;
                    }
                }
                string found = null;

                // TryGetValue leaves found null on a miss, so callers receive null rather than an
                // exception.
                _assemblyResourceBuffer[assembly].TryGetValue(name, out found);
                return found;
            }
        }

        /// <summary>
        /// The bytes of the resource with that name, or whose name ends in "." and that name (the
        /// assembly's root namespace comes first); null when there is none. Without an assembly
        /// this library's own is searched.
        /// </summary>
        public static byte[] ReadResource(string name, Assembly assembly)
        {
            assembly = assembly ?? typeof(EmbeddedResourceFile).Assembly;
            string found = FindResourceName(assembly, name)
                ?? assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
            return found == null ? null : StreamUtils.ReadToEnd(assembly.GetManifestResourceStream(found), 4096);
        }

        #region Fields

        private AssemblyResourceSource _storageArea = null;

        private StorageHandler _storage = null;

        private string _fileName = null;

        /// <summary>
        /// The actual "file name" or embedded resource name as expressed by the assembly.
        /// </summary>
        public string ResourceName = null;

        /// <summary>
        /// used to cache resource name to assembly path.
        /// </summary>
        private static Dictionary<Assembly, KeyedFlags<string>> _assemblyResourceBuffer = new Dictionary<Assembly, KeyedFlags<string>>();

        #endregion

        public override StorageHandler Directory
        {
            get
            {
                return _storage;
            }
        }

        /// <summary>
        /// Checks for the existance of the file in the embedded resource.
        /// </summary>
        /// <returns></returns>
        public override bool Exists()
        {
            // Existence depends only on whether the resource name was found when the file was
            // constructed.
            return !StringHelper.IsNullOrEmpty(ResourceName);
        }

        /// <summary>
        /// Returns the write time of the assembly holding the resource.
        /// </summary>
        /// <returns></returns>
        public override DateTime GetLastWriteTime()
        {
            // Without a source area there is no assembly to date, so MinValue stands for
            // "unknown".
            if (_storageArea != null)
            {
                return _storageArea.LastWriteTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the size of the file in bytes.
        /// </summary>
        /// <returns></returns>
        public override long GetLength()
        {
            // The length comes from opening the resource stream, so ResourceName must have been
            // found first.
            using (System.IO.Stream aStr = _storageArea.SourceAssembly.GetManifestResourceStream(
                ResourceName))
            {
                return aStr.Length;
            }
        }

        /// <summary>
        /// Would compare the file size and time; not supported for embedded resources.
        /// </summary>
        /// <param name="size"></param>
        /// <param name="fileWriteTimeUtc"></param>
        public override bool HasSizeAndTime(long size, DateTime fileWriteTimeUtc)
        {
            throw new NotSupportedException("Embedded resources are read only.");
        }

        /// <summary>
        /// Returns a byte array of the file contents.
        /// </summary>
        /// <param name="maxBytes"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override Byte[] ReadBytes(int maxBytes = 0, long offset = 0)
        {
            // This reads the whole resource on every call; maxBytes and offset are not used here.
            return StreamUtils.ReadToEnd(_storageArea.SourceAssembly.GetManifestResourceStream(
                ResourceName), 4096);
        }

        /// <summary>
        /// Not supported for embedded resources.  Read only.
        /// </summary>
        public override void Delete()
        {
            throw new NotSupportedException("Embedded resources are read only.");
        }

        /// <summary>
        /// Not supported for embedded resources.  Read only.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileWriteTimeUtc"></param>
        /// <param name="setTime"></param>
        /// <param name="offset"></param>
        public override void WriteBytes(Byte[] data,
            DateTime fileWriteTimeUtc, bool setTime = true, long offset = 0)
        {
            throw new NotSupportedException("Embedded resources are read only.");
        }

        /// <summary>
        /// Not supported for embedded resources.  Read only.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileWriteTimeUtc"></param>
        /// <param name="setTime"></param>
        /// <param name="offset"></param>
        /// <param name="progressReportingCallback"></param>
        public override void WriteBytesWithProgress(Byte[] data, DateTime fileWriteTimeUtc, bool setTime = true,
            long offset = 0, Action<int> progressReportingCallback = null)
        {
            throw new NotSupportedException("Embedded resources are read only.");
        }

        /// <summary>
        ///  Not supported for embedded resources.  Read only.
        /// </summary>
        /// <param name="fileWriteTimeUtc"></param>
        /// <param name="setTime"></param>
        public override void SetLastWriteTime(DateTime fileWriteTimeUtc, bool setTime = true)
        {
            throw new NotSupportedException("Embedded resources are read only.");
        }

    }

    #endregion
}
