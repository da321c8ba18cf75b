namespace QUANOVAN
{
    /// <summary>One attribute of an XML element, as read from an XmlReader.</summary>
    public class XmlAttributeInfo
    {
        public string Name { get; set; }
        public string LocalName { get; set; }
        public string Prefix { get; set; }
        public bool HasValue { get; set; }
        public string Value { get; set; }
    }
}
