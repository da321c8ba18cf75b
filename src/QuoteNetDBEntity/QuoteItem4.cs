using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// An item row of a quote bundle's item lists (current, pending, snapshots and archives).
    /// </summary>
    public class QuoteItem4 : IComparable, GarneVel.ILoadable
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }

        /// <summary>Rows are matched by key when a list is diffed.</summary>
        public int CompareTo(object other) => Id.CompareTo(((QuoteItem4)other).Id);
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }
}
