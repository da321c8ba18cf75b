namespace QUANOVAN
{
    /// <summary>
    /// Web-service calls; the member name is the URL segment of the call (WebServiceClient.CreateRequest).
    /// </summary>
    public enum WSCalls
    {
        GetItemXML,
        GetItemXML2,
        GetNewPlugin,
        GetDWGSync,
        GetMfrTItemBlock,
        DrawingToJPG,
        EmailGeneral,
        SendCrash
    }
}
