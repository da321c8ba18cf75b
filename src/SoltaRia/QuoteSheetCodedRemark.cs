/*
 * Holds one coded remark on a quote sheet. Its data sits in a saved WashMethod row, in a draft
 * row, or in its own private fields when neither row is attached. Code and FallbackText read and
 * write the row that ActiveRow picks and fall back to the private fields. LookupText goes through
 * the shared static TextLookup, keyed by Code. The row constructor and Reset choose the active row
 * through UsesDraft, and the explicit IRemarkEntry members expose the same state as EntityBase
 * rows.
 */
using Newtonsoft.Json;
using QuoteNetDBEntity;
using System;

using GalriVan;

namespace SoltaRia
{
    public class QuoteSheetCodedRemark : IRemarkEntry, IValidatable, System.IComparable<QuoteSheetCodedRemark>
    {
        internal QuoteSheet Owner;

        /// <summary>
        /// Static, so one lookup is shared by every coded remark; wording is keyed by Code, and two
        /// entries with the same code read and write the same text. It starts as the program's
        /// settings view model, which serves the company's user field labels.
        /// </summary>
        public static IRemarkTextLookup TextLookup = SettingsViewModel.Instance;
        private byte _code;
        private string _lookupText;
        private string _fallbackText;

        public bool UsesDraft = false;

        public QuoteNetDBEntity.WashMethod CommittedRow;
        public QuoteNetDBEntity.WashMethod DraftRow;

        public bool IsActive = true;

        public int Sequence;
        public Guid RemarkId;
        public int Depth;

        QuoteSheet IRemarkEntry.Owner { get { return Owner; } set { Owner = value; } }
        bool IValidatable.IsValid() { return IsValid(); }
        /// <summary>
        /// Validity depends only on FallbackText, so a remark with a code and lookup text but no
        /// fallback text fails.
        /// </summary>
        public bool IsValid() { return StringHelper.HasText(FallbackText); }
        /// <summary>
        /// Drops the saved row and activates a fresh empty draft, so afterwards Code and
        /// FallbackText read the new row's values, not the values written earlier.
        /// </summary>
        public void Reset() { CommittedRow = null; DraftRow = new QuoteNetDBEntity.WashMethod(); UsesDraft = true; }
        /// <summary>
        /// The sheet argument is ignored.
        /// </summary>
        void IRemarkEntry.Reset( QuoteSheet sheet) { Reset(); }
        EntityBase IRemarkEntry.CommittedRow { get { return CommittedRow; } }
        EntityBase IRemarkEntry.DraftRow { get { return DraftRow; } }
        bool IRemarkEntry.UsesDraft { get { return UsesDraft; } set { UsesDraft = value; } }

        public bool IsCurrent
        {
            get
            {
                // False only when a draft row exists but is switched off; with no draft, or with
                // the draft active, the remark counts as current.
                if (DraftRow != null && !UsesDraft) { return false; }
                return true;
            }
        }

        public QuoteSheetCodedRemark()
        {
        }

        public QuoteSheetCodedRemark(Guid remarkId, int sequence, int depth, byte code, string lookupText)
        {
            RemarkId = remarkId;
            Sequence = sequence;
            Depth = depth;
            // Code is set before LookupText because the lookup setter keys the text by Code; no
            // row exists yet, so Code lands only in the private field.
            Code = code;
            LookupText = lookupText;
        }

        public QuoteSheetCodedRemark(QuoteSheet owner, int depth, QuoteNetDBEntity.WashMethod row ,bool asDraft)
        {
            Owner = owner;
            CommittedRow = null;
            // With asDraft the row is the active draft; otherwise it is the saved row.
            if (asDraft)
            {
                DraftRow = row; UsesDraft = true;
            }
            else
            {
                CommittedRow = row;
            }

            // row must not be null, since its Id and Sequence are read here.
            RemarkId = row.Id;
            Sequence = row.Sequence;
            Depth = depth;
        }

        [TData.ColumnOrderAttribute(Order = 0)]
        public byte Code { get { if (HasRow) { return ActiveRow.Priority; } return _code; } set { if (HasRow) { ActiveRow.Priority = value; } _code = value; } }

        [TData.ColumnOrderAttribute(Order = 1)]
        public string LookupText
        {
            // While TextLookup is set, _lookupText is written but never read, and all remarks with
            // the same Code share one text.
            get { if (TextLookup != null) { return TextLookup.GetItem(Code); } return _lookupText; }
            set { if (TextLookup != null) { TextLookup.SetItem(Code ,value); } _lookupText = value; }
        }

        [TData.ColumnOrderAttribute(Order = 2)]
        public string FallbackText { get { if (HasRow) { return ActiveRow.Content; } return _fallbackText; } set { if (HasRow) { ActiveRow.Content = value; } _fallbackText = value; } }

        [JsonIgnore]
        public bool HasRow { get { return CommittedRow != null || DraftRow != null; } }

        [JsonIgnore]
        public QuoteNetDBEntity.WashMethod ActiveRow { get { return (UsesDraft == false || DraftRow == null) ? CommittedRow : DraftRow; } }

        int IComparable<QuoteSheetCodedRemark>.CompareTo(QuoteSheetCodedRemark other)
        {
            // Orders by RemarkId, then Sequence; equal ids with sequences 2 and 5 give a negative
            // result. other must not be null.
            int a = this.RemarkId.CompareTo(other.RemarkId);
            if (a == 0)
            {
                a = this.Sequence.CompareTo(other.Sequence);
            }
            return a;
        }

    }
}
