namespace MiscUtil
{
    /// <summary>
    /// Adds values into a running total, skipping those that carry no value.
    /// </summary>
    internal interface IAccumulator<T>
    {
        bool HasValue(T value);
        bool TryAccumulate(ref T total, T value);
    }
}
