using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A company row of a quote bundle's totals; ContactRegistry keeps them sorted by CompanyId.
    /// </summary>
    public class ArchiveRecord : IComparable, GarneVel.ILoadable
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid CompanyId { get; set; }

        /// <summary>Rows are matched by key when a list is diffed.</summary>
        public int CompareTo(object other) => CompanyId.CompareTo(((ArchiveRecord)other).CompanyId);
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }
}
