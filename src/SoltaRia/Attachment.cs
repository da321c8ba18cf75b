/*
 * Plain data holder for an attachment: its raw bytes plus title, location, MIME type and
 * description, with no logic.
 */
namespace SoltaRia
{
    public class Attachment : IAttachment
    {
        public byte[] Content { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
        public string MimeType { get; set; }
        public string Description { get; set; }
    }
}
