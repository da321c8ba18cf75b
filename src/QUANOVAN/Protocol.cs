namespace QUANOVAN
{
    /// <summary>
    /// Wire format of a call: GarneVel binary (sqbinary; sqdebug posts to the base URL alone),
    /// JSON, or a raw request stream.
    /// </summary>
    public enum Protocol
    {
        sqbinary,
        sqdebug,
        json,
        stream
    }
}
