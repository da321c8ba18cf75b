/*
 * Sends typed requests to HTTP services and turns the replies back into typed objects. The static
 * entry points pick a base address, go through the retry loop in SendWithRetryAsync, and build a
 * new client for each attempt with CreateClient. Each client builds its HttpWebRequest, writes the
 * payload either into the URL or into the body, and decodes the reply. The payload and reply are
 * binary or JSON depending on the protocol. The shared static state is the retry count, the POST
 * and content-length switches, the HTTP/1.0 fallback flag and a short ring of recent request logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using GalriVan;

namespace QUANOVAN
{
    /// <summary>
    /// Holds the per-attempt state of one request: base Url, HTTP Method, the current Request and
    /// Response, cookies and an optional progress callback; the static members pick the target,
    /// retry, and hand results back to callers.
    /// </summary>
    public class WebServiceClient
    {
        /// <summary>
        /// Number of attempts that may fail with a retryable WebException before one last attempt
        /// runs whose exception is not caught, so the default of 5 allows up to 6 sends.
        /// </summary>
        public static int MaxRetries = 5;
        /// <summary>
        /// When true, every call sends its payload as a POST body and never as a GET query.
        /// </summary>
        public static bool ForcePost = false;
        /// <summary>
        /// Set by ShouldRetry after an expectation failure; being static, it switches every later
        /// request from any client to HTTP/1.0 without the Accept-Encoding header.
        /// </summary>
        static bool useHttp10 = false;
        /// <summary>
        /// When true, requests are not chunked and are not buffered, so a Content-Length must be
        /// set before any body is written.
        /// </summary>
        public static bool UseContentLength = false;
        /// <summary>
        /// Upper bound for the URL; binary queries fall back to a body once they come within 200
        /// characters of it.
        /// </summary>
        static int maxUrlLength = 2048 + 35;
        /// <summary>
        /// Ring of the most recent request logs, trimmed in SendRequestAsync and read by DumpLog;
        /// both lock on the list itself.
        /// </summary>
        public static List<StringBuilder> RequestLogs = new List<StringBuilder>();
        List<WSCalls> itemXmlCalls = new List<WSCalls> { WSCalls.GetItemXML, WSCalls.GetItemXML2 };
        /// <summary>
        /// Gets (done, total) byte counts while a body is uploaded or a binary reply is downloaded.
        /// </summary>
        Action<int, int> progressCallback;
        /// <summary>
        /// Per instance, and CreateClient makes a new instance for each attempt, so cookies do not
        /// carry over from one call or retry to the next.
        /// </summary>
        public CookieContainer Cookies = new CookieContainer();

        static WebServiceClient()
        {
            // Allows up to 8 concurrent connections per host, and turns off the 100-Continue
            // handshake so POST bodies go out without waiting for an interim reply.
            ServicePointManager.DefaultConnectionLimit = 8;
            ServicePointManager.Expect100Continue = false;
        }

        /// <summary>
        /// The method given here is copied into every request built later, so it must be "GET" or
        /// "POST" before CreateRequest runs.
        /// </summary>
        public WebServiceClient(string url, string method, Action<int,int> progress = null)
        {
            Url = url;
            Method = method;
            progressCallback = progress;
        }
        public string Url { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// Two protocols use binary content types and all others use JSON; CreateRequest sends the
        /// same value as both Content-Type and Accept.
        /// </summary>
        public string GetContentType(Protocol protocol)
        {
            if (protocol == Protocol.sqbinary || protocol == Protocol.sqdebug)
            {
                return "application/octet-stream,application/x-binary";
            }
            return "application/json";
        }
        /// <summary>
        /// Returns at once and runs the download in the background; when onDownloaded is null the
        /// downloaded bytes are dropped unchecked, otherwise the callback gets the checked bytes or
        /// null.
        /// </summary>
        public static void DownloadPlugin(string name,Action<byte[]> onDownloaded)
        {
            CallAsync<string, byte[]>(WSCalls.GetNewPlugin, name, (data) => {

                if (onDownloaded != null)
                {
                    // Replaces a reply that is too small to be a package with null, so the
                    // callback sees null for both a failed call and a rejected package.
                    data = VerifyPackage(data);
                    onDownloaded(data);
                }

            }, ConnectTo.OBRINIADownload, Protocol.sqbinary);

        }
        /// <summary>
        /// Same as DownloadPlugin, but the returned task completes only after the call, the check
        /// and the callback have finished.
        /// </summary>
        public static async Task DownloadPluginAsync(string name, Action<byte[]> onDownloaded)
        {
            await CallWithCallbackAsync<string, byte[]>(WSCalls.GetNewPlugin, name, (data) => {

                if (onDownloaded != null)
                {
                    data = VerifyPackage(data);
                    onDownloaded(data);
                }

            }, ConnectTo.OBRINIADownload, Protocol.sqbinary);
            
        }

        /// <summary>
        /// Any reply of 4096 bytes or less counts as an error rather than a package, which is why
        /// an error text from the server ends up in the message instead of being installed.
        /// </summary>
        static byte[] VerifyPackage(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            if (data.Length <= 4096)
            {
                int len = 256;
                if (data.Length < len) len = data.Length;
                // Shows at most the first 256 bytes as text; for example, a 300-byte error reply
                // shows its first 256 bytes and a 40-byte reply shows all 40.
                string s = Encoding.UTF8.GetString(data, 0, len);
                ShowMessage("Verify update received an incomplete package or failed, if the error persists reinstall OBRINIA software or contact OBRINIA tech support support@vendor.example." + Environment.NewLine + Environment.NewLine + "Received package: " + s, "Unexpected Update-Check Result");
                return null;
            }
            return data;
        }

        // WPF is reached only through the three methods below and only when its assembly loads, so
        // the client also runs where WPF is absent (Mono); there no Application exists and a message
        // goes to the trace.
        static readonly bool wpfAvailable = Type.GetType("System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false) != null;
        static bool HasApplication() => wpfAvailable && ApplicationExists();
        /// <summary>
        /// NoInlining keeps each WPF-touching body in its own method, so the JIT resolves the WPF
        /// types only when that method is actually called, and callers still compile where the
        /// assembly cannot load.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool ApplicationExists() => Application.Current != null;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void InvokeOnApplication(Action action) => Application.Current.Dispatcher.Invoke(action);
        /// <summary>
        /// Shows a message box whenever the WPF assembly loads, even when no Application has been
        /// created; otherwise the text goes to the trace as "caption: text".
        /// </summary>
        static void ShowMessage(string text, string caption)
        {
            if (wpfAvailable) ShowMessageBox(text, caption);
            else System.Diagnostics.Trace.WriteLine(caption + ": " + text);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ShowMessageBox(string text, string caption) => MessageBox.Show(text, caption, MessageBoxButton.OK);

        public ProxyUserOptions Credentials { get; set; }
        /// <summary>
        /// Replaced on each send; WriteRequestBodyAsync and ReadResponseText work on whatever
        /// request and response are current.
        /// </summary>
        public HttpWebRequest Request { get; internal set; }
        public HttpWebResponse Response { get; internal set; }
        /// <summary>
        /// Appends every stored request log to s under numbered separators; for example, two stored
        /// logs give sections "1" and "2" between the start and end markers, and a null s counts as
        /// empty.
        /// </summary>
        public static string DumpLog(string s)
        {
            if (s == null) s = "";
            int i = 0;
            s = s + Environment.NewLine + "==================== URLs ==================== ustart" + Environment.NewLine;
            lock (RequestLogs)
            {
                foreach (var o in RequestLogs)
                {
                    i++;
                    s = s + "==================== " + i.ToString() + "==================== " + Environment.NewLine;
                    s = s + o.ToString() + Environment.NewLine;
                }
            }
            s = s + "==================== URLs ==================== uend" + Environment.NewLine;
            return s;
        }

        /// <summary>
        /// Hands the retrying send to TaskRunner.RunSync and returns its result to the caller.
        /// </summary>
        public static TResult CallSync<T,TResult>(WSCalls call, T payload, ConnectTo connectTo = ConnectTo.OBRINIASelfHost, Protocol protocol= Protocol.sqbinary, int timeoutMs = 0, bool sendPost = false)
        {
            return TaskRunner.RunSync<TResult>(() =>
            {
                return SendWithRetryAsync<TResult>(call, payload, connectTo, protocol, timeoutMs, sendPost);
            });
        }  
        public static async Task<TResult> CallAsync<T, TResult>(WSCalls call, T payload, ConnectTo connectTo = ConnectTo.OBRINIASelfHost, Protocol protocol = Protocol.sqbinary, int timeoutMs = 0, bool sendPost = false, Action<int, int> progress = null)
        {
            return await SendWithRetryAsync<TResult>(call, payload, connectTo, protocol, timeoutMs, sendPost, progress);
        }

        
        /// <summary>
        /// Fire-and-forget: the task is not awaited, and CallWithCallbackAsync handles every
        /// failure itself, so the caller learns the outcome only through onResult.
        /// </summary>
        public static void CallAsync<T, TResult>(WSCalls call, T payload, Action<TResult> onResult, ConnectTo connectTo = ConnectTo.OBRINIASelfHost, Protocol protocol = Protocol.sqbinary, int timeoutMs = 0, bool sendPost = false, StringBuilder log= null)
        {
            Task.Run(() =>
            {
                return CallWithCallbackAsync<T, TResult>(call, payload, onResult, connectTo, protocol, timeoutMs, sendPost, log);
            });
        }

        /// <summary>
        /// Calls onResult exactly once, with the result or with default(TResult) on failure; when a
        /// WPF Application exists the call is marshalled to its dispatcher thread.
        /// </summary>
        private static async Task CallWithCallbackAsync<T, TResult>(WSCalls call, T payload, Action<TResult> onResult, ConnectTo connectTo = ConnectTo.OBRINIASelfHost, Protocol protocol = Protocol.sqbinary, int timeoutMs = 0, bool sendPost = false, StringBuilder log = null)
        {
            // Set only after a successful send, so a throwing onResult is reported once and not
            // called again with the default value.
            bool delivered = false;
            TResult result = default(TResult);
            try
            {
                result = await SendWithRetryAsync<TResult>(call, payload, connectTo, protocol, timeoutMs, sendPost: sendPost, log: log);
                delivered = true;
                if (onResult != null && HasApplication())
                {
                    InvokeOnApplication(() =>
                    {
                        onResult(result);
                    });
                }
                else if (onResult != null) onResult(result);
                 
            }
            catch (Exception ex)
            {
                // Reports failures of both the send and the success callback; the final argument
                // is passed as false.
                ErrorReporter.ShowError("OBRINIA Server", ex, false);
            }
            finally
            {
                try
                {
                    // The fallback call with the default value runs inside its own empty catch, so
                    // an exception thrown by this second callback is swallowed.
                    if (!delivered)
                    {
                        if (onResult != null && HasApplication())
                        {
                            InvokeOnApplication(() => onResult(default(TResult)));
                        }
                        else if (onResult != null) onResult(default(TResult));
                    }
                    
                }
                catch { }
           }
        }
        /// <summary>
        /// Chooses GET or POST, then retries the send on retryable WebExceptions. Other exception
        /// types, such as the timeout thrown in SendRequestAsync, are not caught here and end the
        /// call at once.
        /// </summary>
        static async Task<T> SendWithRetryAsync<T>(WSCalls call, object payload, ConnectTo connectTo = ConnectTo.OBRINIASelfHost, Protocol protocol = Protocol.sqbinary, int timeoutMs = 0, bool sendPost = false, Action<int, int> progress = null, StringBuilder log = null)
        {
            bool succeeded = false;
            int attempts = 0;
            // GET is the default; sendPost, the two service targets checked below and ForcePost
            // each switch to POST.
            bool useGet = true;

            if (sendPost) useGet = false;

            if (connectTo == ConnectTo.KCLCADController || connectTo == ConnectTo.OBRINIAWinService)
            {
                useGet = false;
            }
            if (ForcePost)
            {
                useGet = false;
            }
            // Guarantees a log, so the code further down can append to it without null checks.
            if (log == null) log = new StringBuilder();
            // With MaxRetries at 0 the loop is skipped and only the final, uncaught attempt runs.
            while (!succeeded && attempts < MaxRetries)
            {
                try
                {
                    // A null payload always builds the client with GET; a new client per attempt
                    // means a failed Request or Response is never reused.
                    T result = await CreateClient(call, connectTo, (payload == null ? true : useGet), progress).SendRequestAsync<T>(call, payload, protocol, useGet: useGet, timeoutMs: timeoutMs, log: log);
                    succeeded = true;
                    LogCallComplete(call, log);
                    return result;
                }
                catch (WebException ex)
                {

                    if (log != null)
                    {
                        log.AppendLine();
                        log.AppendLine("WebRequest Failed!");
                        log.AppendLine();
                        log.AppendLine(ex.ToString());
                    }
                    // Errors that cannot be retried are rethrown at once; retryable ones fall
                    // through to the next attempt, after any delay inside ShouldRetry.
                    if (!ShouldRetry(ex))
                    {
                        throw ex;
                    }
                }
                attempts++;
            }
            // Reached only when every looped attempt failed with a retryable error; this last try
            // is not caught, so its exception goes to the caller.
            T lastResult = await CreateClient(call, connectTo, (payload == null ? true : useGet)).SendRequestAsync<T>(call, payload, protocol, useGet: useGet, timeoutMs: timeoutMs, log: log);
            LogCallComplete(call, log);
            return lastResult;
        }
        public static void LogCallComplete(WSCalls call, StringBuilder log)
        {
        }
        /// <summary>
        /// Registers the log, builds the request, writes any payload into the URL or the body,
        /// waits for the reply with an optional timeout, and decodes the reply by protocol; the
        /// response is closed on every path after it arrives.
        /// </summary>
        public async Task<T> SendRequestAsync<T>(WSCalls call, object body, Protocol protocol, bool useGet, int timeoutMs, StringBuilder log)
        {
            lock (RequestLogs)
            {
                // Removing only when more than 5 entries exist keeps the ring at 6: at 6 entries
                // one is removed and the new one is added.
                if (RequestLogs.Count > 5)
                {
                    RequestLogs.RemoveAt(0);
                }
                RequestLogs.Add(log);
            }
            log.AppendLine(GalriVan.DateFormatter.FormatTime(DateTime.Now, ":", "-") + " call for " + call);
            string callName = call.ToString();
            // For GET the request waits until it is known whether the payload fits in the URL; for
            // POST it is built now so the body can be written into it.
            if(useGet)
                 Request = null;
            else
                 Request = CreateRequest(protocol, callName, "", true,  log);
            if (body != null)
            {
                // A non-null query means the payload was encoded into the URL, so the request is
                // rebuilt as a GET with the "?xget=" parameter and no body.
                string query = await WriteRequestBodyAsync(protocol, callName, body, useGet, 0, "", log);
                if (query != null)
                {
                    Method = "GET";
                    Request = CreateRequest(protocol, callName, "?xget=" + query, true);
                    if(log != null)
                        log.AppendLine("?xget=" + query);
                }
            }
            else if (Request == null)
            {
                Request = CreateRequest(protocol, callName, "", true, log);
            }
            if (log != null)
                log.AppendLine(Method);
            // A zero or negative timeout leaves only the HttpWebRequest default timeout in force.
            if (timeoutMs > 0)
            {
                Task timeoutTask = Task.Delay(timeoutMs);
                Task<WebResponse> responseTask = Request.GetResponseAsync();

                // Whichever task finishes first wins; on timeout the request is aborted so the
                // pending response task ends too.
                if (await Task.WhenAny(responseTask, timeoutTask) == timeoutTask)
                {
                    Request.Abort();
                    if(log != null)
                        log.AppendLine("URL Timeout after (mSec): " + timeoutMs);
                    // A plain Exception rather than a WebException, so SendWithRetryAsync does not
                    // retry a timed-out call.
                    throw new Exception("URL Timeout after (mSec): " + timeoutMs +" on " +callName);
                }
                Response = (HttpWebResponse)await responseTask;
            }
            else
            {
                Response = await Request.GetResponseAsync() as HttpWebResponse;
            }
            if (log != null)
                log.AppendLine(GalriVan.DateFormatter.FormatTimestamp(DateTime.Now, "", "", "_") + " response " + Response.StatusCode);
            try
            {
                string json;
                if (protocol == Protocol.sqbinary)
                {
                    if (Response == null)
                    {
                        return default(T);

                    }
                    // Unpacks deflate or gzip replies according to the Content-Encoding header
                    // before the bytes are deserialized.
                    Stream responseStream = DecodeStream(Response.GetResponseStream(), Response.ContentEncoding);
                    byte[] data = null;
                    int read=0;
                    // With a progress callback the reply is read in 4096-byte chunks so progress
                    // can be reported after each chunk; otherwise it is read in one go.
                    if (progressCallback != null)
                    {
                        int contentLength = 0;
                        try
                        {
                            // ContentLength is -1 when the server sends no length, so the callback
                            // can receive -1 as the total and must handle a non-positive value.
                            contentLength = (int)Response.ContentLength;
                        }
                        catch
                        {
                        }
                        MemoryStream buffer;
                        if (contentLength > 0)
                        {
                            buffer = new MemoryStream(contentLength);
                        }
                        else
                        {
                            buffer = new MemoryStream(4096);
                        }
                        byte[] chunk = new byte[4096];
                        int received = 0;
                        // Reports (0, total) before the first read, then the running byte count
                        // after each chunk.
                        progressCallback(received, contentLength);
                        while ((read = responseStream.Read(chunk, 0, 4096)) > 0)
                        {
                            buffer.Write(chunk, 0, read);
                            received += read;
                            progressCallback(received, contentLength);
                        }
                        data = buffer.ToArray();
                    }
                    else
                    {
                        data = StreamUtils.ReadAll(responseStream, 4096);
                    }
                    int size = 0;
                    if (data != null) size = data.Length;
                    if(log != null) log.AppendLine("Response Stream Size: " + size);

                    T result = DataConverter.Deserialize<T>(data, false);
                    // Entity results keep the raw reply bytes and start clean: the root and every
                    // child returned by GetAllChildren(true) get IsDirty = false, so freshly
                    // loaded data does not count as edited.
                    if (result is EntityBase)
                    {
                        (result as EntityBase).RawBytes = data; //store bytes in the data transport object
                        (result as EntityBase).IsDirty = false;
                        foreach (EntityBase v in (result as EntityBase).GetAllChildren(true))
                        {
                            v.IsDirty = false;
                        }

                    }
                    // Only replies between 1 and 2047 bytes are logged in JSON form, which keeps
                    // large payloads out of the log ring.
                    if (size > 0 && size < 2048)
                    {
                        if (log != null) log.AppendLine(DataConverter.SerializeToJson(result, false));
                        
                    }
                    return result;

                }
                else
                {

                    json = ReadResponseText(Response.ContentEncoding);

                    if (!string.IsNullOrEmpty(json) && json.Length < 2048)
                    {
                        if (log != null) log.AppendLine("JSON result: " + json);
                    }
	
                }

                // A byte[] reply arrives as a JSON string, so the first and last characters (the
                // quotes) are stripped before Base64 decoding; for example, "AQID" in quotes
                // decodes to the bytes 1, 2, 3.
                if (typeof(T) == typeof(byte[]))
                {
                    return (T)(object)Convert.FromBase64String(json.Substring(1, json.Length - 2));
                    
                }

                return DataConverter.DeserializeFromJson<T>(json);

            }
            finally
            {
                // Runs after both the binary and the text branch, so the connection is released
                // even when deserialization throws.
                Response.Close();
            }


        }
        /// <summary>
        /// Writes the payload and returns null when it went into the request body; when it fits in
        /// the URL, nothing is written and the query text is returned instead. A request is created
        /// as POST on demand when none exists yet.
        /// </summary>
        internal async Task<string> WriteRequestBodyAsync(Protocol protocol, string callName, object body, bool useGet, int streamLength = 0, string encoding = "", StringBuilder log = null)
        {
            string query = null;

            if (body != null)
            {

                // Raw stream upload: the bytes are copied as they are, optionally compressed, and
                // never go into the URL.
                if (protocol == Protocol.stream && body is Stream)
                {
                    if (Request == null)
                    {
                        Method = "POST";
                        Request = CreateRequest(protocol, callName, "", true);
                    }
                    // A known length is sent as Content-Length only when uncompressed; once
                    // compressed the final size is unknown, so chunked transfer is used instead.
                    if (streamLength > 0)
                    {
                        if (StringHelper.IsEmpty(encoding))
                        {
                            Request.ContentLength = streamLength;
                        }
                        else Request.SendChunked = true;
                    }
                    Stream requestStream = await Request.GetRequestStreamAsync();
                    if (encoding == "deflate" || encoding == "zip")
                    {
                        if (log != null) log.AppendLine("sending deflate stream..." + streamLength);
                        // The compressing wrapper sits on top of the request stream, so closing it
                        // below flushes the compressed tail and also closes the request stream.
                        requestStream = new DeflateStream(requestStream, CompressionMode.Compress);
                    }
                    else if (encoding == "gzip")
                    {
                        if (log != null) log.AppendLine("sending gzip stream..." + streamLength);
                        requestStream = new GZipStream(requestStream, CompressionMode.Compress);
                    }
                    else
                    {
                        if (log != null) log.AppendLine("sending stream..." + streamLength);
                    }
   
                    StreamUtils.CopyStream(body as Stream, requestStream, streamLength, progressCallback, 65536);

                    requestStream.Close();

                    return query;
                }

                
                var type = body.GetType();
                // Primitives and other value types such as enums or DateTime are wrapped in
                // Payload<T> so the serializers always get a class; for example, the int 5 is sent
                // as a Payload<int> holding 5, while strings and arrays pass through unwrapped.
                if (type.IsPrimitive || (!type.IsArray && !type.IsClass ))
                {
                    var t = typeof(Payload<>).MakeGenericType(type);
                    body = Activator.CreateInstance(t, body);
                }

                if (protocol == Protocol.sqbinary)
                {
                    // Only payloads under 2048 bytes are logged, as JSON truncated to 4096
                    // characters.
                    byte[] data = DataConverter.SerializeToBytes(body,false);

                    bool sendBody = true;
                    if(data.Length < 2048)
                    {
                        if (log != null) log.AppendLine("sending binary: " + StringHelper.Truncate(DataConverter.SerializeToJson(body, false), 4096));
                    }

                    // For GET, the bytes become a query made of a fresh id, "_" and URL-safe
                    // Base64 of the payload.
                    if (useGet)
                    {
                        sendBody = false;
                        query = UniqueId.NewId() + "_" + StringHelper.ToUrlSafe(Convert.ToBase64String(data));
                        // Base64 grows data by a third: a 1,500-byte payload gives about 2,000
                        // characters, more than the 1,883-character limit (2083 minus 200), so it
                        // goes into a POST body instead.
                        if (query.Length > maxUrlLength - 200)
                        {

                            sendBody = true;
                            query = null;
                        }


                    }
                    // When the payload goes into a body, Method is set to POST before the request
                    // is created, because CreateRequest copies Method into the request.
                    if (sendBody)
                    {
                        if (Request == null)
                        {

                            Method = "POST";
                            Request = CreateRequest(protocol, callName, "", true );
                        }
                        // Must come before GetRequestStreamAsync, because with buffering off the
                        // length cannot change once writing has started.
                        if (UseContentLength) Request.ContentLength = data.Length;
                        Stream output = await Request.GetRequestStreamAsync();
                        // Writes in 4096-byte slices with a report after each one; for 10,000
                        // bytes the reports are 0, 4096, 8192 and 10000, and the last slice is
                        // 1,808 bytes.
                        if (progressCallback != null)
                        {
                            int sent = 0;
                            int total = data.Length;
                            progressCallback(sent, total);
                            while (sent < total)
                            {
                                if (sent + 4096 > total)
                                {
                                    output.Write(data, sent, total - sent);
                                    sent = total;
                                }
                                else
                                {
                                    output.Write(data, sent, 4096);
                                    sent += 4096;
                                }
                                progressCallback(sent, total);
                            }
                        }
                        else
                        {
                            output.Write(data, 0, data.Length);
                        }

                        output.Close();
                    }
                }
                else
                {
                    string json;
                    // A string body is treated as ready-made JSON and sent without being
                    // serialized again.
                    if (body is string)
                    {
                        json = (string)body;
                    }
                    else
                    {
                        json = DataConverter.SerializeToJson(body,false);
                    }


                    if (json != null && json.Length < 2048)
                    {
                        if (log != null) log.AppendLine("Sending JSON: " + json);
                    }


                    bool sendBody = true;

                    // JSON goes into the URL only for GET calls shorter than 500 characters;
                    // longer JSON always goes in a POST body.
                    if (useGet && json.Length < 500)
                    {
                        sendBody = false;

                        byte[] data = Encoding.UTF8.GetBytes(json);
                        if(data.Length > maxUrlLength)
                        {
                            throw new Exception("Internal issue, request exceeds max URL setting, length: " + data.Length);
                        }
                        query = UniqueId.NewId() + "_" + StringHelper.ToUrlSafe(Convert.ToBase64String(data));

                    }
                    if (sendBody)
                    {
                        if (Request == null)
                        {
                            Method = "POST";
                            Request = CreateRequest(protocol, callName, "",true );
                        }
                        // The byte count uses UTF-8, which matches the encoding StreamWriter uses
                        // by default, so the declared length equals the bytes written.
                        if (UseContentLength) Request.ContentLength = Encoding.UTF8.GetByteCount(json);
                        // Disposing the writer flushes it and closes the request stream, which
                        // finishes the body.
                        using (var sw = new StreamWriter(await Request.GetRequestStreamAsync()))
                        {
                            sw.Write(json);
                        }
                    }
                }
            }
            return query;
        }

        /// <summary>
        /// The checks are substring matches that ignore case, and deflate is checked first; any
        /// other encoding, including an empty one, returns the stream unchanged.
        /// </summary>
        public Stream DecodeStream(Stream stream, string contentEncoding)
        {

            if (contentEncoding.IndexOf("deflate", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return new DeflateStream(stream, CompressionMode.Decompress);
                

            }
            else if (contentEncoding.IndexOf("gzip", StringComparison.CurrentCultureIgnoreCase) >= 0)
            {
                return new GZipStream(stream, CompressionMode.Decompress);


            }
            return stream;
        }

        /// <summary>
        /// Reads the whole current response as text after decompression, or returns an empty string
        /// when there is no response.
        /// </summary>
        internal string ReadResponseText(string contentEncoding)
        {
            string text;
            if (Response != null)
            {
				using (StreamReader sr = new StreamReader(DecodeStream(Response.GetResponseStream(), contentEncoding)))
                {
                    text = sr.ReadToEnd();
                }
                
            }
            else return string.Empty;
            return text;
        }

        /// <summary>
        /// Decides whether a failed attempt is repeated. An HTTP error reply is retried only on 417
        /// Expectation Failed or the missing-body message, and then switches all later requests to
        /// HTTP/1.0. Name-resolution, connection and "Server Unavailable" failures are retried
        /// after a 100 ms Thread.Sleep on the calling thread.
        /// </summary>
        static bool ShouldRetry(WebException ex)
        {
            if (ex.Response != null)
            {
                HttpWebResponse response = (HttpWebResponse)ex.Response;
                if (response != null)
                {
                    // Every status other than these two stops the retries at once, so for example
                    // a 404 or 500 goes straight to the caller.
                    if (response.StatusCode.Equals(HttpStatusCode.ExpectationFailed) || ex.ToString().IndexOf("must provide a request body") >= 0)
                    {
                        useHttp10 = true;
                    }
                    else return false;
                }
                return true;
            }
            if (ex.Message.StartsWith("The remote name could not be resolved"))
            {
                Thread.Sleep(100);
                return true;
            }
            if (ex.Message.StartsWith("Unable to connect to the remote server"))
            {
                Thread.Sleep(100);
                return true;
            }
            if (StringHelper.ContainsText(ex.Message, "Server Unavailable"))
            {
                Thread.Sleep(100);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the Basic authentication token as Base64 of the UTF-8 text "user:password"; for
        /// example, user "a" with password "b" gives "YTpi".
        /// </summary>
        internal static string EncodeCredentials(ProxyUserOptions credentials)
        {
            string userAndPassword = string.Format("{0}:{1}", credentials.UserName, credentials.Password);

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(userAndPassword));
        }
        /// <summary>
        /// A lastModified of DateTime.MinValue means CreateRequest adds no Last-Modified header.
        /// </summary>
        internal HttpWebRequest CreateRequest(Protocol protocol, string callName = "", string query = "", bool acceptCompression = true, StringBuilder log = null)
        {
            return CreateRequest(protocol, callName, query, acceptCompression, DateTime.MinValue, log);
        }

        internal HttpWebRequest CreateRequest(Protocol protocol, string callName, string query, bool acceptCompression,DateTime lastModified, StringBuilder log = null)
        {
            string url;
            // The debug protocol posts to Url unchanged; every other protocol builds base "/"
            // callName "/" query, so base "srv", call "GetX" and query "?xget=abc" give
            // "srv/GetX/?xget=abc".
            if (protocol == Protocol.sqdebug)
            {
                url = Url;
            }
            else
            {
                url = StringHelper.EnsureEndsWith(Url, "/");
                if (!(string.IsNullOrEmpty(callName)))
                {
                    url += StringHelper.EnsureEndsWith(callName,"/");
                }
                if (!(string.IsNullOrEmpty(query)))
                {
                    url += query;
                }
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            if(log != null) log.AppendLine(url);

            string contentType = GetContentType(protocol);
            request.ContentType = contentType;
            request.Accept = contentType;
            // Copies the client's current Method, which is why callers set Method before every
            // CreateRequest.
            request.Method = Method;
            request.CookieContainer = Cookies;

            if (Credentials != null)
            {
                request.Headers.Add("Authorization", "Basic " + EncodeCredentials(Credentials));
            }

            // Turning off chunking and buffering means the request needs a Content-Length before
            // anything is written.
            if (UseContentLength)
            {
                request.SendChunked = false;
                request.AllowWriteStreamBuffering = false;
            }
            // A proxy turns write buffering back on, so the zero-length default below is not
            // applied when a proxy is in use.
            if (ProxyHelper.UseProxy)
            {
                if (log != null) log.AppendLine("Proxy added");
                request.Proxy = ProxyHelper.CreateProxy();
                request.PreAuthenticate = true;
                request.UseDefaultCredentials = false;
                request.AllowWriteStreamBuffering = true;
            }
            // The HTTP/1.0 fallback also turns off 100-Continue globally and sends no
            // Accept-Encoding header.
            if (useHttp10)
            {
                if (log != null) log.AppendLine("HTTP10 mode");
                request.ProtocolVersion = HttpVersion.Version10;
                System.Net.ServicePointManager.Expect100Continue = false;
            }
            else if (acceptCompression)
            {
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "zip");
            }
            if (lastModified != DateTime.MinValue)
            {
                request.Headers.Add(HttpRequestHeader.LastModified, lastModified.ToString("R"));
            }

            // A request with no length set yet (-1) in unbuffered mode is sent with Content-Length
            // 0, so a request without a body still states its length; WriteRequestBodyAsync
            // overwrites this value when it writes a body.
            if (UseContentLength && !request.AllowWriteStreamBuffering && request.ContentLength < 0)
            {
                request.ContentLength = 0;
            }

            return request;
        }

        /// <summary>
        /// Returns a new client for each call or attempt, with GET or POST chosen by useGet, the
        /// base address for the target, and the progress callback.
        /// </summary>
        public static WebServiceClient CreateClient(WSCalls call, ConnectTo connectTo = ConnectTo.OBRINIAServer, bool useGet = false, Action<int, int> progress = null, string callName = null)
        {
            string method;
            if (useGet)
            {
                method = "GET";
            }
            else
            {
                method = "POST";
            }

            return new WebServiceClient(GetBaseAddress(call, connectTo), method, progress);
        }
        /// <summary>
        /// Maps a target to its base address using the numeric value of the enum: 30 and above is a
        /// host named after the enum, 10 to 29 is a fixed address or a configured self-host, and
        /// lower values are named settings. Unmatched targets return null.
        /// </summary>
        public static string GetBaseAddress(WSCalls call,ConnectTo connectTo = ConnectTo.OBRINIAServer)
        {
            // The host is built from the lowercased enum name, so renaming an enum member changes
            // the address it connects to.
            if (((int)connectTo) >= 30)
            {
                return "http://" + connectTo.ToString().ToLower() + ".vendor.example";

            }

            string target = connectTo.ToString();
            
            // Names other than the three fixed ones read the address from configuration: a member
            // named "Foo" reads "foo:selfhostip", and "Fooalt" drops the suffix and reads
            // "foo:selfhostipalt".
            if (((int)connectTo) >= 10)
            {
                if (target == "localhost")
                {
                    return "http://localhost:6988";
                }
                else if (target == "CAD1")
                {
                    return "http://srv5.vendor-cad.example:6988";
                }
                else if (target == "CAD2")
                {
                    return "http://srv5.vendor-cad2.example:6988";
                }
                else if (target.EndsWith("alt"))
                {
                    target = target.Substring(0, target.Length - 3);
                    return "http://" + AppResources.Config[target.ToLower() + ":selfhostipalt"];
                }
                else
                {
                    return "http://" + AppResources.Config[target.ToLower() + ":selfhostip"];
                }

            }
            else if (connectTo == ConnectTo.OBRINIAServer)
            {

                // These two calls go to the offline server address; every other call to this
                // target uses the main server address.
                if (call == WSCalls.GetDWGSync || call == WSCalls.GetMfrTItemBlock)
                {
                    return GalriVan.AppSettings.OfflineServerUrl;
                }
                else
                {
                    return GalriVan.AppSettings.MainServerUrl;
                }

            }
            else if (connectTo == ConnectTo.OBRINIAWinService)
            {
                 
                return GalriVan.AppSettings.LocalChatUrl;
                
            }
			else if (connectTo == ConnectTo.KCLCADController)
			{
				return GalriVan.AppSettings.LoopbackUrl;
				
			}
			else if (connectTo == ConnectTo.OBRINIASpecBook)
            {
                return GalriVan.AppSettings.SpecbookUrl;
                
            }
            else if (connectTo == ConnectTo.OBRINIASelfHost)
            {

                if (call == WSCalls.GetDWGSync || call == WSCalls.GetMfrTItemBlock)
                {
                    return GalriVan.AppSettings.OfflineServerUrl;
                }
                else
                {
                    return GalriVan.AppSettings.InstallServerUrl;
                }
            }
            else if (connectTo == ConnectTo.OBRINIADownload)
            {

                return GalriVan.AppSettings.InstallMirrorUrl;
            }
            // Targets below 10 with no matching case get null, which will then fail when the
            // client builds a URL from it.
            return null;
        }

        public class InternetAvailability
        {
        }
    }
}
