/*
 * Parses delimited quote lines into records and keeps an in-memory store of quote entries indexed
 * by pricing group and by category, with selection state that is pushed onto the entries.
 * CategoryStore.Load, run directly or after JSON deserialization, gives every group and category a
 * back-reference to the store and builds the lookup dictionaries. The group and category members
 * depend on those lookups. Setting IsSelected on a category or group updates the store's selection
 * list and flips flags on its entries: categories write entry IsSelected, groups write entry
 * IsVisible. Each count reads the flag the other kind writes.
 */
using Newtonsoft.Json;
using QuoteNetDBEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoltaRia
{
    /// <summary>
    /// One quote line split into named text fields; every field stays a string and is null until
    /// Parse assigns it.
    /// </summary>
    public class QuoteRecord
    {
        public QuoteRecord()
        {

        }

        /// <summary>
        /// Keeps the raw line and fills the fields from it; a null or empty line leaves every field
        /// null.
        /// </summary>
        public QuoteRecord(string line)
        {
            _rawLine = line;
            Parse(line);
        }

        private string _categoryName;
        /// <summary>
        /// Returns the explicitly set name when there is one, otherwise derives it from
        /// CategoryOne.
        /// </summary>
        public string CategoryName
        {
            get
            {
                if (string.IsNullOrEmpty(_categoryName))
                {
                    // With CategoryOne equal to DrawingSettings.BalloonPrefix followed by "Red",
                    // the result is "Red"; a CategoryOne without the prefix is returned as is,
                    // including null or empty.
                    if (!string.IsNullOrEmpty(CategoryOne) && CategoryOne.StartsWith(DrawingSettings.BalloonPrefix))
                        return CategoryOne.Substring(DrawingSettings.BalloonPrefix.Length);
                    else
                        return CategoryOne;
                }
                else
                    return _categoryName;
            }
            set { _categoryName = value; }
        }

        private string _rawLine;

        public string Ticker { get; set; }
        public string Title { get; set; }
        public string Currency { get; set; }
        public string Name { get; set; }
        public string Region { get; set; }
        public string Format { get; set; }
        public string Expiry { get; set; }
        public string Category { get; set; }
        public string Holder { get; set; }
        public string Denomination { get; set; }
        public string Issuer { get; set; }
        public string Grade { get; set; }
        public string SettlementCode { get; set; }
        public string SettlementDate { get; set; }
        public string HolderCode { get; set; }
        public string HolderKind { get; set; }
        public string Label { get; set; }
        public string TitleSuffix { get; set; }
        public string ExpiryTime { get; set; }
        public string ExpiryRegion { get; set; }
        public string HolderRegion { get; set; }
        public string PayRegion { get; set; }
        public string RateTime { get; set; }
        public string UpperExpiryTime { get; set; }
        public string UpperExpiryRegion { get; set; }
        public string UpperPayRegion { get; set; }
        public string UpperRateTime { get; set; }
        public string UpperHolderRegion { get; set; }
        public string UpperLimit { get; set; }
        public string UpperLimitCode { get; set; }
        public string Nominal { get; set; }
        public string ExpiryTimeZone { get; set; }
        public string UpperSlotA { get; set; }
        public string UpperSlotB { get; set; }
        public string UpperSlotC { get; set; }
        public string UpperSlotD { get; set; }
        public string LowerSlotA { get; set; }
        public string LowerSlotB { get; set; }
        public string LowerSlotC { get; set; }
        public string LowerSlotD { get; set; }
        public string Detail1 { get; set; }
        public string Detail2 { get; set; }
        public string Detail3 { get; set; }
        public string Detail4 { get; set; }
        public string Detail5 { get; set; }
        public string Detail6 { get; set; }
        public string Detail7 { get; set; }
        public string Detail8 { get; set; }
        public string Detail9 { get; set; }
        public string CategoryOne { get; set; }
        public string CategoryTwo { get; set; }
        public string CategoryThree { get; set; }
        public string CategoryFour { get; set; }
        public string CategoryId { get; set; }
        public string CategoryFive { get; set; }
        public string CategorySix { get; set; }
        public string CategorySeven { get; set; }
        public string CategoryEight { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Shown as "Ticker - Name (Label)"; null parts become empty text in the concatenation.
        /// </summary>
        public override string ToString()
        {
            return Ticker + " - " + Name + " (" + Label + ")";
        }

        /// <summary>
        /// Fields are read by fixed position: indexes 0 to 46 map to the properties in order, and
        /// index 47 holds a comma list of nine category keys.
        /// </summary>
        public void Parse(string line)
        {
            if (string.IsNullOrEmpty(line))
                return;

            // Any exception, such as an index past the end of a short line, is caught. Fields
            // assigned before it keep their values and later ones keep whatever they held.
            try
            {
                string[] oData;
                // Each "{,{" becomes the field separator and any remaining "{" is dropped before
                // splitting, so "A{,{B{{,{C" gives "A", "B", "C".
                oData = line.Replace("{,{", "|<").Replace("{", "").Split(new string[] { "|<" }, StringSplitOptions.None);

                Ticker = oData[0];
                Title = oData[1];
                Currency = oData[2];
                Name = oData[3];
                Region = oData[4];
                Format = oData[5];
                Expiry = oData[6];
                ExpiryRegion = oData[7];
                Category = oData[8];
                Holder = oData[9];
                Denomination = oData[10];
                Issuer = oData[11];
                Grade = oData[12];
                SettlementCode = oData[13];
                SettlementDate = oData[14];

                PayRegion = oData[15];
                HolderCode = oData[16];
                HolderKind = oData[17];
                HolderRegion = oData[18];
                Label = oData[19];
                TitleSuffix = oData[20];
                UpperExpiryTime = oData[21];
                UpperExpiryRegion = oData[22];
                UpperPayRegion = oData[23];
                UpperRateTime = oData[24];
                UpperHolderRegion = oData[25];

                UpperLimit = oData[26];
                UpperLimitCode = oData[27];
                Nominal = oData[28];
                ExpiryTimeZone = oData[29];
                UpperSlotA = oData[30];
                UpperSlotB = oData[31];
                UpperSlotC = oData[32];
                UpperSlotD = oData[33];
                LowerSlotA = oData[34];
                LowerSlotB = oData[35];
                LowerSlotC = oData[36];
                LowerSlotD = oData[37];
                Detail1 = oData[38];
                Detail2 = oData[39];
                Detail3 = oData[40];
                Detail4 = oData[41];
                Detail5 = oData[42];
                Detail6 = oData[43];
                Detail7 = oData[44];
                Detail8 = oData[45];

                Detail9 = oData[46];
                // The fifth comma-separated key is CategoryId, which Equals relies on; fewer than
                // nine keys stops the assignments partway through.
                string[] aKeys = oData[47].Split(',');
                CategoryOne = aKeys[0];
                CategoryTwo = aKeys[1];
                CategoryThree = aKeys[2];
                CategoryFour = aKeys[3];
                CategoryId = aKeys[4];
                CategoryFive = aKeys[5];
                CategorySix = aKeys[6];
                CategorySeven = aKeys[7];
                CategoryEight = aKeys[8];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Equality is decided in order: by CategoryId, then by the Left(…, 5) prefixes of
        /// CategoryTwo to CategoryFour, then by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as QuoteRecord;
            if (other == null)
                return false;

            // A non-empty CategoryId that matches the other record's is enough, whatever the other
            // fields hold.
            if (!GalriVan.StringHelper.IsNullOrEmpty(CategoryId) && CategoryId == other.CategoryId)
                return true;

            // Two different non-empty ids settle it as unequal before the prefix comparison can
            // match.
            if (!GalriVan.StringHelper.IsNullOrEmpty(CategoryId) && !GalriVan.StringHelper.IsNullOrEmpty(other.CategoryId) && CategoryId != other.CategoryId)
                return false;

            // Needs this record's CategoryTwo and CategoryThree non-empty. All three prefixes must
            // then agree, and CategoryFour is compared even when empty.
            if (!GalriVan.StringHelper.IsNullOrEmpty(CategoryTwo) && !GalriVan.StringHelper.IsNullOrEmpty(CategoryThree) && GalriVan.StringHelper.Left(CategoryTwo, 5) == GalriVan.StringHelper.Left(other.CategoryTwo, 5) && GalriVan.StringHelper.Left(CategoryThree, 5) == GalriVan.StringHelper.Left(other.CategoryThree, 5) && GalriVan.StringHelper.Left(CategoryFour, 5) == GalriVan.StringHelper.Left(other.CategoryFour, 5))
                return true;

            // Falls back to reference equality for records that none of the rules above matched.
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// Holds the deserialized lists (Entries, Groups, Categories), the lookups Load builds from
    /// them, and the current group and category selections; Load also publishes the store through
    /// the static Instance.
    /// </summary>
    public class CategoryStore
    {
        /// <summary>
        /// The list Load indexed, which is Entries or a new empty list when Entries was null.
        /// </summary>
        public List<QuoteEntry> EntryList;
        public static CategoryStore Instance;
        public Action OnChanged;
        /// <summary>
        /// Keyed by GroupId; when two groups share an id, the one later in Groups wins.
        /// </summary>
        public Dictionary<int, PricingGroup> GroupsById;
        public Dictionary<int, List<QuoteEntry>> EntriesByGroup;
        public Dictionary<int, List<QuoteEntry>> EntriesByCategory;
        /// <summary>
        /// An empty list means no filter: the Refresh…Flags methods then fall back to visibility
        /// for all entries.
        /// </summary>
        public List<PricingGroup> SelectedGroups;
        public List<CategoryItem> SelectedCategories;
        public Dictionary<int, CategoryItem> CategoriesById;

        public string Source
        {
            get;
            set;
        }
        public int SchemaVersion
        {
            get;
            set;
        }

        public List<QuoteEntry> Entries
        {
            get;
            set;
        }

        public List<PricingGroup> Groups
        {
            get;
            set;
        }

        public List<CategoryItem> Categories
        {
            get;
            set;
        }

        public List<short> GroupOrder
        {
            get => _groupOrder;
            set => _groupOrder = value;
        }

        public List<NoteEntry> Notes { get; set; }

        /// <summary>
        /// The categories plus the user-defined categories from the settings,
        /// sorted by name.
        /// </summary>
        [JsonIgnore]
        public List<CategoryItem> VisibleCategories
        {
            // Rebuilt on every read, so callers get a fresh list and fresh user-defined items each
            // time.
            get
            {
                var aStoredNames = new GalriVan.KeyedFlags<bool>();
                var aCategories = new List<CategoryItem>();
                if (!GalriVan.CollectionHelper.IsNullOrEmpty<CategoryItem>(Categories))
                {
                    foreach (var c in Categories)
                    {
                        // Stored entries named like "User Category …" are skipped; the settings
                        // renames below supply those.
                        if (!c.Name.StartsWith("User Category "))
                        {
                            aStoredNames[c.Name] = true;
                            aCategories.Add(c);
                        }
                    }
                }

                if (AppConfig.Settings.HasCategoryRenames)
                {
                    foreach (KeyValuePair<string, string> category in AppConfig.Settings.RenameCategories)
                    {
                        int aCatIndex;
                        // Substring(14) skips the 14-character "User Category " prefix. For
                        // example, key "User Category 3" with value "Promo" adds "Promo" unless a
                        // stored category already has that name. A non-numeric suffix or an empty
                        // value adds nothing.
                        if (category.Key.StartsWith("User Category ") && Int32.TryParse(category.Key.Substring(14), out aCatIndex) && !GalriVan.StringHelper.IsNullOrEmpty(category.Value) && !aStoredNames.ContainsKey(category.Value))
                        {
                            var aCat = new CategoryItem(this);
                            aCat.Name = category.Value;
                            aCat.IsUserDefined = true;
                            aCategories.Add(aCat);
                        }
                    }
                }

                // OrderBy keeps equal names in their input order.
                return aCategories.OrderBy(d => d.Name).ToList();
            }
        }

        /// <summary>
        /// Hands this store to every group and category, fills the lookups from Entries, Groups and
        /// Categories, clears the selections and makes this store the Instance. An entry is listed
        /// under its group (MrkMfrSeq) and under each of its non-zero categories; one with no
        /// category goes under NoCategory.
        /// </summary>
        public void Load()
        {
            EntryList = Entries ?? new List<QuoteEntry>();
            SelectedGroups = new List<PricingGroup>();
            SelectedCategories = new List<CategoryItem>();
            GroupsById = new Dictionary<int, PricingGroup>();
            CategoriesById = new Dictionary<int, CategoryItem>();
            EntriesByGroup = new Dictionary<int, List<QuoteEntry>>();
            EntriesByCategory = new Dictionary<int, List<QuoteEntry>>();
            AllGroups = new List<PricingGroup>();
            GroupLookup = new Dictionary<PricingGroup, PricingGroup>();
            // NoCategory is always first in AllCategories so it takes part in the select/deselect
            // passes; it gets its store here because it is created with none.
            AllCategories = new List<CategoryItem> { NoCategory };
            NoCategory._store = this;
            foreach (var group in Groups ?? new List<PricingGroup>())
            {
                group._store = this;
                // GroupLookup maps each group to itself; it is rebuilt here along with the other
                // lookups.
                GroupsById[group.GroupId] = group;
                GroupLookup[group] = group;
                AllGroups.Add(group);
            }
            foreach (var category in Categories ?? new List<CategoryItem>())
            {
                category._store = this;
                CategoriesById[category.Id] = category;
                AllCategories.Add(category);
            }
            foreach (var entry in EntryList)
            {
                AddTo(EntriesByGroup, entry.MrkMfrSeq, entry);
                // Zero in a category slot means unused, and Distinct lists an entry once per
                // category: Main=5, Extra1=5, others 0 gives [5].
                var categoryIds = new[] { entry.MrkCatSeqMain, entry.MrkCatSeqExtra1, entry.MrkCatSeqExtra2, entry.MrkCatSeqExtra3, entry.MrkCatSeqExtra4, entry.MrkCatSeqExtra5, entry.MrkCatSeqExtra6, entry.MrkCatSeqExtra7, entry.MrkCatSeqExtra8, entry.MrkCatSeqExtra9, entry.MrkCatSeqExtra10 }.Where(id => id != 0).Distinct().ToList();
                // An entry with all slots zero is filed under NoCategory's id, -1, so it still
                // shows up in category counts and selection.
                if (categoryIds.Count == 0)
                    categoryIds.Add(NoCategory.Id);
                foreach (var id in categoryIds)
                    AddTo(EntriesByCategory, id, entry);
            }
            // Instance is published only after every lookup is filled, so readers of Instance
            // never see a half-built store from this call.
            Instance = this;
        }

        /// <summary>
        /// A store read from JSON is loaded as soon as its lists are in.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            Load();
        }

        /// <summary>
        /// Creates the list the first time a key is seen; an entry appended twice under one key is
        /// listed twice.
        /// </summary>
        private static void AddTo(Dictionary<int, List<QuoteEntry>> map, int key, QuoteEntry entry)
        {
            List<QuoteEntry> list;
            if (!map.TryGetValue(key, out list))
                map[key] = list = new List<QuoteEntry>();
            list.Add(entry);
        }

        /// <summary>
        /// Does nothing while categories are selected, because the selection then decides which
        /// entries are flagged.
        /// </summary>
        public void RefreshCategoryFlags()
        {
            if (GalriVan.CollectionHelper.IsNullOrEmpty<CategoryItem>(SelectedCategories))
            {
                // The clear pass runs over all categories before the set pass. An entry in both a
                // hidden and a visible category therefore ends up selected.
                AllCategories.ForEach(c => c.SetQuotesSelected(false));
                GalriVan.ListUtils.ForEach<CategoryItem>(AllCategories.Where(c => c.IsVisible), c => c.SetQuotesSelected(true));
            }
        }

        /// <summary>
        /// With no group selected, each group's entries take that group's own IsVisible; with a
        /// selection nothing changes here.
        /// </summary>
        public void RefreshGroupFlags()
        {
            if (GalriVan.CollectionHelper.IsNullOrEmpty<PricingGroup>(SelectedGroups))
            {
                AllGroups.ForEach(m => m.SetQuotesSelected(m.IsVisible));
            }
        }

        private List<short> _groupOrder = new List<short>();

        /// <summary>
        /// These initial values are replaced on every Load.
        /// </summary>
        public List<PricingGroup> AllGroups = new List<PricingGroup>();

        public Dictionary<PricingGroup, PricingGroup> GroupLookup = new Dictionary<PricingGroup, PricingGroup>();

        public List<CategoryItem> AllCategories = new List<CategoryItem>();

        /// <summary>
        /// Id -1 cannot collide with a real category id from an entry, since Load drops zero slots
        /// and uses -1 only for entries with no category.
        /// </summary>
        public CategoryItem NoCategory = new CategoryItem() { Name = "_No Categorie", Id = -1 };
    }

    /// <summary>
    /// A category node in the tree. Its selection members and count need _store, set by the store
    /// constructor or by CategoryStore.Load, and they throw while it is null.
    /// </summary>
    public class CategoryItem : ITreeItem
    {
        internal CategoryStore _store;

        public CategoryItem()
        {
        }

        public CategoryItem(CategoryStore store)
        {
            _store = store;
        }

        [JsonIgnore]
        public bool IsUserDefined;

        internal bool isSelected;

        public string Name { get; set; }

        /// <summary>
        /// Stored as short but used as the int key of EntriesByCategory.
        /// </summary>
        public short Id { get; set; }

        public override string ToString()
        {
            return Id.ToString() + " " + Name;
        }

        internal bool isVisible = true;

        #region Methods
        /// <summary>
        /// Clears IsSelected on the entries of every category in the store, not only this one.
        /// </summary>
        public void DeselectAll()
        {
            _store.AllCategories.ForEach(c => c.SetQuotesSelected(false));
        }

        /// <summary>
        /// A category with no entries in the lookup is left alone.
        /// </summary>
        public void SetQuotesSelected(bool selected)
        {
            List<QuoteEntry> aItems;
            if (!_store.EntriesByCategory.TryGetValue(Id, out aItems)) return;
            aItems.ForEach(c => c.IsSelected = selected);
        }
        #endregion

        public bool IsPlaceholder
        {
            get { return IsUserDefined; }
        }

        /// <summary>
        /// Sums RowNumber, not the number of entries, over entries currently marked visible by the
        /// group side.
        /// </summary>
        [JsonIgnore]
        public int TotalCount
        {
            get
            {
                if (_store.EntriesByCategory == null)
                    return 0;
                List<QuoteEntry> aList;
                if (!_store.EntriesByCategory.TryGetValue(Id, out aList))
                    return 0;

                return aList.Where(c => c.IsVisible).Select(c => c.RowNumber).Sum();
            }
        }

        [JsonIgnore]
        public string DisplayName
        {
            get { return Name; }
        }

        /// <summary>
        /// Selecting and deselecting keep the store's list and the entry flags in step. The first
        /// selection clears all entries first. Removing the last selection falls back to
        /// RefreshCategoryFlags.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                if (!isSelected)
                {
                    // Only a category that was in the list changes entry flags; deselecting an
                    // unlisted one just stores the flag.
                    int aIndex = _store.SelectedCategories.IndexOf(this);
                    if (aIndex >= 0)
                    {
                        _store.SelectedCategories.RemoveAt(aIndex);
                        // With other categories still selected, only this category's entries are
                        // cleared. With none left, RefreshCategoryFlags reselects every visible
                        // category.
                        if (_store.SelectedCategories.Count > 0)
                            SetQuotesSelected(false);
                        else
                            _store.RefreshCategoryFlags();
                    }
                }
                else
                {
                    if (_store.SelectedCategories.IndexOf(this) < 0)
                    {
                        // The first selection turns the "all visible" default into a filter by
                        // clearing every entry before this category's are set.
                        if (_store.SelectedCategories.Count == 0)
                            DeselectAll();

                        _store.SelectedCategories.Add(this);
                        SetQuotesSelected(true);
                    }
                }

                // Runs on every assignment, even when the value did not change.
                StatusTracker.Refresh();
            }
        }

        [JsonIgnore]
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
            }
        }

        [JsonIgnore]
        public TplIconEnum Icon
        {
            get { return TplIconEnum.None; }
            set { }
        }
    }

    /// <summary>
    /// Plain serialized note data with no behavior of its own.
    /// </summary>
    public class NoteEntry
    {
        public string Title { get; set; }

        public Guid EntityId { get; set; }

        public string Url { get; set; }

        public string Kind { get; set; }
    }

    /// <summary>
    /// A group node in the tree, following the same selection pattern as CategoryItem but writing
    /// entry IsVisible instead of IsSelected.
    /// </summary>
    public class PricingGroup : ITreeItem
    {
        public string DisplayLabel;

        internal CategoryStore _store;

        internal bool isSelected;

        [JsonIgnore]
        public TplIconEnumUser UserIcon;

        public string GroupCode { get; set; }

        public string GroupTitle { get; set; }

        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public Guid ExternalId { get; set; }

        public string Description { get; set; }

        public int SortOrder { get; set; }

        public int Rank { get; set; }

        internal bool isVisible = true;

        public PricingGroup()
        {

        }

        /// <summary>
        /// _store is set through this constructor or by CategoryStore.Load. Without either,
        /// members that use the store throw.
        /// </summary>
        public PricingGroup(CategoryStore store, CaseRecord record = null)
        {
            _store = store;
            if (record != null)
            {
                GroupCode = record.Owner.Name;
                GroupTitle = record.Owner.ShortName;
                GroupName = record.Code;
                ExternalId = record.ExternalId;
                // GroupId comes from record.Summary.Grade, and that value is the key into
                // EntriesByGroup.
                GroupId = record.Summary.Grade;
                Description = record.Description;
                SortOrder = record.Sequence;
                Rank = record.Owner.DisplayOrder;
            }
        }

        #region Methods
        public void DeselectAll()
        {
            _store.AllGroups.ForEach(m => m.SetQuotesSelected(false));
        }

        /// <summary>
        /// Despite the method name, this sets IsVisible on the group's entries, which
        /// CategoryItem.TotalCount then reads.
        /// </summary>
        public void SetQuotesSelected(bool visible)
        {
            List<QuoteEntry> aItems;
            if (!_store.EntriesByGroup.TryGetValue(GroupId, out aItems))
            {
                return;
            }

            aItems.ForEach(c => c.IsVisible = visible);
        }
        #endregion

        [JsonIgnore]
        public bool IsCustomGroup
        {
            // A negative GroupId marks a custom group; Icon uses the same test.
            get { return GroupId < 0; }
        }

        [JsonIgnore]
        public int Count
        {
            get
            {
                if (_store.EntriesByGroup == null)
                    return 0;
                List<QuoteEntry> aList;
                if (!_store.EntriesByGroup.TryGetValue(GroupId, out aList))
                    return 0;

                // Sums RowNumber over this group's entries that the category side has marked
                // selected.
                return aList.Where(c => c.IsSelected).Select(c => c.RowNumber).Sum();
            }
        }

        [JsonIgnore]
        public string Label
        {
            get { return GroupCode; }
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Same steps as CategoryItem.IsSelected, using SelectedGroups and
                // RefreshGroupFlags.
                isSelected = value;
                if (!isSelected)
                {
                    int aIndex = _store.SelectedGroups.IndexOf(this);
                    if (aIndex >= 0)
                    {
                        _store.SelectedGroups.RemoveAt(aIndex);
                        if (_store.SelectedGroups.Count > 0)
                            SetQuotesSelected(false);
                        else
                            _store.RefreshGroupFlags();
                    }
                }
                else
                {
                    if (_store.SelectedGroups.IndexOf(this) < 0)
                    {
                        // The first group selection hides every group's entries before showing
                        // this group's.
                        if (_store.SelectedGroups.Count == 0)
                            DeselectAll();

                        _store.SelectedGroups.Add(this);
                        SetQuotesSelected(true);
                    }
                }

                StatusTracker.Refresh();
            }
        }

        [JsonIgnore]
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
            }
        }

        [JsonIgnore]
        public ushort ShortId
        {
            // In the default unchecked context a negative id wraps, so -1 becomes 65535.
            get { return (ushort)GroupId; }
        }

        [JsonIgnore]
        public static PricingGroup CustomGroup
        {
            // Each read builds a new object with GroupId 0 and no store, and PricingGroup does not
            // override Equals or GetHashCode. Two reads are therefore distinct keys in
            // GroupLookup.
            get { return CreateCustomGroup(); }
        }

        private static PricingGroup CreateCustomGroup()
        {
            return new PricingGroup() { ExternalId = Guid.Empty, GroupCode = "Custom", GroupTitle = "Custom" };
        }

        public override string ToString()
        {
            // Example: GroupCode "ABC", hidden, Count 12 gives "ABC (!F) x12". Count needs the
            // store, so this throws on a group without one.
            string aName = Label;

            if (!isVisible)
                aName += " (!F)";

            aName += " x" + Count;
            return aName;
        }

        [JsonIgnore]
        public TplIconEnum Icon
        {
            get
            {
                // In basic mode the icon is None and UserIcon is not touched.
                if (AppInfo.IsBasicMode)
                    return TplIconEnum.None;

                // The getter also writes UserIcon for custom groups, so reading Icon changes
                // state; every other non-basic group just gets Mfr.
                if (GroupId < 0)
                {
                    if (AppInfo.IsBasicMode)
                        UserIcon = TplIconEnumUser.None;
                    else
                        UserIcon = TplIconEnumUser.MfrUser;
                }

                return TplIconEnum.Mfr;
            }
            set { }
        }
    }
}
