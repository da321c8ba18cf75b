namespace QUANOVAN
{
    /// <summary>
    /// Target server of a call (WebServiceClient.GetBaseAddress): 0 is the main server, 1-9 the
    /// servers read from AppSettings, 10-29 named hosts, 30 and up vendor hosts named after the member.
    /// </summary>
    public enum ConnectTo
    {
        OBRINIAServer = 0,
        OBRINIASelfHost = 1,
        OBRINIADownload = 2,
        OBRINIAWinService = 3,
        KCLCADController = 4,
        OBRINIASpecBook = 5,
        localhost = 10,
        CAD1 = 11,
        CAD2 = 12
    }
}
