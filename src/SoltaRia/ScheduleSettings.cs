/*
 * Holds the settings that describe an equipment schedule table, plus the helpers that fill it.
 * ScheduleSettings is loaded either from XML through XMLSettings.Create or from a text column
 * template, embedded or on disk, where each line becomes a ScheduleSettingColumn through
 * MakeColumn and SetData. Each column stores drawing block names as strings. Its layout flags are
 * read from single characters of those names unless a cached value was set, and setting a flag
 * rewrites the names. ScheduleCell pairs a column with one value and raises ref flags when a row
 * has content.
 */
using GalriVan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace SoltaRia
{
    public class NamedItem
    {
        public bool IsHidden;
        public bool IsCollapsed;
        /// <summary>
        /// A parameterless NamedItem is never a template, so it always gets a fresh Guid.
        /// </summary>
        public NamedItem() : this(false) { }
        /// <summary>
        /// A template item gets Guid.Empty, which marks it apart from real items that each get a
        /// new Guid.
        /// </summary>
        public NamedItem(bool isTemplate = false) {
            Guid = isTemplate ? System.Guid.Empty : System.Guid.NewGuid();
        }
        public NamedItem(string name, string description, bool isCollapsed = false, System.Guid id = default(System.Guid)) {
            Name = name;
            Description = description;

            // Passing no id, or Guid.Empty, makes the item get a new Guid, so Guid.Empty can't be
            // assigned through this constructor.
            if (id != System.Guid.Empty)
                Guid = id;
            else
                Guid = System.Guid.NewGuid();

            IsCollapsed = isCollapsed;
        }

        public System.Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    [XmlType("ZoomSetting")]
    public class ZoomSetting
    {
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("Zoom")]
        public double Zoom { get; set; }
        /// <summary>
        /// IsDefault is not written to XML, so every ZoomSetting read back from XML has it false
        /// until code sets it again.
        /// </summary>
        [XmlIgnore]
        public bool IsDefault { get; set; }
        public ZoomSetting() { }
        public ZoomSetting(string name, double zoom, bool isDefault = false)
        {
            Name = name;
            Zoom = zoom;
            IsDefault = isDefault;
        }
    }

    public class ManufacturerCodes
    {
        /// <summary>
        /// Each non-empty line is split at its first comma into a trimmed code and a trimmed
        /// display name, so names that contain commas stay whole. For example, "KEY,Name, Inc.   "
        /// gives key "KEY" and value "Name, Inc.". Lines with no comma, or that begin with a comma,
        /// are skipped.
        /// </summary>
        public static KeyedFlags<string> LoadManufacturers()
        {
            KeyedFlags<string> res = new KeyedFlags<string>();
            // Splitting on both '\r' and '\n' with empty entries removed handles either line
            // ending and drops the blank first line of the text.
            string[] lines = ManufacturerText().Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                int idx = line.IndexOf(",");
                if (idx > 0)
                    res[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
            }
            return res;
        }

        public static string ManufacturerText()
        {
            return @"
3M,3M Purification
ACCUTEMP,AccuTemp Products 
AMANA,ACP, Inc.
ADANDE,Adande Refrigeration
ADVANCE,Advance Tabco      
AERO,AERO Manufacturing
ALLUSERV,Alluserv
ALTOSHAM,Alto-Shaam
AMPANEL,American Panel
AMRANGE,American Range
ANETS,Anets      
ANGELOPO,Angelo Po America
ANTUNES,A.J. Antunes/Roundup
ATLAS,Atlas Metal Industries
BAKERSPR,Bakers Pride      
BAXTER,Baxter Manufacturing
BEECH,Beech Ovens
BELSHAW,Belshaw   
BERKEL,Berkel   
BERNER,Berner
BEVAIR,Beverage-Air      
BKIND,BKI
BLOCOMBI,Blodgett
BLODGETT,Blodgett
BLODGRNG,Blodgett
BLGSTEAM,Blodgett
BLOOMFLD,Bloomfield     
BSILLC,BSI, LLC
BUNN,Bunn-O-Matic
CADDY,Caddy Corporation
CAMBRO,Cambro
CARTRHOF,Carter-Hoffmann      
CHAMPION,Champion Industries
CHANNEL,Channel Manufacturing
CLABO,OTL Orion by Clabo USA)
CLEVLAND,Cleveland Range    
CMADISH,CMA Dishmachines
COMPHDW,Component Hardware
CONREFR,Continental Refrigerator     
CONVOTHER,CONVOTHERM USA
COOKTEK,CookTek
CRESCOR,Cres Cor      
WILCURTI,Curtis Co., Wilbur
DEAN,Dean    
DELFIELD,Delfield     
DESCOUSA,Desco USA
DINEX,Dinex/Carlisle
DORMONT,Dormont Manufacturing      
DOYON,Doyon
DUKE,Duke Manufacturing
DUTCHESS,Dutchess Bakers' Machinery
EAGLE,Eagle Group/Metal Masters
EARTH,Earthstone Wood-Fire Ovens
EDLUND,Edlund
ELECTRO,Electrolux Professional North America
ELKAY,Elkay SSP
ELOMA,ELOMA
EMBERGLO,EmberGlo
ENGLISH,English Manufacturing
ENOFRIGO,Enofrigo America
EQUIPEX,Equipex
EVERPURE,Everpure      
EVO,Evo
FEDERAL,Federal Industries
FETCO,FETCO
FISHER,Fisher
FOCUS,Focus Foodservice
FOLLETT,Follett
FRANKE,Franke
FRYMAS,Frymaster      
FEW,F.W.E.      
GARUSR,Garland   
GENVA,Geneva
GLASTNDR,Glastender    
GLOBE,Globe Food Equipment     
GRINDMST,Grindmaster
GROEN,Groen     
HAMMERAL,Hammerall
HATCO,Hatco    
HENNYPNY,Henny Penny      
HOBART,Hobart US Foodservice
HOSHIZAK,Hoshizaki America     
HOWARD,Howard-McCray
HUBBELL,Hubbell Heaters
ICEOMATC,Ice-O-Matic      
IMC-TEDY,IMC/Teddy
IMPERIAL,Imperial Range      
INFRICO,Infrico USA
INSINGER,Insinger Machine Company      
INSINK,In-Sink-Erator  
IRINOX,Irinox USA
JACKSON,Jackson WWS
JADE,Jade Products
JOHNBOOS,John Boos & Co.
KAIRAK,Kairak
KEATING,Keating
KOLPAK,Kolpak     
KOOLAIRE,Koolaire
KROWNE,Krowne Metal
LAKESIDE,Lakeside
LANCER,Lancer
LANG,Lang Manufacturing
LEGION,Legion Industries
LINCOLN,Lincoln Foodservice Products
IMPINGER,Lincoln Foodservice Products
LOCKWOOD,Lockwood Manufacturing
LOW,LTI
MTD,Made to Drain
MAGIKITN,MagiKitch'n      
MANITOWC,Manitowoc Ice 
MARKFORG,Market Forge Industries
MARS,Mars Air Systems
MARSAL,Marsal and Sons, Inc.
MARSHALL,Marshall Air Systems
MASTRBLT,MasterBilt  
MEIKO,Meiko USA
MERCO,Merco/Savory
MERRYCHE,MerryChef USA
METRO,Metro
MICROMAT,Micro Matic USA
MOFFAT,Moffat  
MONTAGUE,Montague    
MOYERDBL,Moyer Diebel
MULTERIA,Multiteria
NEMCO,Nemco Food Equipment
NEWAGE,New Age Industrial
NU-VU,Nu-Vu Food Service Equipment
OPTIPURE,OptiPure
OSCARTEK,Oscartek
OVENTN,Ovention
PACIFICS,Pacific Stainless Products
PANASONC,Panasonic
PERFECTF,PerfectFry Company
PERLICK,Perlick      
PIPER,Piper Products
PITCO,Pitco  
PREMBRAS,Premier Metal & Glass
PRINCE,Prince Castle
FIREX,Firex USA
RANDELL,Randell    
RATIONAL,RATIONAL USA
REDGOAT,Red Goat Disposers     
REVENT,Revent
ROBOTCP,Robot Coupe
ROTISOL,Rotisol USA
REGALPIN,RPI
SALVAJOR,Salvajor      
SJCR,San Jamar
SANAIRE,San-Aire Industries 
SCHAERER,Schaerer USA
SCOTSMAN,Scotsman
SELECTST,Select Stainless
SERVEND,Servend
SERVER,Server Products      
SILVERKG,Silver King
SOLARIS,Solaris Steam
SOMERSET,Somerset
SOBEND,Southbend
SPRAYMAS,Spray Master Technologies
SPRINGUS,Spring USA
STAR,Star Manufacturing
STERO,Stero
STOELTNG,Stoelting
STRUCCON,Structural Concepts
T&S,T & S Brass      
TAYLORCO,Taylor Company
THERMODY,Thermodyne
TOASTMAS,Toastmaster
TOWNEQUI,Town Food Service Equipment
TRAULSEN,Traulsen  
TRUE,True Food Service      
TURBOAIR,Turbo Air
TURBOCHF,TurboChef
ULTRAFRY,Ultrafryer Systems
UNIVEX,Univex      
UTILREFR,Utility Refrigerator
VARIMIXR,Varimixer
VICTORY,Victory
VOGTICE,Vogt Tube-Ice
VOLLRATH,Vollrath    
VULCAN,Vulcan
WARING,Waring Commercial
SEASTERN,WaterSpec Filter Systems
WELLS,Wells   
WINSTON,Winston Industries
WOLF,Wolf Range
WOODSTON,Wood Stone";
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class ScheduleSettings : XMLSettings
    {
        /// <summary>
        /// With isXML false, the template name is read by InitFromFile, from embedded resources
        /// unless isFile is set. With isXML true, the path must exist and is parsed as XML. If the
        /// XML file is missing, the default-constructed settings are returned with no columns and
        /// err left empty. If parsing throws, err gets the exception message and the same fresh
        /// instance is returned.
        /// </summary>
        public static ScheduleSettings GetScheduleSettings(out string err, string resourceFile = null, bool isFile = false, bool isXML = false)
        {
            err = "";
            ScheduleSettings res = new ScheduleSettings();
            if (string.IsNullOrEmpty(resourceFile))
                resourceFile = res.DefaultTemplate;
            if (!isXML)
                res.InitFromFile(resourceFile, isFile);
            else if (File.Exists(resourceFile)) {
                try
                {
                    res = XMLSettings.Create<ScheduleSettings>(File.ReadAllText(resourceFile));
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }
            }
            return res;
        }
        void InitFromFile(string resourceFile, bool isFile)
        {
            // These fixed sizes and the title are set before any template content is read, so a
            // missing or empty template still yields usable row heights but no columns.
            ScheduleTitle = "EQUIPMENT SCHEDULE";
            TitleRowHeight = 0.4;
            HeaderRow2Height = 1.55;
            HeaderRow2HeightNoRot = 0.5;
            ItemRowHeight = 0.25;
            ItemColumns = new List<ScheduleSettingColumn>();
            string content = "";
            if (!isFile)
            {
                // The embedded resource name is built as "Resources.<name>.TXT". A null result
                // leaves content empty, so no columns are added.
                byte[] data = QUANOVAN.EmbeddedResourceFile.ReadResource("Resources." + resourceFile + ".TXT", null);
                if (data != null)
                    content = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                // Loading any embedded template other than "KCLATLST" records it as the new
                // DefaultTemplate. This happens even when the resource was not found.
                if (resourceFile != "KCLATLST" && resourceFile != DefaultTemplate)
                    DefaultTemplate = resourceFile;
            }
            else if (File.Exists(resourceFile))
                content = File.ReadAllText(resourceFile);

            if (!string.IsNullOrEmpty(content)) {
                // Each non-empty line is one column definition. Lines that SetData rejects come
                // back as null from MakeColumn and are dropped.
                string[] rows = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string row in rows) { 
                    ScheduleSettingColumn column = ScheduleSettingColumn.MakeColumn(row);
                    if (column != null)
                        ItemColumns.Add(column);
                }
            }
        }
        /// <summary>
        /// Always loads from embedded resources, so name is a resource name and not a file path.
        /// </summary>
        public static ScheduleSettings InitDefault(string name) {
            ScheduleSettings res = new ScheduleSettings();
            res.InitFromFile(name, false);
            return res;
        }
        public ScheduleSettings() {
            ItemColumns = new List<ScheduleSettingColumn>();
        }
        public string ScheduleTitle { get; set; }
        public double TitleRowHeight { get; set; }
        public double HeaderRow2Height { get; set; }
        public double HeaderRow2HeightNoRot { get; set; }
        public double ItemRowHeight { get; set; }
        public double MultiBlockSpacing { get; set; }
        public bool MultiBlock { get; set; }
        /// <summary>
        /// AutoCAD starts true, DecimalPlaces starts at 1 and FractionalAccuracy at 0.01 for any
        /// new instance. XML loading replaces them only where the XML supplies values.
        /// </summary>
        public bool AutoCAD { get; set; } = true;
        public bool Convert2Fraction { get; set; }
        public bool Dash4Empty { get; set; }
        public bool SkipEmpty { get; set; }
        public bool ForceUpperCase { get; set; }
        public bool ExtraItemColumn { get; set; }
        public int DecimalPlaces { get; set; } = 1;
        public double FractionalAccuracy { get; set; } = 0.01;

        [XmlIgnore]
        public bool OptionsAsDefault { get; set; } //Don't need to store the value in the xml

        public List<ScheduleSettingColumn> ItemColumns { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public List<ScheduleSettingColumn> ExcludeItems
        {
            get
            {
                // Both lists are new copies, filtered on Selected and sorted by Order, so adding
                // to or removing from them leaves ItemColumns unchanged. Equal Order values keep
                // their ItemColumns order because OrderBy is stable.
                if (ItemColumns == null)
                    return new List<ScheduleSettingColumn>();
                return ItemColumns.Where(t => !t.Selected).OrderBy(t => t.Order).ToList();
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public List<ScheduleSettingColumn> IncludeItems
        {
            get
            {
                if (ItemColumns == null)
                    return new List<ScheduleSettingColumn>();
                return ItemColumns.Where(t => t.Selected).OrderBy(t => t.Order).ToList();
            }
        }



        /// <summary>
        /// True: Only generate it for the selected blocks
        /// False: Generate for everything
        /// </summary>
        public bool GenerateSelected { get; set; }



        public string DefaultTemplate
        {
            // The backing field starts as "Short Equipment List". InitFromFile may overwrite it
            // when a different embedded template is loaded.
            get { 
                return this.defaultTemplate; 
            }
            set { 
                this.defaultTemplate = value; 
            }
        }
        private string defaultTemplate = "Short Equipment List";
        public bool IsAutoSorting { get; set; } = true;
        public bool IsOverrideAutoSort { get; set; }
       
    }


    [System.Reflection.Obfuscation(Exclude = true)]
    public class ScheduleSettingColumn
    {
        public ScheduleSettingColumn() { }
        /// <summary>
        /// Copy cat contructor
        /// </summary>
        public ScheduleSettingColumn(ScheduleSettingColumn original)
        {
            // Only the eight stored fields are copied. The cached flag overrides stay null in the
            // copy, so its flags are derived again from the copied block names.
            this.CellDWGName = original.CellDWGName;
            this.HeaderDWGName = original.HeaderDWGName;
            this.Name = original.Name;
            this.Order = original.Order;
            this.Selected = original.Selected;
            this.Sequence = original.Sequence;
            this.HeaderText = original.HeaderText;
            this.ColumnWidth = original.ColumnWidth;
        }

        public int Order { get; set; }
        
        public string Name { get; set; }
        public bool Selected { get; set; }

        public int Sequence { get; set; }
       
        public double ColumnWidth { get; set; }
        public string CellDWGName { get; set; }
        public string HeaderText { get; set; }
        public string HeaderDWGName { get; set; }


        /// <summary>
        /// The nullable fields below cache a flag once it has been set. While a field is null, its
        /// flag is read from the block name instead.
        /// </summary>
        [XmlIgnore]
        bool? header2LineColumn;
        [XmlIgnore]
        public bool Header2LineColumn //render Header cell with two lines
        {
            get
            {
                if (header2LineColumn.HasValue)
                    return header2LineColumn.Value;
                // Character 4 of the header name holds the line count; for example, "kclh2lr.DWG"
                // has '2' there and reads as two lines, while "kclh1c.DWG" has '1'.
                return !GalriVan.StringHelper.IsNullOrEmpty(this.HeaderDWGName) && HeaderDWGName.Length >= 5 && this.HeaderDWGName[4] == '2';
            }
            set
            {
                // The header name is rebuilt from the current CenterCell and HeaderRotate together
                // with the new value, and the new value is cached only after that.
                this.SetHeaderDWGName(this.CenterCell, value, this.HeaderRotate);
                this.header2LineColumn = value;
            }
        }
        [XmlIgnore]
        bool? headerRotate;
        [XmlIgnore]
        public bool HeaderRotate
        {
            get
            {
                if (headerRotate.HasValue)
                    return headerRotate.Value;
                // Character 6 of the header name is 'r' for rotated headers, as in "kclh2lr.DWG";
                // in "kclh1c.DWG" it is '.', so that reads as not rotated.
                return !GalriVan.StringHelper.IsNullOrEmpty(this.HeaderDWGName) && HeaderDWGName.Length >= 7 && this.HeaderDWGName[6] == 'r';
            }
            set
            {
                this.SetHeaderDWGName(this.CenterCell, this.Header2LineColumn, value);
                this.headerRotate = value;
            }
        }

        [XmlIgnore]
        bool? remark2Line;
        [XmlIgnore]
        public bool Remark2Line
        {
            get
            {
                // A column whose cell is not a remark block always reports false here, even when a
                // cached value exists.
                if (!RemarkEnabled)
                    return false;

                if (remark2Line.HasValue)
                    return remark2Line.Value;
                // The remark names differ at character 7: "kclreml1.DWG" has '1' and means one
                // line, while "kclreml.DWG" has '.' and means two. This expects CellDWGName to be
                // at least 8 characters long.
                return CellDWGName[7] != '1';
            }
            set
            {
                // The remark name is chosen by the new value alone, because center is ignored once
                // isremark is true.
                this.SetCellDWGName(false, true, value);
                this.remark2Line = value;
            }
        }
        [XmlIgnore]
        bool? centerCell;
        [XmlIgnore]
        public bool CenterCell { 
            get
            {
                if (centerCell.HasValue)
                    return centerCell.Value;
                
                // Character 7 separates "kclcellc.DWG" ('c', centred) from "kclcelll.DWG" ('l').
                return this.CellDWGName[7] == 'c';
            }
            set {
                //kclcellc,kclcelll
                this.SetCellDWGName(value, false);
                this.SetHeaderDWGName(value, this.Header2LineColumn, this.HeaderRotate);
                this.centerCell = value;
            }
        }
        [XmlIgnore]
        public bool RemarkEnabled
        {
            get
            {
                // Needs CellDWGName to be non-null and at least six characters long. A name
                // starting with "kclrem" marks a remark column.
                return this.CellDWGName.Substring(0, 6) == "kclrem";
            }
        }
        [XmlIgnore]
        public bool CenterEnabled
        {
            get
            {
                return !RemarkEnabled;
            }
        }

        private void SetHeaderDWGName(bool center, bool is2Line, bool isRotate)
        {
            // Centring only shows in the header name when the header is one line and not rotated;
            // every two-line or rotated header uses "l". For example, is2Line true and isRotate
            // false give "kclh2l.DWG", and both true give "kclh2lr.DWG".
            string name = "kclh";
            if (!is2Line && !isRotate)
            {
                if (center)
                {
                    this.HeaderDWGName = "kclh1c.DWG";
                    return;
                }
                else
                {
                    this.HeaderDWGName = "kclh1l.DWG";
                    return;
                }
            }
            
            if(is2Line )
                name += "2";
            else
                name += "1";
            
             name += "l";
            
            if (isRotate)
                name += "r";
            
            this.HeaderDWGName = name + ".DWG";
        }
        private void SetCellDWGName(bool center, bool isremark, bool remark2lines = false)
        {
            // Remark cells take priority, so center has no effect when isremark is true.
            if(isremark)
            {
                if (remark2lines)
                    this.CellDWGName = "kclreml.DWG";
                else
                    this.CellDWGName = "kclreml1.DWG";
                return;
            }


            if (center)
            {
                this.CellDWGName = "kclcellc.DWG";
                return;
            }
            this.CellDWGName = "kclcelll.DWG";
        }

        public static ScheduleSettingColumn MakeColumn(string text)
        {
            ScheduleSettingColumn res = new ScheduleSettingColumn();
            if (!res.SetData(text))
                return null;
            return res;
        }
        /// <summary>
        /// Fields in order are Order, Name, Selected, Sequence, ColumnWidth, cell block, header
        /// text and header block. Fewer than eight fields, or a non-numeric Order, Sequence or
        /// width, returns false. Fields already assigned before the failure stay set. Fields past
        /// the eighth are ignored, so the twelve fields written by ToString read back as the first
        /// eight.
        /// </summary>
        public bool SetData(string text) //Order,ServiceUtility/Void,1,col-row sequence,1,kclcellc.DWG,Void,kclh1c.DWG
        {
            if (string.IsNullOrEmpty(text))
                return false;
            string[] fields = text.Split(new char[] { ',' });
            if (fields.Length < 8)
                return false;
            int order, sequence;
            double colWidth;

            if (!int.TryParse(fields[0], out order))
                return false;
            this.Order = order;
            this.Name = fields[1];
            this.Selected = cvtBool(fields[2]);
            if (!int.TryParse(fields[3], out sequence))
                return false;
            this.Sequence = sequence;
            if (!double.TryParse(fields[4], out colWidth))
                return false;
            this.ColumnWidth = colWidth;
            this.CellDWGName = fields[5];
            this.HeaderText = fields[6];
            this.HeaderDWGName = fields[7];
            return true;
        }
        bool cvtBool(string value)
        {
            // Only "true" in any case, or "1", counts as selected; any other text, including
            // "yes", is false.
            return value.ToLower() == "true" || value == "1";
        }
        int cvtInt(bool value)
        {
            return value == false ? 0 : 1;
        }
        
        public override string ToString()
        {
            // Writes the eight template fields with Selected as 1 or 0, followed by the four
            // derived flags as "True" or "False" and a CRLF. SetData reads back only the first
            // eight fields.
            return this.Order + "," + this.Name + "," + cvtInt(this.Selected) + "," + this.Sequence + "," + this.ColumnWidth + "," + this.CellDWGName + "," + this.HeaderText + "," + this.HeaderDWGName + "," + this.Header2LineColumn.ToString() + "," + this.HeaderRotate.ToString() + "," + this.CenterCell.ToString() + "," + this.Remark2Line.ToString() + "\r\n";
        }
        
        /// <summary>
        ///Must be called after the schedule settings data was set
        /// </summary>
       public void SetUserHeaderText()
        {
            //update the header text for user-defined columns
            string[] values = AppConfig.Settings.GetUserFieldLabelsText().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // This applies only when HeaderText equals Name with spaces turned into '?'. For
            // example, Name "User Field(3)" with HeaderText "User?Field(3)" takes the number 3 and
            // uses the third configured label.
            if (values.Count() > 0 &&
                this.Name.Contains("User Field") &&
                this.Name.Replace(" ", "?") == this.HeaderText)
            {
                //HeaderText replace with userdefine header text
                string idxval = this.Name.Replace("User Field(", "").Replace(")", "");
                int idx = -1;
                // A number that fails to parse leaves idx at 0, which the next check rejects, so
                // the header text is kept.
                int.TryParse(idxval, out idx);
                if (idx > 0 && idx - 1 < values.Length)
                {
                    string val = values[idx - 1];
                    // A blank or whitespace-only label keeps the existing header text.
                    if (!string.IsNullOrEmpty(val.Trim()))
                        this.HeaderText = val;
                }
            }
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class ScheduleCell
    {
        public ScheduleSettingColumn Column;
        public string Value;

        public ScheduleCell() { }

        /// <summary>
        /// hasValue and hasUtilityValue are only ever set to true and never cleared, so a caller
        /// can pass the same flags for every cell of a row to learn whether any cell had content.
        /// </summary>
        public ScheduleCell(ScheduleSettingColumn column, string value, bool isUtilityColumn, ref bool hasValue, ref bool hasUtilityValue)
        {
            Column = column;
            // A value of "0.0", after trimming, is stored as empty and does not set either flag; "
            // 0.0 " behaves the same, while "0.00" is kept.
            if (value != null && value.Trim() == "0.0")
                Value = "";
            else
                Value = value;
            if (!string.IsNullOrEmpty(this.Value))
            {
                hasValue = true;
                if (isUtilityColumn)
                    hasUtilityValue = true;
            }
        }
    }

}
