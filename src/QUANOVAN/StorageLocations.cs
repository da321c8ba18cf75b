/*
 * Gives the rest of the program one shared storage handler per named area: downloads, web,
 * symbols, media, manufacturers, user folders, documents and crash reports. Each handler is opened
 * from configuration on the first read of its property and reused after that. Most properties pass
 * a storage root and folder pair to AppResources.Config.OpenStorage. Two of them wrap a handler
 * together with ImageSymbols in a CadFallbackStorage, and some create subfolders right after
 * opening. Maintenance manufacturer files depend on a configuration setting and may be absent. Two
 * helpers at the end convert a drawing to JPEG and read the printable start of a file header.
 */
namespace QUANOVAN
{
    using GalriVan;
    using System;

    #region StorageLocations

    public static class StorageLocations
    {
        #region Storage areas

        /// <summary>
        /// Each field stays null until its property is first read, then keeps that handler for the
        /// life of the process; no code here sets any of them back to null.
        /// </summary>
        private static StorageHandler _downloads;
        private static StorageHandler _web;
        private static CadFallbackStorage _symbols2004;
        private static StorageHandler _localSymbols;
        private static StorageHandler _imageSymbols;
        private static StorageHandler _userMedia;
        private static CadFallbackStorage _userMediaWithFallback;
        private static StorageHandler _media;
        private static StorageHandler _manufacturers;
        private static StorageHandler _maintenanceManufacturers;
        private static StorageHandler _projectMedia;
        private static StorageHandler _revit;
        private static StorageHandler _mdbSymbols;
        private static StorageHandler _userViewer;
        private static StorageHandler _userPdf;
        private static StorageHandler _specbookDocs;
        private static StorageHandler _localDocs;
        private static StorageHandler _viewer;
        private static StorageHandler _crashReports;
        /// <summary>
        /// Null means the setting has not been read yet; after the first read the answer is fixed,
        /// even if the configuration changes later.
        /// </summary>
        private static bool? _hasMaintenanceFiles = null;

        public static object SyncRoot = new object();

        public static StorageHandler Downloads
        {
            get
            {
                if (_downloads == null)
                {
                    _downloads = AppResources.Config.OpenStorage(StorageRoot.DownloadFiles, StorageFolder.None);
                }
                return _downloads;
            }
        }

        public static StorageHandler Web
        {
            get
            {
                if (_web == null)
                {
                    _web = AppResources.Config.OpenStorage(StorageRoot.Web, StorageFolder.None);
                }
                return _web;
            }
        }

        public static CadFallbackStorage Symbols2004
        {
            get
            {
                if (_symbols2004 == null)
                {
                    // The second argument is the ImageSymbols property, so the first read of
                    // Symbols2004 also opens and caches ImageSymbols.
                    _symbols2004 = new CadFallbackStorage(AppResources.Config.OpenStorage(StorageRoot.OBRINIAFiles, StorageFolder.Symbols2004), ImageSymbols);
                }
                return _symbols2004;
            }
        }

        public static StorageHandler LocalSymbols
        {
            get
            {
                if (_localSymbols == null)
                {
                    _localSymbols = AppResources.Config.OpenStorage(StorageRoot.LocalFiles, StorageFolder.Symbols);
                }
                return _localSymbols;
            }
        }

        public static StorageHandler ImageSymbols
        {
            get
            {
                if (_imageSymbols == null)
                {
                    _imageSymbols = AppResources.Config.OpenStorage(StorageRoot.ImagesFiles, StorageFolder.Symbols);
                }
                return _imageSymbols;
            }
        }

        public static StorageHandler UserMedia
        {
            get
            {
                if (_userMedia == null)
                {
                    _userMedia = AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.UserMedia);
                }
                return _userMedia;
            }
        }

