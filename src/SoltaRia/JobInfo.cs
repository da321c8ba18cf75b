using TData;

namespace SoltaRia
{
    /// <summary>
    /// The job fields of a quote sheet, read by Product to tell whether a specification is
    /// filled in.
    /// </summary>
    public class JobInfo
    {
        [ColumnOrder(Order = 0)]
        public string Code { get; set; }

        [ColumnOrder(Order = 1)]
        public string Reference { get; set; }

        [ColumnOrder(Order = 2)]
        public string Limit { get; set; }

        [ColumnOrder(Order = 3)]
        public string Details { get; set; }

        [ColumnOrder(Order = 4)]
        public string Note { get; set; }

        [ColumnOrder(Order = 5)]
        public string Rating { get; set; }
    }
}
