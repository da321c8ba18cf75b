/*
 * Gives subclasses all six comparison operators by comparing their dynamic Value properties
 * through MiscUtil.ComparisonBinder. How two values order depends on whatever runtime types they
 * hold.
 */
namespace GalriVan
{
    public abstract class DynamicComparable
    {
        public static bool operator <=(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.LessThanOrEqual(value1.Value, value2.Value);
        public abstract dynamic Value { get; set; }
        public static bool operator >=(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.GreaterThanOrEqual(value1.Value, value2.Value);
        public static bool operator <(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.LessThan(value1.Value, value2.Value);
        public static bool operator >(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.GreaterThan(value1.Value, value2.Value);
        /// <summary>
        /// Both operands are dereferenced, so comparing an instance with null through == or !=
        /// throws NullReferenceException instead of returning a result.
        /// </summary>
        public static bool operator ==(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.Equal(value1.Value, value2.Value);
        public static bool operator !=(DynamicComparable value1, DynamicComparable value2) => MiscUtil.ComparisonBinder.NotEqual(value1.Value, value2.Value);
    }
}