        public static CadFallbackStorage UserMediaWithFallback
        {
            get
            {
                if (_userMediaWithFallback == null)
                {
                    // This opens its own handler for the same OBRINIAUser root and UserMedia
                    // folder that UserMedia uses, rather than reusing _userMedia, so the two
                    // properties hold separate handler objects.
                    _userMediaWithFallback = new CadFallbackStorage(AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.UserMedia), ImageSymbols);
                }
                return _userMediaWithFallback;
            }
        }

        public static StorageHandler Media
        {
            get
            {
                if (_media == null)
                {
                    _media = AppResources.Config.OpenStorage(StorageRoot.OBRINIAFiles, StorageFolder.Media);
                }
                return _media;
            }
        }

        public static StorageHandler Manufacturers
        {
            get
            {
                if (_manufacturers == null)
                {
                    _manufacturers = AppResources.Config.OpenStorage(StorageRoot.OBRINIAFiles, StorageFolder.Mfr);
                }
                return _manufacturers;
            }
        }

        public static bool HasMaintenanceFiles
        {
            get
            {
                if (!_hasMaintenanceFiles.HasValue)
                {
                    string tSetting = AppResources.Config["OBRINIAFilesMaint"];
                    // A missing or empty OBRINIAFilesMaint setting gives false; any non-empty
                    // value gives true, whatever it contains.
                    _hasMaintenanceFiles = !StringHelper.IsNullOrEmpty(tSetting);
                }
                return _hasMaintenanceFiles.Value;
            }
        }

        public static StorageHandler MaintenanceManufacturers
        {
            get
            {
                // Without the maintenance setting this returns null rather than a handler, so
                // callers must check for null before using it.
                if (!HasMaintenanceFiles)
                {
                    return null;
                }
                if (_maintenanceManufacturers == null)
                {
                    // The handler is opened only after HasMaintenanceFiles has returned true, so
                    // the OBRINIAFilesMaint root is not opened when the setting is empty.
                    _maintenanceManufacturers = AppResources.Config.OpenStorage(StorageRoot.OBRINIAFilesMaint, StorageFolder.Mfr);
                }
                return _maintenanceManufacturers;
            }
        }

        public static StorageHandler ProjectMedia
        {
            get
            {
                if (_projectMedia == null)
                {
                    _projectMedia = AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.ProjectMedia);
                }
                return _projectMedia;
            }
        }

        public static StorageHandler Revit
        {
            get
            {
                if (_revit == null)
                {
                    _revit = AppResources.Config.OpenStorage(StorageRoot.OBRINIAFiles, StorageFolder.Revit);
                }
                return _revit;
            }
        }

        public static StorageHandler MdbSymbols
        {
            get
            {
                if (_mdbSymbols == null)
                {
                    _mdbSymbols = AppResources.Config.OpenStorage(StorageRoot.OBRINIAFiles, StorageFolder.MDBSymbols);
                }
                return _mdbSymbols;
            }
        }

        public static StorageHandler UserViewer
        {
            get
            {
                if (_userViewer == null)
                {
                    _userViewer = AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.Viewer);
                    // The User subfolder is created only on the first read, when the handler is
                    // opened, not on later reads.
                    _userViewer.CreateDirectory("User\\", false);
                }
                return _userViewer;
            }
        }

        public static StorageHandler UserPdf
        {
            get
            {
                if (_userPdf == null)
                {
                    _userPdf = AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.PDF);
                    // As with UserViewer, the User subfolder is made only when the handler is
                    // first opened.
                    _userPdf.CreateDirectory("User\\", false);
                }
                return _userPdf;
            }
        }

        public static StorageHandler SpecbookDocs
        {
            get
            {
                if (_specbookDocs == null)
                {
                    _specbookDocs = AppResources.Config.OpenStorage(StorageRoot.SpecbookFiles, StorageFolder.Doc);
                    // BadXML and Logo are both created under the Doc folder, once, when the
                    // handler is first opened.
                    _specbookDocs.CreateDirectory("BadXML\\", false);
                    _specbookDocs.CreateDirectory("Logo\\", false);
                }
                return _specbookDocs;
            }
        }

        public static StorageHandler LocalDocs
        {
            get
            {
                if (_localDocs == null)
                {
                    _localDocs = AppResources.Config.OpenStorage(StorageRoot.LocalFiles, StorageFolder.Doc);
                }
                return _localDocs;
            }
        }

        public static StorageHandler Viewer
        {
            get
            {
                if (_viewer == null)
                {
                    // This opens the same root and folder as UserViewer but as a separate handler,
                    // and it does not create the User subfolder.
                    _viewer = AppResources.Config.OpenStorage(StorageRoot.OBRINIAUser, StorageFolder.Viewer);
                }
                return _viewer;
            }
        }

        public static StorageHandler CrashReports
        {
            get
            {
                if (_crashReports == null)
                {
                    // Unlike the other areas, the folder name comes from the CrashReports
                    // configuration value and is passed through a three-argument OpenStorage call.
                    _crashReports = AppResources.Config.OpenStorage(StorageRoot.Web, AppResources.Config["CrashReports"], "");
                }
                // These two calls run on every read of the property, not only when the handler is
                // first opened; the count that GetFileCount returns is discarded.
                _crashReports.CreateDirectory("", false);
                _crashReports.GetFileCount("*.*");
                return _crashReports;
            }
        }

        #endregion

        #region Files for Files

        public static byte[] ConvertToJpg(byte[] drawing, out string resultString)
        {
            // Forwards to DrawingConverter, whose status text comes back through resultString.
            return DrawingConverter.ConvertToJpg(drawing, out resultString);
        }

        /// <summary>
        /// Returns the readable characters among the first six bytes, used to identify the file type.
        /// If fewer than six bytes are given then "" is returned.
        /// </summary>
        public static string ExtractHeaderText(byte[] bytes)
        {
            // A null array or one shorter than six bytes gives "", so a caller cannot tell a short
            // file from a header with no printable bytes.
            if (bytes == null || bytes.Length < 6)
            {
                return "";
            }

            string tResult = "";
            for (int i = 0; i < 6; ++i)
            {
                byte c = bytes[i];
                // Only bytes from '0' to 'z' are kept, which covers digits, letters and a few
                // symbols such as ':', '@' and '_'. For example, the bytes of "%PDF-1" give
                // "PDF1", because '%' and '-' fall below '0' and are dropped.
                if (c >= '0' && c <= 'z')
                {
                    tResult += ((Char)c).ToString();
                }
            }
            return tResult;
        }

        #endregion
    }

    #endregion
}
