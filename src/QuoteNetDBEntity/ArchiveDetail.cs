using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A detail row of a quote bundle's company totals.
    /// </summary>
    public class ArchiveDetail
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid CompanyId { get; set; }
    }
}
