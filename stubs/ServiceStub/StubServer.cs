// STAND-IN for the vendor's web servers (main, install/download mirror, self-host) and the local
// Windows conversion service, which cannot be had here. One small HTTP server on a loopback port
// speaks the protocol of QUANOVAN.WebServiceClient and QUANOVAN.WebDrive:
//   GET|POST /GetNewPlugin/   serves <folder>/plugins/<name> as raw bytes
//   POST /EmailGeneral/       decodes a GarneVel ContactInfo, stores it in <folder>/mail, answers a KeyBox
//   POST /SendCrash/          decodes a GarneVel MapField4Key, stores it in <folder>/crash, answers a KeyBox
//   POST /DrawingToJPG/       JSON ConvertRequest -> JSON FileAttachment (see DrawingRenderer.cs)
//   .../ImageHandler.ashx     WebDrive commands on files under <folder>/webdrive (see WebDriveHandler.cs)
// A failed call answers HTTP 500 with a SOAP fault body, as the vendor's servers do.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServiceStub
{
    public partial class StubServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        Thread loop;

        public StubServer(int port, string folder)
        {
            Port = port;
            Folder = Path.GetFullPath(folder);
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public int Port { get; }
        public string Folder { get; }
        public string BaseUrl { get; }
        public string PluginFolder => Path.Combine(Folder, "plugins");
        public string MailFolder => Path.Combine(Folder, "mail");
        public string CrashFolder => Path.Combine(Folder, "crash");
        public string WebDriveFolder => Path.Combine(Folder, "webdrive");

        /// <summary>A port on the loopback interface that nothing listens on right now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            Directory.CreateDirectory(Folder);
            listener.Start();
            loop = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true, Name = "ServiceStub" };
            loop.Start();
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path.EndsWith("/ImageHandler.ashx", StringComparison.OrdinalIgnoreCase))
                {
                    HandleWebDrive(context);
                    return;
                }
                string[] segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                string call = segments.Length == 0 ? "" : segments[segments.Length - 1];
                byte[] body = ReadPayload(context.Request);
                switch (call)
                {
                    case "GetNewPlugin": GetNewPlugin(context, body); break;
                    case "DrawingToJPG": DrawingToJpg(context, body); break;
                    default: throw new NotSupportedException("unknown call '" + call + "'");
                }
            }
            catch (Exception ex)
            {
                try { Fault(context, ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The request data: the POST body, or the GET query "xget=&lt;id&gt;_&lt;base64&gt;" (URL-safe or
        /// standard base64 after the first '_').
        /// </summary>
        static byte[] ReadPayload(HttpListenerRequest request)
        {
            if (request.HasEntityBody)
            {
                var ms = new MemoryStream();
                request.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
            string xget = request.QueryString["xget"];
            if (string.IsNullOrEmpty(xget)) return new byte[0];
            string b64 = xget.Substring(xget.IndexOf('_') + 1).Replace('-', '+').Replace('_', '/').Replace(' ', '+');
            return Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '='));
        }

        /// <summary>
        /// Sends the reply; a successful one is raw-deflated when the client accepts "zip" (the
        /// client's name for deflate) or deflate.
        /// </summary>
        static void Reply(HttpListenerContext context, byte[] data, string contentType, int status = 200)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            string accept = context.Request.Headers["Accept-Encoding"] ?? "";
            if (status == 200 && (accept.IndexOf("zip", StringComparison.OrdinalIgnoreCase) >= 0 || accept.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var ms = new MemoryStream();
                using (var deflate = new DeflateStream(ms, CompressionMode.Compress, true)) deflate.Write(data, 0, data.Length);
                data = ms.ToArray();
                response.AddHeader("Content-Encoding", "deflate");
            }
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        /// <summary>HTTP 500 with the SOAP fault shape that ErrorReporter.ExtractSoapFault reads.</summary>
        static void Fault(HttpListenerContext context, Exception ex)
        {
            string reason = GalriVan.StringHelper.ToUnicode(ex.Message);
            string xml = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + ex.GetType().Name + " xmlns=\"" + reason + "\" /></s:Body></s:Envelope>";
            Reply(context, Encoding.UTF8.GetBytes(xml), "text/xml; charset=utf-8", 500);
        }

        void GetNewPlugin(HttpListenerContext context, byte[] body)
        {
            string name = Path.GetFileName(Encoding.UTF8.GetString(body));
            string file = Path.Combine(PluginFolder, name);
            if (name.Length == 0 || !File.Exists(file)) throw new FileNotFoundException("package '" + name + "' not found");
            Reply(context, File.ReadAllBytes(file), "application/octet-stream");
        }

        /// <summary>Stores a received message under a unique name and returns the file path.</summary>
        static string Store(string folder, string text)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            File.WriteAllText(file, text, Encoding.UTF8);
            return file;
        }
    }
}
