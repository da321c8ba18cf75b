/*
 * Holds one free-text remark on a quote sheet. Its data sits in a saved ExtraRemark row, in a
 * draft row, or in its own fields when neither row exists. RemarkType and RemarkText read and
 * write the row chosen by ActiveRow and fall back to private fields. The row constructor and Reset
 * decide which row is active through UsesDraft.
 */
using Newtonsoft.Json;
using QuoteNetDBEntity;
using System;

using GalriVan;

namespace SoltaRia
{
    public class QuoteSheetRemark : IRemarkEntry, IValidatable, System.IComparable<QuoteSheetRemark>
    {
        internal QuoteSheet Owner;

        private EnumUtilRemarkType _remarkType;
        private string _remarkText;

        public bool IsActive = false;

        public bool UsesDraft = false;
        public QuoteNetDBEntity.ExtraRemark CommittedRow;
        public QuoteNetDBEntity.ExtraRemark DraftRow;

        public int Sequence;
        /// <summary>
        /// ガイドID
        /// </summary>
        public Guid Identifier;	//ガイドID
        public int Depth;

        QuoteSheet IRemarkEntry.Owner { get { return Owner; } set { Owner = value; } }
        bool IValidatable.IsValid() { return IsValid(); }
        /// <summary>
        /// Only RemarkText decides validity; the remark type is not checked.
        /// </summary>
        public bool IsValid() { return StringHelper.HasText(RemarkText); }
        /// <summary>
        /// Replaces any saved row with a new empty draft and activates it, so later reads of
        /// RemarkType and RemarkText come from that blank row.
        /// </summary>
        public void Reset() { CommittedRow = null; DraftRow = new QuoteNetDBEntity.ExtraRemark(); UsesDraft = true; }
        /// <summary>
        /// The sheet argument is not used.
        /// </summary>
        void IRemarkEntry.Reset( QuoteSheet sheet) { Reset(); }
        EntityBase IRemarkEntry.CommittedRow { get { return CommittedRow; } }
        EntityBase IRemarkEntry.DraftRow { get { return DraftRow; } }
        bool IRemarkEntry.UsesDraft { get { return UsesDraft; } set { UsesDraft = value; } }

        public bool IsCurrent
        {
            get
            {
                // A draft that exists while UsesDraft is off marks the remark as not current;
                // every other combination counts as current.
                if (DraftRow != null && !UsesDraft) { return false; }
                return true;
            }
        }

        public QuoteSheetRemark()
        {
        }

        public QuoteSheetRemark(Guid identifier, int sequence, int depth, EnumUtilRemarkType remarkType, string remarkText)
        {
            Identifier = identifier;
            Sequence = sequence;
            Depth = depth;
            // No row is attached here, so both setters fill only the private fields.
            RemarkType = remarkType;
            RemarkText = remarkText;
        }

        public QuoteSheetRemark( QuoteSheet owner,int depth, QuoteNetDBEntity.ExtraRemark row ,bool asDraft)
        {
            Owner = owner;
            // Clears both rows and the draft flag so that only the branch below sets the state;
            // row must not be null, as its Id and Sequence are read afterwards.
            DraftRow = null; CommittedRow = null; UsesDraft = false;
            // With asDraft the row is the active draft; otherwise it is the saved row.
            if (asDraft)
            {
                DraftRow = row; UsesDraft = true;
            }
            else
            {
                CommittedRow = row;
            }

            Identifier = row.Id;
            Sequence = row.Sequence;
            Depth = depth;
        }

        [TData.ColumnOrderAttribute(Order = 0)]
        public EnumUtilRemarkType RemarkType { get { if (HasRow) { return ActiveRow.RemarkType; } return _remarkType; } set { if (HasRow) { ActiveRow.RemarkType = value; } _remarkType = value; } }

        [TData.ColumnOrderAttribute(Order = 1)]
        public string RemarkText { get { if (HasRow) { return ActiveRow.Text; } return _remarkText; } set { if (HasRow) { ActiveRow.Text = value; } _remarkText = value; } }

        [JsonIgnore]
        public bool HasRow { get { return CommittedRow != null || DraftRow != null; } }

        [JsonIgnore]
        public QuoteNetDBEntity.ExtraRemark ActiveRow { get { return (UsesDraft == false || DraftRow == null) ? CommittedRow : DraftRow; } }

        int IComparable<QuoteSheetRemark>.CompareTo(QuoteSheetRemark other)
        {
            // Sorts by Identifier, then by Sequence to break ties; other must not be null.
            int a = this.Identifier.CompareTo(other.Identifier);
            if (a == 0)
            {
                a = this.Sequence.CompareTo(other.Sequence);
            }
            return a;
        }

    }
}
