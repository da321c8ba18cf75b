/*
 * Stores byte files under a DataStore folder beneath the application data root, which comes from
 * PInvokeShared.ObriniaUpdater.DataFolder. Bare file names are resolved into that folder, while
 * names containing a colon or backslash are used as given. Reads can expire files by creation
 * time, and writes create missing folders first. Failures in reading, saving and deleting are
 * swallowed and show up as null or no action; a folder that cannot be created shows a message box.
 */
using PInvokeShared;
using System.IO;
using System.Windows;

namespace SoltaRia
{
    public static class LocalFileStore
    {
        /// <summary>
        /// The static initializer reads AppDataRoot when the class is first used; the folder itself
        /// is created later, by GetDataStoreFolder.
        /// </summary>
        public static string DataStorePath = Path.Combine(AppDataRoot, "DataStore");

        private static string siteStorePath = Path.Combine(AppDataRoot, "SiteStore");

        private static string userStorePath = Path.Combine(AppDataRoot, "UserStore");

        public static EnumMemoryStatus MemoryStatus { get; }

        public static bool IsMemoryLow { get; }

        public static string AppDataRoot => PInvokeShared.ObriniaUpdater.DataFolder;

        /// <summary>
        /// Creates the folder on demand each time it is asked for, so every bare name resolved
        /// through ResolvePath points into an existing directory.
        /// </summary>
        private static string GetDataStoreFolder()
        {
            if (!Directory.Exists(DataStorePath))
            {
                Directory.CreateDirectory(DataStorePath);
            }

            return DataStorePath;
        }

        public static byte[] ReadCachedFile(string fileName, int expiryHours = -1)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            try
            {
                fileName = ResolvePath(fileName);
                if (!File.Exists(fileName))
                {
                    return null;
                }

                // -1 turns expiry off. Example: with expiryHours 2, a file created 3 hours ago is
                // deleted and null is returned, while one created 1 hour ago is read. With 0,
                // every existing file is deleted.
                if (expiryHours != -1)
                {
                    FileInfo info = new FileInfo(fileName);
                    if (info.CreationTime.AddHours(expiryHours) <= System.DateTime.Now)
                    {
                        File.Delete(fileName);
                        return null;
                    }
                }

                return File.ReadAllBytes(fileName);
            }
            catch
            {
                // Any failure, including a failed delete of an expired file, is reported the same
                // way as a missing file.
                return null;
            }
        }

        public static void SaveFile(string fileName, byte[] data)
        {
            try
            {
                fileName = ResolvePath(fileName);
                if (!EnsureFolder(fileName))
                {
                    return;
                }

                // Null or empty data writes nothing, so an existing file keeps its old content
                // instead of being truncated.
                if (data != null && data.Length != 0)
                {
                    File.WriteAllBytes(fileName, data);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false only after the failure has been shown to the user; SaveFile then skips the
        /// write.
        /// </summary>
        private static bool EnsureFolder(string fileName)
        {
            try
            {
                string folder = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                ShowAccessFailure("WFP functions require access to the folder " + GetDataStoreFolder() + ", cannot continue: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Kept apart, so EnsureFolder also compiles where WPF is absent (Mono): the WPF assembly
        /// is loaded only when the message is shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowAccessFailure(string message)
        {
            MessageBox.Show(message, "Access failure");
        }

        /// <summary>
        /// Failures are ignored, and File.Delete does not throw when the file doesn't exist.
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            try
            {
                fileName = ResolvePath(fileName);
                File.Delete(fileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Not wrapped in try, so exceptions from ResolvePath, such as on a null name, reach the
        /// caller.
        /// </summary>
        public static bool FileExists(string fileName)
        {
            fileName = ResolvePath(fileName);
            return File.Exists(fileName);
        }

        /// <summary>
        /// Example: "cache.bin" becomes DataStore\cache.bin, while "sub\cache.bin" or "C:x" is
        /// returned unchanged; a forward slash does not count, so "sub/cache.bin" is combined under
        /// DataStore. Resolving a bare name also creates the DataStore folder.
        /// </summary>
        public static string ResolvePath(string name)
        {
            if (!name.Contains(":") && !name.Contains("\\"))
            {
                return Path.Combine(GetDataStoreFolder(), name);
            }

            return name;
        }
    }
}
