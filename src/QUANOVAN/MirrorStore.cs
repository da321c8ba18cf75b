/*
 * Pairs a master store with a cache store. Listings, existence checks and file counts are answered
 * by the master or by fixed values, and changes are applied to the master and then to the cache;
 * cache errors are ignored for time stamps and folder deletion. MirrorFile serves bytes and local
 * paths from the cache file when its length and write time match the master's. That match is
 * checked once per MirrorFile, and when it fails the data is read from the master. GetLocalPath
 * refills a stale cache from the master.
 */
using System;
using System.IO;

namespace QUANOVAN {
    public class MirrorStore : StorageHandler {

        private StorageHandler master;
        private StorageHandler cache;

        public override int GetFileCount(string relativePath) {
            // Returns a fixed value without asking either store.
            return -2;
        }

        public MirrorStore(StorageHandler master, StorageHandler cache) {
            this.master = master;
            this.cache = cache;


        }

        protected override VirtualFile OpenFileInternal(string fileName, bool allowZip, bool allowExternal) {

            // Both sides are opened with allowExternal set, whatever the caller asked, so each
            // store may apply its own external mappings.
            return new MirrorFile(this,
                this.master.OpenFile(fileName, allowZip, true),
                this.cache.OpenFile(fileName, allowZip, true),
                fileName);

        }

        public override bool Exists(bool refresh = false) {
            return this.master.Exists(refresh);
        }

        public override string[] GetFiles(string path, string searchPattern) {
            return master.GetFiles(path, searchPattern);
        }

        protected override void LoadListing(DirectoryListing listing, DateTime since) {
            //do not use this, we will use the mapped one
        }

        public override string ReadText(string path, string excludeFilter) {
            return master.ReadText(path, excludeFilter);
        }

        public override void CreateDirectory(string path, bool isFullPath = false) {
            // Both stores receive the path as relative, whatever isFullPath says.
            this.master.CreateDirectory(path, false);
            this.cache.CreateDirectory(path, false);
        }

        public override void SetLastWriteTime(string path, DateTime utc) {
            // Master errors propagate; cache errors are swallowed.
            this.master.SetLastWriteTime(path, utc);
            try {
                this.cache.SetLastWriteTime(path, utc);
            }
            catch { }
        }

        public override void DeleteDirectory(string path) {
            this.master.DeleteDirectory(path);
            try {
                this.cache.DeleteDirectory(path);
            }
            catch { }
        }

        public override bool Exists(string path) {
            return this.master.Exists(path);
        }

    }

    public class MirrorFile : VirtualFile {

        private VirtualFile master;
        private VirtualFile cache;

        /// <summary>
        /// cacheMatches is meaningful only once cacheChecked is set. It is computed once, so later
        /// changes to either file are not noticed by this instance.
        /// </summary>
        private bool cacheMatches;
        private bool cacheChecked;

        public MirrorStore Owner;

        public MirrorFile(MirrorStore owner, VirtualFile master, VirtualFile cache, string fileName) {
            this.Owner = owner;
            this.cache = cache;
            this.master = master;
            this.FullPath = fileName;
        }

        public override StorageHandler Directory {
            get { return Owner; }
        }

        public override bool Exists() {
            return this.master.Exists();
        }

        public override string GetLocalPath() {

            if (cache.Exists()) {
                if (!cacheChecked) {
                    cacheMatches = master.HasSizeAndTime(cache.GetLength(), cache.GetLastWriteTime());
                    cacheChecked = true;
                }

                if (cacheMatches) {
                    return cache.GetLocalPath();
                }
            }

            //otherwise go create it
            byte[] data = ReadBytes(0, 0);
            // Stamping with the master's write time lets the next size-and-time check pass.
            cache.WriteBytes(data, GetLastWriteTime(), true, 0);
            cacheMatches = true;
            cacheChecked = true;
            return cache.GetLocalPath();
        }

        public override byte[] ReadBytes(int maxBytes = 0, long position = 0) {

            if (cache.Exists()) {
                if (!cacheChecked) {
                    cacheMatches = master.HasSizeAndTime(cache.GetLength(), cache.GetLastWriteTime());
                    cacheChecked = true;
                }

                if (cacheMatches) {
                    return cache.ReadBytes(maxBytes, position);
                }
            }
            return master.ReadBytes(maxBytes, position);
        }
        
        public override void SetLastWriteTime(DateTime utc, bool setTime = true) {
            this.master.SetLastWriteTime(utc, setTime);
            try {
                this.cache.SetLastWriteTime(utc, setTime);
            }
            catch { }
        }

        public override void Delete() {
            // Unlike the directory-level methods, a cache failure here propagates to the caller.
            this.master.Delete();
            this.cache.Delete();
        }

        public override void WriteBytes(byte[] data, DateTime utc, bool setTime = true, long position = 0) {
            this.master.WriteBytes(data, utc, setTime, position);
            // With MinValue the master keeps whatever time its write left, so the cache is given
            // that actual time and the two compare equal.
            if (utc == DateTime.MinValue) { utc = this.master.GetLastWriteTime(); }
            this.cache.WriteBytes(data, utc, setTime, position);
        }

        public override void WriteBytesWithProgress(byte[] data, DateTime utc, bool setTime = true, long position = 0, Action<int> onProgress = null) {
            //do not use this
            throw new NotSupportedException();
        }

        public override long GetLength() {
            return this.master.GetLength();
        }

        public override DateTime GetLastWriteTime() {
            return this.master.GetLastWriteTime();
        }

        public override bool HasSizeAndTime(long size, DateTime utc) {
            return this.master.HasSizeAndTime(size, utc);
        }
    }
}
