namespace QUANOVAN
{
    /// <summary>The storage roots; each name is the config key of its root path.</summary>
    public enum StorageRoot
    {
        None,
        OBRINIAFiles,
        OBRINIAFilesMaint,
        OBRINIAUser,
        DownloadFiles,
        Web,
        LocalFiles,
        ImagesFiles,
        SpecbookFiles
    }

    /// <summary>The folders under a storage root; each name is the folder's name.</summary>
    public enum StorageFolder
    {
        None,
        Symbols2004,
        Symbols,
        UserMedia,
        Media,
        Mfr,
        ProjectMedia,
        Revit,
        MDBSymbols,
        Viewer,
        PDF,
        Doc
    }
}
