namespace GalriVan
{
    /// <summary>
    /// A stamp field of a package record; nothing reads its contents.
    /// </summary>
    public class DateStamp
    {
    }
}
