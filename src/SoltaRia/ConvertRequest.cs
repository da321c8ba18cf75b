namespace SoltaRia
{
    /// <summary>
    /// Plain data holder; no property is checked or defaulted here.
    /// </summary>
    public class ConvertRequest
    {
        public byte[] Data { get; set; }

        public bool IsArchived { get; set; }

        public string Reference { get; set; }

        public bool IsDeleted { get; set; }

        public string Name { get; set; }
    }
}
