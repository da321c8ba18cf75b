/*
 * Defines plain data records whose properties carry TData.ColumnOrder attributes with an Order
 * value, while extra state sits in public fields that carry no such attribute. PackageRecord
 * gathers lists of products, annotations, attachments and code numbers plus raw and compressed
 * byte payloads, and its Labels setter derives LabelText and LabelChecksum from the group it is
 * given. GroupRecord holds TreeNode children, each TreeNode holds LevelEntry and ValueOption
 * lists, and each ValueOption holds DetailItem lists, so these types nest into one structure. Most
 * types implement IComparable explicitly, ordering by Id and then a rank, type or level.
 * MeasuredRecord and ScoredRecord turn text or decimal input into the double they store.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoltaRia
{
    /// <summary>
    /// The parameterless constructor leaves every list null; the four-argument constructor creates
    /// empty Items and Annotations lists, but Attachments, CodeList and ExtraCodeList stay null in
    /// both cases, so callers must check them before use.
    /// </summary>
    public class PackageRecord
    {
        public PackageRecord Parent;

        /// <summary>
        /// Written only through the Labels setter, which also keeps LabelText and LabelChecksum in
        /// step with it.
        /// </summary>
        private ContentGroup _labels;

        public GalriVan.DateStamp StartStamp;

        public GalriVan.DateStamp EndStamp;

        private List<Product> _items;

        private List<CatalogEntry> _annotations;

        /// <summary>
        /// Public field that is also exposed as the Attachments property; both read and write the
        /// same list.
        /// </summary>
        public List<IndexEntry> AttachmentList;

        /// <summary>
        /// Also exposed as the Revision property; both read and write this one value.
        /// </summary>
        public int RevisionNumber;

        private List<ushort> _codeList;

        private List<ushort> _extraCodeList;

        /// <summary>
        /// Derived by the Labels setter; assigning it directly leaves _labels and LabelChecksum
        /// unchanged.
        /// </summary>
        public string LabelText;

        public int LabelChecksum;

        public int Length;

        public int PackedLength;

        public byte[] Payload;

        public byte[] CompressedPayload;

        public bool IsLocked;

        public int Ordinal;

        public Guid Id;

        public int Version;

        public GalriVan.AccessOptions Access;

        /// <summary>
        /// Constructor
        /// </summary>
        public PackageRecord()
        {
        }

        /// <summary>
        /// Setting the group also recomputes LabelText and LabelChecksum, but only when the value
        /// is null or has at least one item.
        /// </summary>
        public ContentGroup Labels
        {
            get { return _labels; }
            set
            {
                _labels = value;
                // Null clears both derived values. A non-null group whose Items is null or empty
                // matches neither branch, so LabelText and LabelChecksum keep whatever they held
                // before.
                if (value == null)
                {
                    LabelText = null;
                    LabelChecksum = 0;
                }
                else if (value.Items != null && value.Items.Count > 0)
                {
                    // The labels of all items are joined by GalriVan.TextJoiner into one string,
                    // taken in the list's order.
                    LabelText = GalriVan.TextJoiner.Join(value.Items.Select(k => k.Label));
                    // A checksum is computed only for joined text longer than 40 characters: 41
                    // characters gets a checksum, 40 or fewer gets 0. A checksum of 0 can
                    // therefore mean no labels or short labels.
                    if (LabelText.Length > 40)
                    {
                        // The checksum runs over the UTF-8 bytes of the text, with 0 passed as the
                        // second argument, and the result is cast to int.
                        LabelChecksum = (int)SQZip.ChecksumCalculator.Compute(System.Text.Encoding.UTF8.GetBytes(LabelText), 0);
                    }
                    else
                    {
                        LabelChecksum = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PackageRecord(Guid id, int version, bool applyAccess, bool fullAccess)
        {
            Id = id;
            Version = version;

            // These lists start empty here, so items can be added to them right away without a
            // null check.
            Items = new List<Product>();
            Annotations = new List<CatalogEntry>();

            // Access is assigned only when applyAccess is true; otherwise it keeps its default.
            // fullAccess then picks (true, true, 0) over (false, false, 0).
            if (applyAccess)
            {
                if (fullAccess)
                {
                    Access = new GalriVan.AccessOptions(true, true, 0);
                }
                else
                {
                    Access = new GalriVan.AccessOptions(false, false, 0);
                }
            }
        }

        /// <summary>
        /// The Order values do not follow declaration order: Items 0, Attachments 1, Revision 2,
        /// CodeList 3, ExtraCodeList 4, Annotations 5.
        /// </summary>
        [TData.ColumnOrder(Order = 0)]
        public List<Product> Items {
            get { return _items; }
            set { _items = value; }
        }

        [TData.ColumnOrder(Order = 5)]
        public List<CatalogEntry> Annotations {
            get { return _annotations; }
            set { _annotations = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public List<IndexEntry> Attachments {
            get { return AttachmentList; }
            set { AttachmentList = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public int Revision {
            get { return RevisionNumber; }
            set { RevisionNumber = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public List<ushort> CodeList {
            get { return _codeList; }
            set { _codeList = value; }
        }

        [TData.ColumnOrder(Order = 4)]
        public List<ushort> ExtraCodeList {
            get { return _extraCodeList; }
            set { _extraCodeList = value; }
        }
    }

    /// <summary>
    /// CompareTo is implemented explicitly, so it is reached only through
    /// IComparable&lt;SortableRecord&gt;, as generic sorting does. Label takes no part in the
    /// comparison, so two records with the same Id and Rank compare equal whatever their labels.
    /// </summary>
    public class SortableRecord : IComparable<SortableRecord>
    {
        private short _rank;

        private string _label;

        public Guid Id;

        /// <summary>
        /// Constructor
        /// </summary>
        public SortableRecord()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SortableRecord(Guid id, short rank, string label)
        {
            Id = id;
            Rank = rank;
            Label = label;
        }

        [TData.ColumnOrder(Order = 0)]
        public short Rank {
            get { return _rank; }
            set { _rank = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public string Label {
            get { return _label; }
            set { _label = value; }
        }

        int IComparable<SortableRecord>.CompareTo(SortableRecord other)
        {
            // Id decides first and Rank only breaks ties; other must not be null, since its fields
            // are read directly.
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Rank.CompareTo(other.Rank);
            }
            return result;
        }
    }

    /// <summary>
    /// Holds a ranked label with category, address and contact strings in ten ordered columns; Id
    /// is a plain field with no Order. Comparison uses Id and then Rank only.
    /// </summary>
    public class ProfileRecord : IComparable<ProfileRecord>
    {
        private short _rank;

        private string _label;

        private string _category;
        private string _street;
        private string _zip;
        private string _alternateName;
        private string _shortName;
        private string _code;
        private string _phone;
        private string _email;

        public Guid Id;

        public ProfileRecord()
        {
        }

        /// <summary>
        /// Each argument goes through its property setter, which only stores it, so nothing is
        /// checked or normalised here.
        /// </summary>
        public ProfileRecord(Guid id, short rank, string label, string category, string street, string zip, string alternateName, string shortName, string code, string phone, string email)
        {
            Id = id;
            Rank = rank;
            Label = label;
            Category = category;
            Street = street;
            Zip = zip;
            AlternateName = alternateName;
            ShortName = shortName;
            Code = code;
            Phone = phone;
            Email = email;
        }

        [TData.ColumnOrder(Order = 0)]
        public short Rank {
            get { return _rank; }
            set { _rank = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public string Label {
            get { return _label; }
            set { _label = value; }
        }


        [TData.ColumnOrder(Order = 2)]
        public string Category {
            get { return _category; }
            set { _category = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public string Street {
            get { return _street; }
            set { _street = value; }
        }

        [TData.ColumnOrder(Order = 4)]
        public string Zip {
            get { return _zip; }
            set { _zip = value; }
        }

        [TData.ColumnOrder(Order = 5)]
        public string AlternateName {
            get { return _alternateName; }
            set { _alternateName = value; }
        }

        [TData.ColumnOrder(Order = 6)]
        public string ShortName {
            get { return _shortName; }
            set { _shortName = value; }
        }

        [TData.ColumnOrder(Order = 7)]
        public string Code {
            get { return _code; }
            set { _code = value; }
        }

        [TData.ColumnOrder(Order = 8)]
        public string Phone {
            get { return _phone; }
            set { _phone = value; }
        }

        [TData.ColumnOrder(Order = 9)]
        public string Email {
            get { return _email; }
            set { _email = value; }
        }

        int IComparable<ProfileRecord>.CompareTo(ProfileRecord other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Rank.CompareTo(other.Rank);
            }
            return result;
        }
    }

    /// <summary>
    /// Stores a ranked text and a numeric value; Precision is a plain field with no Order, and
    /// comparison uses Id and then Rank.
    /// </summary>
    public class MeasuredRecord : IComparable<MeasuredRecord>
    {
        private short _rank;

        private string _text;

        private double _value;

        public Guid Id;

        /// <summary>
        /// Set by the constructor and otherwise only stored; ParseValue does not use it.
        /// </summary>
        public int Precision;

        public MeasuredRecord()
        {
        }

        public MeasuredRecord(Guid id, short rank, string text, double value, int precision)
        {
            Id = id;
            Rank = rank;
            Text = text;
            // The value goes through ParseValue, so a negative value is replaced by the number
            // parsed from text.
            Value = ParseValue(value, text);
            Precision = precision;
        }

        /// <summary>
        /// Returns value when it is zero or more, so 2.5 gives 2.5 and 0 gives 0. A negative value
        /// means parse text: null or empty text gives 0, and otherwise the result of
        /// GalriVan.StringHelper.ParseNumber is returned, or 1 when its out flag asks for the
        /// default.
        /// </summary>
        internal static double ParseValue(double value, string text)
        {
            var result = 0d;
            if (value < 0)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    bool useDefault;
                    result = GalriVan.StringHelper.ParseNumber(text, out useDefault);
                    if (useDefault)
                    {
                        result = 1;
                    }
                }
            }
            else
            {
                result = value;
            }
            return result;
        }

        [TData.ColumnOrder(Order = 0)]
        public short Rank {
            get { return _rank; }
            set { _rank = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public string Text {
            get { return _text; }
            set { _text = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public double Value {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Write-only; it passes -1 so ParseValue always takes the parsing path, so assigning an
        /// empty string sets Value to 0. JsonIgnore keeps Json.NET from reading or writing it, so
        /// only Value goes through JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ValueFromText {
            set {
                Value = MeasuredRecord.ParseValue(-1, value);
            }
        }

        int IComparable<MeasuredRecord>.CompareTo(MeasuredRecord other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Rank.CompareTo(other.Rank);
            }
            return result;
        }
    }

    /// <summary>
    /// Sequence is a plain field with no Order; comparison uses Id and then Rank and ignores Score
    /// and Sequence.
    /// </summary>
    public class ScoredRecord : IComparable<ScoredRecord>
    {
        private short _rank;

        private double _score;

        public Guid Id;

        public int Sequence;

        public ScoredRecord()
        {
        }

        public ScoredRecord(Guid id, short rank, decimal score, int sequence)
        {
            Id = id;
            Rank = rank;
            // The decimal score is stored as a double, so digits beyond double precision are lost.
            Score = Convert.ToDouble(score);
            Sequence = sequence;
        }

        [TData.ColumnOrder(Order = 0)]
        public short Rank {
            get { return _rank; }
            set { _rank = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public double Score {
            get { return _score; }
            set { _score = value; }
        }

        int IComparable<ScoredRecord>.CompareTo(ScoredRecord other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Rank.CompareTo(other.Rank);
            }
            return result;
        }

        /// <summary>
        /// Write-only; it converts a decimal the same way the constructor does. JsonIgnore leaves
        /// only the double Score visible to Json.NET.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public decimal ScoreDecimal
        {
            set { Score = Convert.ToDouble(value); }
        }
    }

    /// <summary>
    /// Ordered by Id, then Type, then Name; ParentId never takes part in the comparison.
    /// </summary>
    public class CompanyRecord : IComparable<CompanyRecord>
    {
        private QuoteNetDBEntity.EnumCompanyType _type;

        private Guid _parentId;

        private string _name;

        public Guid Id;

        public CompanyRecord()
        {
        }

        public CompanyRecord(Guid id, QuoteNetDBEntity.EnumCompanyType type, Guid parentId, string name)
        {
            Id = id;
            Type = type;
            ParentId = parentId;
            Name = name;
        }

        [TData.ColumnOrder(Order = 0)]
        public QuoteNetDBEntity.EnumCompanyType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public Guid ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        int IComparable<CompanyRecord>.CompareTo(CompanyRecord other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                // Enum CompareTo compares the underlying numeric values, not the names of the
                // members.
                result = Type.CompareTo(other.Type);
            }
            if (result == 0)
            {
                // The name comparison ignores case and uses the current culture, so the order of
                // names can change with the thread's culture; a null Name sorts before any
                // non-null one.
                result = string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
            }
            return result;
        }
    }

    /// <summary>
    /// Id and Version are properties with Order 2 and 3 here, unlike most record types, while Hash,
    /// ItemCount, Ordinal and Signature are plain fields. The hash constructor leaves Children
    /// null, the two-argument one creates an empty list, and Records is null after every
    /// constructor. Comparison uses Id alone.
    /// </summary>
    public class GroupRecord : IComparable<GroupRecord>
    {
        public byte[] Hash;

        public int ItemCount;

        public int Ordinal;

        private List<TreeNode> _children;

        private List<Product> _records;

        private Guid _id;

        private int _version;

        public byte[] Signature;

        public GroupRecord()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupRecord(Guid id, int version, byte[] hash)
        {
            Id = id;
            Version = version;
            Hash = hash;
        }

        public GroupRecord(Guid id, int version)
        {
            Id = id;
            Version = version;
            Children = new List<TreeNode>();
        }

        [TData.ColumnOrder(Order = 0)]
        public List<TreeNode> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public List<Product> Records
        {
            get { return _records; }
            set { _records = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        int IComparable<GroupRecord>.CompareTo(GroupRecord other)
        {
            return Id.CompareTo(other.Id);
        }
    }

    /// <summary>
    /// Comparison uses ParentId only, so sorting brings nodes of the same parent together while
    /// nodes sharing a parent compare equal and have no set order among themselves.
    /// </summary>
    public class TreeNode : IComparable<TreeNode>
    {
        private Guid _parentId;

        private Guid _id;

        private string _name;

        private int _depth;

        private bool _isExpanded;

        private bool _isVisible;

        private byte _kind;

        private Guid _sourceId;

        private short _flags;

        private string _label;

        private List<LevelEntry> _levels;

        private List<ValueOption> _options;

        public TreeNode()
        {
        }

        public TreeNode(Guid parentId)
        {
            ParentId = parentId;
        }

        [TData.ColumnOrder(Order = 0)]
        public Guid ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public int Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        [TData.ColumnOrder(Order = 4)]
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        [TData.ColumnOrder(Order = 5)]
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        [TData.ColumnOrder(Order = 6)]
        public byte Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }

        [TData.ColumnOrder(Order = 7)]
        public Guid SourceId
        {
            get { return _sourceId; }
            set { _sourceId = value; }
        }

        [TData.ColumnOrder(Order = 8)]
        public short Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        [TData.ColumnOrder(Order = 9)]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        [TData.ColumnOrder(Order = 10)]
        public List<LevelEntry> Levels
        {
            get { return _levels; }
            set { _levels = value; }
        }

        [TData.ColumnOrder(Order = 11)]
        public List<ValueOption> Options
        {
            get { return _options; }
            set { _options = value; }
        }

        int IComparable<TreeNode>.CompareTo(TreeNode other)
        {
            return ParentId.CompareTo(other.ParentId);
        }

        public override string ToString()
        {
            // A null Name becomes empty, and a null Label adds nothing between the parentheses:
            // Name "A" with Label null gives "A ()".
            return (Name ?? "") + " (" + Label + ")";
        }
    }

    /// <summary>
    /// Id is a plain field with no Order and takes no part in comparison.
    /// </summary>
    public class LevelEntry : IComparable<LevelEntry>
    {
        private int _level;

        private bool _isRoot;

        public Guid Id;

        public LevelEntry()
        {
        }

        public LevelEntry(int level, bool isRoot)
        {
            Level = level;
            IsRoot = isRoot;
        }

        [TData.ColumnOrder(Order = 0)]
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public bool IsRoot
        {
            get { return _isRoot; }
            set { _isRoot = value; }
        }

        int IComparable<LevelEntry>.CompareTo(LevelEntry other)
        {
            var result = Level.CompareTo(other.Level);
            if (result == 0)
            {
                // At equal Level, bool comparison puts false before true, so a non-root entry
                // sorts ahead of a root one.
                result = IsRoot.CompareTo(other.IsRoot);
            }
            return result;
        }

        public override string ToString()
        {
            // Level 3 as root prints "3 (root-level)"; otherwise it prints just "3".
            if (IsRoot)
            {
                return Level + " (root-level)";
            }
            else
            {
                return Level.ToString();
            }
        }
    }

    /// <summary>
    /// Comparison uses Key only, so options with equal keys compare equal whatever their label or
    /// flags.
    /// </summary>
    public class ValueOption : IComparable<ValueOption>
    {
        private List<DetailItem> _details;

        private short _key;
        private string _label;
        private bool _isDefault;
        private bool _isHidden;
        private bool _isOutput;

        public ValueOption()
        {
        }

        [TData.ColumnOrder(Order = 0)]
        public List<DetailItem> Details
        {
            get { return _details; }
            set { _details = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public short Key
        {
            get { return _key; }
            set { _key = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        [TData.ColumnOrder(Order = 4)]
        public bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        [TData.ColumnOrder(Order = 5)]
        public bool IsOutput
        {
            get { return _isOutput; }
            set { _isOutput = value; }
        }

        int IComparable<ValueOption>.CompareTo(ValueOption other)
        {
            return Key.CompareTo(other.Key);
        }

        public override string ToString()
        {
            // A label that GalriVan.StringHelper.IsBlank rejects prints only the key; otherwise
            // Key 7 with Label "Red" prints "7=Red".
            if (GalriVan.StringHelper.IsBlank(Label))
            {
                return Key.ToString();
            }
            else
            {
                return Key + "=" + Label;
            }
        }
    }

    /// <summary>
    /// Ordered by Level and then Key; Index, Weight and Text take no part in the comparison.
    /// </summary>
    public class DetailItem : IComparable<DetailItem>
    {
        private int _level;

        private short _key;

        private short _index;

        private int _weight;

        private string _text;

        public DetailItem()
        {
        }

        [TData.ColumnOrder(Order = 0)]
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public short Key
        {
            get { return _key; }
            set { _key = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public short Index
        {
            get { return _index; }
            set { _index = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public int Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        [TData.ColumnOrder(Order = 4)]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        int IComparable<DetailItem>.CompareTo(DetailItem other)
        {
            var result = Level.CompareTo(other.Level);
            if (result == 0)
            {
                result = Key.CompareTo(other.Key);
            }
            return result;
        }
    }

    /// <summary>
    /// Has no IComparable. Only Sections, FilePath, DisplayName and SymbolFormat carry Order
    /// values; DataSource, the two context objects and Lookup are plain public fields.
    /// </summary>
    public class ReportDefinition
    {
        private List<SymbolDefinition> _sections;

        private string _filePath;

        private string _displayName;

        private EnumSymbolFormatType _symbolFormat;

        public GalriVan.IConfigurationSource DataSource;

        public object PrimaryContext;

        public object SecondaryContext;

        public GalriVan.ILookupService Lookup;

        public ReportDefinition()
        {
        }

        [TData.ColumnOrder(Order = 0)]
        public List<SymbolDefinition> Sections
        {
            get { return _sections; }
            set { _sections = value; }
        }

        [TData.ColumnOrder(Order = 1)]
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        [TData.ColumnOrder(Order = 2)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [TData.ColumnOrder(Order = 3)]
        public EnumSymbolFormatType SymbolFormat
        {
            get { return _symbolFormat; }
            set { _symbolFormat = value; }
        }
    }

    /// <summary>
    /// Has no parameterless constructor and no Order attributes. It is ordered by Id and then
    /// Version, and Index is ignored by the comparison.
    /// </summary>
    public class VersionIndex : IComparable<VersionIndex>
    {
        public int Version;
        public Guid Id;
        public int Index;

        public VersionIndex(int version, Guid id, int index)
        {
            this.Version = version;
            Id = id;
            Index = index;
        }

        int IComparable<VersionIndex>.CompareTo(VersionIndex other)
        {
            var result = Id.CompareTo(other.Id);
            if (result == 0)
            {
                result = Version.CompareTo(other.Version);
            }
            return result;
        }
    }
}
