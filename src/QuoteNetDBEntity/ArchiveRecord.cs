using System;
using TData;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A company row of a quote bundle's totals; ContactRegistry keeps them sorted by CompanyId.
    /// </summary>
    public class ArchiveRecord
    {
        [ColumnOrder(Order = 0, IsKey = true)]
        public Guid CompanyId { get; set; }
    }
}
