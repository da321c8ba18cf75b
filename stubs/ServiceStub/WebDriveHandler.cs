// STAND-IN for the vendor's file server page ImageHandler.ashx (QUANOVAN.WebDrive / WebFile):
// ".../ImageHandler.ashx?[root=<root>&]webio=<path>&wrq=<CMD><args>&by=<caller>" on files kept in
// <folder>/webdrive/<root>/<path>. Byte answers are application/octet-stream, text answers
// text/plain (the client reads text only from those).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ServiceStub
{
    public partial class StubServer
    {
        // last DEN listing per folder, read entry by entry with DEG
        readonly ConcurrentDictionary<string, List<string>> listings = new ConcurrentDictionary<string, List<string>>();

        void HandleWebDrive(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string root = query["root"] ?? "OBRINIAFiles";
            string webio = (query["webio"] ?? "").Replace('\\', '/').TrimStart('/');
            string wrq = query["wrq"] ?? "";
            if (wrq.Length < 3) throw new ArgumentException("wrq command missing");
            string cmd = wrq.Substring(0, 3);
            if (cmd[0] == 'f') cmd = "F" + cmd.Substring(1);    // read-only file handle, same meaning
            string args = wrq.Substring(3);
            string path = Path.Combine(WebDriveFolder, root, webio.Replace('/', Path.DirectorySeparatorChar));
            byte[] body = ReadPayload(context.Request);

            switch (cmd)
            {
                case "DEX": Bytes(context, Directory.Exists(path)); break;
                case "DEN":
                    {
                        string[] parts = args.Split(new[] { '$' }, 2);
                        long ticks = parts[0].Length == 0 ? 0 : long.Parse(parts[0]);
                        // a DateTime.ToBinary() value, as StorageHandler.LoadDirectory reads it
                        DateTime since = ticks > 0 ? DateTime.FromBinary(ticks) : DateTime.MinValue;
                        string filter = parts.Length > 1 && parts[1].Length > 0 ? parts[1] : "*";
                        var entries = !Directory.Exists(path) ? new List<string>() : Directory.EnumerateFiles(path, filter, SearchOption.AllDirectories)
                            .Where(f => File.GetLastWriteTimeUtc(f) > since).OrderBy(f => f, StringComparer.Ordinal)
                            .Select(f => f.Substring(path.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace(Path.DirectorySeparatorChar, '\\') + "|" + File.GetLastWriteTimeUtc(f).ToBinary())
                            .ToList();
                        listings[path] = entries;
                        Reply(context, BitConverter.GetBytes(entries.Count), "application/octet-stream");
                        break;
                    }
                case "DEC":
                    Reply(context, BitConverter.GetBytes(Directory.Exists(path) ? Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Count() : 0), "application/octet-stream");
                    break;
                case "DEG":
                    {
                        int index = int.Parse(args);
                        List<string> entries;
                        if (!listings.TryGetValue(path, out entries) || index < 0 || index >= entries.Count) throw new IndexOutOfRangeException("no entry " + index + " in the last listing");
                        Text(context, entries[index]);
                        break;
                    }
                case "DLF":
                    {
                        // a list to leave out, as DirectoryStore.ReadText: "*.ext" and ".ext" of files, other names of folders
                        var skip = args.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        var extensions = skip.Where(s => s.StartsWith(".") || s.StartsWith("*.")).ToList();
                        var lines = Directory.EnumerateDirectories(path).Where(d => !skip.Except(extensions).Contains(Path.GetFileName(d).ToLower())).Select(d => Path.GetFileName(d) + "||" + Directory.GetLastWriteTimeUtc(d).ToBinary())
                            .Concat(Directory.EnumerateFiles(path).Where(f => !extensions.Any(s => s.TrimStart('*') == Path.GetExtension(f))).Select(f => Path.GetFileName(f) + "|" + new FileInfo(f).Length + "|" + File.GetLastWriteTimeUtc(f).ToBinary()));
                        Text(context, string.Join("\r\n", lines));
                        break;
                    }
                case "DLS":
                    Text(context, string.Join("|", Directory.EnumerateFiles(path, args.Length > 0 ? args : "*").Select(Path.GetFileName)));
                    break;
                case "DCR": Directory.CreateDirectory(path); Bytes(context, true); break;
                case "DRM": if (Directory.Exists(path)) Directory.Delete(path, true); Bytes(context, true); break;
                case "DST": if (!NoTime(args)) Directory.SetLastWriteTimeUtc(path, Time(args)); Bytes(context, true); break;
                case "FEX": Bytes(context, File.Exists(path)); break;
                case "FRB":
                    {
                        byte[] data = File.ReadAllBytes(path);
                        if (args.Length > 0)
                        {
                            string[] parts = args.Split('$');
                            int max = int.Parse(parts[0]);
                            long offset = parts.Length > 1 ? long.Parse(parts[1]) : 0;
                            data = data.Skip((int)Math.Min(offset, data.Length)).Take(max).ToArray();
                        }
                        Reply(context, data, "application/octet-stream");
                        break;
                    }
                case "FSV":
                    {
                        string[] parts = args.Split('$');
                        long offset = parts.Length > 1 ? long.Parse(parts[1]) : 0;
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (var file = new FileStream(path, offset > 0 ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write))
                        {
                            file.Position = offset;
                            file.Write(body, 0, body.Length);
                        }
                        if (parts[0].Length > 0 && !NoTime(parts[0])) File.SetLastWriteTimeUtc(path, Time(parts[0]));
                        Bytes(context, true);
                        break;
                    }
                case "FRM": if (File.Exists(path)) File.Delete(path); Bytes(context, true); break;
                case "FST": if (!NoTime(args)) File.SetLastWriteTimeUtc(path, Time(args)); Bytes(context, true); break;
                case "FLN": Text(context, File.Exists(path) ? new FileInfo(path).Length.ToString() : "0"); break;
                case "FDT": Text(context, File.Exists(path) ? File.GetLastWriteTimeUtc(path).ToBinary().ToString() : "0"); break;
                case "FMT":
                    {
                        string[] parts = args.Split('$');
                        bool same = File.Exists(path) && new FileInfo(path).Length == long.Parse(parts[1])
                            && Math.Abs((File.GetLastWriteTimeUtc(path) - Time(parts[0])).Ticks) < TimeSpan.TicksPerSecond;
                        Bytes(context, same);
                        break;
                    }
                default: throw new NotSupportedException("unknown WebDrive command '" + wrq + "'");
            }
        }

        /// <summary>A DateTime.ToBinary() value as a UTC time.</summary>
        static DateTime Time(string binary) => DateTime.FromBinary(long.Parse(binary)).ToUniversalTime();

        /// <summary>DateTime.MinValue: no time, which leaves the time alone (as DirectoryStore does).</summary>
        static bool NoTime(string binary) => DateTime.FromBinary(long.Parse(binary)) == DateTime.MinValue;

        static void Bytes(HttpListenerContext context, bool yes) => Reply(context, new[] { (byte)(yes ? 1 : 0) }, "application/octet-stream");

        static void Text(HttpListenerContext context, string text) => Reply(context, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
    }
}
