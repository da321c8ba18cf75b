/*
 * Holds CAD switches as an XML-serializable object: Hyperlink starts true, and the other flags
 * start false.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace SoltaRia
{
    [Obfuscation(Exclude = true)]
    public class CADSettings
    {
        [XmlElement]
        public bool DisableAutomation { get; set; }

        public bool Hyperlink { get; set; } = true;
        public bool ForceElevation { get; set; } = false;
        public bool ysnLogStatusText { get; set; }
    }
}
