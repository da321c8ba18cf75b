/*
 * Holds one user's preferences for search filters, balloon placement, group import and send,
 * symbol action order, and the napkin sketch. They are kept as XML elements of an XMLSettings
 * subclass. Most defaults come from property initializers or backing fields, such as SearchPDF
 * true, BalloonType "None" and the napkin layer names. BalloonScale is the only computed value:
 * when its stored text is empty, it falls back to a scale chosen from AppConfig.Settings.Imperial.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using GalriVan;

namespace SoltaRia
{
    /// <summary>
    /// This class contains the user personal settings.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PersonalSettings : XMLSettings
    {
        /// <summary>
        /// Starts as an empty list, not null, so callers can add to it without a null check.
        /// </summary>
        [XmlElement]
        public List<short> MfrUserPreferred { get; set; } = new List<short>();

        /// <summary>
        /// Public fields marked XmlElement are written just like properties; these three start
        /// false.
        /// </summary>
        [XmlElement]
        public bool AllowDoubleClickCatalogItem;

        [XmlElement]
        public bool AllowSendACADOnEnterKey;

        [XmlElement]
        public bool EditBalloonsManualLoad;

        /// <summary>
        /// XmlIgnore stops XmlSerializer from writing this public field as well as the SearchPDF
        /// property. Without it, the same value would appear under two elements.
        /// </summary>
        [XmlIgnore]
        public bool _SearchPDF = true;

        /// <summary>
        /// Starts true, unlike the other Search flags, which start false.
        /// </summary>
        [XmlElement]
        public bool SearchPDF
        {
            get => _SearchPDF;
            set => _SearchPDF = value;
        }

        [XmlElement]
        public bool Search3D { get; set; }

        [XmlElement]
        public bool SearchRevit { get; set; }

        [XmlElement]
        public bool SearchACAD { get; set; }

        [XmlElement]
        public bool SearchDetail { get; set; }

        [XmlElement]
        public bool ItemShowPricingDetails { get; set; }

        [XmlElement]
        public string SizeUnit { get; set; }

        [XmlElement]
        public string CurrentTheme { get; set; }

        [XmlElement]
        public string BalloonUnit { get; set; }

        [XmlElement]
        public int GridView { get; set; }

        private string _BalloonType = "None";

        [XmlElement]
        public string BalloonType
        {
            get => _BalloonType;
            set => _BalloonType = value;
        }

        private string _BalloonScale = "1/4\"";

        [XmlElement]
        public string BalloonScale
        {
            // Any caller of the getter sees the fallback instead of empty stored text, and that
            // includes serialization. On a metric setup, setting "" reads back "100:1"; on an
            // imperial one it reads back the quarter-inch text. AppConfig.Settings is read only in
            // the empty case.
            get
            {
                if (StringHelper.IsEmpty(_BalloonScale))
                {
                    if (AppConfig.Settings.Imperial)
                    {
                        return "1/4\"";
                    }
                    return "100:1";
                }
                return _BalloonScale;
            }
            set => _BalloonScale = value;
        }

        [XmlElement]
        public string MapAs { get; set; }

        private string _DefaultTemplate = "Short Equipment List";

        [XmlElement]
        public string DefaultTemplate
        {
            get => _DefaultTemplate;
            set => _DefaultTemplate = value;
        }

        /// <summary>
        /// Both placement-view fields start true.
        /// </summary>
        [XmlElement]
        public bool BalloonInsertPlan3DView = true;

        [XmlElement]
        public bool BalloonInsertElevationView = true;

        [XmlElement]
        public string EquipmentLayer { get; set; }

        [XmlElement]
        public string BalloonLayer { get; set; }

        [XmlElement]
        public string BalloonNumber { get; set; }

        [XmlElement]
        public bool BalloonAutoNumber { get; set; }

        [XmlElement]
        public string BalloonPrefix { get; set; }

        [XmlElement]
        public bool BalloonPrompt { get; set; }

        [XmlElement]
        public bool OBRINIATempSkipClean { get; set; }

        [XmlElement]
        public string QuickTextOptions { get; set; }

        [XmlElement]
        public bool SearchEnergyStar { get; set; }

        [XmlElement]
        public int SymbolActionACADOrder { get; set; }

        [XmlElement]
        public int SymbolActionRevitOrder { get; set; }

        [XmlElement]
        public int SymbolActionNapkinOrder { get; set; }

        [XmlElement]
        public int SymbolActionGroupOrder { get; set; }

        [XmlElement]
        public int SymbolActionOptionsOrder { get; set; }

        [XmlElement]
        public int SymbolActionFullscreenOrder { get; set; }

        [XmlElement]
        public bool GroupImportDrawing { get; set; }

        [XmlElement]
        public bool GroupImportAQ { get; set; }

        [XmlElement]
        public bool GroupImportOBRINIA { get; set; }

        [XmlElement]
        public bool GroupAddBlank { get; set; }

        [XmlElement]
        public bool GroupAddSpare { get; set; }

        [XmlElement]
        public bool GroupAddItem { get; set; }

        [XmlElement]
        public string GroupSendRevitYear { get; set; }

        [XmlElement]
        public bool GroupSendACADDefault { get; set; }

        [XmlElement]
        public bool GroupSendACADPlan { get; set; }

        [XmlElement]
        public bool GroupSendACADFront { get; set; }

        [XmlElement]
        public bool GroupSendACAD3D { get; set; }

        [XmlElement]
        public bool BalloonRotation { get; set; }

        [XmlElement]
        public bool BalloonTextUpperCase { get; set; }

        [XmlElement]
        public string ScheduleLayer { get; set; }

        [XmlElement]
        public bool ShouldGroupImportCombineItems { get; set; }

        [XmlElement]
        public bool NapkinSketchManualZoomExtents { get; set; }

        /// <summary>
        /// The three napkin sketch layers get fixed default names until the user changes them.
        /// </summary>
        [XmlElement]
        public string NapkinSketchTextLayerName { get; set; } = "OBRINIA_NOTES";

        [XmlElement]
        public string NapkinSketchCustomDWGLayerName { get; set; } = "OBRINIA_SHAPES";

        [XmlElement]
        public string NapkinSketchDimensionLayerName { get; set; } = "OBRINIA_DIMENSIONS";

        [XmlElement]
        public double NapkinSketchTextHeight { get; set; } = 6;

        [XmlElement]
        public int NapkinSketchFontColor { get; set; } = 2;

        [XmlElement]
        public int NapkinSketchShapeColor { get; set; } = 255;

        [XmlElement]
        public int NapkinSketchDimensionColor { get; set; } = 255;

        /// <summary>
        /// The sketch background as WPF colour text (ColorConverter form, "#AARRGGBB"); it defaults
        /// to black. Kept as text, as a WPF brush neither serializes nor loads without WPF.
        /// </summary>
        [XmlElement]
        public string BackgroundColor { get; set; } = "#FF000000";

        [XmlElement]
        public bool NapkinLeftMousePanning { get; set; }

        [XmlElement]
        public double NapkinSketchShapeSnapPoint { get; set; } = -1;

        [XmlElement]
        public double NapkinSketchShapeHeight { get; set; } = -1;

        [XmlElement]
        public bool NapkinSketchCustomTextHeight { get; set; }

        /// <summary>
        /// UseNewGenerateSchedule and UseOldGenerateSchedule are independent; nothing here keeps
        /// them opposite, so both can be true or both false.
        /// </summary>
        [XmlElement]
        public bool UseNewGenerateSchedule { get; set; }

        public bool UseOldGenerateSchedule { get; set; }

        [XmlElement]
        public string NapkinSketch3DPDFColor { get; set; }

        [XmlElement]
        public string NapkinSketchPDFColor { get; set; }

        [XmlElement]
        public bool NapkinSketchPDFColorDontPrompt { get; set; }

        [XmlElement]
        public bool NapkinSketch3DPDFColorDontPrompt { get; set; }

        [XmlElement]
        public bool NapkinSketchDisableShapeHeight { get; set; }

        [XmlElement]
        public bool NapkinSketchDisableShapeSnapPoint { get; set; }

        [XmlElement]
        public bool NapkinOrthogonalMode { get; set; }

        [XmlElement]
        public bool NapkinHideShapeAngleGuideline { get; set; }

        [XmlElement]
        public bool NapkinHideShapeMeasureGuideline { get; set; }

        [XmlElement]
        public bool NapkinDisableOrthoSnap { get; set; }

        [XmlElement]
        public bool NapkinSketchCustomDimMarkerSize { get; set; }

        /// <summary>
        /// Dimension text height and marker size both start at 6; the pickbox starts at 10.
        /// </summary>
        [XmlElement]
        public double NapkinSketchDimensionTextHeight { get; set; } = 6;

        [XmlElement]
        public double NapkinSketchDimensionMarkerSize { get; set; } = 6;

        [XmlElement]
        public double NapkinPickboxSize { get; set; } = 10;

        [XmlElement]
        public bool NapkinSketchCustomDimTextHeight { get; set; }

        [XmlElement]
        public bool NapkinSketchShowLayer801 { get; set; }

        [XmlElement]
        public bool NapkinSketchPickInsertPoint { get; set; }
    }
}
