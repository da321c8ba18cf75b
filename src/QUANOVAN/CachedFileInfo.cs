/*
 * Parses one pipe-separated line of the form name|size|date into a file entry, and orders entries
 * by their write time when sorted.
 */
namespace QUANOVAN
{
    using System;

    #region MediaDirectoryCache

    public class CachedFileInfo : IComparable<CachedFileInfo>
    {
        public string Name;

        public bool IsFolder;

        public long Size = 0;

        public DateTime LastWriteTime = DateTime.MinValue;

        public CachedFileInfo(string line)
        {
            string[] fields = line.Split(new char[] { '|' });
            // Anything other than exactly three fields throws, so a name that contains '|' cannot
            // be read.
            if(fields.Length != 3)
            {
                throw new Exception("Invalid fileinfo string: " + line);
            }

            Name = fields[0];

            // An empty size field marks a folder, whose Size stays 0.
            if(String.IsNullOrEmpty(fields[1]))
            {
                IsFolder = true;
            } else
            {
                Size = Int64.Parse(fields[1]);
            }

            Int64 ticks = Int64.Parse(fields[2]);

            // The third field holds the DateTime.ToBinary form, which carries the DateTimeKind
            // along with the ticks.
            LastWriteTime = DateTime.FromBinary(ticks);

        }

        int IComparable<CachedFileInfo>.CompareTo(CachedFileInfo other)
        {
            return this.LastWriteTime.CompareTo(other.LastWriteTime);
        }
    }
    #endregion
}
