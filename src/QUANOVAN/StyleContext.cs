using System;
using System.Collections.Generic;
using System.Linq;

namespace QUANOVAN
{
    /// <summary>
    /// The cells of a range whose style is read and written through the proxies it hands out.
    /// </summary>
    public class StyleContext
    {
        public IList<RangeCell> Cells { get; }

        public StyleContext(IEnumerable<RangeCell> cells)
        {
            Cells = cells.ToList();
        }

        public IFontProxy Font => new FontProxy(this);
        public IAlignmentProxy Alignment => new AlignmentProxy(this);
        public IInteriorStyle Interior => new InteriorProxy(this);
    }

    /// <summary>
    /// Reads one style field across the cells of a range, and writes one field on every cell.
    /// </summary>
    public abstract class StyleProxyBase
    {
        private readonly StyleContext context;

        protected StyleProxyBase(StyleContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The field's value for the range: that of its first cell (a new style's for an empty
        /// range), so value-type fields always come back boxed.
        /// </summary>
        protected object GetPropertyValue(Func<CellStyle, object> getter)
        {
            return getter(context.Cells.Count > 0 ? context.Cells[0].Style : new CellStyle());
        }

        protected void SetPropertyValue(Action<CellStyle> setter)
        {
            foreach (RangeCell cell in context.Cells)
                setter(cell.Style);
        }
    }
}
