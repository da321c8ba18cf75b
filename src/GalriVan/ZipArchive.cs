using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SQZip;

namespace GalriVan
{
    public enum ZIPUtilMatch
    {
        Exact,
        NoCase
    }

    /// <summary>
    /// A zip archive held in memory: read from a file or bytes, entries added, saved as a whole.
    /// </summary>
    public class ZipArchive : ZipContainer
    {
        private readonly List<ZipEntry> mEntries = new List<ZipEntry>();

        public ZipArchive()
        {
        }

        /// <summary>
        /// Opens the archive at path (the file is read into memory and not kept open). innerName,
        /// when given, picks the SelectedEntry. With readExisting false the archive starts empty.
        /// </summary>
        public ZipArchive(string path, string innerName, bool readExisting)
        {
            InputPath = path;
            SelectedFileName = innerName;
            if (readExisting)
                Read(new MemoryStream(File.ReadAllBytes(path), false));
        }

        public ZipArchive(byte[] data, bool useSlices)
        {
            UseSlices = useSlices;
            Read(new MemoryStream(data, false));
        }

        /// <summary>
        /// The entry named by innerName when the archive was opened, or null.
        /// </summary>
        public ZipEntry SelectedEntry { get; private set; }

        private void Read(Stream stream)
        {
            long end = FindEndOfCentralDirectory(stream);
            stream.Position = end + 10;
            int count = ReadUInt16(stream);
            stream.Position = end + 16;
            stream.Position = (uint)ReadInt32(stream);

            for (int i = 0; i < count; i++)
            {
                if (ReadInt32(stream) != ZipConstants.CentralDirectorySignature)
                    throw new ZipException("Can't find central directory signature - wrong file format or file is corrupt.");
                ZipEntry entry = new ZipEntry(this);
                entry.ReadCentralDirectoryEntry(stream);
                mEntries.Add(entry);
            }

            foreach (ZipEntry entry in mEntries)
            {
                entry.ReadFromStream(stream, true);
                if (SelectedEntry == null && !string.IsNullOrEmpty(SelectedFileName) && IsMatch(entry, SelectedFileName, ZIPUtilMatch.NoCase))
                    SelectedEntry = entry;
            }
        }

        private static long FindEndOfCentralDirectory(Stream stream)
        {
            // The end record is 22 bytes plus a comment of up to 65535 bytes.
            long last = stream.Length - 22;
            for (long position = last; position >= 0 && position >= last - 65535; position--)
            {
                stream.Position = position;
                if (stream.ReadByte() == 'P' && stream.ReadByte() == 'K')
                {
                    stream.Position = position;
                    if (ReadInt32(stream) == ZipConstants.EndOfCentralDirectorySignature)
                        return position;
                }
            }
            throw new ZipException("Can't find end of central directory - wrong file format or file is corrupt.");
        }

        private static bool IsMatch(ZipEntry entry, string name, ZIPUtilMatch match)
        {
            return string.Equals(entry.FileName, name.Replace("\\", "/"),
                match == ZIPUtilMatch.NoCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Finds an entry by its name; "\" in the name stands for the zip's "/".
        /// </summary>
        public ZipEntry GetEntry(string name, ZIPUtilMatch match)
        {
            return mEntries.Find(entry => IsMatch(entry, name, match));
        }

        /// <summary>
        /// Adds a deflated entry, replacing one of the same name.
        /// </summary>
        public ZipEntry Add(string name, byte[] data, DateTime lastModified)
        {
            name = name.Replace("\\", "/");
            ZipEntry entry = new ZipEntry(this, name, new MemoryStream(data), true, FileAttributes.Archive,
                lastModified, CompressionMethod.Deflated, CompressionLevel.Normal);
            ZipEntry old = GetEntry(name, ZIPUtilMatch.NoCase);
            if (old != null)
            {
                mEntries[mEntries.IndexOf(old)] = entry;
                if (SelectedEntry == old)
                    SelectedEntry = entry;
            }
            else
                mEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Writes every entry, the central directory and its end record to path. With
        /// releaseStreams the entries' data is let go afterwards and the archive is done.
        /// </summary>
        public void Save(string path, bool releaseStreams)
        {
            using (FileStream output = File.Create(path))
            {
                foreach (ZipEntry entry in mEntries)
                    entry.Write(output);

                long start = output.Position;
                foreach (ZipEntry entry in mEntries)
                    entry.WriteCentralDirectoryHeader(output);
                long size = output.Position - start;

                output.Write(BitConverter.GetBytes(ZipConstants.EndOfCentralDirectorySignature), 0, ZipConstants.SignatureSize);
                output.Write(new byte[4], 0, 4);
                output.Write(BitConverter.GetBytes((short)mEntries.Count), 0, 2);
                output.Write(BitConverter.GetBytes((short)mEntries.Count), 0, 2);
                output.Write(BitConverter.GetBytes((int)size), 0, 4);
                output.Write(BitConverter.GetBytes((int)start), 0, 4);
                output.Write(new byte[2], 0, 2);
            }

            if (releaseStreams)
            {
                foreach (ZipEntry entry in mEntries)
                    entry.ReleaseStream();
                mEntries.Clear();
                SelectedEntry = null;
            }
        }

        /// <summary>
        /// Writes the entries whose file name fits mask ("*" and "?", "*.*" for all) below folder.
        /// Existing files are replaced only with overwrite; ignorePaths puts every file straight
        /// into folder; without recurse only entries at the archive's top level are taken;
        /// setTimes gives each file its entry's time. progress is told each file written.
        /// </summary>
        public void Extract(string folder, string mask, bool overwrite, bool ignorePaths, bool recurse, bool setTimes, Action<string> progress)
        {
            Regex pattern = new Regex("^" + Regex.Escape(mask == "*.*" ? "*" : mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);

            foreach (ZipEntry entry in mEntries)
            {
                string name = entry.FileName;
                if (!recurse && name.TrimEnd('/').Contains("/"))
                    continue;
                if (name.EndsWith("/"))
                {
                    if (!ignorePaths)
                        Directory.CreateDirectory(Path.Combine(folder, name.TrimEnd('/')));
                    continue;
                }

                string fileName = name.Substring(name.LastIndexOf('/') + 1);
                if (!pattern.IsMatch(fileName))
                    continue;

                string target = Path.Combine(folder, ignorePaths ? fileName : name.Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(target) && !overwrite)
                    continue;

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                Stream data = entry.DataStream;
                using (FileStream output = File.Create(target))
                {
                    if (data != null)
                    {
                        data.Position = 0;
                        data.CopyTo(output);
                    }
                }
                if (setTimes)
                    File.SetLastWriteTime(target, entry.LastModified);
                if (progress != null)
                    progress(target);
            }
        }
    }
}
