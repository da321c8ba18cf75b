/*
 * Plain data holder grouping the lists that make up a quote, plus an IsActive flag. It covers
 * current and pending items with their snapshots and archives, details, notes, archive records and
 * tax lines. It has no behavior: each property reads and writes its backing field directly and
 * carries a ColumnOrder value from 0 to 13 in declaration order.
 */
using MiscUtil;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace QuoteNetDBEntity
{
    public class QuoteBundle
    {
        /// <summary>
        /// Five item lists start out empty so callers can add to them at once. PendingItemsSnapshot
        /// and every field from _pendingDetails down stay null until assigned, so readers must
        /// check them for null.
        /// </summary>
        private List<QuoteItem4> _currentItems = new List<QuoteItem4>();
        private List<QuoteItem4> _pendingItems = new List<QuoteItem4>();
        private List<QuoteItem4> _currentItemsSnapshot = new List<QuoteItem4>();
        private List<QuoteItem4> _pendingItemsSnapshot;
        private List<QuoteItem4> _currentItemsArchive = new List<QuoteItem4>();
        private List<QuoteItem4> _pendingItemsArchive = new List<QuoteItem4>();
        private List<PendingDetail> _pendingDetails;
        private List<Quote4> _pendingNotes;
        private List<QuoteItem2> _currentDetails;
        private List<ArchiveRecord> _totalRecords;
        private List<ArchiveDetail> _totalRecordDetails;
        private List<TaxLine> _taxLines;
        private List<SortableRow> _taxLineDetails;
        /// <summary>
        /// The setters replace the whole list reference and accept null, so even a list that starts
        /// out empty is not guaranteed to stay non-null.
        /// </summary>
        [TData.ColumnOrder(Order = 0)]
        public List<QuoteItem4> CurrentItems { get => _currentItems; set => _currentItems = value; }
        [TData.ColumnOrder(Order = 1)]
        public List<QuoteItem4> PendingItems { get => _pendingItems; set => _pendingItems = value; }
        [TData.ColumnOrder(Order = 2)]
        public List<QuoteItem4> CurrentItemsSnapshot { get => _currentItemsSnapshot; set => _currentItemsSnapshot = value; }
        [TData.ColumnOrder(Order = 3)]
        public List<QuoteItem4> PendingItemsSnapshot { get => _pendingItemsSnapshot; set => _pendingItemsSnapshot = value; }
        [TData.ColumnOrder(Order = 4)]
        public List<QuoteItem4> CurrentItemsArchive { get => _currentItemsArchive; set => _currentItemsArchive = value; }
        [TData.ColumnOrder(Order = 5)]
        public List<QuoteItem4> PendingItemsArchive { get => _pendingItemsArchive; set => _pendingItemsArchive = value; }
        [TData.ColumnOrder(Order = 6)]
        public List<PendingDetail> PendingDetails { get => _pendingDetails; set => _pendingDetails = value; }
        [TData.ColumnOrder(Order = 7)]
        public List<Quote4> PendingNotes { get => _pendingNotes; set => _pendingNotes = value; }
        /// <summary>
        /// IsActive is the only non-list member and sits at Order 8, between the notes and the
        /// current details.
        /// </summary>
        [TData.ColumnOrder(Order = 8)]
        public bool IsActive { get; set; }
        [TData.ColumnOrder(Order = 9)]
        public List<QuoteItem2> CurrentDetails { get => _currentDetails; set => _currentDetails = value; }
        [TData.ColumnOrder(Order = 10)]
        public List<ArchiveRecord> TotalRecords { get => _totalRecords; set => _totalRecords = value; }
        [TData.ColumnOrder(Order = 11)]
        public List<ArchiveDetail> TotalRecordDetails { get => _totalRecordDetails; set => _totalRecordDetails = value; }
        [TData.ColumnOrder(Order = 12)]
        public List<TaxLine> TaxLines { get => _taxLines; set => _taxLines = value; }
        [TData.ColumnOrder(Order = 13)]
        public List<SortableRow> TaxLineDetails { get => _taxLineDetails; set => _taxLineDetails = value; }
    }
}
