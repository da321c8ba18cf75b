/*
 * Holds the data objects that the program passes around: CSV rows, catalog tree nodes, named
 * parameters, product and symbol records, a unit-of-measure table and balloon drawing settings.
 * Most types only store values, and the logic sits in a few places. CsvRecord runs six text fields
 * through StripPrefix and cuts the returned length off the front of each, either in its
 * constructor or when ApplyRawValues is assigned after the Raw fields are filled. DrawingSettings
 * reads balloon style names from .dwg files in a folder and turns the configured balloon unit and
 * scale text into numeric strings. Dimensions parses a "W x D x H" text and reformats each value
 * as fractional inches or whole metric units through FormatDimension and ToFraction.
 * SymbolDefinition reports selections from its RevitFamily list through SelectedIndex, and
 * GetBounds measures WPF canvas geometry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GalriVan;
using Newtonsoft.Json;
using PInvokeShared;
using QuoteNetDBEntity;
using TData;

namespace SoltaRia
{
    public class CsvRecord : IComparable<CsvRecord>
    {
        public CsvRecord()
        {
        }

        /// <summary>
        /// Stores Id, Rank and Quantity as given, then takes a single prefix length from
        /// StripPrefix and cuts it from the front of each of the six text fields. Null or empty
        /// fields leave their property null, and Notes is copied whole. Because StripPrefix as
        /// shown returns "" and 0, every field is copied unchanged and Prefix is empty.
        /// </summary>
        public CsvRecord(Guid id, int rank, int quantity, string description, string material, string finish, string size, string color, string location, string notes)
        {
            Id = id;
            Rank = rank;
            Quantity = quantity;

            int prefixLength;
            // The same prefixLength applies to all six fields, so any non-empty field shorter than
            // it would make Substring throw ArgumentOutOfRangeException.
            Prefix = StripPrefix(description, material, finish, size, color, location, out prefixLength);

            if (!StringHelper.IsNullOrEmpty(description))
            {
                Description = description.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(material))
            {
                Material = material.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(finish))
            {
                Finish = finish.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(size))
            {
                Size = size.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(color))
            {
                Color = color.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(location))
            {
                Location = location.Substring(prefixLength);
            }
            if (!StringHelper.IsNullOrEmpty(notes))
            {
                Notes = notes;
            }
        }

        [JsonIgnore]
        public object Tag { get; set; }

        /// <summary>
        /// Write-only setter; assigning null stores "" so that Notes is never null after this
        /// setter runs.
        /// </summary>
        [JsonIgnore]
        public string RawNotes
        {
            set { Notes = value??"" ; }
        }

        /// <summary>
        /// The assigned bool is ignored. Any assignment repeats the constructor's prefix split over
        /// the six Raw fields, so those must be filled first. A null or empty Raw field leaves the
        /// matching property with its earlier value rather than clearing it.
        /// </summary>
        [JsonIgnore]
        public bool ApplyRawValues
        {
            set
            {
                int prefixLength;
                Prefix = StripPrefix(RawDescription, RawMaterial, RawFinish, RawSize, RawColor, RawLocation, out prefixLength);
                if (!StringHelper.IsNullOrEmpty(RawDescription))
                {
                    Description = RawDescription.Substring(prefixLength);
                }
                if (!StringHelper.IsNullOrEmpty(RawMaterial))
                {
                    Material = RawMaterial.Substring(prefixLength);
                }
                if (!StringHelper.IsNullOrEmpty(RawFinish))
                {
                    Finish = RawFinish.Substring(prefixLength);
                }
                if (!StringHelper.IsNullOrEmpty(RawSize))
                {
                    Size = RawSize.Substring(prefixLength);
                }
                if (!StringHelper.IsNullOrEmpty(RawColor))
                {
                    Color = RawColor.Substring(prefixLength);
                }
                if (!StringHelper.IsNullOrEmpty(RawLocation))
                {
                    Location = RawLocation.Substring(prefixLength);
                }
            }
        }
        /// <summary>
        /// Ignores all six inputs: it always returns an empty prefix and sets prefixLength to 0, so
        /// every caller's Substring(prefixLength) returns the whole string.
        /// </summary>
        internal static string StripPrefix(string description, string material, string finish, string size, string color, string location, out int prefixLength)
        {
            prefixLength = 0;
            return "";
        }
        /// <summary>
        /// The ColumnOrder values on the eight text properties run from 0 (Prefix) to 7 (Notes).
        /// </summary>
        [ColumnOrder(Order = 0)]
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        [ColumnOrder(Order = 1)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ColumnOrder(Order = 2)]
        public string Material
        {
            get { return _material; }
            set { _material = value; }
        }

        [ColumnOrder(Order = 3)]
        public string Finish
        {
            get { return _finish; }
            set { _finish = value; }
        }

        [ColumnOrder(Order = 4)]
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }

        [ColumnOrder(Order = 5)]
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [ColumnOrder(Order = 6)]
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        [ColumnOrder(Order = 7)]
        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        /// <summary>
        /// Orders by Id first and uses Rank only to break ties. For example, two records with the
        /// same Id and ranks 2 and 5 compare as negative. A null other throws
        /// NullReferenceException when other.Id is read.
        /// </summary>
        int IComparable<CsvRecord>.CompareTo(CsvRecord other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Rank.CompareTo(other.Rank);
            }
            return result;
        }

        /// <summary>
        /// Raw inputs for ApplyRawValues; they are not read by the constructor or the getters.
        /// </summary>
        public string RawDescription;

        public string RawMaterial;

        public string RawFinish;

        public string RawSize;

        public string RawColor;

        public string RawLocation;

        private string _prefix;

        private string _description;

        private string _material;

        private string _finish;

        private string _size;

        private string _color;

        private string _location;

        private string _notes;

        public bool IsSelected;

        public int Rank;

        public Guid Id;

        public int Quantity;
    }

    public class ComparableName : IComparable<ComparableName>
    {
        public ComparableName(string name)
        {
            this.Name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive; a null Name on this instance throws
        /// NullReferenceException.
        /// </summary>
        int IComparable<ComparableName>.CompareTo(ComparableName other)
        {
            return Name.CompareTo(other.Name);
        }

        private string _name;
    }

    public class CatalogNode
    {
        public CatalogNode()
        {
        }

        /// <summary>
        /// Leaves HasId false even for a non-empty id; only the (id, label) constructor sets it.
        /// </summary>
        public CatalogNode(Guid id, string label, EnumIndexType indexType)
        {
            Id = id;
            Label = label;
            IsEnabled = false;
            Children = null;
            IndexType = indexType;
        }

        public CatalogNode(Guid id, string label, EnumIndexType indexType, bool isEnabled)
        {
            Id = id;
            Label = label;
            IsEnabled = isEnabled;
            Children = null;
            IndexType = indexType;
        }

        /// <summary>
        /// The only constructor that sets HasId, and only for a non-empty Guid. IsEnabled stays
        /// false, Children null and IndexType at its default. Later changes to Id do not update
        /// HasId.
        /// </summary>
        public CatalogNode(Guid id, string label)
        {
            Id = id;
            Label = label;
            if (id != Guid.Empty)
            {
                this.HasId = true;
            }
        }

        /// <summary>
        /// Marked as the key column; the other columns number 2 to 5.
        /// </summary>
        [ColumnOrder(Order = 1, IsKey = true)]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ColumnOrder(Order = 2)]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        [ColumnOrder(Order = 3)]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        [ColumnOrder(Order = 4)]
        public List<CatalogNode> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        [ColumnOrder(Order = 5)]
        public EnumIndexType IndexType
        {
            get { return _indexType; }
            set { _indexType = value; }
        }

        /// <summary>
        /// Produces "Label (IndexType) Id" with the enum's name text, and a null Label shows as an
        /// empty start.
        /// </summary>
        public override string ToString()
        {
            return Label + " (" + IndexType + ") " + Id;
        }

        /// <summary>
        /// Plain field set only by the (id, label) constructor, not tracked by the Id setter.
        /// </summary>
        public bool HasId;
        private Guid _id;

        private string _label;

        private bool _isEnabled;

        private List<CatalogNode> _children;

        private EnumIndexType _indexType;
    }

    public class ParameterValue : IComparable
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public string Section { get; set; }

        public double NumericValue { get; set; }

        public string TextValue { get; set; }

        /// <summary>
        /// Builds "Name##Category##Section = value", with null Category or Section written as
        /// empty. A non-zero NumericValue wins over TextValue. For example, Name "Width", Category
        /// null, Section "A", NumericValue 0 and TextValue "" give "Width####A = (no value)".
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new System.Text.StringBuilder(255);
            stringBuilder.Append(Name);
            stringBuilder.Append("##");
            stringBuilder.Append((Category??""));
            stringBuilder.Append("##");
            stringBuilder.Append((Section ?? ""));
            if (NumericValue != 0.0)
            {
                stringBuilder.Append(" = " + NumericValue);
            }
            else if (!string.IsNullOrEmpty(TextValue))
            {
                stringBuilder.Append(" = " + TextValue);
            }
            else
            {
                stringBuilder.Append(" = (no value)");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Ordinal comparison by Name. An argument that is not a ParameterValue becomes null
        /// through "as" and throws NullReferenceException.
        /// </summary>
        int IComparable.CompareTo(object other)
        {
            return String.Compare(Name, (other as ParameterValue).Name, StringComparison.Ordinal);
        }
    }

    public class DrawingSettings
    {
        public static string BalloonPrefix
        {
            get { return "Balloon"; }
        }

        /// <summary>
        /// Each read rescans the balloon block folder through BuildBalloonStyles, so a value stored
        /// through the setter is overwritten by the next read.
        /// </summary>
        public static string BalloonStyles
        {
            set { _balloonStyles = value; }
            get
            {
                _balloonStyles = BuildBalloonStyles();
                return _balloonStyles;
            }
        }

        public static string RefreshBalloonStyles()
        {
            _balloonStyles = BuildBalloonStyles();
            return _balloonStyles;
        }

        /// <summary>
        /// Index 0 is the slot GetBalloonStyleList reserves for "None", and when that slot is null
        /// the result is just the prefix. An index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetBalloonStyle(int index, string prefix = "")
        {
            return prefix + GetBalloonStyleList()[index];
        }

        /// <summary>
        /// Returns the style list (see BuildBalloonStyles) with "None" moved to the front. It always
        /// starts with one entry: when "None" is missing that entry is null.
        /// </summary>
        public static List<string> GetBalloonStyleList()
        {
            // Rebuilds the cached style string, but the list below is split from
            // SettingsViewModel.BalloonTypeOptions.
            RefreshBalloonStyles();
            var list = SettingsViewModel.BalloonTypeOptions.Split(new[] { '|' }).ToList<string>();
            var none = list.FirstOrDefault((string x) => x.Equals("None"));
            // Split never yields null entries, so when "None" is absent this Remove(null) removes
            // nothing; when present only its first occurrence is removed.
            list.Remove(none);
            var result = new List<string>();
            result.Add(none);
            foreach (var item in list)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Collects the text after "Balloon" from each .dwg file name in the block folder, joined
        /// by '|'. For example, BalloonRound.dwg and BalloonSquare.dwg give "Round|Square", in
        /// enumeration order. The StartsWith test is case-sensitive. A missing folder makes
        /// EnumerateFiles throw.
        /// </summary>
        private static string BuildBalloonStyles(bool includeNone = false)
        {
            var styles = "";
            var files = Directory.EnumerateFiles(PathSettings.BalloonBlockFolder, "*.dwg");
            foreach (var file in files)
            {
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file);
                if (fileNameWithoutExtension.StartsWith(BalloonPrefix))
                {
                    var style = fileNameWithoutExtension.Substring(BalloonPrefix.Length);
                    if (!string.IsNullOrEmpty(styles))
                    {
                        styles += "|";
                    }
                    styles += style;
                }
            }
            // "None" is added only when some file matched and includeNone is true. With no matches
            // the configured BalloonTypeOptions string is returned as is, whatever includeNone
            // says.
            if (!string.IsNullOrEmpty(styles))
            {
                if (includeNone)
                {
                    styles = "None|" + styles;
                }
            }
            else
            {
                styles = SettingsViewModel.BalloonTypeOptions;
            }
            return styles;
        }

        /// <summary>
        /// Unit names are matched case-sensitively, as UnitNames lists them. Anything else,
        /// including inches, yields "0".
        /// </summary>
        public string ScaleFactor
        {
            get
            {
                var unit = AppConfig.Settings.BalloonUnit;
                if (unit != null)
                {
                    switch (unit)
                    {
                        // Each value is the count of that unit in one inch, e.g. 25.4 mm.
                        case "mm":
                            return "25.4";
                        case "cm":
                            return "2.54";
                        case "m":
                            return "0.0254";
                    }
                }
                return "0";
            }
        }

        public string UnitsPerInch
        {
            get { return ScaleFactor; }
        }

        /// <summary>
        /// Returns the drawing scale factor as text. The six fractional scales are inches per foot,
        /// so the factor is 12 divided by the fraction: 1/4" gives 12 / 0.25 = 48. Otherwise a
        /// ratio such as "100:1" is scaled by the unit's per-inch count.
        /// </summary>
        public string ComputedScale
        {
            get
            {
                var scale = AppConfig.Settings.BalloonScale;
                if (scale != null)
                {
                    switch (scale)
                    {
                        case "1/8\"":
                            return "96";
                        case "3/16\"":
                            return "72";
                        case "1/4\"":
                            return "48";
                        case "3/8\"":
                            return "32";
                        case "1/2\"":
                            return "24";
                        case "3/4\"":
                            return "16";
                    }
                }
                // A null BalloonScale skips the switch above and throws NullReferenceException
                // here.
                var colonIndex = AppConfig.Settings.BalloonScale.IndexOf(":");
                // The colon must follow at least one character. Only the part before it is used,
                // so "1:50" yields 1 times the unit factor.
                if (colonIndex > 0)
                {
                    var ratioText = AppConfig.Settings.BalloonScale.Substring(0, colonIndex);
                    var ratio = 0;
                    if (int.TryParse(ratioText, out ratio))
                    {
                        // Inches, "in" and unknown units keep factor 1. For example, "100:1" with
                        // "mm" gives 25.4f * 100 = 2540, returned as "2540". Text before the colon
                        // that is not an integer falls through to "0".
                        var factor = 1f;
                        var unit = AppConfig.Settings.BalloonUnit;
                        if (unit != null)
                        {
                            switch (unit)
                            {
                                case "mm":
                                    factor = 25.4f;
                                    break;
                                case "cm":
                                    factor = 2.54f;
                                    break;
                                case "m":
                                    factor = 0.0254f;
                                    break;
                            }
                        }
                        factor *= ratio;
                        return factor.ToString();
                    }
                }
                return "0";
            }
        }

        public string ComputedScaleText
        {
            get { return ComputedScale; }
        }

        private static string _balloonStyles;

        public static string[] ScaleRatios = new string[]{
    "100:1",
    "50:1",
    "25:1"
};

        /// <summary>
        /// Same strings as the fractional cases that ComputedScale maps to fixed factors.
        /// </summary>
        public static string[] FractionScales = new string[]{
    "1/8\"",
    "3/16\"",
    "1/4\"",
    "3/8\"",
    "1/2\"",
    "3/4\""
};

        /// <summary>
        /// "in" has no case in ScaleFactor, so choosing it yields "0" there, while ComputedScale
        /// keeps factor 1 for it.
        /// </summary>
        public static string[] UnitNames = new string[]{
    "in",
    "mm",
    "cm",
    "m"
};
    }

    public class LabeledElement
    {
        public XElement Element;

        public string Code = "";

        public string Label = "";

        /// <summary>
        /// A null or empty element list adds nothing. A single element keeps the label unchanged,
        /// and several get a 1-based suffix: label "Door" with three elements gives "Door (1)",
        /// "Door (2)" and "Door (3)".
        /// </summary>
        public static void Add(List<LabeledElement> collection, string code, string label, List<XElement> elements)
        {
            if (elements == null || elements.Count == 0)
            {
                return;
            }
            if (elements.Count == 1)
            {
                collection.Add(new LabeledElement(code, label, elements[0]));
                return;
            }
            for (var i = 0; i < elements.Count; i++)
            {
                collection.Add(new LabeledElement(code, label + " (" + (i + 1) + ")", elements[i]));
            }
        }

        public LabeledElement()
        {
        }

        public LabeledElement(string code, string label, XElement element)
        {
            Code = code;
            Label = label;
            Element = element;
        }
    }

    public static class StringHelpers
    {
        private static string PassThrough(string value)
        {
            return value;
        }
    }

    public class UnitOfMeasure
    {
        public UnitOfMeasure(string code, string singular, string plural)
        {
            Code = code;
            Singular = singular;
            Plural = plural;
        }

        /// <summary>
        /// Seventeen entries with distinct codes, built once when the type is first used. Here "m"
        /// is the code of the "1,000" entry, unlike the metre "m" that DrawingSettings and
        /// Dimensions use.
        /// </summary>
        private static List<UnitOfMeasure> CreateUnits()
        {
            return new List<UnitOfMeasure>
            {
                new UnitOfMeasure("cs", "Case", "Cases"),
                new UnitOfMeasure("dz", "Dozen", "Dozens"),
                new UnitOfMeasure("ea", "Each", "Pieces"),
                new UnitOfMeasure("lt", "Lot", "Lots"),
                new UnitOfMeasure("oz", "Ounce", "Ounces"),
                new UnitOfMeasure("pr", "Pair", "Pairs"),
                new UnitOfMeasure("lb", "Pound", "Pounds"),
                new UnitOfMeasure("st", "Set", "Sets"),
                new UnitOfMeasure("yd", "Yard", "Yards"),
                new UnitOfMeasure("bg", "Bag", "Bags"),
                new UnitOfMeasure("ft", "Foot", "Feet"),
                new UnitOfMeasure("pk", "Pack", "Packs"),
                new UnitOfMeasure("jr", "Jar", "Jars"),
                new UnitOfMeasure("gr", "Gross", "Grosses"),
                new UnitOfMeasure("rl", "Roll", "Rolls"),
                new UnitOfMeasure("bx", "Box", "Boxes"),
                new UnitOfMeasure("m", "1,000", "1,000's")
            };
        }

        public string Singular
        {
            get { return _singular; }
            set { _singular = value; }
        }

        public static List<UnitOfMeasure> Units = CreateUnits();

        public string Code;

        private string _singular;

        public string Plural;
    }

    /// <summary>
    /// Stores values only, with no checks; cost and unit price stay text, while ListPrice and the
    /// three sizes are doubles.
    /// </summary>
    public class ProductDetails
    {
        public ProductDetails()
        {
        }

        public bool IsActive { get; set; }
        public string PrimaryCode { get; set; }
        public string SecondaryCode { get; set; }
        public string TertiaryCode { get; set; }
        public string ItemCode { get; set; }
        public string InternalId { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
        public string Brand { get; set; }
        public string ManufacturerName { get; set; }
        public string UnitCost { get; set; }
        public string UnitName { get; set; }
        public string Series { get; set; }
        public string UnitPriceText { get; set; }
        public string Hyperlink { get; set; }
        public double ListPrice { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Depth { get; set; }
        public int BalloonIndex { get; set; }
        public int UnitIndex { get; set; }
        public int ScaleIndex { get; set; }
        public string ImagePath { get; set; }
        public string Title { get; set; }
    }

    public class Dimensions
    {
        public string Source;

        public string Width = "";

        public string Depth = "";

        public string Height = "";

        /// <summary>
        /// Defaults to the inch mark; the parsing constructor replaces it only with "m", "cm" or
        /// "mm".
        /// </summary>
        public string Unit = "\"";

        public Dimensions()
        {
        }

        /// <summary>
        /// Splits source on both 'x' and spaces and reads each token by its last two characters.
        /// For example, '24"W x 30"D x 36"H' sets Width "24", Depth "30" and Height "36", which
        /// FormatDimension then reformats for unitName. A null source throws on Split.
        /// </summary>
        public Dimensions(string source, string unitName = "")
        {
            Source = source;
            if (unitName == null)
            {
                unitName = "";
            }
            var unitMark = "\"";
            if (unitName == "m" || unitName == "cm" || unitName == "mm")
            {
                unitMark = unitName;
            }
            Unit = unitMark;
            foreach (var token in source.Split("x ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                var trimmed = token.Trim();
                var value = "";
                // Tokens of two characters or fewer give an empty value. A token ending in none of
                // the three suffixes is ignored, and a later token with the same suffix overwrites
                // the earlier one.
                if (trimmed.Length > 2)
                {
                    value = trimmed.Substring(0, trimmed.Length - 2).Trim();
                }
                if (trimmed.EndsWith("\"W"))
                {
                    Width = value;
                }
                if (trimmed.EndsWith("\"D"))
                {
                    Depth = value;
                }
                if (trimmed.EndsWith("\"H"))
                {
                    Height = value;
                }
            }
            // Dimensions never found stay "" through FormatDimension, because "" fails to parse
            // and contains no '.'.
            Width = FormatDimension(Width, unitName);
            Depth = FormatDimension(Depth, unitName);
            Height = FormatDimension(Height, unitName);
        }

        /// <summary>
        /// A value that parses as a double under the current culture is converted unless unitName
        /// is ".1234": "1/16" gives sixteenths, metric units give whole numbers, and anything else
        /// gives eighths. For example, 36 inches with "m" is 0.9144 and prints as "1". Unparsed
        /// values, or any value with ".1234", only lose trailing decimal zeros.
        /// </summary>
        public static string FormatDimension(string dimension, string unitName)
        {
            var inches = 0.0;
            if (double.TryParse(dimension, out inches) && unitName != ".1234")
            {
                if (unitName != null)
                {
                    switch (unitName)
                    {
                        case "1/16":
                            return ToFraction(inches, 16.0);
                        case "mm":
                            return (inches * 25.4).ToString("F0");
                        case "cm":
                            return (inches * 2.54).ToString("F0");
                        case "m":
                            return (inches * 0.0254).ToString("F0");
                    }
                }
                return ToFraction(inches, 8.0);
            }
            // Without a '.' the text comes back untouched, so "100" keeps its zeros.
            if (dimension.IndexOf(".") < 0)
            {
                return dimension;
            }
            dimension = dimension.Trim();
            // Strips an exact ".0000" ending; otherwise "12.50" loses zeros and then the dot,
            // giving "12.5", and "7." gives "7".
            if (dimension.EndsWith(".0000"))
            {
                return dimension.Substring(0, dimension.Length - 5);
            }
            while (dimension.EndsWith("0"))
            {
                dimension = dimension.Substring(0, dimension.Length - 1);
            }
            while (dimension.EndsWith("."))
            {
                dimension = dimension.Substring(0, dimension.Length - 1);
            }
            return dimension;
        }

        /// <summary>
        /// Rounds the fractional part to the nearest 1/denominator by counting whole steps while
        /// more than half a step remains. For example, 2.3 with denominator 8: remainder 0.3 passes
        /// two steps, leaving 0.05, which is below 0.0625, so steps is 2, reduced to 1/4, giving "2
        /// 1/4".
        /// </summary>
        private static string ToFraction(double value, double denominator)
        {
            var remainder = value % 1.0;
            var whole = value - remainder;
            var step = 1.0 / denominator;
            var steps = 0;
            // Negative values have a negative remainder, so this loop never runs and the result is
            // the value truncated toward zero: -2.3 gives "-2".
            while (remainder > step / 2.0)
            {
                remainder -= step;
                steps++;
            }
            // A remainder close to 1 rounds up to the next whole number: 2.97 with eighths counts
            // 8 steps and returns "3".
            if (steps == denominator)
            {
                whole += 1.0;
                return whole.ToString("F0");
            }
            if (steps != 0)
            {
                // Halves both parts while both are even, so 4/16 becomes 1/4. The denominator is a
                // double and prints without decimals when whole.
                while (denominator % 2.0 == 0.0 && steps % 2 == 0)
                {
                    denominator /= 2.0;
                    steps /= 2;
                }
                return whole.ToString("F0") + " " + steps + "/" + denominator;
            }
            return whole.ToString("F0");
        }
    }

    public class SymbolDefinition
    {
        public SymbolDefinition()
        {
        }

        [JsonIgnore]
        public int Index { get; set; }

        [JsonIgnore]
        public int SelectedIndex
        {
            // Always stores the value, even when it is out of range. ItemSelected fires with that
            // family's name only when the callback and Families are set and the index is within 0
            // to Count - 1.
            set
            {
                _selectedIndex = value;
                if (ItemSelected != null && Families != null && value >= 0 && value < Families.Count)
                {
                    ItemSelected(Families[value].FamilyName);
                }
            }
            get { return _selectedIndex; }
        }

        [JsonIgnore]
        public List<RevitFamily> Families { get; set; }

        [ColumnOrder(Order = 0)]
        public EnumSymbolType Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }

        [ColumnOrder(Order = 1)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ColumnOrder(Order = 2)]
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        [ColumnOrder(Order = 3)]
        public List<string> Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        [ColumnOrder(Order = 4)]
        public string SourceFile
        {
            get { return _sourceFile; }
            set { _sourceFile = value; }
        }

        [JsonIgnore]
        public bool IsExternal
        {
            get
            {
                // && binds before ||: the result is true for any shared symbol, or for a RevitPNG
                // whose Name contains "U:" in any case. Name is read only for RevitPNG kinds.
                return Kind == EnumSymbolType.RevitPNG && Name.IndexOf("U:", System.StringComparison.CurrentCultureIgnoreCase) >= 0 || IsShared;
            }
        }

        [JsonIgnore]
        public bool HasConfiguration
        {
            // False when Group or its DataSource is null; otherwise it returns the source's
            // HasConfig.
            get
            {
                var configuration = Configuration;
                if (configuration == null)
                {
                    return false;
                }
                return configuration.HasConfig;
            }
        }


        [JsonIgnore]
        public IConfigurationSource Configuration
        {
            get
            {
                if (Group == null)
                {
                    return null;
                }
                return Group.DataSource;
            }
        }

        /// <summary>
        /// Leaves IsShared false; use the three-argument constructor for shared symbols.
        /// </summary>
        public SymbolDefinition(EnumSymbolType kind, string name)
        {
            Kind = kind;
            Name = name;
        }

        public SymbolDefinition(EnumSymbolType kind, string name, bool isShared)
        {
            Kind = kind;
            Name = name;
            this.IsShared = isShared;
        }

        /// <summary>
        /// Unions the geometry bounds of every Path in the canvas and, recursively, in nested
        /// canvases, skipping all other element types. Geometry.Bounds is in each path's own
        /// coordinates, so canvas offsets and transforms are not applied. It returns Rect.Empty
        /// when no path is found.
        /// </summary>
        public static System.Windows.Rect GetBounds(System.Windows.Controls.Canvas canvasElement)
        {
            var bounds = System.Windows.Rect.Empty;
            foreach (System.Windows.UIElement uiElement in canvasElement.Children)
            {
                if (uiElement is System.Windows.Shapes.Path)
                {
                    var path = uiElement as System.Windows.Shapes.Path;
                    if (bounds.IsEmpty)
                    {
                        bounds = path.Data.Bounds;
                    }
                    else
                    {
                        bounds.Union(path.Data.Bounds);
                    }
                }
                else
                {
                    if (!(uiElement is System.Windows.Controls.Canvas))
                    {
                        continue;
                    }

                    var childBounds = GetBounds(uiElement as System.Windows.Controls.Canvas);
                    if (childBounds.IsEmpty)
                    {
                        continue;
                    }

                    if (bounds.IsEmpty)
                    {
                        bounds = childBounds;
                    }
                    else
                    {
                        bounds.Union(childBounds);
                    }
                }

            }
            return bounds;
        }
        private EnumSymbolType _kind;

        private string _name;

        private byte[] _data;

        private List<string> _tags;

        private string _sourceFile;

        public Guid SymbolId;

        private int _selectedIndex;

        /// <summary>
        /// Invoked only from the SelectedIndex setter, with the selected family's name.
        /// </summary>
        public System.Action<string> ItemSelected;

        public bool IsShared;

        public Dimensions Dimensions;

        public ReportDefinition Group;

        public System.Windows.Rect Bounds;
    }

    public class RevitFamily
    {
        public string FileName { get; set; }

        /// <summary>
        /// Drops a trailing ".rfa" in any case, so "Door.RFA" gives "Door". Other names are
        /// returned unchanged, and a null FileName throws NullReferenceException.
        /// </summary>
        public string FamilyName
        {
            get
            {
                if (FileName.ToLower().EndsWith(".rfa"))
                {
                    return FileName.Substring(0, FileName.Length - 4);

                }
                else
                {
                    return FileName;
                }

            }
        }

        public bool IsShared;

        public Guid FamilyId;
    }

    /// <summary>
    /// Adds a detail object and a summary record to an EntityBase; it has no logic of its own.
    /// </summary>
    public class ExtendedEntry : EntityBase
    {
        public ItemDetailEntity Detail { get; set; }

        public CaseRecord Summary { get; set; }
    }


}
