/*
 * Holds an attachment's raw bytes with its file name, MIME type and description.
 */
using System.Xml.Serialization;

namespace SoltaRia
{
    public class FileAttachment : IAttachment
    {
        public byte[] Data { get; set; }

        public string FileName { get; set; }

        public string MimeType { get; set; }

        public string Description { get; set; }
    }
}
