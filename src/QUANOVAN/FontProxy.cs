/*
 * Exposes a style's font settings as typed properties on top of StyleProxyBase. Each getter passes
 * GetPropertyValue a lambda that reads one member of style.Font and casts the object it returns.
 * Each setter passes SetPropertyValue a lambda that writes the new value into that member.
 */
using System.Drawing;

namespace QUANOVAN
{
    public class FontProxy : StyleProxyBase, IFontProxy
    {
        public string Name
        {
            // Unlike the value-type properties, a null result passes the string cast and comes
            // back as null.
            get { return (string)this.GetPropertyValue(style => style.Font.Name); }
            set { this.SetPropertyValue(style => style.Font.Name = value); }
        }

        public int Size
        {
            get { return (int)this.GetPropertyValue(style => style.Font.Size); }
            set { this.SetPropertyValue(style => style.Font.Size = value); }
        }

        public bool Bold
        {
            get { return (bool)this.GetPropertyValue(style => style.Font.Bold); }
            set { this.SetPropertyValue(style => style.Font.Bold = value); }
        }

        public bool Italic
        {
            get { return (bool)this.GetPropertyValue(style => style.Font.Italic); }
            set { this.SetPropertyValue(style => style.Font.Italic = value); }
        }

        public bool Underline
        {
            get { return (bool)this.GetPropertyValue(style => style.Font.Underline); }
            set { this.SetPropertyValue(style => style.Font.Underline = value); }
        }

        public bool Strikeout
        {
            get { return (bool)this.GetPropertyValue(style => style.Font.Strikeout); }
            set { this.SetPropertyValue(style => style.Font.Strikeout = value); }
        }

        public Color Color
        {
            get { return (Color)this.GetPropertyValue(style => style.Font.Color); }
            set { this.SetPropertyValue(style => style.Font.Color = value); }
        }


        /// <summary>
        /// Created only inside this assembly, passing the given StyleContext to the base class.
        /// </summary>
        internal FontProxy(StyleContext context) : base(context) { }
    }

}
