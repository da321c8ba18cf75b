/*
 * Represents a sortable entry with a rank, a pinned flag and a label, plus a separate Sequence
 * field, and orders entries by Sequence first, then by Rank. Setting the global
 * AppInfo.IgnoreSequence switch makes the order use Rank alone. The non-generic comparison
 * forwards to the generic one.
 */
using System;
using SoltaRia;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 序号
    /// </summary>
    public class SortableRow : IComparable<SortableRow>, IComparable, GarneVel.ILoadable
    {
        /// <summary>
        /// Bounds for Rank values; the Rank setter stores any int without checking them.
        /// </summary>
        public static int MaxRank = 200;

        public static int MinRank = 1;

        /// <summary>
        /// 序号
        /// </summary>
        public int Sequence;

        #region 业务主键
        /// <summary>
        /// 序号 Default:0
        /// </summary>
        private int _rank;
        [ColumnOrder(Order = 0)]
        public int Rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        /// <summary>
        /// 是否 Default:false
        /// </summary>
        private bool _isPinned;
        [ColumnOrder(Order = 1)]
        public bool IsPinned
        {
            get { return _isPinned; }
            set { _isPinned = value; }
        }

        /// <summary>
        /// 说明 Default:null
        /// </summary>
        private string _label;
        [ColumnOrder(Order = 2)]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }
        #endregion 业务主键


        public SortableRow()
        {
        }

        public SortableRow(
            int rank,
            bool isPinned,
            string label, 
            int sequence)
        {
            this.Rank = rank;
            this.IsPinned = isPinned;
            this.Label = label;
            this.Sequence= sequence;
        }


        #region IComparable<> implementation

        int IComparable<SortableRow>.CompareTo(SortableRow other)
        {
            // Example: A (Sequence 1, Rank 5) against B (Sequence 2, Rank 3) gives a negative
            // result. With IgnoreSequence set, the Rank comparison replaces it and gives a
            // positive result, putting B first. IsPinned and Label never take part. The other row
            // must be a non-null SortableRow, or reading other.Sequence throws.
            int compareVal = this.Sequence.CompareTo(other.Sequence);
            if (compareVal == 0 || AppInfo.IgnoreSequence)
            {
                compareVal = this.Rank.CompareTo(other.Rank);
            }
            return compareVal;
        }

        // The list diff of the binary writer matches rows through the non-generic interface.
        int IComparable.CompareTo(object other) => ((IComparable<SortableRow>)this).CompareTo(other as SortableRow);
        #endregion IComparable<> implementation

        /// <summary>
        /// Uses the runtime type, so a derived class gets its own descriptor.
        /// </summary>
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }

}
