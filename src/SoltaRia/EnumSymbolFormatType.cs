namespace SoltaRia
{
    /// <summary>
    /// Format of the symbols of a report definition.
    /// </summary>
    public enum EnumSymbolFormatType
    {
        None
    }
}
