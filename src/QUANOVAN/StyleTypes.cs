/*
 * Holds the plain style data each RangeCell owns: font, alignment and fill. It also defines the
 * proxy interfaces StyleContext returns for reading and writing one field across a range, and the
 * enums those fields use. ColorDefaults converts style colours to and from "#RRGGBB" text, with
 * Color.Empty meaning automatic.
 */
using System.Drawing;

namespace QUANOVAN
{
    /// <summary>
    /// Automatic comes first, so it is the default of an unset alignment field.
    /// </summary>
    public enum HorizontalAlignment { Automatic, Left, Center, Right, Fill, Justify, CenterAcrossSelection, Distributed, JustifyDistributed }

    public enum VerticalAlignment { Automatic, Top, Bottom, Center, Justify, Distributed, JustifyDistributed }

    /// <summary>
    /// None comes first, so an unset fill has no pattern.
    /// </summary>
    public enum Pattern { None, Solid, Gray75, Gray50, Gray25, Gray125, Gray0625, HorzStripe, VertStripe, ReverseDiagStripe, DiagStripe, DiagCross, ThickDiagCross, ThinHorzStripe, ThinVertStripe, ThinReverseDiagStripe, ThinDiagStripe, ThinHorzCross, ThinDiagCross }

    public interface IFontProxy
    {
        string Name { get; set; }
        int Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        bool Underline { get; set; }
        bool Strikeout { get; set; }
        Color Color { get; set; }
    }

    public interface IAlignmentProxy
    {
        VerticalAlignment VerticalAlignment { get; set; }
        HorizontalAlignment HorizontalAlignment { get; set; }
        bool WrapText { get; set; }
        int Indent { get; set; }
        int TextRotation { get; set; }
        bool ShrinkToFit { get; set; }
    }

    public interface IInteriorStyle
    {
        Color Color { get; set; }
        Color PatternColor { get; set; }
        Pattern Pattern { get; set; }
    }

    /// <summary>Font fields of a cell style.</summary>
    public class CellFont
    {
        /// <summary>
        /// A new CellStyle reports Arial 10. StyleProxyBase reads these values when the range has
        /// no cells.
        /// </summary>
        public string Name { get; set; } = "Arial";
        public int Size { get; set; } = 10;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikeout { get; set; }
        /// <summary>
        /// An unset colour is default(Color), which equals Color.Empty, the automatic colour.
        /// </summary>
        public Color Color { get; set; }
    }

    /// <summary>Alignment fields of a cell style.</summary>
    public class CellAlignment
    {
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public bool WrapText { get; set; }
        public int Indent { get; set; }
        public int TextRotation { get; set; }
        public bool ShrinkToFit { get; set; }
    }

    /// <summary>The style of one cell: its font, alignment and fill.</summary>
    public class CellStyle
    {
        /// <summary>
        /// The three parts are created with the style and have no setter. They are never null, and
        /// a style is changed only through their fields.
        /// </summary>
        public CellFont Font { get; } = new CellFont();
        public CellAlignment Alignment { get; } = new CellAlignment();
        public InteriorStyle Interior { get; } = new InteriorStyle();
    }

    public class RangeRow
    {
        public int RowIndex { get; set; }
    }

    /// <summary>A cell of a worksheet range, with its own style.</summary>
    public class RangeCell
    {
        public int ColumnIndex { get; set; }
        public RangeRow ParentRow { get; set; }
        /// <summary>
        /// Each cell has its own style instance. Writing a range therefore sets every cell one by
        /// one, and a change to one cell never affects another.
        /// </summary>
        public CellStyle Style { get; } = new CellStyle();
    }

    /// <summary>Default and text forms of the colours in a spreadsheet style.</summary>
    public static class ColorDefaults
    {
        /// <summary>Every style colour defaults to automatic, the empty colour.</summary>
        public static Color GetDefault(Color color) => Color.Empty;

        /// <summary>
        /// Null or "" gives Color.Empty, and "#FF0000" gives red.
        /// </summary>
        public static Color ParseColor(string text) => string.IsNullOrEmpty(text) ? Color.Empty : ColorTranslator.FromHtml(text);

        /// <summary>
        /// Alpha is dropped, so red (255,0,0) becomes "#FF0000". Color.Empty becomes "#000000",
        /// which ParseColor reads back as black, not as empty.
        /// </summary>
        public static string ToColorString(Color color) => "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }
}
