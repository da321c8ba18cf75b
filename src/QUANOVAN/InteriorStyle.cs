using System.Xml;
using System.Drawing;
using QUANOVAN.Lam;
using QUANOVAN.SerializationMapping;

namespace QUANOVAN
{
    public class InteriorStyle : IInteriorStyle
    {
        private const string ElementName = "Interior";
        private const string ColorAttribute = "Color";
        private const string PatternColorAttribute = "PatternColor";
        private const string PatternAttribute = "Pattern";

        public Color CellColor { get; set; }

        public Color PatternColor { get; set; }

        public Pattern Pattern { get; set; } 

        public InteriorStyle()
        {
            CellColor = ColorDefaults.GetDefault(CellColor);
            // The pattern colour default is also looked up with CellColor, and WriteXml compares
            // PatternColor against that same value.
            PatternColor = ColorDefaults.GetDefault(CellColor);
            Pattern = Pattern.Solid;
        }

        public InteriorStyle(IInteriorStyle source)
        {
            CellColor = source.CellColor;
            PatternColor = source.PatternColor;
            Pattern = source.Pattern; 
        }
        /// <summary>
        /// Two styles are equal only when both colours and the pattern all match.
        /// </summary>
        internal bool  IsEqualTo(InteriorStyle other) 
        {
            return (
                (   CellColor ==    other.CellColor) &&
                (PatternColor == other.PatternColor) &&
                (     Pattern ==      other.Pattern));
        }

        internal void ReadXml(XmlReader reader)
        {
            // Only the three known attributes are applied and any others are ignored. A property
            // whose attribute is absent keeps its current value, such as the constructor default.
            foreach (XmlAttributeInfo attribute in CommonExtensions.GetAttributes(reader))
            {
                string s = attribute.LocalName;
                if (s == null) continue;

                switch (s)
                {
                    case ColorAttribute:
                        CellColor = ColorConverter.ParseColor(attribute.Value);
                        break;
                    case PatternColorAttribute:
                        PatternColor = ColorConverter.ParseColor(attribute.Value);
                        break;
                    case PatternAttribute:
                        Pattern = CommonExtensions.ParseEnum<Pattern>(attribute.Value);
                        break;
                }
            }
        }

        internal void WriteXml(XmlWriter writer)
        {
            // The Interior element is written only when at least one colour differs from its
            // default; otherwise nothing is emitted for this style.
            if (CellColor != ColorDefaults.GetDefault(CellColor) || PatternColor != ColorDefaults.GetDefault(CellColor))
            {
                writer.WriteStartElement(ElementName);
                if (CellColor != ColorDefaults.GetDefault(CellColor)) 
                {
                    writer.WriteAttributeString("ss", ColorAttribute, null, ColorConverter.ToColorString(CellColor));
                }

                if (PatternColor != ColorDefaults.GetDefault(CellColor))
                {
                    writer.WriteAttributeString("ss", PatternColorAttribute, null, ColorConverter.ToColorString(PatternColor));
                }

                // Pattern is written whenever the element is written, even when it is Solid.
                writer.WriteAttributeString("ss", PatternAttribute, null, Pattern.ToString());
                writer.WriteEndElement();
            }
        }

    }
}
