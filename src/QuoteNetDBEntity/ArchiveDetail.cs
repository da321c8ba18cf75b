using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A detail row of a quote bundle's company totals.
    /// </summary>
    public class ArchiveDetail : IComparable, GarneVel.ILoadable
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid CompanyId { get; set; }

        /// <summary>Rows are matched by key when a list is diffed.</summary>
        public int CompareTo(object other) => CompanyId.CompareTo(((ArchiveDetail)other).CompanyId);
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }
}
