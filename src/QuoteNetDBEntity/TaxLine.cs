using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A tax row of a quote bundle; its details are the SortableRow list beside it.
    /// </summary>
    public class TaxLine
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid Id { get; set; }
    }
}
