namespace QUANOVAN
{
    /// <summary>
    /// Where the rows of an import come from; handed to the build hooks.
    /// </summary>
    public enum ImportType
    {
        Table,
        Xml
    }
}
