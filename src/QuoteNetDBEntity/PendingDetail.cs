using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A detail row of the pending items of a quote bundle.
    /// </summary>
    public class PendingDetail : IComparable, GarneVel.ILoadable
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }

        /// <summary>Rows are matched by key when a list is diffed.</summary>
        public int CompareTo(object other) => Id.CompareTo(((PendingDetail)other).Id);
        public GarneVel.ClassDescriptor GetClassDescriptor() => GarneVel.ClassDescriptor.Get(GetType());
    }
}
