using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A tax row of a quote bundle; its details are the SortableRow list beside it.
    /// </summary>
    public class TaxLine : IComparable, GarneVel.ILoadable
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }

        /// <summary>Rows are matched by key when a list is diffed.</summary>
        public int CompareTo(object other) => Id.CompareTo(((TaxLine)other).Id);
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }
}
