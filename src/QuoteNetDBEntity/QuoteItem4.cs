using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// An item row of a quote bundle's item lists (current, pending, snapshots and archives).
    /// </summary>
    public class QuoteItem4
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }
    }
}
