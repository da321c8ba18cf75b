namespace QUANOVAN
{
    using GalriVan;
    using System;
    using System.IO;

    #region VirtualFile

    /// <summary>
    /// Provides abstract interface for working with a file.  Used to copy files into working area.
    /// </summary>
    public abstract class VirtualFile
    {
        public abstract StorageHandler Directory { get; }

        public abstract bool Exists();

        public abstract byte[] ReadBytes(int maxBytes = 0, long offset = 0);

        public abstract void SetLastWriteTime(DateTime fileWriteTimeUtc, bool setTime = true);

        public abstract void Delete();

        public abstract void WriteBytes(byte[] data, DateTime fileWriteTimeUtc, bool setTime = true, long offset = 0);

        public abstract void WriteBytesWithProgress(byte[] data, DateTime fileWriteTimeUtc, bool setTime = true,
            long offset = 0, Action<int> progressReportingCallback = null);

        public abstract long GetLength();

        public abstract DateTime GetLastWriteTime();

        public abstract bool HasSizeAndTime(long size, DateTime fileWriteTimeUtc);

        public VirtualFile()
        {
        }

        #region Properties

        /// <summary>
        /// Null is tolerated here but is reported as "" by FullPath, so the path helpers below
        /// never see null.
        /// </summary>
        private string _fileLocalPathName = "";
        /// <summary>
        /// The full file path of the file.
        /// </summary>
        public string FullPath
        {
            get
            {
                if (_fileLocalPathName == null)
                {
                    return "";
                }
                return _fileLocalPathName;
            }
            protected set
            {
                _fileLocalPathName = value;
            }
        }

        /// <summary>
        /// Returns the extension for a file included period, returns nothing if no path or extension.
        /// </summary>
        public string Extension
        {
            get
            {
                // A dot before the last backslash is in a folder name, so the file has none.
                int i = FullPath.LastIndexOf(".");
                if (i < 0 || i < FullPath.LastIndexOf("\\"))
                {
                    return "";
                }
                return FullPath.Substring(i);
            }
        }

        /// <summary>
        /// Returns the extension for a file.  return nothing if no path or extension.
        /// </summary>
        public string ExtensionNoDot
        {
            get
            {
                int i = FullPath.LastIndexOf(".");
                if (i < 0 || i < FullPath.LastIndexOf("\\"))
                {
                    return "";
                }
                return FullPath.Substring(i + 1);
            }
        }

        /// <summary>
        /// The directory of the file, doesn't include file name.
        /// </summary>
        public string DirectoryPath
        {
            get
            {
                int i = FullPath.LastIndexOf("\\");
                if (i < 0)
                {
                    return "";
                }
                return FullPath.Substring(0, i);
            }
        }

        /// <summary>
        /// File name of the file.
        /// </summary>
        public string FileName
        {
            get
            {
                int i = FullPath.LastIndexOf("\\");
                if (i < 0)
                {
                    return FullPath;
                }
                return FullPath.Substring(i + 1);
            }
        }

        /// <summary>
        /// Filename of the file without extension.
        /// </summary>
        public string BaseName
        {
            get
            {
                string s = FullPath;
                int i = s.LastIndexOf("\\");
                if (i >= 0)
                {
                    s = s.Substring(i + 1);
                }
                i = s.LastIndexOf(".");
                // The test is i > 0 rather than i >= 0, so a name like ".config" keeps its leading
                // dot.
                if (i > 0)
                {
                    return s.Substring(0, i);
                }
                return s;
            }
        }

        /// <summary>
        /// Builds a path for the file below a dated folder of the storage root and creates its directory.
        /// </summary>
        public string DatedCachePath
        {
            get
            {
                // Assumes the root begins with a three-character drive prefix such as "C:\".
                string tRootDirectory = Directory.GetOriginalPath();
                string tStamp = DateFormatter.ToTimestamp(DateTime.Now, "");
                // The first eight timestamp characters are split into two folders of four
                // characters each, inserted after the drive prefix.
                tRootDirectory = tRootDirectory.Substring(0, 3) + tStamp.Substring(0, 4) + "\\" + tStamp.Substring(4, 4) + "\\" + tRootDirectory.Substring(3);
                string tWFile = tRootDirectory + FullPath;
                // Reading this property creates the directory as a side effect.
                if (!Directory.Exists(Path.GetDirectoryName(tWFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(tWFile), true);
                }
                return tWFile;
            }
        }

        /// <summary>
        /// Calculates the path to the file on a local machine.  If this file is remote then it will try
        /// to cache the file. Only HTTP remotes are supported.
        /// </summary>
        public virtual string GetLocalPath()
        {
            string rootPath = Directory.GetOriginalPath();
            // Only roots starting with "http" are copied locally; any other root is returned
            // resolved as it is.
            if (!StringHelper.IsNullOrEmpty(rootPath) && rootPath.ToLower().StartsWith("http"))
            {
                string cacheFolder = AppResources.Config.GetSetting("LocalFiles");
                if (string.IsNullOrEmpty(cacheFolder))
                {
                    // With no LocalFiles setting no copy can be made, so "" is returned instead of
                    // a path.
                    return "";
                }
                // A single static lock for all files keeps two threads from writing the same local
                // copy at once.
                lock (SyncRoot)
                {
                    DateTime tServerDate = GetModifiedTime();

                    string localFullPath = ResolvedPath;
                    string parentPath = rootPath.EndsWith(@"\") ? rootPath.Substring(0, rootPath.Length - 1) : rootPath;
                    // parentPath is the root without its last folder, so the local copy keeps that last
                    // folder's name under the cache folder.
                    parentPath = StringHelper.LeftOfLast(parentPath, @"\", false, true, false, StringComparison.CurrentCulture);

                    string rwFullPath = ((cacheFolder.EndsWith(@"\") ? cacheFolder.Substring(0, cacheFolder.Length - 1) : cacheFolder)
                        + localFullPath.Substring(parentPath.Length));

                    FileInfo tFi = new FileInfo(rwFullPath);
                    DateTime tLDateTime = DateTime.MinValue;

                    if (tFi.Exists)
                    {
                        tLDateTime = tFi.LastWriteTimeUtc;
                    }
                    // The file is downloaded again when it is missing or its UTC time differs from
                    // the server's in either direction.
                    if (!tFi.Exists || tLDateTime != tServerDate)
                    {
                        var tDat = ReadBytes(0, 0L);
                        string tParDir = Path.GetDirectoryName(rwFullPath);
                        if (!System.IO.Directory.Exists(tParDir))
                        {
                            System.IO.Directory.CreateDirectory(tParDir);
                        }
                        File.WriteAllBytes(rwFullPath, tDat);
                        tFi = new FileInfo(rwFullPath);
                        if (tFi.Exists)
                        {
                            // The copy is stamped with the server time so the next call can
                            // compare dates without downloading.
                            tFi.LastWriteTimeUtc = tServerDate;
                        }
                    }

                    return rwFullPath;
                }
            }
            else
            {
                return ResolvedPath;
            }
        }

        /// <summary>
        /// The full path of the file resolved against the storage root.
        /// </summary>
        public string ResolvedPath
        {
            get
            {
                return ResolvePath(Directory, FullPath);
            }
        }

        /// <summary>
        /// Combines the storage root with the path, stepping up one folder for each leading "..\".
        /// </summary>
        public static string ResolvePath(StorageHandler storage, string path)
        {
            string tRoot = storage.GetOriginalPath();
            if (path.StartsWith("..\\"))
            {
                tRoot = tRoot.EndsWith("\\") ? tRoot.Substring(0, tRoot.Length - 1) : tRoot;
                // Each "..\" removes one folder from the root. For example, root "C:\a\b\" with
                // "..\x.txt" gives "C:\a\x.txt".
                while (path.StartsWith("..\\"))
                {
                    tRoot = StringHelper.LeftOfLast(tRoot, "\\", false, true, false, StringComparison.CurrentCulture);
                    path = StringHelper.RightOf(path, "\\", false, false, false, StringComparison.CurrentCulture);
                }
                return (tRoot.EndsWith("\\") ? tRoot : tRoot + "\\") + path;
            }
            // With no "..\" the root and path are joined as they are, so the root must already end
            // with a separator.
            return tRoot + path;
        }

        /// <summary>
        /// Writes the text as UTF-8 and returns the number of bytes written.
        /// </summary>
        public virtual int WriteText(string text)
        {
            byte[] tBytes = System.Text.Encoding.UTF8.GetBytes(text);
            WriteAndCount(tBytes, null);
            return tBytes.Length;
        }

        /// <summary>
        /// Writes the bytes and returns their number.
        /// </summary>
        public int WriteAndCount(byte[] data, Action<int> progressReportingCallback = null)
        {
            // MinValue is passed as the write time; how it is applied depends on the concrete file
            // type.
            WriteBytes(data, DateTime.MinValue, true, 0L);
            return data.Length;
        }

        public DateTime GetModifiedTime()
        {
            return GetLastWriteTime();
        }

        public void SetModifiedTime(DateTime fileWriteTimeUtc)
        {
            SetLastWriteTime(fileWriteTimeUtc, true);
        }

        /// <summary>
        /// Shared by every VirtualFile instance, not one per file.
        /// </summary>
        public static object SyncRoot = new object();

        #endregion
    }

    #endregion
}
