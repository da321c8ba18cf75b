/*
 * Presents the program's settings to the user interface as one bindable object over four stores:
 * CAD, company, personal and local (machine) settings. The constructor fixes the settings folder
 * and then reads the company, personal and program files from it through LoadSettings, keeping
 * each store's defaults when a file is missing or cannot be read. Most properties read straight
 * from one store, some adding a default or a limited-user check on the way, and the local-store
 * properties also write through. SaveSettings writes only the local store back, replacing the
 * program settings file. The static Instance is the shared object, built from the executable's
 * folder.
 */
using GalriVan;
using SoltaRia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace SoltaRia
{
    /// <summary>
    /// Also acts as the remark-text lookup through IRemarkTextLookup, where item texts are the
    /// company's user field labels taken by position and limited users see only empty texts.
    /// </summary>
    public class SettingsViewModel : IRemarkTextLookup, System.ComponentModel.INotifyPropertyChanged
    {
        #region Static Properties

        /// <summary>
        /// Built when the type is first used; because no folder is passed, its settings files are
        /// looked up next to the executable.
        /// </summary>
        public static SettingsViewModel Instance = new SettingsViewModel();

        /// <summary>
        /// Each choice list is one string with options split by a vertical bar, so a consumer must
        /// split on '|' to get, here, the three entries mm, cm and m.
        /// </summary>
        public static string LengthUnitOptions = "mm|cm|m";
        public static string SizeOptions = "1/8|1/16|.1234";
        public static string BalloonTypeOptions = "None|Ellipse|Hexagon|Rectangle|Circle|Triangle";
        public static string BalloonUnitOptions = "in|mm|cm|m";
        public static string BalloonScaleOptions = "100:1|50:1|25:1";
        /// <summary>
        /// Fractional scales for inch balloons; each entry keeps its inch mark, so after splitting
        /// the entries read like 3/16" rather than 3/16.
        /// </summary>
        public static string BalloonScaleFractionOptions = "1/8\"|3/16\"|1/4\"|3/8\"|1/2\"|3/4\"";
        /// <summary>
        /// Display labels in the same order as BalloonUnitOptions, so position 1 pairs mm with
        /// Millimeters (mm); reordering one list without the other mismatches units and labels.
        /// </summary>
        public static string BalloonUnitLabels = "Inches (in)|Millimeters (mm)|Centimeters (cm)|Meters (m)";
        /// <summary>
        /// The five balloon shapes without the leading None that BalloonTypeOptions offers.
        /// </summary>
        public static string EquipmentBalloonTypeOptions = "Ellipse|Hexagon|Rectangle|Circle|Triangle";

        /// <summary>
        /// Static value behind IsRSlidePanelOpen, shared by every instance and starting as open;
        /// the getter reads this value, not the local store.
        /// </summary>
        public static bool rSlidePanelOpen = true;
        /// <summary>
        /// Static value behind IsRSlidePanelOpenGrp, shared the same way and also starting as open.
        /// </summary>
        public static bool rSlidePanelOpenGrp = true;
        public static bool isDebugBuild = false;
        #endregion
        #region Public Properties

        /// <summary>
        /// Bare file names; GetSettingsFilePath puts the settings folder in front. The program file
        /// is the one that holds the local store.
        /// </summary>
        public const string ProgramSettingsFileName = "OBRINIA5Con_ProgramSettings.xml";
        public const string CompanySettingsFileName = "OBRINIA5Con_CmpSettingsAnonymous.xml";
        public const string PersonalSettingsFileName = "OBRINIA5Con_PersSettingsAnonymous.xml";

        /// <summary>
        /// Prefix that every settings path starts with. Paths are formed by plain concatenation, so
        /// it must end in a directory separator. Null until the constructor sets it or the first
        /// path lookup resolves it.
        /// </summary>
        public string SettingsFolder;

        /// <summary>
        /// Program settings file name
        /// </summary>
        public string ProgramSettingsPath => GetSettingsFilePath(ProgramSettingsFileName);

        /// <summary>
        /// Company pref file name
        /// </summary>
        public string CompanySettingsPath => GetSettingsFilePath(CompanySettingsFileName);

        /// <summary>
        /// Personal pref file name
        /// </summary>
        public string PersonalSettingsPath => GetSettingsFilePath(PersonalSettingsFileName);

        /// <summary>
        /// Set at the end of the constructor, after the three file-backed stores have been read.
        /// </summary>
        protected bool IsLoaded = false;
        /// <summary>
        /// Kept only in memory; unlike the local-store properties, the filter panel state goes into
        /// no settings file.
        /// </summary>
        private bool showFilterPanel;
        public bool AutoSaveEnabled;
        public bool UseCustomCatalog;
        public bool ForceRefresh;
        public bool LogEnabled;

        /// <summary>
        /// Works out the settings folder on first use and caches it in SettingsFolder. Without a
        /// managed entry assembly (a native host, a test runner) the application base folder is
        /// used. A folder set from outside before the first call is used as it is.
        /// </summary>
        public string GetSettingsFilePath(string fileName)
        {
            // Resolution runs only while the folder is null, so the first call fixes the folder
            // for the rest of this instance's life.
            if (SettingsFolder == null)
            {
                // Location is the full path of the executable file itself, while BaseDirectory is
                // already a folder path, so the cut below has to cope with both shapes.
                string location = Assembly.GetEntryAssembly()?.Location ?? AppDomain.CurrentDomain.BaseDirectory;
                // Keeps the text before the last directory separator, with the flags as given;
                // because the return concatenates the file name directly, the cached folder has to
                // end with the separator.
                SettingsFolder = StringHelper.LeftOfLast(location, System.IO.Path.DirectorySeparatorChar.ToString(), true, true, false, StringComparison.CurrentCulture);
            }
            // For a folder of C:\App\ this gives C:\App\OBRINIA5Con_ProgramSettings.xml for the
            // program file.
            return SettingsFolder + fileName;
        }

        #endregion // Public Properties

        #region Property Changed

        /// <summary>
        /// Declared so bindings can subscribe as INotifyPropertyChanged requires.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion // Property Changed

        #region Categories

        /// <summary>
        /// Returns the company's user field labels as one string, or an empty string for a limited
        /// user or when the company store has none, so callers never receive null.
        /// </summary>
        public string GetUserFieldLabelsText()
        {
            if (AppInfo.IsLimitedUser)
            {
                return "";
            }
            string userFieldLabels = CompanyConfig.UserFieldLabels;
            if (userFieldLabels == null)
            {
                return "";
            }
            return userFieldLabels;
        }

        public string UserFieldLabels
        {
            set
            {
                if (AppInfo.IsLimitedUser)
                {
                }
            }
        }

        /// <summary>
        /// Takes the label at the given position from the list the company store builds. Limited
        /// users get an empty string for every index, and so does an index past the end, e.g. index
        /// 3 on a list of two labels. A negative index reaches the list indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        string IRemarkTextLookup.GetItem(int index)
        {
            if (AppInfo.IsLimitedUser)
            {
                return "";
            }
            List<string> userFieldLabels = CompanyConfig.GetUserFieldLabels();
            if (index < userFieldLabels.Count)
            {
                return userFieldLabels[index];
            }
            return "";
        }

        void IRemarkTextLookup.SetItem(int index, string text)
        {
            if (text != ((IRemarkTextLookup)this).GetItem(index))
            {
                _ = AppInfo.IsLimitedUser;
            }
        }

        #endregion // Categories

        #region Map

        /// <summary>
        /// Passes straight through to the local store, so the value is written to the program
        /// settings file by the next SaveSettings.
        /// </summary>
        public string LastGeneratedOutput
        {
            get
            {
                return LocalConfig.LastGeneratedOutput;
            }
            set
            {
                LocalConfig.LastGeneratedOutput = value;
            }
        }

        #endregion // Map

        #region Misc

        /// <summary>
        /// Limited users always read false, whatever the company store holds; everyone else gets
        /// the company flag.
        /// </summary>
        public bool ShowCostColumn
        {
            get
            {
                if (AppInfo.IsLimitedUser)
                {
                    return false;
                }
                return CompanyConfig.ShowCost;
            }
            set
            {
                if (!AppInfo.IsLimitedUser)
                {
                    _ = AppInfo.IsAdministrator;
                }
            }
        }

        /// <summary>
        /// Completes synchronously: RefreshState runs, then the callback is invoked with false on
        /// the caller's thread before this method returns.
        /// </summary>
        void IRemarkTextLookup.LoadAsync(Action<bool> callback)
        {
            RefreshState();
            callback(obj: false);
        }

        void IRemarkTextLookup.Reset()
        {
        }

        /// <summary>
        /// Same rule as ShowCostColumn: false for limited users, otherwise the company flag.
        /// </summary>
        public bool ShowNetColumn
        {
            get
            {
                if (AppInfo.IsLimitedUser)
                {
                    return false;
                }
                return CompanyConfig.ShowNet;
            }
            set
            {
                if (!AppInfo.IsLimitedUser)
                {
                    _ = AppInfo.IsAdministrator;
                }
            }
        }

        /// <summary>
        /// Read from the company store with no limited-user check, unlike the cost and net column
        /// flags above.
        /// </summary>
        public double ItemCustomerMarkupValue
        {
            get
            {
                return CompanyConfig.ItemCustomerMarkup;
            }
            set
            {
                _ = AppInfo.IsAdministrator;
            }
        }

        #endregion // Misc

        #region CAD Settings

        /// <summary>
        /// The CAD-store properties pass values through both ways, but this class neither loads nor
        /// saves the CAD store, so these values last only for the running process.
        /// </summary>
        public bool LogStatusTextEnabled
        {
            get
            {
                return CadConfig.ysnLogStatusText;
            }
            set
            {
                CadConfig.ysnLogStatusText = value;
            }
        }

        public bool AutomationDisabled
        {
            get
            {
                return CadConfig.DisableAutomation;
            }
            set
            {
                CadConfig.DisableAutomation = value;
            }
        }

        public bool ForceElevation
        {
            get
            {
                return CadConfig.ForceElevation;
            }
            set
            {
                CadConfig.ForceElevation = value;
            }
        }

        public bool HyperlinkEnabled
        {
            get
            {
                return CadConfig.Hyperlink;
            }
            set
            {
                CadConfig.Hyperlink = value;
            }
        }

        #endregion // CAD Settings

        #region Personal Settings

        /// <summary>
        /// Personal-store properties from here on read the store loaded from the personal file;
        /// SaveSettings in this class never writes that file back.
        /// </summary>
        public bool AllowDoubleClickCatalogItem
        {
            get
            {
                return PersonalConfig.AllowDoubleClickCatalogItem;
            }
            set
            {
            }
        }

        public bool AllowSendAcadOnEnterKey
        {
            get
            {
                return PersonalConfig.AllowSendACADOnEnterKey;
            }
            set
            {
            }
        }

        /// <summary>
        /// Limited users always read false here; others get the personal pricing-details flag.
        /// </summary>
        public bool ShowItemPricingDetails
        {
            get
            {
                if (AppInfo.IsLimitedUser)
                {
                    return false;
                }
                return PersonalConfig.ItemShowPricingDetails;
            }
            set
            {
            }
        }

        /// <summary>
        /// Backed by the in-memory field only, so the value resets to false for each new instance.
        /// </summary>
        public bool ShowFilterPanel
        {
            get
            {
                return showFilterPanel;
            }
            set
            {
                showFilterPanel = value;
            }
        }

        public int GridView
        {
            get
            {
                return PersonalConfig.GridView;
            }
            set
            {
            }
        }

        public bool SearchPdf
        {
            get
            {
                return PersonalConfig.SearchPDF;
            }
            set
            {
            }
        }

        public bool Search3d
        {
            get
            {
                return PersonalConfig.Search3D;
            }
            set
            {
            }
        }

        public bool SearchRevit
        {
            get
            {
                return PersonalConfig.SearchRevit;
            }
            set
            {
            }
        }

        public bool SearchAcad
        {
            get
            {
                return PersonalConfig.SearchACAD;
            }
            set
            {
            }
        }

        public bool SearchDetail
        {
            get
            {
                return PersonalConfig.SearchDetail;
            }
            set
            {
            }
        }

        public bool SearchEnergyStar
        {
            get
            {
                return PersonalConfig.SearchEnergyStar;
            }
            set
            {
            }
        }

        public List<short> PreferredManufacturers
        {
            get
            {
                return PersonalConfig.MfrUserPreferred;
            }
            set
            {
            }
        }

        /// <summary>
        /// A null, empty or exactly "in" stored unit maps to "1/8", the first entry of SizeOptions.
        /// Any other value passes through as stored, e.g. "1/16" stays "1/16"; the comparison is
        /// ordinal and case-sensitive, so "In" passes through as well.
        /// </summary>
        public string SizeUnit
        {
            get
            {
                if (!string.IsNullOrEmpty(PersonalConfig.SizeUnit) && !PersonalConfig.SizeUnit.Equals("in"))
                {
                    return PersonalConfig.SizeUnit;
                }
                return "1/8";
            }
            set
            {
            }
        }

        public string PersonalTheme
        {
            get
            {
                return PersonalConfig.CurrentTheme;
            }
            set
            {
            }
        }

        /// <summary>
        /// The six symbol action orders are returned as stored; nothing here checks that they
        /// differ or fall within a range.
        /// </summary>
        public int SymbolActionAcadOrder
        {
            get
            {
                return PersonalConfig.SymbolActionACADOrder;
            }
            set
            {
            }
        }

        public int SymbolActionFullscreenOrder
        {
            get
            {
                return PersonalConfig.SymbolActionFullscreenOrder;
            }
            set
            {
            }
        }

        public int SymbolActionGroupOrder
        {
            get
            {
                return PersonalConfig.SymbolActionGroupOrder;
            }
            set
            {
            }
        }

        public int SymbolActionNapkinOrder
        {
            get
            {
                return PersonalConfig.SymbolActionNapkinOrder;
            }
            set
            {
            }
        }

        public int SymbolActionOptionsOrder
        {
            get
            {
                return PersonalConfig.SymbolActionOptionsOrder;
            }
            set
            {
            }
        }

        public int SymbolActionRevitOrder
        {
            get
            {
                return PersonalConfig.SymbolActionRevitOrder;
            }
            set
            {
            }
        }

        public bool GroupAddBlank
        {
            get
            {
                return PersonalConfig.GroupAddBlank;
            }
            set
            {
            }
        }

        public bool GroupAddItem
        {
            get
            {
                return PersonalConfig.GroupAddItem;
            }
            set
            {
            }
        }

        public bool GroupAddSpare
        {
            get
            {
                return PersonalConfig.GroupAddSpare;
            }
            set
            {
            }
        }

        public bool GroupImportAq
        {
            get
            {
                return PersonalConfig.GroupImportAQ;
            }
            set
            {
            }
        }

        public bool GroupImportDrawing
        {
            get
            {
                return PersonalConfig.GroupImportDrawing;
            }
            set
            {
            }
        }

        public bool GroupImportObrinia
        {
            get
            {
                return PersonalConfig.GroupImportOBRINIA;
            }
            set
            {
            }
        }

        public bool GroupSendAcad3d
        {
            get
            {
                return PersonalConfig.GroupSendACAD3D;
            }
            set
            {
            }
        }

        public bool GroupSendAcadDefault
        {
            get
            {
                return PersonalConfig.GroupSendACADDefault;
            }
            set
            {
            }
        }

        public Guid DefaultGroupId
        {
            get
            {
                return Guid.Empty;
            }
            set
            {
            }
        }

        public bool GroupSendAcadFront
        {
            get
            {
                return PersonalConfig.GroupSendACADFront;
            }
            set
            {
            }
        }

        public bool GroupSendAcadPlan
        {
            get
            {
                return PersonalConfig.GroupSendACADPlan;
            }
            set
            {
            }
        }

        /// <summary>
        /// The Revit year is kept as text, not a number, and is returned without parsing.
        /// </summary>
        public string GroupSendRevitYear
        {
            get
            {
                return PersonalConfig.GroupSendRevitYear;
            }
            set
            {
            }
        }

        /// <summary>
        /// Napkin sketch sizes, heights and layer names are read as stored, with no unit
        /// conversion, range check or default applied here.
        /// </summary>
        public double NapkinPickboxSize
        {
            get
            {
                return PersonalConfig.NapkinPickboxSize;
            }
            set
            {
            }
        }

        public bool NapkinLeftMousePanning
        {
            get
            {
                return PersonalConfig.NapkinLeftMousePanning;
            }
            set
            {
            }
        }

        public bool NapkinSketchPickInsertPoint
        {
            get
            {
                return PersonalConfig.NapkinSketchPickInsertPoint;
            }
            set
            {
            }
        }

        public bool NapkinSketchShowLayer801
        {
            get
            {
                return PersonalConfig.NapkinSketchShowLayer801;
            }
            set
            {
            }
        }

        public bool NapkinSketchManualZoomExtents
        {
            get
            {
                return PersonalConfig.NapkinSketchManualZoomExtents;
            }
            set
            {
            }
        }

        public string NapkinSketchDimensionLayerName
        {
            get
            {
                return PersonalConfig.NapkinSketchDimensionLayerName;
            }
            set
            {
            }
        }

        public string NapkinSketchCustomDwgLayerName
        {
            get
            {
                return PersonalConfig.NapkinSketchCustomDWGLayerName;
            }
            set
            {
            }
        }

        public string NapkinSketchTextLayerName
        {
            get
            {
                return PersonalConfig.NapkinSketchTextLayerName;
            }
            set
            {
            }
        }

        public double NapkinSketchTextHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchTextHeight;
            }
            set
            {
            }
        }

        public double NapkinSketchDimensionTextHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchDimensionTextHeight;
            }
            set
            {
            }
        }

        public bool NapkinSketchCustomDimMarkerSize
        {
            get
            {
                return PersonalConfig.NapkinSketchCustomDimMarkerSize;
            }
            set
            {
            }
        }

        public bool NapkinSketchCustomDimTextHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchCustomDimTextHeight;
            }
            set
            {
            }
        }

        public double NapkinSketchDimensionMarkerSize
        {
            get
            {
                return PersonalConfig.NapkinSketchDimensionMarkerSize;
            }
            set
            {
            }
        }

        public int NapkinSketchDimensionColor
        {
            get
            {
                return PersonalConfig.NapkinSketchDimensionColor;
            }
            set
            {
            }
        }

        public int NapkinSketchShapeColor
        {
            get
            {
                return PersonalConfig.NapkinSketchShapeColor;
            }
            set
            {
            }
        }

        public string NapkinSketchPdfColor
        {
            get
            {
                return PersonalConfig.NapkinSketchPDFColor;
            }
            set
            {
            }
        }

        public string NapkinSketch3dPdfColor
        {
            get
            {
                return PersonalConfig.NapkinSketch3DPDFColor;
            }
            set
            {
            }
        }

        public bool NapkinSketch3dPdfColorDontPrompt
        {
            get
            {
                return PersonalConfig.NapkinSketch3DPDFColorDontPrompt;
            }
            set
            {
            }
        }

        public bool NapkinSketchPdfColorDontPrompt
        {
            get
            {
                return PersonalConfig.NapkinSketchPDFColorDontPrompt;
            }
            set
            {
            }
        }

        public double NapkinSketchShapeHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchShapeHeight;
            }
            set
            {
            }
        }

        public double NapkinSketchShapeSnapPoint
        {
            get
            {
                return PersonalConfig.NapkinSketchShapeSnapPoint;
            }
            set
            {
            }
        }

        public int NapkinSketchFontColor
        {
            get
            {
                return PersonalConfig.NapkinSketchFontColor;
            }
            set
            {
            }
        }

        public bool NapkinSketchDisableShapeHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchDisableShapeHeight;
            }
            set
            {
            }
        }

        public bool NapkinHideShapeMeasureGuideline
        {
            get
            {
                return PersonalConfig.NapkinHideShapeMeasureGuideline;
            }
            set
            {
            }
        }

        public bool NapkinHideShapeAngleGuideline
        {
            get
            {
                return PersonalConfig.NapkinHideShapeAngleGuideline;
            }
            set
            {
            }
        }

        public bool NapkinDisableOrthoSnap
        {
            get
            {
                return PersonalConfig.NapkinDisableOrthoSnap;
            }
            set
            {
            }
        }

        public bool NapkinOrthogonalMode
        {
            get
            {
                return PersonalConfig.NapkinOrthogonalMode;
            }
            set
            {
            }
        }

        public bool NapkinSketchDisableShapeSnapPoint
        {
            get
            {
                return PersonalConfig.NapkinSketchDisableShapeSnapPoint;
            }
            set
            {
            }
        }

        public bool NapkinSketchCustomTextHeight
        {
            get
            {
                return PersonalConfig.NapkinSketchCustomTextHeight;
            }
            set
            {
            }
        }
        #endregion // Personal Settings

        #region Company Settings

        /// <summary>
        /// Map file paths come from the company store as they are, with no fallback; only the
        /// labels below supply defaults.
        /// </summary>
        public string MapAFile
        {
            get
            {
                return CompanyConfig.MapA;
            }
        }

        public string MapBFile
        {
            get
            {
                return CompanyConfig.MapB;
            }
        }

        public string MapCFile
        {
            get
            {
                return CompanyConfig.MapC;
            }
        }

        /// <summary>
        /// Shows the letter A when the company title is empty, as StringHelper.IsEmptyString
        /// decides; otherwise the company title itself.
        /// </summary>
        public string MapALabel
        {
            get
            {
                string mapATitle = CompanyConfig.MapATitle;
                if (StringHelper.IsEmptyString(mapATitle))
                {
                    return "A";
                }
                return mapATitle;
            }
        }

        /// <summary>
        /// Same fallback as MapALabel, with the letter B.
        /// </summary>
        public string MapBLabel
        {
            get
            {
                string mapBTitle = CompanyConfig.MapBTitle;
                if (StringHelper.IsEmptyString(mapBTitle))
                {
                    return "B";
                }
                return mapBTitle;
            }
        }

        /// <summary>
        /// Same fallback as MapALabel, with the letter C.
        /// </summary>
        public string MapCLabel
        {
            get
            {
                string mapCTitle = CompanyConfig.MapCTitle;
                if (StringHelper.IsEmptyString(mapCTitle))
                {
                    return "C";
                }
                return mapCTitle;
            }
        }

        /// <summary>
        /// Picks the file whose company title equals the personal MapAs text, compared ordinally
        /// and case-sensitively. The three checks run in order A, B, C without else, so when two
        /// titles are equal the later map wins, e.g. B and C both titled Kitchen give MapC. No
        /// match leaves the path empty. The letter fallbacks of the labels are not used, so a MapAs
        /// of A matches only a company title that is literally A.
        /// </summary>
        public NamedItem MapAssignment
        {
            get
            {
                string filePath = "";
                if (PersonalConfig.MapAs == CompanyConfig.MapATitle)
                {
                    filePath = CompanyConfig.MapA;
                }
                if (PersonalConfig.MapAs == CompanyConfig.MapBTitle)
                {
                    filePath = CompanyConfig.MapB;
                }
                if (PersonalConfig.MapAs == CompanyConfig.MapCTitle)
                {
                    filePath = CompanyConfig.MapC;
                }
                // The personal MapAs text is passed along as the item's name even when no title
                // matched and the path is empty.
                return new NamedItem(PersonalConfig.MapAs, filePath, false, default(Guid));
            }
            set
            {
            }
        }

        /// <summary>
        /// The raw stored unit; the unit flags below interpret it.
        /// </summary>
        public string BalloonUnit
        {
            get
            {
                return PersonalConfig.BalloonUnit;
            }
            set
            {
            }
        }

        /// <summary>
        /// Only an exact, case-sensitive "in" or an empty value counts as inches. The four unit
        /// checks test disjoint values, so at most one is true. For any other stored value, all
        /// four are false.
        /// </summary>
        public bool BalloonUnitIsInch
        {
            get
            {
                return StringHelper.IsEmptyString(PersonalConfig.BalloonUnit) || PersonalConfig.BalloonUnit == "in";
            }
            set
            {
            }
        }

        /// <summary>
        /// Inch balloons take fractional scales such as 1/4", the metric units ratios such as 100:1.
        /// </summary>
        public bool Imperial => BalloonUnitIsInch;

        public bool BalloonUnitIsMm
        {
            get
            {
                return PersonalConfig.BalloonUnit == "mm";
            }
            set
            {
            }
        }

        public bool BalloonUnitIsCm
        {
            get
            {
                return PersonalConfig.BalloonUnit == "cm";
            }
            set
            {
            }
        }

        public bool BalloonUnitIsM
        {
            get
            {
                return PersonalConfig.BalloonUnit == "m";
            }
            set
            {
            }
        }

        /// <summary>
        /// Reports None when the local BalloonEnabled flag is the character 'N', whatever shape the
        /// personal store holds. Otherwise the stored type is returned raw and may be empty, unlike
        /// BalloonType, which turns empty into None.
        /// </summary>
        public string BalloonTypeChoice
        {
            get
            {
                if (BalloonEnabled == 'N')
                {
                    return "None";
                }
                return PersonalConfig.BalloonType;
            }
            set
            {
            }
        }

        /// <summary>
        /// An empty stored type becomes None, the first entry of BalloonTypeOptions; BalloonEnabled
        /// is not consulted, so this can name a shape while BalloonTypeChoice reports None.
        /// </summary>
        public string BalloonType
        {
            get
            {
                if (StringHelper.IsEmptyString(PersonalConfig.BalloonType))
                {
                    return "None";
                }
                return PersonalConfig.BalloonType;
            }
            set
            {
            }
        }

        public string QuickTextOptions
        {
            get
            {
                return PersonalConfig.QuickTextOptions;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returned as stored and not checked against either scale list, whether Imperial is true
        /// or false.
        /// </summary>
        public string BalloonScale
        {
            get
            {
                return PersonalConfig.BalloonScale;
            }
            set
            {
            }
        }

        public string EquipmentLayer
        {
            get
            {
                return PersonalConfig.EquipmentLayer;
            }
            set
            {
            }
        }

        public string BalloonLayer
        {
            get
            {
                return PersonalConfig.BalloonLayer;
            }
            set
            {
            }
        }

        /// <summary>
        /// Kept in the local store, unlike most balloon settings, so SaveSettings persists it
        /// together with BalloonEnabled.
        /// </summary>
        public string BalloonNumber
        {
            get
            {
                return LocalConfig.BalloonNumber;
            }
            set
            {
                LocalConfig.BalloonNumber = value;
            }
        }

        public bool BalloonAutoNumber
        {
            get
            {
                return PersonalConfig.BalloonAutoNumber;
            }
            set
            {
            }
        }

        public bool BalloonPrompt
        {
            get
            {
                return PersonalConfig.BalloonPrompt;
            }
            set
            {
            }
        }

        public bool ObriniaTempSkipClean
        {
            get
            {
                return PersonalConfig.OBRINIATempSkipClean;
            }
            set
            {
            }
        }

        public string BalloonPrefix
        {
            get
            {
                return PersonalConfig.BalloonPrefix;
            }
            set
            {
            }
        }
        /// <summary>
        /// Local-store value, so it survives a restart once SaveSettings has run.
        /// </summary>
        public bool ShowLog
        {
            get
            {
                return LocalConfig.ShowLog;
            }
            set
            {
                LocalConfig.ShowLog = value;
            }
        }
        #endregion // Company Settings

        #region Local Settings

        /// <summary>
        /// Per-machine theme in the local store, separate from PersonalTheme in the personal store;
        /// this class does not choose between the two.
        /// </summary>
        public string LocalTheme
        {
            get
            {
                return LocalConfig.CurrentTheme;
            }
            set
            {
                LocalConfig.CurrentTheme = value;
            }
        }
        /// <summary>
        /// Local-store properties from here on read and write the store that SaveSettings persists
        /// to the program settings file.
        /// </summary>
        public bool MinimizeSendToAcad
        {
            get
            {
                return LocalConfig.MinimizeSend2ACAD;
            }
            set
            {
                LocalConfig.MinimizeSend2ACAD = value;
            }
        }

        public bool UseWindowsPdfViewer
        {
            get
            {
                return LocalConfig.UseWindowsPDFViewer;
            }
            set
            {
                LocalConfig.UseWindowsPDFViewer = value;
            }
        }

        /// <summary>
        /// Viewer modes are stored as plain integers; nothing here limits them to known values.
        /// </summary>
        public int DwgViewerMode
        {
            get
            {
                return LocalConfig.DWGViewerMode;
            }
            set
            {
                LocalConfig.DWGViewerMode = value;
            }
        }

        public int DwgViewerModeOpenGl
        {
            get
            {
                return LocalConfig.DWGViewerModeOpenGL;
            }
            set
            {
                LocalConfig.DWGViewerModeOpenGL = value;
            }
        }

        /// <summary>
        /// The two Enter key modes are separate integers for the catalog and for catalog items,
        /// each passed through unchecked.
        /// </summary>
        public int CatalogEnterKeyPressMode
        {
            get
            {
                return LocalConfig.CatalogEnterKeyPressMode;
            }
            set
            {
                LocalConfig.CatalogEnterKeyPressMode = value;
            }
        }

        public int CatalogItemEnterKeyMode
        {
            get
            {
                return LocalConfig.CatalogItemEnterKeyMode;
            }
            set
            {
                LocalConfig.CatalogItemEnterKeyMode = value;
            }
        }

        public int DwgViewerModeVersion
        {
            get
            {
                return LocalConfig.DWGViewerModeVersion;
            }
            set
            {
                LocalConfig.DWGViewerModeVersion = value;
            }
        }

        public bool OfflineSync
        {
            get
            {
                return LocalConfig.OfflineSync;
            }
            set
            {
                LocalConfig.OfflineSync = value;
            }
        }

        /// <summary>
        /// Reads the shared static value but writes both it and the local store, so a change
        /// reaches every instance and is included in the next SaveSettings.
        /// </summary>
        public bool IsRSlidePanelOpen
        {
            get
            {
                return rSlidePanelOpen;
            }
            set
            {
                LocalConfig.IsRSlidePanelOpen = value;
                rSlidePanelOpen = value;
            }
        }

        public double FilterColumn
        {
            get
            {
                return LocalConfig.FilterColumn;
            }
            set
            {
                LocalConfig.FilterColumn = value;
            }
        }

        /// <summary>
        /// Same pattern as IsRSlidePanelOpen, for the group view's panel.
        /// </summary>
        public bool IsRSlidePanelOpenGrp
        {
            get
            {
                return rSlidePanelOpenGrp;
            }
            set
            {
                LocalConfig.IsRSlidePanelOpenGRP = value;
                rSlidePanelOpenGrp = value;
            }
        }

        public double FilterColumnGrp
        {
            get
            {
                return LocalConfig.FilterColumnGRP;
            }
            set
            {
                LocalConfig.FilterColumnGRP = value;
            }
        }

        /// <summary>
        /// A missing saved value is filled in as true on first read, so from then on the local
        /// store holds true and the next SaveSettings writes it.
        /// </summary>
        public bool IsBottomDetailsBarOpen
        {
            get
            {
                if (!LocalConfig.IsBottomDetailsBarOpen.HasValue)
                {
                    LocalConfig.IsBottomDetailsBarOpen = true;
                }
                return LocalConfig.IsBottomDetailsBarOpen.Value;
            }
            set
            {
                LocalConfig.IsBottomDetailsBarOpen = value;
            }
        }

        public double BottomDetailsBar
        {
            get
            {
                return LocalConfig.BottomDetailsBar;
            }
            set
            {
                LocalConfig.BottomDetailsBar = value;
            }
        }

        /// <summary>
        /// Single-character flag; BalloonTypeChoice treats 'N' as off, and any other character
        /// leaves the stored balloon type in effect.
        /// </summary>
        public char BalloonEnabled
        {
            get
            {
                return LocalConfig.BalloonEnabled;
            }
            set
            {
                LocalConfig.BalloonEnabled = value;
            }
        }

        /// <summary>
        /// A null list is replaced by an empty one and stored, so reads never return null.
        /// </summary>
        public List<ZoomSetting> GridZoom
        {
            get
            {
                if (LocalConfig.GridZoom == null)
                {
                    LocalConfig.GridZoom = new List<ZoomSetting>();
                }
                return LocalConfig.GridZoom;
            }
            // Assigning null stores null; the next read then replaces it with an empty list.
            set
            {
                if (LocalConfig.GridZoom == null)
                {
                    LocalConfig.GridZoom = new List<ZoomSetting>();
                }
                LocalConfig.GridZoom = value;
            }
        }

        public bool DefaultNoPlanAsDrawing
        {
            get
            {
                return LocalConfig.DefaultNoPlanAsDrawing;
            }
            set
            {
                LocalConfig.DefaultNoPlanAsDrawing = value;
            }
        }

        /// <summary>
        /// Manufacturers kept as one string in the local store, unlike PreferredManufacturers,
        /// which reads a list of short ids from the personal store.
        /// </summary>
        public string DefaultMfrs
        {
            get
            {
                return LocalConfig.DefaultMfrs;
            }
            set
            {
                LocalConfig.DefaultMfrs = value;
            }
        }

        #endregion // Local Settings

        #region Rename Category

        /// <summary>
        /// Asks the company store on every read; nothing is cached here.
        /// </summary>
        public bool HasCategoryRenames { get { return CompanyConfig.HasRenameCategories(); } }

        /// <summary>
        /// Each read calls the company store's method again, so two reads need not return the same
        /// object.
        /// </summary>
        public KeyedFlags<string> RenameCategories
        {
            get { return CompanyConfig.RenameCategories(); }
            set { }
        }

        #endregion

        #region Map Manufacturers

        /// <summary>
        /// Read from the company store on every get, as with RenameCategories.
        /// </summary>
        public KeyedFlags<string> MapManufacturers
        {
            get { return CompanyConfig.MapManufacturers(); }
            set { }
        }
        #endregion

        #region manufacturer schedule names

        /// <summary>
        /// Read from the company store on every get, as with RenameCategories.
        /// </summary>
        public KeyedFlags<string> MfrScheduleNames
        {
            get { return CompanyConfig.MfrScheduleNames(); }
            set { }
        }

        #endregion

        #region Properties in Edit Balloons dialog

        /// <summary>
        /// The Edit Balloons dialog values come from the personal store, so as with the others they
        /// are not written back by SaveSettings.
        /// </summary>
        public bool BalloonRotation
        {
            get { return PersonalConfig.BalloonRotation; }
            set { }
        }

        /// <summary>
        /// Returns the shared Black brush from System.Windows.Media.Brushes, which is frozen, so it
        /// can be used from any thread but not modified.
        /// </summary>
        public SolidColorBrush DefaultBrush
        {
            get
            {
                return System.Windows.Media.Brushes.Black;
            }
            set
            {
            }
        }

        public bool EditBalloonsManualLoad
        {
            get { return PersonalConfig.EditBalloonsManualLoad; }
            set { }
        }

        public bool BalloonInsertPlan3dView
        {
            get { return PersonalConfig.BalloonInsertPlan3DView; }
            set { }
        }

        public bool BalloonInsertElevationView
        {
            get { return PersonalConfig.BalloonInsertElevationView; }
            set { }
        }

        public bool BalloonTextUpperCase
        {
            get { return PersonalConfig.BalloonTextUpperCase; }
            set { }
        }

        public string ScheduleLayer
        {
            get { return PersonalConfig.ScheduleLayer; }
            set { }
        }

        public bool ShouldGroupImportCombineItems
        {
            get { return PersonalConfig.ShouldGroupImportCombineItems; }
            set { }
        }

        /// <summary>
        /// This flag and UseOldGenerateSchedule are read independently, so both can be true or both
        /// false; nothing here keeps them exclusive.
        /// </summary>
        public bool UseNewGenerateSchedule
        {
            get { return PersonalConfig.UseNewGenerateSchedule; }
            set { }
        }

        public bool UseOldGenerateSchedule
        {
            get { return PersonalConfig.UseOldGenerateSchedule; }
            set { }
        }
        #endregion

        #region Internal Properties Removed from options page (no longer exposed)

        public bool UseLegacyExport { get { return false; } set { } }

        #endregion

        #region Misc.

        /// <summary>
        /// Lock objects offered to callers; the methods in this class do not take them, so any
        /// locking around state changes or saves is up to the caller.
        /// </summary>
        public object StateLock = new object();
        public object SaveLock = new object();
        /// <summary>
        /// Each store starts from its default constructor before the constructor body runs; the
        /// constructor then swaps in loaded copies of the company, personal and local stores, while
        /// the CAD store keeps its defaults.
        /// </summary>
        protected CADSettings CadConfig = new CADSettings();
        protected CompanySettings CompanyConfig = new CompanySettings();
        protected PersonalSettings PersonalConfig = new PersonalSettings();
        protected LocalSettings LocalConfig = new LocalSettings();
        private string defaultNumberTextOptions = "Open Number|Spare Number|N.I.C.|Existing|By Owner|By KEC|By Others";

        /// <summary>
        /// Reads back each store that has a saved file in the settings folder. A folder given here
        /// gets the path separator it lacks; null takes the executable's folder.
        /// </summary>
        public SettingsViewModel(string settingsFolder = null)
        {
            // Has to come before the loads below, since the path properties call
            // GetSettingsFilePath, which caches whatever folder it sees first.
            SettingsFolder = settingsFolder == null ? null : StringHelper.EnsureEndsWith(settingsFolder, System.IO.Path.DirectorySeparatorChar.ToString());
            // Each load reads its own file and falls back to the instance passed in, so the three
            // loads do not depend on each other; the program file feeds the local store.
            CompanyConfig = LoadSettings(CompanySettingsPath, CompanyConfig);
            PersonalConfig = LoadSettings(PersonalSettingsPath, PersonalConfig);
            LocalConfig = LoadSettings(ProgramSettingsPath, LocalConfig);
            IsLoaded = true;
        }

        /// <summary>
        /// Returns the instance passed in when the file does not exist, so a fresh install runs on
        /// each store's defaults.
        /// </summary>
        private static T LoadSettings<T>(string settingsFilePath, T settings) where T : XMLSettings
        {
            // Bytes are decoded as UTF-8, the encoding SaveSettings writes, and handed to
            // XMLSettings.Create as text; a null result also keeps the defaults.
            if (!LocalFileStore.FileExists(settingsFilePath))
            {
                return settings;
            }
            // A file that cannot be read back leaves the defaults, as a missing one does.
            try { return XMLSettings.Create<T>(Encoding.UTF8.GetString(LocalFileStore.ReadCachedFile(settingsFilePath))) ?? settings; }
            catch (Exception) { return settings; }
        }

        #endregion // Misc.

        #region Save Settings

        /// <summary>
        /// Save local settings
        /// </summary>
        public void SaveSettings()
        {
            // Only the local store is written; changes held in the company, personal or CAD stores
            // stay in memory.
            SaveSettings(ProgramSettingsPath, LocalConfig);
        }

        public void RefreshState()
        {
            _ = AppInfo.MyCompany;
        }

        /// <summary>
        /// Deletes the old file before writing the new one. If Save returns an empty string, or
        /// throws, after the delete, no file is left and the next start falls back to the local
        /// defaults.
        /// </summary>
        private void SaveSettings(string settingsFilePath, XMLSettings settings)
        {
            if (LocalFileStore.FileExists(settingsFilePath))
            {
                LocalFileStore.DeleteFile(settingsFilePath);
            }
            string s = settings.Save();
            // Empty output writes nothing, so the deletion above leaves the path without a file.
            if (!StringHelper.IsEmptyString(s))
            {
                LocalFileStore.SaveFile(settingsFilePath, Encoding.UTF8.GetBytes(s));
            }
        }
        #endregion
    }
}
