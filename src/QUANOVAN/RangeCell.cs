namespace QUANOVAN
{
    /// <summary>
    /// A cell of a sheet range: its zero-based column position and the row holding it.
    /// </summary>
    public class RangeCell
    {
        public int ColumnIndex { get; set; }

        public RangeRow ParentRow { get; set; }
    }

    /// <summary>
    /// A row of a sheet range, by its zero-based position.
    /// </summary>
    public class RangeRow
    {
        public int RowIndex { get; set; }
    }
}
