// PLAIN STAND-IN for the CAD renderer behind the local Windows conversion service (DrawingToJPG).
// It renders nothing: every drawing gets the same small valid JPEG (an 8x8 grey image), and the
// info text is computed from the bytes sent (format header, size, SHA-1).
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using SoltaRia;

namespace ServiceStub
{
    public static class DrawingRenderer
    {
        public static readonly byte[] PreviewJpeg = System.Convert.FromBase64String("/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAgGBgcGBQgHBwcJCQgKDBQNDAsLDBkSEw8UHRofHh0aHBwgJC4nICIsIxwcKDcpLDAxNDQ0Hyc5PTgyPC4zNDL/2wBDAQkJCQwLDBgNDRgyIRwhMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjL/wAARCAAIAAgDASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwAooooA/9k=");

        /// <summary>
        /// "Format: AC1032; Size: 1234 bytes; SHA1: ..." — the format is the drawing's 6-character
        /// ASCII header (the DWG version code), or "unknown".
        /// </summary>
        public static string Describe(byte[] drawing)
        {
            string header = drawing.Length >= 6 && drawing.Take(6).All(b => b >= 0x20 && b < 0x7f) ? Encoding.ASCII.GetString(drawing, 0, 6) : "unknown";
            string sha1;
            using (var hash = SHA1.Create()) sha1 = string.Concat(hash.ComputeHash(drawing).Select(b => b.ToString("x2")));
            return "Format: " + header + "; Size: " + drawing.Length + " bytes; SHA1: " + sha1;
        }

        /// <summary>
        /// The service's answer to a ConvertRequest: the JPEG (when ReturnJPG) and the info text in
        /// FileName; a request without drawing data answers its error in Description.
        /// </summary>
        public static FileAttachment Convert(ConvertRequest request)
        {
            if (request == null || request.DrawingStream == null || request.DrawingStream.Length == 0)
                return new FileAttachment { Description = "no drawing data received" };
            return new FileAttachment { Data = request.ReturnJPG ? PreviewJpeg : null, FileName = Describe(request.DrawingStream) };
        }
    }

    public partial class StubServer
    {
        void DrawingToJpg(HttpListenerContext context, byte[] body)
        {
            var request = JsonConvert.DeserializeObject<ConvertRequest>(Encoding.UTF8.GetString(body));
            string json = JsonConvert.SerializeObject(DrawingRenderer.Convert(request));
            Reply(context, Encoding.UTF8.GetBytes(json), "application/json");
        }
    }
}
