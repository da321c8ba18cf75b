/*
 * Carries a drawing's bytes together with conversion options: whether to return info, an output
 * file name, whether to return JPG, and an output string.
 */
namespace SoltaRia
{
    public class ConvertRequest
    {
        public byte[] DrawingStream { get; set; }

        public bool GetInfo { get; set; }

        public string OutFile { get; set; }

        public bool ReturnJPG { get; set; }

        public string Output { get; set; }
    }
}
