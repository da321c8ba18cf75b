/*
 * Defines data records for a catalog: products, their variants, item records built from products,
 * catalog entries and catalog codes. Most properties are a private field behind plain accessors,
 * and many carry a ColumnOrder position. Members marked JsonIgnore are computed views or aliases
 * that Json.NET leaves out. An ItemRecord is filled from a Product and shares that product's code
 * lists. Each type sorts by one key: SortKey, Id, EntryId or Number. Product also derives display
 * text, a default price tier and several specification checks from state that callers must assign
 * before reading them.
 */
using GalriVan;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace SoltaRia
{
    /// <summary>
    /// A row built from a Product or from a bare sort key. Both comparison interfaces are
    /// implemented explicitly and both order by SortKey alone, so records with equal keys compare
    /// as 0 whatever their other fields hold. These members are reachable only through an
    /// IComparable&lt;ItemRecord&gt; or IComparer&lt;ItemRecord&gt; reference, which is the path
    /// List.Sort's default comparer takes.
    /// </summary>
    public class ItemRecord : IComparable<ItemRecord>, IComparer<ItemRecord>
    {
        private int _sortKey;
        /// <summary>
        /// Order gives this property's position in the numbering shared by the tagged properties of
        /// this class, starting at 0.
        /// </summary>
        [TData.ColumnOrder(Order = 0)]
        public int SortKey
        {
            get
            {
                return _sortKey;
            }
            set
            {
                _sortKey = value;
            }
        }
        private string _label;
        [TData.ColumnOrder(Order = 1)]
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }
        private int _sortOrder;
        [TData.ColumnOrder(Order = 2)]
        public int SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                _sortOrder = value;
            }
        }
        private List<ushort> _primaryCodes;
        [TData.ColumnOrder(Order = 3)]
        public List<ushort> PrimaryCodes
        {
            get
            {
                return _primaryCodes;
            }
            set
            {
                _primaryCodes = value;
            }
        }
        private List<ushort> _secondaryCodes;
        [TData.ColumnOrder(Order = 4)]
        public List<ushort> SecondaryCodes
        {
            get
            {
                return _secondaryCodes;
            }
            set
            {
                _secondaryCodes = value;
            }
        }
        private List<int> _indexes;
        [TData.ColumnOrder(Order = 5)]
        public List<int> Indexes
        {
            get
            {
                return _indexes;
            }
            set
            {
                _indexes = value;
            }
        }
        /// <summary>
        /// MinCode and MaxCode have no ColumnOrder tag, and no constructor sets them, so they stay
        /// 0 unless a caller assigns them.
        /// </summary>
        private ushort _minCode;
        public ushort MinCode
        {
            get
            {
                return _minCode;
            }
            set
            {
                _minCode = value;
            }
        }
        private ushort _maxCode;
        public ushort MaxCode
        {
            get
            {
                return _maxCode;
            }
            set
            {
                _maxCode = value;
            }
        }
        public ItemRecord()
        {
        }
        /// <summary>
        /// Only SortKey is set; Label and every list stay null.
        /// </summary>
        public ItemRecord(int sortKey)
        {
            SortKey = sortKey;
        }
        /// <summary>
        /// Copies the product's Rank, Name and Sequence, and its two code lists. The lists are
        /// assigned by reference, so adding to PrimaryCodes or SecondaryCodes here also changes the
        /// product's Flags or ExtraFlags. A null product throws NullReferenceException.
        /// </summary>
        public ItemRecord(Product product)
        {
            SortKey = product.Rank;
            Label = product.Name;
            SortOrder = product.Sequence;
            PrimaryCodes = product.Flags;
            SecondaryCodes = product.ExtraFlags;
            // Indexes is set to null rather than to an empty list, so readers must check for null
            // before iterating it.
            Indexes = null;
        }
        /// <summary>
        /// Throws NullReferenceException if other is null; no ordering for null is defined.
        /// </summary>
        int IComparable<ItemRecord>.CompareTo(ItemRecord other)
        {
            return SortKey.CompareTo(other.SortKey);
        }
        /// <summary>
        /// x and y must both be non-null. The ordering matches CompareTo, so sorts through either
        /// interface agree.
        /// </summary>
        int IComparer<ItemRecord>.Compare(ItemRecord x, ItemRecord y)
        {
            return x.SortKey.CompareTo(y.SortKey);
        }
    }
    /// <summary>
    /// Catalog product holding persisted fields, computed views over its Specification, and a
    /// lazily chosen default price tier. Sorting through IComparable&lt;Product&gt; uses Id only.
    /// </summary>
    public class Product : IComparable<Product>
    {
        private Guid _id;
        [TData.ColumnOrder(Order = 0)]
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        private bool _isActive;
        [TData.ColumnOrder(Order = 1)]
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }
        private string _name;
        [TData.ColumnOrder(Order = 2)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private int _rank;
        [TData.ColumnOrder(Order = 3)]
        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
            }
        }
        private string _description;
        [TData.ColumnOrder(Order = 4)]
        public string Description
        {
            // Never returns null: an unset or null description reads as an empty string, and
            // ResolvedCaption's fallback relies on this.
            get
            {
                return _description ?? "";
            }
            set
            {
                _description = value;
            }
        }
        private bool _isTaxable;
        [TData.ColumnOrder(Order = 5)]
        public bool IsTaxable
        {
            get
            {
                return _isTaxable;
            }
            set
            {
                _isTaxable = value;
            }
        }
        private bool _isDiscontinued;
        [TData.ColumnOrder(Order = 6)]
        public bool IsDiscontinued
        {
            get
            {
                return _isDiscontinued;
            }
            set
            {
                _isDiscontinued = value;
            }
        }
        private string _caption;
        [TData.ColumnOrder(Order = 7)]
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }
        /// <summary>
        /// Returns Caption unless StringHelper.IsEmpty judges it empty, and then returns
        /// Description. Example: Caption null and Description "Blue mug" give "Blue mug". The
        /// setter writes Description, not Caption, so a value set here reads back only while
        /// Caption stays empty.
        /// </summary>
        [JsonIgnore]
        public string ResolvedCaption
        {
            get
            {
                string val = Caption;
                if (StringHelper.IsEmpty(val))
                {
                    val = Description;
                }
                return val ?? "";
            }
            set
            {
                Description = value;
            }
        }
        private short _weight;
        [TData.ColumnOrder(Order = 8)]
        public short Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                _weight = value;
            }
        }
        private short _depth;
        [TData.ColumnOrder(Order = 9)]
        public short Depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
            }
        }
        private string _unit;
        [TData.ColumnOrder(Order = 10)]
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }
        private bool _isBulk;
        [TData.ColumnOrder(Order = 11)]
        public bool IsBulk
        {
            get
            {
                return _isBulk;
            }
            set
            {
                _isBulk = value;
            }
        }
        private short _reorderLevel;
        [TData.ColumnOrder(Order = 12)]
        public short ReorderLevel
        {
            get
            {
                return _reorderLevel;
            }
            set
            {
                _reorderLevel = value;
            }
        }
        private int _sequence;
        [TData.ColumnOrder(Order = 13)]
        public int Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                _sequence = value;
            }
        }
        private bool _isLocked;
        [TData.ColumnOrder(Order = 14)]
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                _isLocked = value;
            }
        }
        private string _barcode;
        [TData.ColumnOrder(Order = 15)]
        public string Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                _barcode = value;
            }
        }
        /// <summary>
        /// Alias that shares Barcode's storage. JsonIgnore keeps Json.NET from writing the barcode
        /// twice.
        /// </summary>
        [JsonIgnore]
        public string ScanCode
        {
            get
            {
                return Barcode;
            }
            set
            {
                Barcode = value;
            }
        }
        /// <summary>
        /// Reads CategoryInfo.InternalId with no null check. CategoryInfo must therefore be
        /// assigned before this is read, or a NullReferenceException follows; no constructor sets
        /// it.
        /// </summary>
        [JsonIgnore]
        public string CategoryLabel
        {
            get
            {
                return TextHelper.GetCategoryLabel(CategoryInfo.InternalId);
            }
        }
        /// <summary>
        /// True when a Specification with a JobInfo exists and at least one of Code, Reference,
        /// Limit, Details or Note is non-empty according to StringHelper.IsEmpty. False when
        /// Specification or JobInfo is null, or when all five fields are empty.
        /// </summary>
        [JsonIgnore]
        public bool HasIncompleteSpecification
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null)
                {
                    // The || chain stops at the first non-empty field, so the fields after it are
                    // not read.
                    if (!StringHelper.IsEmpty(Specification.JobInfo.Code) || !StringHelper.IsEmpty(Specification.JobInfo.Reference) || !StringHelper.IsEmpty(Specification.JobInfo.Limit) || !StringHelper.IsEmpty(Specification.JobInfo.Details) || !StringHelper.IsEmpty(Specification.JobInfo.Note))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True only when JobInfo exists and its Rating is non-empty; a null Specification or
        /// JobInfo gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasMissingRating
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null && !StringHelper.IsEmpty(Specification.JobInfo.Rating))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Checks presence only: true whenever both Specification and JobInfo are non-null, even if
        /// every JobInfo field is empty.
        /// </summary>
        [JsonIgnore]
        public bool HasSpecification
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// HasSpecCode, HasSpecLimit and HasSpecNote each test one JobInfo field behind the same
        /// null guards as HasSpecification, so any of them being true implies HasSpecification is
        /// true.
        /// </summary>
        [JsonIgnore]
        public bool HasSpecCode
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null && !StringHelper.IsEmpty(Specification.JobInfo.Code))
                {
                    return true;
                }
                return false;
            }
        }
        [JsonIgnore]
        public bool HasSpecLimit
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null && !StringHelper.IsEmpty(Specification.JobInfo.Limit))
                {
                    return true;
                }
                return false;
            }
        }
        [JsonIgnore]
        public bool HasSpecNote
        {
            get
            {
                if (Specification != null && Specification.JobInfo != null && !StringHelper.IsEmpty(Specification.JobInfo.Note))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True only when a Specification exists and IsValid(false) reports it invalid. A missing
        /// Specification counts as having no errors.
        /// </summary>
        [JsonIgnore]
        public bool HasSpecErrors
        {
            get
            {
                if (Specification != null && !Specification.IsValid(false))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// DefaultPriceTier returns the first tier here, unless that tier's LineType is 1000.
        /// </summary>
        private List<QuoteLine> _priceTiers;
        [TData.ColumnOrder(Order = 16)]
        public List<QuoteLine> PriceTiers
        {
            get
            {
                return _priceTiers;
            }
            set
            {
                _priceTiers = value;
            }
        }
        private string _manufacturer;
        [TData.ColumnOrder(Order = 17)]
        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }
        /// <summary>
        /// One backing list serves both MediaItems and RelatedItems, so assigning either one
        /// replaces the other. Only RelatedItems has a ColumnOrder and is seen by Json.NET;
        /// MediaItems is JsonIgnore.
        /// </summary>
        private List<MediaItem> _relatedItems;
        [JsonIgnore]
        public List<MediaItem> MediaItems
        {
            get
            {
                return _relatedItems;
            }
            set
            {
                _relatedItems = value;
            }
        }
        [TData.ColumnOrder(Order = 18)]
        public List<MediaItem> RelatedItems
        {
            get
            {
                return _relatedItems;
            }
            set
            {
                _relatedItems = value;
            }
        }
        /// <summary>
        /// ItemRecord(Product) shares this list, and ExtraFlags, by reference as its PrimaryCodes
        /// and SecondaryCodes.
        /// </summary>
        private List<ushort> _flags;
        [TData.ColumnOrder(Order = 19)]
        public List<ushort> Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }
        private List<ushort> _extraFlags;
        [TData.ColumnOrder(Order = 20)]
        public List<ushort> ExtraFlags
        {
            get
            {
                return _extraFlags;
            }
            set
            {
                _extraFlags = value;
            }
        }
        private List<KeyedName> _media;
        [TData.ColumnOrder(Order = 21)]
        public List<KeyedName> Media
        {
            get
            {
                return _media;
            }
            set
            {
                _media = value;
            }
        }
        private List<ColumnLayout> _stock;
        [TData.ColumnOrder(Order = 22)]
        public List<ColumnLayout> Stock
        {
            get
            {
                return _stock;
            }
            set
            {
                _stock = value;
            }
        }
        private ProductVariant _defaultVariant;
        [TData.ColumnOrder(Order = 23)]
        public ProductVariant DefaultVariant
        {
            get
            {
                return _defaultVariant;
            }
            set
            {
                _defaultVariant = value;
            }
        }
        /// <summary>
        /// Every Has* view and HasSpecErrors read this, and each of them tolerates a null value
        /// here.
        /// </summary>
        private QuoteSheet _specification;
        [TData.ColumnOrder(Order = 26)]
        public QuoteSheet Specification
        {
            get
            {
                return _specification;
            }
            set
            {
                _specification = value;
            }
        }
        private string _summary;
        [TData.ColumnOrder(Order = 27)]
        public string Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
            }
        }
        /// <summary>
        /// Public mutable statics shared by every Product. Reassigning SellFilter changes the
        /// filter the one-argument ComputePrice passes on. ListFilter reads listFilterSpec on each
        /// access, so a change to that field shows through it.
        /// </summary>
        public static string SellFilter = "$Sell";
        public static string listFilterSpec = "-$List,-$Net";
        [JsonIgnore]
        public static string ListFilter
        {
            get
            {
                return listFilterSpec;
            }
        }
        /// <summary>
        /// Passes the current SellFilter and discards the found flag that the longer overloads
        /// report.
        /// </summary>
        public double ComputePrice(QuoteLine line)
        {
            bool found;
            return ComputePrice(SellFilter, line, out found);
        }
        /// <summary>
        /// Passes decimal.Zero as the adjustment to the four-argument overload.
        /// </summary>
        public double ComputePrice(string filter, QuoteLine line, out bool found)
        {
            return ComputePrice(filter, line, out found, decimal.Zero);
        }
        public double ComputePrice(string filter, QuoteLine line, out bool found, decimal adjustment)
        {
            found = false;
            return 0.0;
        }
        /// <summary>
        /// Chosen on first read and cached in _defaultPriceTier. When PriceTiers is null or empty,
        /// or its first tier has LineType 1000, a new QuoteLine with Quantity 1 and this product as
        /// owner is built and cached, but it is not added to PriceTiers. Otherwise the first tier
        /// itself is returned. Later changes to PriceTiers do not replace a tier that is already
        /// cached.
        /// </summary>
        private QuoteLine _defaultPriceTier;
        [JsonIgnore]
        public QuoteLine DefaultPriceTier
        {
            get
            {
                if (_defaultPriceTier == null)
                {
                    // The order of the || checks matters: the null and Count tests stop
                    // PriceTiers[0] from throwing NullReferenceException or
                    // ArgumentOutOfRangeException.
                    if (PriceTiers == null || PriceTiers.Count == 0 || PriceTiers[0].LineType == 1000)
                    {
                        _defaultPriceTier = new QuoteLine();
                        _defaultPriceTier.Quantity = 1;
                        // SetOwner is called only on a newly built tier. A tier taken from
                        // PriceTiers keeps whatever owner it already has.
                        _defaultPriceTier.SetOwner(this);
                    }
                    else
                    {
                        _defaultPriceTier = PriceTiers[0];
                    }
                }
                return _defaultPriceTier;
            }
        }
        /// <summary>
        /// Public field with no ColumnOrder tag and no rounding. ProductVariant's constructors, by
        /// contrast, round their PackMultiple down to a multiple of 4.
        /// </summary>
        public int PackMultiple;
        private Guid _externalId;
        [TData.ColumnOrder(Order = 28)]
        public Guid ExternalId
        {
            get
            {
                return _externalId;
            }
            set
            {
                _externalId = value;
            }
        }
        private string _supplierCode;
        [TData.ColumnOrder(Order = 29)]
        public string SupplierCode
        {
            get
            {
                return _supplierCode;
            }
            set
            {
                _supplierCode = value;
            }
        }
        private string _keywords;
        [TData.ColumnOrder(Order = 30)]
        public string Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                _keywords = value;
            }
        }
        private string _notes;
        [TData.ColumnOrder(Order = 31)]
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }
        private string _htmlDescription;
        [TData.ColumnOrder(Order = 32)]
        public string HtmlDescription
        {
            get
            {
                return _htmlDescription;
            }
            set
            {
                _htmlDescription = value;
            }
        }
        private string _brand;
        [TData.ColumnOrder(Order = 33)]
        public string Brand
        {
            get
            {
                return _brand;
            }
            set
            {
                _brand = value;
            }
        }
        private List<ProductAttribute> _attributes;
        [TData.ColumnOrder(Order = 34)]
        public List<ProductAttribute> Attributes
        {
            get
            {
                return _attributes;
            }
            set
            {
                _attributes = value;
            }
        }
        private uint _revision;
        [TData.ColumnOrder(Order = 35)]
        public uint Revision
        {
            get
            {
                return _revision;
            }
            set
            {
                _revision = value;
            }
        }
        private string _extraData;
        [TData.ColumnOrder(Order = 36)]
        public string ExtraData
        {
            get
            {
                return _extraData;
            }
            set
            {
                _extraData = value;
            }
        }
        private string _color;
        [TData.ColumnOrder(Order = 37)]
        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }
        private string _sizeLabel;
        [TData.ColumnOrder(Order = 38)]
        public string SizeLabel
        {
            get
            {
                return _sizeLabel;
            }
            set
            {
                _sizeLabel = value;
            }
        }
        private byte _priority;
        [TData.ColumnOrder(Order = 39)]
        public byte Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                _priority = value;
            }
        }
        private int _number;
        [TData.ColumnOrder(Order = 40)]
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }
        /// <summary>
        /// Maps the first letter of Name to 1 through 26 after char.ToUpper in the current culture.
        /// Example: "banana" gives 'B', so 1 + 1 = 2. A null or empty Name, a digit, or a letter
        /// outside A–Z such as 'é' gives 0.
        /// </summary>
        [JsonIgnore]
        public int AlphabetIndex
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return 0;
                }
                char c = char.ToUpper(Name[0]);
                if (c >= 'A' && c <= 'Z')
                {
                    return 1 + (c - 'A');
                }
                return 0;
            }
        }
        /// <summary>
        /// Plain public fields with no accessors and no ColumnOrder tag. CategoryLabel needs
        /// CategoryInfo to be set.
        /// </summary>
        public string Group;
        public ProductDetails CategoryInfo;
        public XElement ExtraXml;
        /// <summary>
        /// Orders by Id using Guid.CompareTo; other must be non-null.
        /// </summary>
        int IComparable<Product>.CompareTo(Product other)
        {
            return Id.CompareTo(other.Id);
        }
        public Product()
        {
        }
        public Product(int rank)
        {
            Rank = rank;
        }
        public Product(Guid id)
        {
            Id = id;
        }
        /// <summary>
        /// Sets Name to empty rather than leaving it null, so AlphabetIndex returns 0 and Name can
        /// be read without a null check.
        /// </summary>
        public Product(string description)
        {
            Description = description;
            Name = string.Empty;
        }
        private string _cachedDescription;
        public string Subtitle = "";
    }
    /// <summary>
    /// Catalog entry ordered by EntryId alone through the explicit IComparable&lt;CatalogEntry&gt;.
    /// Aliases, MediaId and Level are plain fields outside the ColumnOrder numbering. All list
    /// members start null until they are assigned.
    /// </summary>
    public class CatalogEntry : IComparable<CatalogEntry>
    {
        private Guid _entryId;
        [TData.ColumnOrder(Order = 0)]
        public Guid EntryId
        {
            get
            {
                return _entryId;
            }
            set
            {
                _entryId = value;
            }
        }
        private string _title;
        [TData.ColumnOrder(Order = 1)]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        private string _description;
        [TData.ColumnOrder(Order = 2)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        private string _code;
        [TData.ColumnOrder(Order = 3)]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }
        private List<string> _tags;
        [TData.ColumnOrder(Order = 4)]
        public List<string> Tags
        {
            get
            {
                return _tags;
            }
            set
            {
                _tags = value;
            }
        }
        private List<ushort> _itemIds;
        [TData.ColumnOrder(Order = 5)]
        public List<ushort> ItemIds
        {
            get
            {
                return _itemIds;
            }
            set
            {
                _itemIds = value;
            }
        }
        public List<string> Aliases;
        public Guid MediaId;
        public byte Level;
        public CatalogEntry()
        {
        }
        public CatalogEntry(Guid entryId)
        {
            EntryId = entryId;
        }
        /// <summary>
        /// other must be non-null. Entries with equal EntryIds compare as 0 regardless of their
        /// title or tags.
        /// </summary>
        int IComparable<CatalogEntry>.CompareTo(CatalogEntry other)
        {
            return EntryId.CompareTo(other.EntryId);
        }
    }
    /// <summary>
    /// A ushort number paired with a name and a symbol, ordered by Number, so keys range from 0 to
    /// 65535. There is only a parameterless constructor, so callers set each property after
    /// creating the object.
    /// </summary>
    public class CatalogCode : IComparable<CatalogCode>
    {
        private ushort _number;
        [TData.ColumnOrder(Order = 0)]
        public ushort Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }
        private string _name;
        [TData.ColumnOrder(Order = 1)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _symbol;
        [TData.ColumnOrder(Order = 2)]
        public string Symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value;
            }
        }
        public CatalogCode()
        {
        }
        /// <summary>
        /// other must be non-null; codes with the same Number compare as 0.
        /// </summary>
        int IComparable<CatalogCode>.CompareTo(CatalogCode other)
        {
            return Number.CompareTo(other.Number);
        }
    }
    /// <summary>
    /// Variant of a product, ordered by SortKey. Its constructors round the pack multiple down and
    /// pass strings through StringHelper.Clean; assigning the properties directly does neither.
    /// </summary>
    public class ProductVariant : IComparable<ProductVariant>
    {
        private int _sortKey;
        [TData.ColumnOrder(Order = 0)]
        public int SortKey
        {
            get
            {
                return _sortKey;
            }
            set
            {
                _sortKey = value;
            }
        }
        private bool _isDefault;
        [TData.ColumnOrder(Order = 1)]
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                _isDefault = value;
            }
        }
        private bool _isVisible;
        [TData.ColumnOrder(Order = 2)]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }
        private string _sku;
        [TData.ColumnOrder(Order = 3)]
        public string Sku
        {
            get
            {
                return _sku;
            }
            set
            {
                _sku = value;
            }
        }
        /// <summary>
        /// Write-only: an assigned value is cleaned with StringHelper.Clean and stored in Sku, and
        /// it is read back through Sku. Setting Sku directly skips the cleaning. JsonIgnore keeps
        /// this property out of Json.NET output.
        /// </summary>
        [JsonIgnore]
        public string NormalizedSku
        {
            set
            {
                Sku = StringHelper.Clean(value);
            }
        }
        private string _label;
        [TData.ColumnOrder(Order = 4)]
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }
        private CostItem _primaryOption;
        [TData.ColumnOrder(Order = 5)]
        public CostItem PrimaryOption
        {
            get
            {
                return _primaryOption;
            }
            set
            {
                _primaryOption = value;
            }
        }
        private List<CostItem> _options;
        [TData.ColumnOrder(Order = 6)]
        public List<CostItem> Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }
        private QuoteSheet _specification;
        [TData.ColumnOrder(Order = 7)]
        public QuoteSheet Specification
        {
            get
            {
                return _specification;
            }
            set
            {
                _specification = value;
            }
        }
        /// <summary>
        /// PackMultiple, IsPreferred and Id are public fields outside the ColumnOrder numbering. Of
        /// these, only PackMultiple is adjusted by the constructors.
        /// </summary>
        public int PackMultiple;
        public bool IsPreferred;
        public Guid Id;
        public ProductVariant()
        {
        }
        public ProductVariant(Guid id, int packMultiple)
        {
            Id = id;
            // Integer division truncates toward zero, so this rounds down to a multiple of 4: 10
            // gives 8, 3 gives 0, and -5 gives -4. Every constructor that takes an id repeats this
            // step.
            PackMultiple = 4 * (packMultiple / 4);
        }
        public ProductVariant(int sortKey, Guid id, int packMultiple)
        {
            Id = id;
            PackMultiple = 4 * (packMultiple / 4);
            SortKey = sortKey;
        }
        /// <summary>
        /// Label passes through StringHelper.Clean here, but not when it is assigned later through
        /// the Label property.
        /// </summary>
        public ProductVariant(int sortKey, Guid id, int packMultiple, string label)
        {
            Id = id;
            PackMultiple = 4 * (packMultiple / 4);
            SortKey = sortKey;
            Label = StringHelper.Clean(label);
        }
        /// <summary>
        /// Sets every flag plus a cleaned Sku. Label, PrimaryOption, Options and Specification stay
        /// unset.
        /// </summary>
        public ProductVariant(int sortKey, Guid id, int packMultiple, bool isDefault, bool isVisible, string sku, bool isPreferred)
        {
            Id = id;
            PackMultiple = 4 * (packMultiple / 4);
            SortKey = sortKey;
            IsDefault = isDefault;
            IsVisible = isVisible;
            Sku = StringHelper.Clean(sku);
            IsPreferred = isPreferred;
        }
        /// <summary>
        /// other must be non-null. Equal SortKeys compare as 0, so the relative order of such
        /// variants after a sort depends on the sort used.
        /// </summary>
        int IComparable<ProductVariant>.CompareTo(ProductVariant other)
        {
            return SortKey.CompareTo(other.SortKey);
        }
    }
}
