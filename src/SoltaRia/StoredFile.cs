/*
 * Holds a file's bytes together with its name.
 */
namespace SoltaRia
{
    public class StoredFile
    {
        public byte[] Content { get; set; }

        public string FileName { get; set; }
    }
}
