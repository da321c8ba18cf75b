/*
 * Holds window-layout, DWG viewer and catalog key-handling preferences as properties of an
 * XMLSettings subclass. Most are auto-properties. A few wrap private fields that carry the
 * starting values: BalloonEnabled 'Y', ShowLog false and ExprationWarningLevel -1. Layout sizes
 * and open states for the slide panel and the details bar sit next to each other, with separate
 * copies suffixed GRP.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace SoltaRia
{
    [Obfuscation(Exclude = true)]
    public class LocalSettings : XMLSettings
    {
        /// <summary>
        /// A char flag rather than a bool, starting at 'Y'.
        /// </summary>
        [XmlElement]
        public char BalloonEnabled { get; set; } = 'Y';

        private bool _showLog = false;

        [XmlElement]
        public bool ShowLog
        {
            get => _showLog;
            set => _showLog = value;
        }

        /// <summary>
        /// Stays -1 until a stored or assigned value replaces it.
        /// </summary>
        private int _exprationSettings = -1;

        [XmlElement]
        public int ExprationWarningLevel
        {
            get => _exprationSettings;
            set => _exprationSettings = value;
        }

        private string _CurrentTheme;

        public string CurrentTheme
        {
            get => _CurrentTheme;
            set => _CurrentTheme = value;
        }

        [XmlElement]
        public bool MinimizeSend2ACAD { get; set; }

        [XmlElement]
        public bool UseWindowsPDFViewer { get; set; }

        [XmlElement]
        public bool DefaultNoPlanAsDrawing { get; set; }

        private string _DefaultMfrsOffline;

        private string _DefaultMfrs;

        [XmlElement]
        public string DefaultMfrs
        {
            get => _DefaultMfrs;
            set => _DefaultMfrs = value;
        }

        private string _LastGeneratedOutput;

        public string LastGeneratedOutput
        {
            get => _LastGeneratedOutput;
            set => _LastGeneratedOutput = value;
        }

        [XmlElement]
        public int DWGViewerMode { get; set; }

        public int DWGViewerModeOpenGL { get; set; }

        public int CatalogEnterKeyPressMode { get; set; }

        public int CatalogItemEnterKeyMode { get; set; }


        [XmlElement]
        public int DWGViewerModeVersion { get; set; }

        [XmlElement]
        public bool OfflineSync { get; set; }

        /// <summary>
        /// Nullable, so null shows that no value was ever set, which false alone could not show.
        /// </summary>
        [XmlElement]
        public bool? IsRSlidePanelOpen { get; set; }

        [XmlElement]
        public double FilterColumn { get; set; }

        [XmlElement]
        public bool? IsBottomDetailsBarOpen { get; set; }

        [XmlElement]
        public double BottomDetailsBar { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned or loaded. With XmlElement on a list,
        /// XmlSerializer writes each item as a repeated GridZoom element without a wrapper element.
        /// </summary>
        [XmlElement]
        public List<ZoomSetting> GridZoom { get; set; }

        [XmlElement]
        public string BalloonNumber { get; set; }

        /// <summary>
        /// The GRP pair mirrors IsRSlidePanelOpen and FilterColumn as a separate set of values.
        /// </summary>
        [XmlElement]
        public bool? IsRSlidePanelOpenGRP { get; set; }

        [XmlElement]
        public double FilterColumnGRP { get; set; }
    }
}
