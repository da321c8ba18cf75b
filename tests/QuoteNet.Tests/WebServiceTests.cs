/*
 * Runs the web service client against a stub HTTP server that is started once for this test class.
 * The calls cover binary, JSON and stream bodies, sync and async calls, error replies that carry
 * SOAP faults, plugin downloads, drawing conversion and crash mail. The fixture starts the server
 * on a free loopback port and points every server URL in the static settings at it. Tests put
 * package files into the server's plugin folder and read what it writes to its mail and crash
 * folders. The settings and the client's UseContentLength flag are static and shared, so a test
 * that changes one restores it before it ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QUANOVAN;
using ServiceStub;
using SoltaRia;
using Xunit;

namespace QuoteNet.Tests
{
    /// <summary>
    /// The stand-in server of stubs/ServiceStub on a free loopback port, with every server URL of
    /// GalriVan.AppSettings pointed at it.
    /// </summary>
    public sealed class ServiceStubFixture : IDisposable
    {
        /// <summary>
        /// The one running stub. Its plugin, mail and crash folders are where tests put packages
        /// and read what their calls delivered.
        /// </summary>
        public StubServer Server { get; }

        public ServiceStubFixture()
        {
            // A new GUID-named temp folder for each fixture keeps runs apart, and Dispose removes
            // it.
            string folder = Path.Combine(Path.GetTempPath(), "QuoteNetStub-" + Guid.NewGuid().ToString("N"));
            Server = new StubServer(StubServer.FreePort(), folder);
            Server.Start();
            // Created here so AddPackage can write into it without checking first.
            Directory.CreateDirectory(Server.PluginFolder);
            // Every setting gets the same base URL, so a call that reads any of these settings
            // reaches the stub.
            GalriVan.AppSettings.MainServerUrl = GalriVan.AppSettings.OfflineServerUrl = GalriVan.AppSettings.InstallServerUrl =
                GalriVan.AppSettings.InstallMirrorUrl = GalriVan.AppSettings.LocalChatUrl = GalriVan.AppSettings.LoopbackUrl =
                GalriVan.AppSettings.SpecbookUrl = Server.BaseUrl;
        }

        public byte[] AddPackage(string name, int size)
        {
            var data = new byte[size];
            // Seeding Random with the size makes the bytes depend only on the size, so two
            // 6000-byte packages hold the same content. The returned array is what a download must
            // match.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(Path.Combine(Server.PluginFolder, name), data);
            return data;
        }

        public void Dispose()
        {
            Server.Dispose();
            // Removing the folder is best effort: an IOException, such as one from a file still
            // open, is ignored so disposal does not fail the class.
            try { Directory.Delete(Server.Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// xUnit makes one ServiceStubFixture for all tests in this class and passes it to each
    /// instance, so they share one server and its folders.
    /// </summary>
    public class WebServiceTests : IClassFixture<ServiceStubFixture>
    {
        readonly ServiceStubFixture stub;

        public WebServiceTests(ServiceStubFixture stub)
        {
            this.stub = stub;
        }

        /// <summary>
        /// Built anew on each read: a text header, then 300 bytes that count 0 to 255 and wrap to
        /// 0..43 when the int is cast to byte.
        /// </summary>
        static byte[] Drawing => Encoding.ASCII.GetBytes("AC1032").Concat(Enumerable.Range(0, 300).Select(i => (byte)i)).ToArray();

        [Fact]
        public async Task CallSyncAndCallAsyncCarryBinaryAndJsonAndReportServerErrors()
        {
            // 6000 random bytes, served under the name that the calls below request.
            byte[] package = stub.AddPackage("call.00", 6000);

            // binary: GET with the name in the query (deflated reply), and POST with the name as body
            Assert.Equal(package, WebServiceClient.CallSync<string, byte[]>(WSCalls.GetNewPlugin, "call.00", ConnectTo.OBRINIADownload));
            Assert.Equal(package, await WebServiceClient.CallAsync<string, byte[]>(WSCalls.GetNewPlugin, "call.00", ConnectTo.OBRINIADownload, Protocol.sqbinary, 0, true));

            // JSON: a short request goes as a GET query to the self-host server
            var request = new ConvertRequest { DrawingStream = Drawing, Output = "dwginfo", ReturnJPG = true };
            FileAttachment answer = await WebServiceClient.CallAsync<ConvertRequest, FileAttachment>(WSCalls.DrawingToJPG, request, ConnectTo.OBRINIASelfHost, Protocol.json);
            // The stub answers with the renderer's description of the drawing as the file name, so
            // a match shows that the drawing bytes reached it.
            Assert.Equal(DrawingRenderer.Describe(Drawing), answer.FileName);

            // a server error reaches the caller as the WebException, with the SOAP fault in its body
            var sync = Assert.Throws<WebException>(() => WebServiceClient.CallSync<string, byte[]>(WSCalls.GetNewPlugin, "missing.00", ConnectTo.OBRINIADownload));
            await Assert.ThrowsAsync<WebException>(() => WebServiceClient.CallAsync<string, byte[]>(WSCalls.GetNewPlugin, "missing.00", ConnectTo.OBRINIADownload));
            await Assert.ThrowsAsync<WebException>(() => WebServiceClient.CallAsync<string, byte[]>(WSCalls.GetNewPlugin, "missing.00", ConnectTo.OBRINIADownload, Protocol.sqbinary, 30000));
            // The status and the body come from the sync call's exception, whose Response can
            // still be read here.
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)sync.Response).StatusCode);
            string body = new StreamReader(sync.Response.GetResponseStream()).ReadToEnd();
            // The fault text puts the exception type in parentheses, followed by the message the
            // stub set.
            Assert.Equal("(FileNotFoundException Exception) package 'missing.00' not found", ErrorReporter.ExtractSoapFault(body, out bool isFault));
            Assert.True(isFault);
        }

        [Fact]
        public void TryParseNumberGivesFalseForAValueOutsideTheType()
        {
            // 255 is the largest byte value and parses. 256 overflows a byte, so the call gives
            // false and leaves the out value at 0.
            Assert.True("255".TryParseNumber(out byte small));
            Assert.Equal(255, small);
            Assert.False("256".TryParseNumber(out byte large));
            Assert.Equal(0, large);
            // The exponent form is refused even though its value, 1000, fits in an int.
            Assert.False("1e3".TryParseNumber(out int _));
        }

        [Fact]
        public async Task StreamBodyAndDeclaredLengthJsonBodyReachTheServer()
        {
            // The é in both the name and the content checks that non-ASCII text survives the round
            // trip.
            File.WriteAllText(Path.Combine(stub.Server.PluginFolder, "café.00"), "hello café");

            // a stream body under the default GET mode is posted as it is
            var name = new MemoryStream(Encoding.UTF8.GetBytes("café.00"));
            Assert.Equal("hello café", await WebServiceClient.CallAsync<Stream, string>(WSCalls.GetNewPlugin, name, ConnectTo.OBRINIADownload, Protocol.stream));

            // a declared length counts the UTF-8 bytes of the JSON text
            WebServiceClient.UseContentLength = true;
            try
            {
                // Under json the name goes as JSON text. With the é in it, the UTF-8 byte count
                // differs from the character count, so a length taken in characters would not
                // match the body.
                Assert.Equal("hello café", await WebServiceClient.CallAsync<string, string>(WSCalls.GetNewPlugin, "café.00", ConnectTo.OBRINIADownload, Protocol.json, 0, true));
            }
            finally
            {
                // The flag is static, so it is reset in finally for the other tests that use the
                // same client.
                WebServiceClient.UseContentLength = false;
            }
        }

        [Fact]
        public void CallSyncDoesNotWaitOnTheCallersContext()
        {
            // A UI-like context whose queue never runs while its thread waits in CallSync: a
            // continuation posted to it would hang the call.
            stub.AddPackage("ctx.00", 5000);
            byte[] result = null;
            // A background thread, so a hung call cannot keep the test process alive after Join
            // times out.
            var thread = new Thread(() =>
            {
                // Set on the calling thread itself, as a UI thread would have it.
                SynchronizationContext.SetSynchronizationContext(new BlockedContext());
                result = WebServiceClient.CallSync<string, byte[]>(WSCalls.GetNewPlugin, "ctx.00", ConnectTo.OBRINIADownload);
            }) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(30000), "CallSync hung on the caller's context");
            // If the thread threw, result stays null and this line fails as well.
            Assert.Equal(5000, result.Length);
        }

        class BlockedContext : SynchronizationContext
        {
            /// <summary>
            /// Post and Send both drop the callback, so nothing queued to this context ever runs.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { }
            public override void Send(SendOrPostCallback d, object state) { }
        }

        [Fact]
        public async Task DownloadPluginFetchesPackagesAndRejectsTooSmallOnes()
        {
            // 4097 bytes is accepted and 4096 is rejected as too small, so the limit lies between
            // them.
            byte[] package = stub.AddPackage("kc5600.00", 4097);
            stub.AddPackage("small.00", 4096);

            byte[] received = null;
            var done = new ManualResetEventSlim();
            // The callback runs on another thread, so the event signals when the data has arrived.
            WebServiceClient.DownloadPlugin("kc5600.00", data => { received = data; done.Set(); });
            Assert.True(done.Wait(30000));
            Assert.Equal(package, received);

            // Preset to a non-null array, so Assert.Null proves that the callback ran and passed
            // null for the rejected package.
            received = new byte[1];
            await WebServiceClient.DownloadPluginAsync("small.00", data => received = data);
            Assert.Null(received);
        }

        [Fact]
        public void ConvertToJpgReturnsJpegAndInfoText()
        {
            byte[] jpg = DrawingConverter.ConvertToJpg(Drawing, out string info);
            // JPEG start and end markers show that the reply is a whole JPEG image.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, jpg.Skip(jpg.Length - 2));
            Assert.Equal(DrawingRenderer.Describe(Drawing), info);

            // the service's error text in Description is raised as a WS internal error
            var ex = Assert.Throws<Exception>(() => DrawingConverter.ConvertToJpg(new byte[0], out info));
            Assert.Equal("WS internal error: no drawing data received", ex.Message);
        }

        [Fact]
        public void CrashReportAndEmailArriveWithTheirContent()
        {
            Exception error;
            try { throw new InvalidOperationException("disk on fire"); } catch (Exception e) { error = e; }
            // Passing true to StackTrace keeps file and line data where symbols allow; the
            // formatted text must name this test method.
            string stack = StackTraceFormatter.Format(new StackTrace(error, true), 0);
            Assert.Contains(nameof(CrashReportAndEmailArriveWithTheirContent), stack);

            // as CrashReportWindow.SendReport and SendCrash build and send them
            var contact = new ContactInfo { City = "Crash report " + AppInfo.AppName + " " + AppInfo.Version, Description = WebServiceClient.DumpLog("Descr: it broke") + stack };
            var crash = new MapField4Key { Key = WebServiceClient.DumpLog(error.ToString()), Value = stack };
            // Starts non-empty, so the check below shows that the email callback really set an
            // empty key.
            string emailKey = "unset";
            // Two replies are awaited, one for each call; the callbacks run off this thread.
            var replies = new CountdownEvent(2);
            WebServiceClient.CallAsync<ContactInfo, KeyBox>(WSCalls.EmailGeneral, contact, res => { emailKey = res.Key; replies.Signal(); }, ConnectTo.OBRINIASelfHost, Protocol.sqbinary, 0, true, null);
            WebServiceClient.CallAsync<MapField4Key, KeyBox>(WSCalls.SendCrash, crash, res => replies.Signal(), ConnectTo.OBRINIASelfHost, Protocol.sqbinary, 0, true, null);
            Assert.True(replies.Wait(30000));
            Assert.True(string.IsNullOrEmpty(emailKey));    // "Email has been processed"

            // Single requires exactly one mail in the shared folder, so no other test in this
            // class may send email.
            string mail = File.ReadAllText(Directory.GetFiles(stub.Server.MailFolder).Single());
            Assert.Contains("City: Crash report " + AppInfo.AppName, mail);
            Assert.Contains("Descr: it broke", mail);
            Assert.Contains(nameof(CrashReportAndEmailArriveWithTheirContent), mail);
            string report = File.ReadAllText(Directory.GetFiles(stub.Server.CrashFolder).Single());
            Assert.Contains("disk on fire", report);
            // Only the first 40 characters of the stack are matched, enough to show that the Value
            // field carried it.
            Assert.Contains("Value: " + stack.Substring(0, 40), report);
        }

        [Fact]
        public void SoapFaultTextRoundTripsAndPlainTextPassesThrough()
        {
            // The quotes and angle brackets in the message check that the fault text is escaped on
            // building and restored on extraction.
            string fault = ErrorReporter.BuildErrorText(new ArgumentException("bad \"id\" <7>"), "", true);
            Assert.StartsWith("(System.ArgumentException Exception) bad \"id\" <7>", ErrorReporter.ExtractSoapFault(fault, out bool isFault));
            Assert.True(isFault);

            Assert.Equal("plain failure", ErrorReporter.ExtractSoapFault("plain failure", out isFault));
            Assert.False(isFault);
            // A body tag with no fault inside yields the text after the tag, with isFault false.
            Assert.Equal("Oops />", ErrorReporter.ExtractSoapFault("<s:Body><Oops />", out isFault));
            Assert.False(isFault);
            // A null exception gives a fixed fallback text.
            Assert.Equal("(Syntax error) Unspecified error", ErrorReporter.BuildErrorText(null));
        }
    }
}
