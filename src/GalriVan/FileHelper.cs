using System.IO;

namespace GalriVan
{
    public static class FileHelper
    {
        /// <summary>
        /// Number of files in a folder, or matching the pattern of the last part ("dir\*.dwg");
        /// 0 when the folder does not exist.
        /// </summary>
        public static int CountFiles(string path)
        {
            if (Directory.Exists(path))
            {
                return Directory.GetFiles(path).Length;
            }
            string folder = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return 0;
            }
            return Directory.GetFiles(folder, Path.GetFileName(path)).Length;
        }
    }
}
