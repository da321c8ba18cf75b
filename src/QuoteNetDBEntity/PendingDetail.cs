using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A detail row of the pending items of a quote bundle.
    /// </summary>
    public class PendingDetail
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }
    }
}
