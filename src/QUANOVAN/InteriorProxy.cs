/*
 * Maps a style's interior fill color, pattern color and pattern onto typed properties, each
 * reading or writing one member of style.Interior through lambdas handed to StyleProxyBase.
 */
using System.Drawing;

namespace QUANOVAN
{
    public class InteriorProxy : StyleProxyBase, IInteriorStyle
    {
        public Color Color
        {
            // Unboxing a null or mismatched result throws.
            get { return (Color)this.GetPropertyValue(style => style.Interior.Color); }
            set { this.SetPropertyValue(style => style.Interior.Color = value); }
        }

        public Color PatternColor
        {
            get { return (Color)this.GetPropertyValue(style => style.Interior.PatternColor); }
            set { this.SetPropertyValue(style => style.Interior.PatternColor = value); }
        }

        public Pattern Pattern
        {
            get { return (Pattern)this.GetPropertyValue(style => style.Interior.Pattern); }
            set { this.SetPropertyValue(style => style.Interior.Pattern = value); }
        }

        internal InteriorProxy(StyleContext context) : base(context) { }
    }

}
