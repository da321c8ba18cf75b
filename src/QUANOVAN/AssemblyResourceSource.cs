namespace QUANOVAN
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Information about an assembly files.
    /// </summary>
    public class AssemblyResourceSource
    {
        /// <summary>
        /// All parameters are stored as given; no lookup happens until GetFile is called.
        /// </summary>
        public AssemblyResourceSource(string name, Assembly assembly, string rootPath
            , string fallbackRoot = null, bool skipRootLookup = false,
            Func<bool, string, string> fileNameCorrectionCallback = null)
        {
            Name = name;
            SourceAssembly = assembly;
            RootPath = rootPath;
            FallbackRoot = fallbackRoot;
            SkipRootLookup = skipRootLookup;
            _fileNameCorrectionCallback = fileNameCorrectionCallback;
        }

        /// <summary>
        /// Convenience overload that takes the assembly from the type.
        /// </summary>
        public AssemblyResourceSource(string name, Type type, string rootPath
            , string fallbackRoot = null, bool skipRootLookup = false,
            Func<bool, string, string> fileNameCorrectionCallback = null)
            : this(name, type.Assembly, rootPath, fallbackRoot, skipRootLookup, fileNameCorrectionCallback)
        {

        }


        #region Properties
        public string Name;

        /// <summary>
        /// The assembly holding the embedded resources.
        /// </summary>
        public Assembly SourceAssembly;

        /// <summary>
        /// The resource name space the files are located under.
        /// </summary>
        public string RootPath;

        /// <summary>
        /// A storage path used when the file is not found in the assembly.
        /// </summary>
        public string FallbackRoot;

        /// <summary>
        /// If true then the assembly is not searched and only the fallback is used.
        /// </summary>
        public bool SkipRootLookup;

        /// <summary>
        /// Cached write time of the assembly.
        /// </summary>
        private DateTime? _lastWriteTime;

        /// <summary>
        /// Used to correct file reference if files are moved.
        /// </summary>
        private Func<bool, string, string> _fileNameCorrectionCallback;
        #endregion

        public DateTime LastWriteTime
        {
            get
            {
                // Without an assembly there is no file whose date can be read.
                if (SourceAssembly == null)
                {
                    return DateTime.MinValue;
                }
                if (_lastWriteTime.HasValue)
                {
                    return _lastWriteTime.Value;
                }
                // The file date is read once and cached; later changes to the file on disk are not
                // seen.
                // An assembly with no file on disk, one loaded from bytes or created dynamically,
                // has no location and gets MinValue.
                FileInfo tAmInfo = SourceAssembly.IsDynamic || SourceAssembly.Location == "" ? null : new FileInfo(SourceAssembly.Location);
                if (tAmInfo == null || !tAmInfo.Exists)
                {
                    _lastWriteTime = DateTime.MinValue;
                }
                else
                {
                    _lastWriteTime = tAmInfo.LastWriteTimeUtc;
                }
                return _lastWriteTime.Value;
            }
        }

        /// <summary>
        /// Looks the file up in the assembly, then in the fallback storage.  Returns null if not found.
        /// </summary>
        public VirtualFile GetFile(StorageHandler storage, string fileName)
        {
            // The assembly is searched first and the fallback storage second; the first file that
            // exists wins.
            VirtualFile tFile = null;
            string resourceKey = "";
            if (!SkipRootLookup)
            {
                // A leading "Root\" is removed only for the assembly lookup; the fallback receives
                // the original name.
                if (fileName.StartsWith("Root\\", StringComparison.CurrentCultureIgnoreCase))
                {
                    fileName = fileName.Substring(5);
                }
                string tName;
                if (_fileNameCorrectionCallback != null)
                {
                    // The first callback argument is false for the assembly lookup and true for
                    // the fallback.
                    tName = _fileNameCorrectionCallback(false, fileName);
                }
                else
                {
                    tName = fileName;
                }
                tFile = new EmbeddedResourceFile(storage, this, tName, out resourceKey);
                if (tFile.Exists())
                {
                    return tFile;
                }
            }
            if (!string.IsNullOrEmpty(FallbackRoot))
            {
                string tName;
                if (_fileNameCorrectionCallback != null)
                {
                    tName = _fileNameCorrectionCallback(true, fileName);
                }
                else
                {
                    tName = fileName;
                }
                // A new fallback handler is created on each call rather than cached.
                tFile = StorageHandler.CreateFromPath(FallbackRoot).OpenFile(tName, true, false);
                if (tFile.Exists())
                {
                    return tFile;
                }
            }
            // Returns null when neither source has the file.
            return null;
        }
    }
}
