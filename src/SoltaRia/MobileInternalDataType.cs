namespace SoltaRia
{
    /// <summary>
    /// Kind of data a DataNode holds.
    /// </summary>
    public enum MobileInternalDataType
    {
        None
    }
}
