using GalriVan;

namespace SoltaRia
{
    /// <summary>
    /// A utility row of a quote sheet: its sheet, the stored record it was loaded from
    /// (SourceSymbol), the copy edits go to (TargetSymbol) and whether that copy is in use.
    /// </summary>
    public interface IUtilityHolder
    {
        QuoteSheet Utility { get; set; }
        void SetUtility(QuoteSheet sheet);
        EntityBase SourceSymbol { get; }
        EntityBase TargetSymbol { get; }
        bool UseDraft { get; set; }
    }
}
