/*
 * Holds an interior's colour, pattern colour and pattern, and moves them to and from XML. ReadXml
 * overwrites only the properties whose attributes are present, so the others keep their earlier
 * values. WriteXml emits an Interior element with attributes in the "ss" prefix. It leaves out
 * colours equal to the default looked up from Color, so reading its output into a new instance
 * reproduces those defaults. IsEqualTo compares all three values.
 */
using System.Xml;
using System.Drawing;

namespace QUANOVAN
{
    public class InteriorStyle : IInteriorStyle
    {
        private const string ElementName = "Interior";
        private const string ColorAttribute = "Color";
        private const string PatternColorAttribute = "PatternColor";
        private const string PatternAttribute = "Pattern";

        public Color Color { get; set; }

        public Color PatternColor { get; set; }

        public Pattern Pattern { get; set; } 

        public InteriorStyle()
        {
            // Color still holds default(Color) when it is passed to GetDefault, so this lookup
            // always starts from that value.
            Color = ColorDefaults.GetDefault(Color);
            // The pattern colour default is also looked up with Color, and WriteXml compares
            // PatternColor against that same value.
            PatternColor = ColorDefaults.GetDefault(Color);
            Pattern = Pattern.Solid;
        }

        /// <summary>
        /// Copies each of the three values from source; a null source throws at the first property
        /// read.
        /// </summary>
        public InteriorStyle(IInteriorStyle source)
        {
            Color = source.Color;
            PatternColor = source.PatternColor;
            Pattern = source.Pattern; 
        }
        /// <summary>
        /// Compares by value on all three properties; a null other throws rather than returning
        /// false.
        /// </summary>
        internal bool  IsEqualTo(InteriorStyle other) 
        {
            return (
                (   Color ==    other.Color) &&
                (PatternColor == other.PatternColor) &&
                (     Pattern ==      other.Pattern));
        }

        internal void ReadXml(XmlReader reader)
        {
            foreach (XmlAttributeInfo attribute in CommonExtensions.GetAttributes(reader))
            {
                string name = attribute.LocalName;
                if (name == null) continue;

                // Names other than the three constants match no case and are ignored. A repeated
                // name overwrites the earlier value because the attributes are applied in order.
                switch (name)
                {
                    case ColorAttribute:
                        Color = ColorDefaults.ParseColor(attribute.Value);
                        break;
                    case PatternColorAttribute:
                        PatternColor = ColorDefaults.ParseColor(attribute.Value);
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
            // default or the pattern is not Solid; otherwise nothing is emitted for this style.
            if (Color != ColorDefaults.GetDefault(Color) || PatternColor != ColorDefaults.GetDefault(Color) || Pattern != Pattern.Solid)
            {
                writer.WriteStartElement(ElementName);
                if (Color != ColorDefaults.GetDefault(Color)) 
                {
                    writer.WriteAttributeString("ss", ColorAttribute, null, ColorDefaults.ToColorString(Color));
                }

                if (PatternColor != ColorDefaults.GetDefault(Color))
                {
                    writer.WriteAttributeString("ss", PatternColorAttribute, null, ColorDefaults.ToColorString(PatternColor));
                }

                // Pattern is written whenever the element is, even when it is Solid. For example,
                // if only Color differs, the output still carries Pattern="Solid".
                writer.WriteAttributeString("ss", PatternAttribute, null, Pattern.ToString());
                writer.WriteEndElement();
            }
        }

    }
}
