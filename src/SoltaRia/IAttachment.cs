namespace SoltaRia
{
    /// <summary>
    /// An attachment returned by a service; a non-empty MimeType or Description on a conversion
    /// result carries the service's error text (DrawingConverter.CheckQueryResult).
    /// </summary>
    public interface IAttachment
    {
        string MimeType { get; }
        string Description { get; }
    }
}
