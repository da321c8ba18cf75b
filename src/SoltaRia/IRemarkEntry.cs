using GalriVan;

namespace SoltaRia
{
    /// <summary>
    /// A remark of a quote sheet: its sheet, the saved row, the draft row and whether the draft is
    /// the one in use.
    /// </summary>
    public interface IRemarkEntry
    {
        QuoteSheet Owner { get; set; }
        void Reset(QuoteSheet sheet);
        EntityBase CommittedRow { get; }
        EntityBase DraftRow { get; }
        bool UsesDraft { get; set; }
    }
}
