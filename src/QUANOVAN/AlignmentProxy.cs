/*
 * Exposes the alignment settings of a style as typed properties. Each getter passes
 * StyleProxyBase.GetPropertyValue a lambda that reads one member of style.Alignment, then casts
 * the object it gets back. Each setter passes SetPropertyValue a lambda that assigns the new value
 * to that member. How the lambdas are applied is left to the base class and its StyleContext.
 */
namespace QUANOVAN
{
    public class AlignmentProxy : StyleProxyBase, IAlignmentProxy
    {
        public VerticalAlignment VerticalAlignment
        {
            // The returned object is unboxed, so a null or a value of another type throws instead
            // of yielding a default.
            get { return (VerticalAlignment)this.GetPropertyValue(style => style.Alignment.VerticalAlignment); }
            set { this.SetPropertyValue(style => style.Alignment.VerticalAlignment = value); }
        }


        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetPropertyValue(style => style.Alignment.HorizontalAlignment); }
            set { this.SetPropertyValue(style => style.Alignment.HorizontalAlignment = value); }
        }

        public bool WrapText
        {
            get { return (bool)this.GetPropertyValue(style => style.Alignment.WrapText); }
            set { this.SetPropertyValue(style => style.Alignment.WrapText = value); }
        }

        public int Indent
        {
            get { return (int)this.GetPropertyValue(style => style.Alignment.Indent); }
            set { this.SetPropertyValue(style => style.Alignment.Indent = value); }
        }

        public int TextRotation
        {
            get { return (int)this.GetPropertyValue(style => style.Alignment.TextRotation); }
            set { this.SetPropertyValue(style => style.Alignment.TextRotation = value); }
        }

        public bool ShrinkToFit
        {
            get { return (bool)this.GetPropertyValue(style => style.Alignment.ShrinkToFit); }
            set { this.SetPropertyValue(style => style.Alignment.ShrinkToFit = value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can build the proxy around a StyleContext.
        /// </summary>
        internal AlignmentProxy(StyleContext context) : base(context) { }
    }
}
