namespace SoltaRia
{
    /// <summary>
    /// Kind of a symbol: None is the default; RevitPNG is a picture rendered from a Revit family.
    /// </summary>
    public enum EnumSymbolType
    {
        None,
        RevitPNG
    }
}
