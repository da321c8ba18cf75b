/*
 * Models files and folders as name-and-time records and reads two kinds of storage: a remote one
 * reached over HTTP and a zip archive. WebDrive and WebFile turn each storage operation into a
 * short command code. The code is appended to a URL made of UrlPrefix, the drive's WebPath and the
 * URL-encoded item path. SendWithRetry sends it and decides the result from the raw reply bytes or
 * the reply text. ZipDrive wraps a GalriVan.ZipArchive, and its Add saves the whole archive to
 * disk after each entry. All WebDrive requests share one static cookie container.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;

namespace QUANOVAN
{
    /// <summary>
    /// Entries are ordered by Name alone, through both interfaces, using the culture-sensitive
    /// string.CompareTo; Folder, Modified and IsDirectory do not affect the order. The left-hand
    /// entry must have a non-null Name, or the comparison throws NullReferenceException.
    /// </summary>
    public class FileEntry : IComparer<FileEntry>, IComparable<FileEntry>
    {
        public string Folder;
        public string Name;
        public DateTime Modified;
        public bool IsDirectory; // whether the entry is a directory

        public FileEntry() { }

        public FileEntry(string name)
        {
            this.Name = name;
        }

        public FileEntry(string folder, string name, DateTime modified)
        {
            this.Folder = folder;
            this.Name = name;
            this.Modified = modified;
        }

        /// <summary>
        /// Only this constructor sets IsDirectory, and it takes the folder's time as UTC. The other
        /// constructors store whatever time the caller passes.
        /// </summary>
        public FileEntry(string folder, DirectoryInfo directoryInfo)
        {
            this.Folder = folder;
            this.Name = directoryInfo.Name;
            this.Modified = directoryInfo.LastWriteTimeUtc;
            this.IsDirectory = true;
        }

        /// <summary>
        /// Carries only a time; Folder and Name are set to empty strings rather than left null, so
        /// comparing this entry by Name does not dereference null.
        /// </summary>
        public FileEntry(DateTime modified)
        {
            this.Folder = "";
            this.Name = "";
            this.Modified = modified;
        }

        /// <summary>
        /// Folder and Name are joined with a backslash, and Modified is formatted with the current
        /// culture. For example, Folder "docs" and Name "a.txt" give "docs\a.txt (time)".
        /// </summary>
        public override string ToString()
        {
            if (GalriVan.StringHelper.IsEmpty(this.Folder))
                return this.Name + " (" + this.Modified + ")";
            return this.Folder + "\\" + this.Name + " (" + this.Modified + ")";
        }

        /// <summary>
        /// Compares the two arguments and ignores the instance it is called on. Being an explicit
        /// implementation, it is reached only through an IComparer&lt;FileEntry&gt; reference, such
        /// as an instance passed to List.Sort.
        /// </summary>
        int IComparer<FileEntry>.Compare(FileEntry x, FileEntry y)
        {
            return x.Name.CompareTo(y.Name);
        }

        int IComparable<FileEntry>.CompareTo(FileEntry other)
        {
            return this.Name.CompareTo(other.Name);
        }
    }

    /// <summary>
    /// Entries starts as an empty list rather than null, so callers can add to it straight away.
    /// </summary>
    public class DirectoryListing
    {
        public string Path;
        public List<FileEntry> Entries = new List<FileEntry>();
	}

    /// <summary>
    /// Splits a comma-separated exclusion list into lowercase extensions and lowercase whole names,
    /// kept alongside the source and target handlers it was built for.
    /// </summary>
    public class ExtensionFilter
    {
        StorageHandler Source, Target;
        List<string> ExcludedNames = new List<string>();
        List<string> ExcludedExtensions = new List<string>();
        string Filter = "";
        object SyncLock = new object();

        public ExtensionFilter(StorageHandler source, StorageHandler target, string filter, bool recursive)
        {
            this.Source = source;
            this.Target = target;
            this.Filter = filter;

            // A null filter leaves both lists empty. For example, "*.tmp,.bak,Thumbs.db" gives
            // extensions "tmp" and "bak" and the name "thumbs.db". Items are not trimmed, so "
            // *.tmp" with a leading space does not start with "*." and is stored as the name "
            // *.tmp".
            if (filter != null)
            {
                foreach (var entry in filter.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (entry.StartsWith("*."))
                        ExcludedExtensions.Add(entry.Substring(2).ToLower());
                    else if (entry.StartsWith("."))
                        ExcludedExtensions.Add(entry.Substring(1).ToLower());
                    else
                        ExcludedNames.Add(entry.ToLower());
                }
            }
        }

        /// <summary>
        /// Upper-cases the first character and lower-cases the rest, so "hELLO" becomes "Hello". A
        /// one-character name gives just that character upper-cased, since Substring(1, 0) is
        /// empty. An empty string throws IndexOutOfRangeException on name[0].
        /// </summary>
        public static string Capitalize(string name)
        {
            return char.ToUpper(name[0]) + name.Substring(1, name.Length - 1).ToLower();
        }
    }

    /// <summary>
    /// Every operation sends one command code for WebPath, or for WebPath plus an encoded sub-path.
    /// The result is read from the first reply byte, from the reply text, or not at all.
    /// </summary>
    public class WebDrive : StorageHandler
    {
        internal string UrlPrefix;
        /// <summary>
        /// Static, so a session cookie set by one WebDrive request is sent by every later request
        /// from any instance.
        /// </summary>
        public static CookieContainer CookieStore;

        public override int GetFileCount(string fileName)
        {
            return -2;
        }

        /// <summary>
        /// The search for "webio=" is case-insensitive, because it runs on a lowered copy.
        /// UrlPrefix keeps everything up to and including the marker, and the rest goes to
        /// ParsePath. For example, "srv?WebIO=data\in" finds the marker at index 4, so idx becomes
        /// 10, UrlPrefix is "srv?WebIO=" and ParsePath gets "data\in".
        /// </summary>
        public WebDrive(string path, string name)
        {
            int idx = path.ToLower().IndexOf("webio=");
            if (idx < 0)
                throw new Exception("WebIO can only manage full pathname, 'webio=' missing: " + path);
            idx += 6;
            this.UrlPrefix = path.Substring(0, idx);
            path = path.Substring(idx);
            this.ParsePath(path, true);
            this.IsBusy = true;
            this.Name = name;
        }

        /// <summary>
        /// The container is created on first read, so every request made through SendRequest
        /// attaches the same cookies.
        /// </summary>
        public static System.Net.CookieContainer Cookies
        {
            get
            {
                if (CookieStore == null)
                    CookieStore = new CookieContainer();
                return CookieStore;
            }
        }

        /// <summary>
        /// Makes up to three attempts, with timeouts of 2, 4 and 6 minutes. It sleeps 20 seconds
        /// before the second attempt and 60 before the third, so the worst case waits about 12
        /// minutes of timeouts plus 80 seconds. The caller's incoming failed value is ignored and
        /// always overwritten. The method returns null when the last attempt failed; otherwise it
        /// returns the reply text, which is empty for binary replies delivered through data.
        /// </summary>
        internal static string SendWithRetry(string webUri, string who, string command, byte[] payload, bool asText, out byte[] data,
            ref bool failed)
        {
            int attemptTimeoutMin = 2;
            bool retryFail = false;

            // retryFail is false on entry, and SendRequest treats the incoming flag as "throw on
            // error". Each attempt therefore reports failure through the flag instead of throwing.
            string reply = SendRequest(webUri, who, command, payload, asText, out data, ref retryFail, attemptTimeoutMin);
            if (retryFail)
            {
                System.Threading.Thread.Sleep(1000 * 20);

                Console.WriteLine("*Re-trying web connection for " + GalriVan.StringHelper.UrlDecode(webUri) + " who " + (who ?? "null") + " cmd " + (GalriVan.StringHelper.UrlDecode(command) ?? "null"));
                attemptTimeoutMin = 4;
                retryFail = false;
                reply = SendRequest(webUri, who, command, payload, asText, out data, ref retryFail, attemptTimeoutMin);
                Console.WriteLine("*Retry web request succeeded!");
                if (retryFail)
                {
                    System.Threading.Thread.Sleep(1000 * 60); // after some error seen try again after 60s

                    Console.WriteLine("*Re-trying 2nd attempt web connection for " + GalriVan.StringHelper.UrlDecode(webUri) + " who " + (who ?? "null") + " cmd " + (GalriVan.StringHelper.UrlDecode(command) ?? "null"));
                    attemptTimeoutMin = 6;
                    retryFail = false;
                    reply = SendRequest(webUri, who, command, payload, asText, out data, ref retryFail, attemptTimeoutMin);
                    failed = retryFail;
                    if (retryFail)
                        Console.WriteLine("*Retry web request 2nd attempt FAILD, will continue with next command!");
                    else
                        Console.WriteLine("*Retry web request 2nd attempt succeeded!");
                }
                else
                    failed = false;
            }
            else
                failed = false;

            // data still holds whatever the last attempt produced, so callers check failed as well
            // as data.
            if (failed)
                return null;

            return reply;
        }

        /// <summary>
        /// The incoming failed value is read as a throw-on-error switch and then reset. Command and
        /// who are appended unencoded after "&amp;wrq=" and "&amp;by=", so webUri must already
        /// carry a query string. Callers URL-encode any free text inside the command.
        /// </summary>
        internal static string SendRequest(string webUri, string who, string command, byte[] payload, bool asText, out byte[] data,
            ref bool failed, int timeoutMinutes = 2)
        {
            bool throwOnError = failed;
            failed = false;

            data = null;

            WebResponse response = null;
            Stream resStream = null;

            var result = "";
            var timeStarted = DateTime.Now;

            try
            {
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)WebRequest.Create(new Uri(webUri + "&wrq=" + command + "&by=" + who));

                req.CookieContainer = Cookies;

                // Both timeouts are in milliseconds, so 2 minutes gives 120000. The read/write
                // timeout also bounds slow body transfers, not just the wait for a response.
                req.Timeout = timeoutMinutes * 60 * 1000;
                req.ReadWriteTimeout = timeoutMinutes * 60 * 1000;

                // Only a non-empty payload turns the request into a POST with a body. A null or
                // empty payload leaves HttpWebRequest's default GET.
                if (!GalriVan.Arrays.IsEmpty<byte>(payload))
                {
                    req.Method = "POST";
                    var reqStream = req.GetRequestStream();
                    reqStream.Write(payload, 0, payload.Length);
                    reqStream.Close();
                }


                if (req != null)
                {
                    using (response = req.GetResponse())
                    {
                        if (response != null)
                        {
                            using (resStream = response.GetResponseStream())
                            {
                                // The body is read as text when the caller asks for text or the
                                // server labels it XML or plain text. The HTML and SOAP-fault
                                // exceptions thrown here land in this method's own catch, which
                                // sets failed and rethrows only when throwOnError was set. Any
                                // other content type is copied in 4096-byte chunks into data, and
                                // result stays "".
                                if (asText || response.ContentType.StartsWith("text/xml") || response.ContentType.StartsWith("text/plain"))
                                {
                                    result = new StreamReader(resStream).ReadToEnd();
                                    if (result.Contains("<html>"))
                                        throw new Exception("server replied with unexpected HTML content: " + GalriVan.StringHelper.Left(result, 60));

                                    bool hasError;
                                    result = ErrorReporter.ExtractSoapFault(result, out hasError);
                                    if (hasError)
                                        throw new Exception(result);
                                }
                                else
                                {
                                    var ms = new MemoryStream(4096);
                                    byte[] buffer = new byte[4096];

                                    int count;
                                    while ((count = resStream.Read(buffer, 0, buffer.Length)) > 0)
                                        ms.Write(buffer, 0, count);

                                    data = ms.ToArray();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The elapsed seconds are logged so a timeout can be told apart from a quick
                // refusal.
                var seconds = (DateTime.Now - timeStarted).TotalSeconds;
                failed = true;

                Console.WriteLine("*FSServer error (" + seconds + "): " + ex.ToString());
                if (throwOnError)
                    throw new Exception("*FSServer error: " + ex.ToString(), ex);
            }
            finally
            {
                if (response != null)
                    response.Close();
                if (resStream != null)
                    resStream.Close();
            }

            // This is an empty string for binary replies and for failures that were not rethrown.
            return result;
        }

        /// <summary>
        /// Creates the file object without contacting the server; existence is checked only when
        /// Exists or another operation is called.
        /// </summary>
        protected override VirtualFile OpenFileInternal(string fileName, bool allowCreate, bool allowOverwrite)
        {
            return new WebFile(this, fileName, allowCreate);
        }

        /// <summary>
        /// The server answers in bytes: a non-zero first byte means the folder exists. A failed
        /// request or an empty reply is reported as false.
        /// </summary>
        public override bool Exists(bool refresh = false)
        {
            var url = this.UrlPrefix + this.WebPath;
            byte[] res;
            var failed = true;

            SendWithRetry(url, DisplayName, "DEX", null, false, out res, ref failed);
            if (failed || res == null || res.Length < 1 || res[0] == 0)
                return false;

            return true;
        }

        public override bool Exists(string path)
        {
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            SendWithRetry(url, DisplayName, "DEX", null, false, out res, ref failed);
            if (failed || res == null || res.Length < 1 || res[0] == 0)
                return false;

            return true;
        }

        /// <summary>
        /// The listing command carries the ticks value and, unless only a count is wanted, a "$"
        /// followed by the URL-encoded filter. For example, ticks 500 and filter "*.txt" give
        /// "DEN500$" plus the encoded "*.txt". The first four reply bytes hold the count; -1 means
        /// the listing is not ready yet. The loop then sleeps 30 seconds and asks again, and throws
        /// once the minutes value of the elapsed time exceeds 45. A failed request or a reply
        /// shorter than four bytes returns 0.
        /// </summary>
        public override int EnumerateDirectories(string who, long ticks, bool countOnly, bool recursive, string filter)
        {
            string command = "DEN" + ticks;
            if (countOnly) command = "DEC";
            else if (!string.IsNullOrEmpty(filter)) command = command + "$" + GalriVan.StringHelper.UrlEncode(filter);
            string url = this.UrlPrefix + this.WebPath;
            byte[] res;
            var failed = true;
            int count = -1;
            var started = DateTime.Now;
            while (count == -1)
            {
                SendWithRetry(url, who, command, null, false, out res, ref failed);
                if (failed || res == null || res.Length < 4)
                    return 0;

                count = System.BitConverter.ToInt32(res, 0);
                if (count == -1)
                {
                    var minWaited = DateTime.Now.Subtract(started).Minutes;
                    Console.WriteLine(minWaited + " minutes, waiting for Directory Listing: " + url);
                    if (minWaited > 45)
                        throw new Exception("Dir Listing timeout: " + url);
                    System.Threading.Thread.Sleep(1000 * 30);
                }
            }

            return count;
        }

        // index: zero based index of file listing in previously requested EnumerateDirectories(...))
        public override string GetEntryKey(string who, int index)
        {
            string url = this.UrlPrefix + this.WebPath;
            string command = "DEG" + index;
            byte[] res;
            var failed = true;

            return SendWithRetry(url, who, command, null, false, out res, ref failed);
        }

        /// <summary>
        /// The filter is URL-encoded after the command code and the path is normalised, so both can
        /// hold spaces and separators. The method returns the reply text, or null on failure.
        /// </summary>
        public override string ReadText(string path, string filter)
        {
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            string command = "DLF" + GalriVan.StringHelper.UrlEncode(filter);
            return SendWithRetry(url, DisplayName, command, null, false, out res, ref failed);
        }

        /// <summary>
        /// The outcome is not returned; a failure shows up only in the console log written by
        /// SendRequest.
        /// </summary>
        public override void CreateDirectory(string path, bool forcePath = false)
        {
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            SendWithRetry(url, DisplayName, "DCR", null, false, out res, ref failed);
        }

        /// <summary>
        /// A null path becomes an empty string, so the URL then targets WebPath itself. Surrounding
        /// whitespace is trimmed before the path is URL-encoded.
        /// </summary>
        public static string NormalizePath(string path)
        {
            if (path == null)
                return "";
            path = path.Trim();
            return GalriVan.StringHelper.UrlEncode(path);
        }

        /// <summary>
        /// The time is sent as DateTime.ToBinary, which keeps the Kind along with the ticks.
        /// WebFile.GetLastWriteTime decodes the same format with FromBinary.
        /// </summary>
        public override void SetLastWriteTime(string path, System.DateTime utc)
        {
            string command = "DST" + utc.ToBinary().ToString();
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            SendWithRetry(url, DisplayName, command, null, false, out res, ref failed);
        }

        public override void DeleteDirectory(string path)
        {
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            SendWithRetry(url, DisplayName, "DRM", null, false, out res, ref failed);
        }

        /// <summary>
        /// The reply is split on '|', and empty pieces are dropped. For example, "a.txt|b.txt|"
        /// gives two names.
        /// </summary>
        public override string[] GetFiles(string path, string searchPattern)
        {
            string command = "DLS" + GalriVan.StringHelper.UrlEncode(searchPattern);
            var url = this.UrlPrefix + this.WebPath + NormalizePath(path);
            byte[] res;
            var failed = true;

            var reply = SendWithRetry(url, DisplayName, command, null, false, out res, ref failed);

            // reply is null when every retry fails, so this split then throws.
            return reply.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected override void LoadListing(DirectoryListing listing, DateTime after)
        {
        }
    }



    /// <summary>
    /// Each operation sends a command built from CommandPrefix and a two-letter code, against the
    /// drive's URL plus this file's encoded path.
    /// </summary>
    public class WebFile : VirtualFile
    {
        WebDrive Drive;
        string WebName;
        bool AllowCreate;

        public WebFile(WebDrive drive, string fileName, bool allowCreate)
        {
            this.Drive = drive;
            this.FullPath = fileName;
            // Backslashes become forward slashes before URL encoding, so "sub\a.txt" is sent as
            // the encoded "sub/a.txt".
            this.WebName = fileName.Replace("\\", "/");
            this.AllowCreate = allowCreate;
        }

        /// <summary>
        /// The prefix case tells the server whether creation is allowed. For example, Exists sends
        /// "FEX" when allowCreate is true and "fEX" when it is false.
        /// </summary>
        public string CommandPrefix => this.AllowCreate ? "F" : "f";

        public override QUANOVAN.StorageHandler Directory => Drive;

        public override bool Exists()
        {
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            // The drive's DisplayName goes out as the requester ("by") value on every file
            // request.
            WebDrive.SendWithRetry(url, Directory.DisplayName, CommandPrefix + "EX", null, false, out res, ref failed);
            if (failed || res == null || res.Length < 1 || res[0] == 0)
                return false;

            return true;
        }

        /// <summary>
        /// A positive maxSize adds the size and offset, so maxSize 1024 with offset 2048 gives
        /// "fRB1024$2048" when creation is not allowed. With maxSize 0 the offset is not sent and
        /// the whole file is asked for. The result is null on failure, or when the server labels
        /// the reply as text, since data is filled only for binary replies.
        /// </summary>
        public override byte[] ReadBytes(int maxSize = 0, long offset = 0)
        {
            string command = CommandPrefix + "RB";
            if (maxSize > 0)
                command += maxSize.ToString() + "$" + offset.ToString();

            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            WebDrive.SendWithRetry(url, Directory.DisplayName, command, null, false, out res, ref failed);

            return res;
        }

        public override void Delete()
        {
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            WebDrive.SendWithRetry(url, Directory.DisplayName, CommandPrefix + "RM", null, false, out res, ref failed);
        }

        /// <summary>
        /// The data goes as the POST body, and the time is appended as ToBinary. An offset is added
        /// after "$" only when it is above zero. A null or empty data array sends no body, because
        /// SendRequest posts only non-empty payloads.
        /// </summary>
        public override void WriteBytes(byte[] data, System.DateTime utc, bool setTime = true, long offset = 0)
        {
            string command = CommandPrefix + "SV" + utc.ToBinary().ToString();
            if (offset > 0)
                command += "$" + offset.ToString();

            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            WebDrive.SendWithRetry(url, Directory.DisplayName, command, data, false, out res, ref failed);
        }

        public override void WriteBytesWithProgress(byte[] data, System.DateTime utc, bool setTime = true, long offset = 0, Action<int> progressCallback = null)
        {
            throw new NotImplementedException();
        }

        public override void SetLastWriteTime(System.DateTime utc, bool setTime = true)
        {
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            string command = CommandPrefix + "ST" + utc.ToBinary().ToString();
            byte[] res;
            var failed = true;
            WebDrive.SendWithRetry(url, Directory.DisplayName, command, null, false, out res, ref failed);
        }

        /// <summary>
        /// asText forces the reply to be read as text whatever its content type. A failed request,
        /// a null reply or unparsable text all give 0, because TryParse writes 0 on failure. A
        /// missing file and an empty file therefore look the same.
        /// </summary>
        public override long GetLength()
        {
            string command = CommandPrefix + "LN";
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            var reply = WebDrive.SendWithRetry(url, Directory.DisplayName, command, null, true, out res, ref failed);

            long len = 0;
            long.TryParse(reply, out len);
            return len;
        }

        /// <summary>
        /// The reply is parsed as a long and decoded with FromBinary, the inverse of the ToBinary
        /// used when writing. A value of zero or below, or text that does not parse, returns
        /// DateTime.MinValue.
        /// </summary>
        public override DateTime GetLastWriteTime()
        {
            string command = CommandPrefix + "DT";
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            var reply = WebDrive.SendWithRetry(url, Directory.DisplayName, command, null, true, out res, ref failed);

            long len = 0;
            long.TryParse(reply, out len);
            if (len <= 0)
                return DateTime.MinValue;
            return DateTime.FromBinary(len);
        }

        /// <summary>
        /// The time and the size travel in one command, separated by "$". A non-zero first reply
        /// byte means the server's copy matches both.
        /// </summary>
        public override bool HasSizeAndTime(long size, DateTime utc)
        {
            string command = CommandPrefix + "MT" + utc.ToBinary().ToString() + "$" + size.ToString();
            var url = Drive.UrlPrefix + Drive.WebPath + GalriVan.StringHelper.UrlEncode(WebName);
            byte[] res;
            var failed = true;

            WebDrive.SendWithRetry(url, Directory.DisplayName, command, null, false, out res, ref failed);
            if (failed || res == null || res.Length < 1 || res[0] == 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Wraps one zip archive as a storage handler. Files opened here map to entries in that
    /// archive, and Add rewrites the whole archive at ZipPath after each entry.
    /// </summary>
    public class ZipDrive : StorageHandler
    {
        internal string LocalPath;
        DirectoryStore Drive;
        VirtualFile ZipFile;

        public GalriVan.ZipArchive Zip;
        string ZipPath;
        public bool CreateIfMissing;

        public override int GetFileCount(string fileName)
        {
            return -2;
        }

        /// <summary>
        /// Strips a leading backslash, takes the first path segment as pathUpper and the next
        /// folder name as the zip name. A trailing ".rfa" is removed case-insensitively, and the
        /// cache archive is looked for at pathUpper\Out\folder.zip. If LeftOf and RightOf split at
        /// the first backslash, "\P\S\M.rfa\x.txt" gives cache "P\Out\M.zip" and entry name
        /// "s\m\x.txt". The method returns null when the cache archive or the entry inside it is
        /// missing.
        /// </summary>
        public static VirtualFile OpenFromRfa(DirectoryStore baseDirectory, DirectoryFile baseFile, string fileName)
        {
            VirtualFile result = null;
            if (fileName.StartsWith("\\"))
                fileName = fileName.Substring(1);

            string pathUpper = GalriVan.StringHelper.LeftOf(fileName, @"\");
            string filenames = GalriVan.StringHelper.RightOf(fileName, @"\");
            string folders = GalriVan.StringHelper.RightOf(filenames, @"\");
            folders = GalriVan.StringHelper.LeftOf(folders, @"\").Trim();
            if (folders.EndsWith(".rfa", StringComparison.CurrentCultureIgnoreCase))
                folders = folders.Substring(0, folders.Length - 4);

            string cacheName = pathUpper + @"\Out\" + folders + ".zip";
            VirtualFile cacheZip = baseDirectory.OpenFile(cacheName, true, true);
            if (cacheZip.Exists())
            {
                filenames = filenames.ToLower().Replace(".rfa\\", "\\");
                // The entry name is lowered and its ".rfa\" folder suffix dropped, so it matches
                // the names stored in the cache archive.
                result = new ZipDrive(baseDirectory, cacheZip, filenames) { LocalPath = cacheZip.GetLocalPath() }.OpenFile(filenames, true, true);
                if (!result.Exists())
                    return null;
            }

            return result;
        }

        /// <summary>
        /// With create set, readExisting is forced false, so CreateIfMissing is true only when
        /// reading an existing archive without creating one. Any failure while loading is rethrown
        /// with the zip path attached.
        /// </summary>
        public ZipDrive(string zipPath, string innerName, bool readExisting = true, bool create = false)
        {
            this.ZipPath = zipPath;
            this.LocalPath = zipPath;
            if (create)
                readExisting = false; // READ/WRITE not possible for a CREATE


            this.CreateIfMissing = readExisting;
            try
            {
                // A zip path that does not exist yet gives an empty in-memory archive and does
                // not throw, in read mode as in write mode.
                if (!System.IO.File.Exists(zipPath))
                    this.Zip = new GalriVan.ZipArchive();
                else
                    this.Zip = new GalriVan.ZipArchive(zipPath, innerName, !create);
            }
            catch (Exception ex)
            {
                throw new Exception("ZipIO failed to read file: " + zipPath, ex);
            }
        }

        /// <summary>
        /// Needs a DirectoryStore base and a zip that already exists. ZipPath is taken from the
        /// resolved path, so a later Add saves back to the same file.
        /// </summary>
        public ZipDrive(StorageHandler drive, VirtualFile zipFile, string innerName)
        {

            if (!(drive is DirectoryStore))
                throw new Exception("ZipIO only supported with a DriveIO base!");
            this.Drive = drive as DirectoryStore;

            this.ZipFile = zipFile;
            if (zipFile == null || !zipFile.Exists())
                throw new Exception("ZipIO only supported for pre-existing zip files!");
            this.ZipPath = zipFile.ResolvedPath;
            try
            {
                this.Zip = new GalriVan.ZipArchive(this.ZipFile.ResolvedPath, innerName, true);
            }
            catch (Exception ex)
            {
                throw new Exception("ZipIO failed to read file: " + this.ZipFile.ResolvedPath, ex);
            }
        }

        /// <summary>
        /// An entry already selected by the archive takes precedence, so every OpenFile then
        /// returns that entry whatever name is passed. Otherwise the name is looked up with the
        /// NoCase option. A null entry from that lookup is still wrapped and passed on.
        /// </summary>
        protected override VirtualFile OpenFileInternal(string fileName, bool allowCreate, bool allowOverwrite)
        {
            GalriVan.ZipEntry zipEntry = this.Zip.SelectedEntry;
            if (zipEntry == null)
                zipEntry = this.Zip.GetEntry(fileName, GalriVan.ZIPUtilMatch.NoCase);
            return new ZipArchiveFile(this, fileName, zipEntry);
        }

        /// <summary>
        /// Reports true without checking that the zip file is present.
        /// </summary>
        public override bool Exists(bool refresh = false)
        {
            return true;
        }

        public override string[] GetFiles(string path, string searchPattern)
        {
            throw new NotImplementedException("ZipIO");
        }

        protected override void LoadListing(DirectoryListing listing, DateTime after)
        {
            throw new NotImplementedException("ZipIO");
        }
        public override string ReadText(string path, string filter)
        {
            throw new NotImplementedException("ZipIO");
        }

        public override void CreateDirectory(string path, bool forcePath = false)
        {
            throw new NotImplementedException("ZipIO");
        }

        public override void SetLastWriteTime(string path, DateTime utc)
        {
            throw new NotImplementedException("ZipIO");
        }

        public override void DeleteDirectory(string path)
        {
            throw new NotImplementedException("ZipIO");
        }

        public override bool Exists(string path)
        {
            throw new NotImplementedException("ZipIO");
        }

        /// <summary>
        /// setTime chooses between the caller's time and the current UTC time for the entry. The
        /// whole archive is then saved to ZipPath, so each Add costs a full rewrite of the file.
        /// </summary>
        internal void Add(string name, byte[] data, DateTime utc, bool setTime = true)
        {
            if (setTime)
                this.Zip.Add(name, data, utc);
            else
                this.Zip.Add(name, data, DateTime.UtcNow);
            this.Zip.Save(this.ZipPath, false);
        }
    }

}
