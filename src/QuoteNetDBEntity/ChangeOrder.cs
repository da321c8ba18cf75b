/*
 * Defines entity types whose persisted properties are marked with GalriVan Key, Column and
 * Collection attributes: a quote item, a change order, a quote note, a unit template and a quote
 * attachment. Each Column string property stores its value through StringHelper.Truncate, using a
 * public static limit on the class that is read at assignment time. Each non-nullable date
 * property starts at Defaults.BaseDate and stores through EntityBase.NullToBaseDate. ChangeOrder
 * can be filled from a SoltaRia.QuoteLine, decides during Validate whether it is blank, and
 * derives display text from UnitOfMeasure.Units. UnitTemplate exposes its byte code columns as
 * enum views and derives its group code whenever the unit type is set.
 */
using System;
using System.Collections.Generic;
using GalriVan;
using SoltaRia;
using SydaRia;

namespace QuoteNetDBEntity {
    /// <summary>
    /// QuoteItem2 orders by Id alone through both comparison interfaces, so sorting a list of items
    /// puts them in Guid order. Two items with the same Id compare as equal whatever their other
    /// columns hold.
    /// </summary>
    public class QuoteItem2 : EntityBase, IComparable<QuoteItem2>, IComparable {
        private string _notes;
        private string _code;
        private string _currency;
        private string _approvedBy;
        private string _reference;
        /// <summary>
        /// Date backing fields start at Defaults.BaseDate rather than default(DateTime), so an item
        /// never assigned a date reports that base date. The setters below keep to the same rule by
        /// passing each incoming value through EntityBase.NullToBaseDate.
        /// </summary>
        private DateTime _dateCreated = Defaults.BaseDate;
        private DateTime _dateUpdated = Defaults.BaseDate;
        private DateTime _startDate = Defaults.BaseDate;
        private DateTime _endDate = Defaults.BaseDate;
        private DateTime _approvedDate = Defaults.BaseDate;

        /// <summary>
        /// Reads other.Id without a null check, so a null argument throws NullReferenceException
        /// instead of sorting first.
        /// </summary>
        int IComparable<QuoteItem2>.CompareTo(QuoteItem2 other) {
            return Id.CompareTo(other.Id);
        }
        /// <summary>
        /// The non-generic form converts with as, so an argument that is not a QuoteItem2 becomes
        /// null. It then fails in the generic CompareTo with a NullReferenceException rather than
        /// an ArgumentException.
        /// </summary>
        int IComparable.CompareTo(object other) => ((IComparable<QuoteItem2>)this).CompareTo(other as QuoteItem2);
        [GalriVan.Key]
        public Guid Id {
            get;
            set;
        }
        [Column]
        public DateTime DateCreated {
            get {
                return _dateCreated;
            }
            set {
                _dateCreated = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public Guid ParentId {
            get;
            set;
        }
        [Column]
        public string Notes {
            get {
                return _notes;
            }
            set {
                // The limit is read from the public static NotesMaxLength on every assignment.
                // Changing that field affects every later assignment on every instance and leaves
                // notes already stored as they were; the other string setters follow the same
                // pattern with their own limits.
                _notes = StringHelper.Truncate(value, NotesMaxLength);
            }
        }
        [Column]
        public DateTime DateUpdated {
            get {
                return _dateUpdated;
            }
            set {
                _dateUpdated = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public string Code {
            get {
                return _code;
            }
            set {
                _code = StringHelper.Truncate(value, CodeMaxLength);
            }
        }
        [Column]
        public short Sequence {
            get;
            set;
        }
        [Column]
        public short Version {
            get;
            set;
        }
        [Column]
        public bool IsActive {
            get;
            set;
        }
        public byte[] RowVersion {
            get;
            set;
        }
        [Column]
        public string Currency {
            get {
                return _currency;
            }
            set {
                _currency = StringHelper.Truncate(value, CurrencyMaxLength);
            }
        }
        [Column]
        public DateTime StartDate {
            get {
                return _startDate;
            }
            set {
                _startDate = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public DateTime EndDate {
            get {
                return _endDate;
            }
            set {
                _endDate = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public DateTime ApprovedDate {
            get {
                return _approvedDate;
            }
            set {
                _approvedDate = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public bool IsApproved {
            get;
            set;
        }
        [Column]
        public string ApprovedBy {
            get {
                return _approvedBy;
            }
            set {
                _approvedBy = StringHelper.Truncate(value, ApprovedByMaxLength);
            }
        }
        [Column]
        public string Reference {
            get {
                return _reference;
            }
            set {
                _reference = StringHelper.Truncate(value, ReferenceMaxLength);
            }
        }
        /// <summary>
        /// Quote is skipped by Json.NET, so a serialized item carries ParentId but not the linked
        /// ItemDetailEntity.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ItemDetailEntity Quote {
            get;
            set;
        }

        /// <summary>
        /// These limits are public, static and writable, shared by all QuoteItem2 instances and
        /// consulted only when a setter runs.
        /// </summary>
        public static int NotesMaxLength = 2000;
        public static int CodeMaxLength = 20;
        public static int RowVersionLength = 8;
        public static int CurrencyMaxLength = 2;
        public static int ApprovedByMaxLength = 16;
        public static int ReferenceMaxLength = 16;
    }

    /// <summary>
    /// ChangeOrder marks both Id and Kind with GalriVan.Key and holds its money amounts as
    /// decimals. DisplayName and KindName are computed, Json-ignored views over Label, TypeCode,
    /// Level and Kind.
    /// </summary>
    public class ChangeOrder : EntityBase {
        private string _typeCode;
        private string _label;
        private string _altLabel;
        private string _memo;
        private string _terms;
        private string _reviewer;
        private DateTime _dateSubmitted = Defaults.BaseDate;
        private DateTime _dateAccepted = Defaults.BaseDate;
        private DateTime _dateModified = Defaults.BaseDate;

        /// <summary>
        /// Returns the IsBlank result, so true means every field checked there is empty or zero.
        /// Only a non-blank change order gets DateSubmitted and DateAccepted rewritten through
        /// DateFormatter.Normalize. The rewritten values go back through the date setters and
        /// therefore through NullToBaseDate again.
        /// </summary>
        public override bool Validate() {
            bool blank = IsBlank();
            if (!blank) {
                DateSubmitted = DateFormatter.Normalize(DateSubmitted);
                DateAccepted = DateFormatter.Normalize(DateAccepted);
            }
            return blank;
        }
        /// <summary>
        /// Fields are tested in order, and the first one holding content returns false. Level
        /// counts as content only above 1, so a Level of 0, 1 or a negative number still allows a
        /// blank result. Id, Kind, OwnerId, DateSubmitted, DateAccepted and DateModified are never
        /// examined, so a record with only those set is blank. Example: Level 1 with every other
        /// checked field empty or zero gives true, while Level 2 alone gives false.
        /// </summary>
        private bool IsBlank() {
            if (Level > 1) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(TypeCode)) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(Label)) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(AltLabel)) {
                return false;
            }
            if (Revision != 0) {
                return false;
            }
            if (Subtotal != decimal.Zero) {
                return false;
            }
            if (Discount != decimal.Zero) {
                return false;
            }
            if (Tax != decimal.Zero) {
                return false;
            }
            if (Surcharge != decimal.Zero) {
                return false;
            }
            if (Fee != decimal.Zero) {
                return false;
            }
            if (Adjustment != decimal.Zero) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(Memo)) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(Terms)) {
                return false;
            }
            // GetValueOrDefault makes a null Deposit and a zero Deposit count alike as empty.
            if (Deposit.GetValueOrDefault() != decimal.Zero) {
                return false;
            }
            if (IsLocked) {
                return false;
            }
            if (!StringHelper.IsNullOrEmpty(Reviewer)) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// When Label is empty, the text is derived from the first unit in UnitOfMeasure.Units
        /// whose Code equals TypeCode; if none matches, TypeCode itself is returned. From Level
        /// 1001 up, 1000 is subtracted, so Level 1003 gives "3 " followed by the unit's Plural.
        /// Levels 2 to 1000 give the Level and the Plural, so Level 5 gives "5 " plus Plural, and
        /// Level 1 or less gives Singular. A non-empty Label is always returned as is.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string DisplayName {
            get {
                if (StringHelper.IsNullOrEmpty(Label)) {
                    string text = TypeCode;
                    foreach (UnitOfMeasure unit in UnitOfMeasure.Units) {
                        if (unit.Code == text) {
                            if (Level >= 1001) {
                                text = (Level - 1000).ToString() + " " + unit.Plural;
                                break;
                            }
                            if (Level > 1) {
                                text = Level.ToString() + " " + unit.Plural;
                                break;
                            }
                            text = unit.Singular;
                            break;
                        }
                    }
                    return text;
                }
                return Label;
            }
            set {
                // Assigning the text the getter would already produce is ignored, so reading
                // DisplayName and writing it back leaves Label empty and the name stays derived.
                // Any other value goes to Label through its setter.
                if (value != DisplayName) {
                    Label = value;
                }
            }
        }
        /// <summary>
        /// Maps Kind 0 to "Base", 1 to "Case" and 1000 to "New". Any other value, negative ones
        /// included, yields "Set " plus the number, so Kind 5 gives "Set 5".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string KindName {
            get {
                if (Kind == 0) {
                    return "Base";
                }
                if (Kind == 1) {
                    return "Case";
                }
                if (Kind == 1000) {
                    return "New";
                }
                return "Set " + Kind.ToString();
            }
        }

        /// <summary>
        /// Leaves every field at its initializer or default, with dates at Defaults.BaseDate and
        /// Deposit null.
        /// </summary>
        public ChangeOrder() {
        }
        /// <summary>
        /// Copies one QuoteLine field by field through the property setters, so its strings and
        /// dates obey the same truncation and date rules as any other assignment. Source and target
        /// names differ in several pairings: Label takes QuantityText, Memo takes line.Label, Terms
        /// takes Description, Discount takes Retail, Fee takes Freight, Adjustment takes Total and
        /// IsLocked takes IsOptional. OwnerId, Reviewer and DateModified are not set here, and
        /// Deposit always receives a decimal, so a change order built this way starts with a
        /// non-null Deposit.
        /// </summary>
        public ChangeOrder(Guid id, SoltaRia.QuoteLine line) {
            Id = id;
            Level = line.Quantity;
            Kind = line.LineType;
            Label = line.QuantityText;
            AltLabel = line.Comment;
            TypeCode = line.UnitName;
            Revision = line.SecondaryQuantity;
            Subtotal = Convert.ToDecimal(line.Cost);
            Discount = Convert.ToDecimal(line.Retail);
            Tax = Convert.ToDecimal(line.Tax);
            Surcharge = Convert.ToDecimal(line.Surcharge);
            Fee = Convert.ToDecimal(line.Freight);
            Adjustment = Convert.ToDecimal(line.Total);
            Memo = line.Label;
            Terms = line.Description;
            DateSubmitted = line.StartDate;
            DateAccepted = line.EndDate;
            Deposit = Convert.ToDecimal(line.Hours);
            IsLocked = line.IsOptional;
        }
        [GalriVan.Key]
        public Guid Id {
            get;
            set;
        }
        /// <summary>
        /// Kind is also what KindName reads, so the key value drives that label directly.
        /// </summary>
        [GalriVan.Key]
        public short Kind {
            get;
            set;
        }
        /// <summary>
        /// Level feeds both IsBlank, which counts it only above 1, and DisplayName, which drops
        /// 1000 from values of 1001 and up.
        /// </summary>
        [Column]
        public int Level {
            get;
            set;
        }
        [Column]
        public string TypeCode {
            get {
                return _typeCode;
            }
            set {
                _typeCode = StringHelper.Truncate(value, TypeCodeLength);
            }
        }
        [Column]
        public string Label {
            get {
                return _label;
            }
            set {
                _label = StringHelper.Truncate(value, LabelLength);
            }
        }
        [Column]
        public string AltLabel {
            get {
                return _altLabel;
            }
            set {
                _altLabel = StringHelper.Truncate(value, AltLabelLength);
            }
        }
        [Column]
        public int Revision {
            get;
            set;
        }
        [Column]
        public decimal Subtotal {
            get;
            set;
        }
        [Column]
        public decimal Discount {
            get;
            set;
        }
        [Column]
        public decimal Tax {
            get;
            set;
        }
        [Column]
        public decimal Surcharge {
            get;
            set;
        }
        [Column]
        public decimal Fee {
            get;
            set;
        }
        [Column]
        public decimal Adjustment {
            get;
            set;
        }
        [Column]
        public string Memo {
            get {
                return _memo;
            }
            set {
                _memo = StringHelper.Truncate(value, MemoLength);
            }
        }
        [Column]
        public string Terms {
            get {
                return _terms;
            }
            set {
                _terms = StringHelper.Truncate(value, TermsLength);
            }
        }
        [Column]
        public DateTime DateSubmitted {
            get {
                return _dateSubmitted;
            }
            set {
                _dateSubmitted = EntityBase.NullToBaseDate(value);
            }
        }
        [Column]
        public DateTime DateAccepted {
            get {
                return _dateAccepted;
            }
            set {
                _dateAccepted = EntityBase.NullToBaseDate(value);
            }
        }
        /// <summary>
        /// Deposit is the only nullable amount here, and IsBlank treats its null the same as zero.
        /// </summary>
        [Column]
        public decimal? Deposit {
            get;
            set;
        }
        /// <summary>
        /// IsBlank counts true as content, and the QuoteLine constructor fills this from
        /// IsOptional.
        /// </summary>
        [Column]
        public bool IsLocked {
            get;
            set;
        }
        [Column]
        public DateTime DateModified {
            get {
                return _dateModified;
            }
            set {
                _dateModified = EntityBase.NullToBaseDate(value);
            }
        }
        public byte[] RowVersion {
            get;
            set;
        }
        [Column]
        public Guid OwnerId {
            get;
            set;
        }
        [Column]
        public string Reviewer {
            get {
                return _reviewer;
            }
            set {
                _reviewer = StringHelper.Truncate(value, ReviewerLength);
            }
        }
        /// <summary>
        /// Estimate is skipped by Json.NET, so a serialized change order carries no Location.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Estimate {
            get;
            set;
        }

        /// <summary>
        /// Shared, writable limits that the string setters read at the moment of assignment, so
        /// changing one does not touch values already stored.
        /// </summary>
        public static int TypeCodeLength = 2;
        public static int LabelLength = 16;
        public static int AltLabelLength = 16;
        public static int MemoLength = 30;
        public static int TermsLength = 5;
        public static int RowVersionLength = 8;
        public static int ReviewerLength = 16;
    }

    /// <summary>
    /// QuoteNote marks both Id and GroupId with GalriVan.Key. When built from a KeyedName, GroupId
    /// comes from the source's OwnerId while the note's own OwnerId is left unset.
    /// </summary>
    public class QuoteNote : EntityBase {
        private string _category;
        private string _text;
        private DateTime _dateModified = Defaults.BaseDate;

        public QuoteNote() {
        }
        /// <summary>
        /// Throws NullReferenceException if source or source.Label is null.
        /// </summary>
        public QuoteNote(Guid id, KeyedName source) {
            Id = id;
            GroupId = source.OwnerId;
            Category = source.Name;
            // Removes only exact occurrences of Environment.NewLine, which is "\r\n" on Windows
            // and "\n" elsewhere, so on Windows a lone "\n" in the label survives. Removal happens
            // before the value reaches the Text setter.
            Text = source.Label.Replace(Environment.NewLine, "");
            // IsDirty is assigned after all the properties above, so a note just built from a
            // source starts with IsDirty false whatever those setters did.
            IsDirty = false;
        }
        [GalriVan.Key]
        public Guid Id {
            get;
            set;
        }
        [GalriVan.Key]
        public Guid GroupId {
            get;
            set;
        }
        [Column]
        public string Category {
            get {
                return _category;
            }
            set {
                _category = StringHelper.Truncate(value, CategoryLength);
            }
        }
        [Column]
        public string Text {
            get {
                return _text;
            }
            set {
                _text = StringHelper.Truncate(value, TextLength);
            }
        }
        [Column]
        public DateTime DateModified {
            get {
                return _dateModified;
            }
            set {
                _dateModified = EntityBase.NullToBaseDate(value);
            }
        }
        public byte[] RowVersion {
            get;
            set;
        }
        [Column]
        public Guid OwnerId {
            get;
            set;
        }
        [Column]
        public int Sequence {
            get;
            set;
        }
        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Estimate {
            get;
            set;
        }

        /// <summary>
        /// Shared, writable limits read by the Category and Text setters on each assignment.
        /// </summary>
        public static int CategoryLength = 64;
        public static int TextLength = 256;
        public static int RowVersionLength = 8;
    }

    /// <summary>
    /// UnitTemplate keeps its classifications as byte columns and exposes enum properties that cast
    /// in both directions. Casting a byte with no matching enum member yields an undefined enum
    /// value without error.
    /// </summary>
    public class UnitTemplate : EntityBase {
        private string _description;
        private string _abbreviation;
        private string _notes;
        private string _reference;
        private string _remarks;

        /// <summary>
        /// RemarkType is backed by RemarkTypeCodeValue, while CadType below is backed by
        /// RemarkTypeCode, so the two enums read and write separate columns.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EnumUTCADRemarkType RemarkType {
            get {
                return (EnumUTCADRemarkType)RemarkTypeCodeValue;
            }
            set {
                RemarkTypeCodeValue = (byte)value;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public EnumUTValueType ValueType {
            get {
                return (EnumUTValueType)ValueTypeCode;
            }
            set {
                ValueTypeCode = (byte)value;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public EnumUTValueType SecondaryValueType {
            get {
                return (EnumUTValueType)SecondaryValueTypeCode;
            }
            set {
                SecondaryValueTypeCode = (byte)value;
            }
        }
        /// <summary>
        /// CadType reads and writes RemarkTypeCode, not RemarkTypeCodeValue, so it is independent
        /// of RemarkType.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EnumCADType CadType {
            get {
                return (EnumCADType)RemarkTypeCode;
            }
            set {
                RemarkTypeCode = (byte)value;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public EnumUTGroup Group {
            get {
                return (EnumUTGroup)GroupCode;
            }
            set {
                GroupCode = (byte)value;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public EnumUTType UnitType {
            get {
                return (EnumUTType)UnitTypeCode;
            }
            // UnitTypeCode is written first, and then Group, and with it GroupCode, is set from
            // the new type. For example, HVACMakeUp and HVACExhaust both give HVAC, and the five
            // Remarks types all give Remarks. A value with no case leaves Group as it was. Writing
            // UnitTypeCode directly skips this and leaves GroupCode untouched, and setting Group
            // after UnitType overrides the derived group.
            set {
                UnitTypeCode = (byte)value;
                switch (value) {
                case EnumUTType.None:
                    Group = EnumUTGroup.None;
                    break;
                case EnumUTType.Electrical:
                    Group = EnumUTGroup.Electrical;
                    break;
                case EnumUTType.HVACMakeUp:
                case EnumUTType.HVACExhaust:
                    Group = EnumUTGroup.HVAC;
                    break;
                case EnumUTType.PlumbingDrainDirect:
                case EnumUTType.PlumbingDrainIndirect:
                    Group = EnumUTGroup.PlumbingDrain;
                    break;
                case EnumUTType.PlumbingGas:
                    Group = EnumUTGroup.PlumbingGas;
                    break;
                case EnumUTType.PlumbingSteamInlet:
                case EnumUTType.PlumbingSteamReturn:
                    Group = EnumUTGroup.PlumbingSteam;
                    break;
                case EnumUTType.PlumbingWaterHot:
                case EnumUTType.PlumbingWaterCold:
                    Group = EnumUTGroup.PlumbingWater;
                    break;
                case EnumUTType.Dimensions:
                    Group = EnumUTGroup.Dimensions;
                    break;
                case EnumUTType.RemarksElectrical:
                case EnumUTType.RemarksPlumbing:
                case EnumUTType.RemarksHVAC:
                case EnumUTType.RemarksRefrigeration:
                case EnumUTType.RemarksEquipment:
                    Group = EnumUTGroup.Remarks;
                    break;
                case EnumUTType.User:
                    Group = EnumUTGroup.User;
                    break;
                }
            }
        }
        /// <summary>
        /// Items begins as an empty List&lt;Installation&gt;, so a new template can be added to
        /// without a null check. The public setter can still replace the list, null included.
        /// </summary>
        public UnitTemplate() {
            Items = new List<Installation>();
        }
        [GalriVan.Key]
        public int Id {
            get;
            set;
        }
        [Column]
        public byte RemarkTypeCode {
            get;
            set;
        }
        [Column]
        public byte GroupCode {
            get;
            set;
        }
        [Column]
        public byte UnitTypeCode {
            get;
            set;
        }
        [Column]
        public string Description {
            get {
                return _description;
            }
            set {
                _description = StringHelper.Truncate(value, DescriptionLength);
            }
        }
        [Column]
        public string Abbreviation {
            get {
                return _abbreviation;
            }
            set {
                _abbreviation = StringHelper.Truncate(value, AbbreviationLength);
            }
        }
        [Column]
        public string Notes {
            get {
                return _notes;
            }
            set {
                _notes = StringHelper.Truncate(value, NotesLength);
            }
        }
        [Column]
        public int DisplayOrder {
            get;
            set;
        }
        [Column]
        public byte ValueTypeCode {
            get;
            set;
        }
        [Column]
        public byte SecondaryValueTypeCode {
            get;
            set;
        }
        [Column]
        public string Reference {
            get {
                return _reference;
            }
            set {
                _reference = StringHelper.Truncate(value, ReferenceLength);
            }
        }
        [Column]
        public Guid OwnerId {
            get;
            set;
        }
        [Column]
        public bool IsActive {
            get;
            set;
        }
        [Column]
        public byte RemarkTypeCodeValue {
            get;
            set;
        }
        [Column]
        public string Remarks {
            get {
                return _remarks;
            }
            set {
                _remarks = StringHelper.Truncate(value, RemarksLength);
            }
        }
        public byte[] RowVersion {
            get;
            set;
        }
        [Collection]
        public virtual IList<Installation> Items {
            get;
            set;
        }

        /// <summary>
        /// Shared, writable limits read by the UnitTemplate string setters at assignment time.
        /// </summary>
        public static int DescriptionLength = 128;
        public static int AbbreviationLength = 32;
        public static int NotesLength = 128;
        public static int ReferenceLength = 16;
        public static int RemarksLength = 64;
        public static int RowVersionLength = 8;
    }

    /// <summary>
    /// ParentId and ExpiryDate are nullable and have no base-date handling, so an unset expiry
    /// stays null rather than becoming Defaults.BaseDate.
    /// </summary>
    public class QuoteAttachment : EntityBase {
        private string _fileName;
        private string _location;

        [GalriVan.Key]
        public Guid Id {
            get;
            set;
        }
        [Column]
        public Guid? ParentId {
            get;
            set;
        }
        [Column]
        public string FileName {
            get {
                return _fileName;
            }
            set {
                _fileName = StringHelper.Truncate(value, FileNameLength);
            }
        }
        [Column]
        public string Location {
            get {
                return _location;
            }
            set {
                _location = StringHelper.Truncate(value, LocationLength);
            }
        }
        [Column]
        public DateTime? ExpiryDate {
            get;
            set;
        }
        [Column]
        public Guid OwnerId {
            get;
            set;
        }
        [Column]
        public bool IsPublic {
            get;
            set;
        }
        public byte[] RowVersion {
            get;
            set;
        }
        /// <summary>
        /// Project is the only navigation here marked with GalriVan.Required instead of JsonIgnore.
        /// </summary>
        [GalriVan.Required]
        public virtual Quote2 Project {
            get;
            set;
        }

        /// <summary>
        /// LocationLength allows far longer values than FileNameLength; both are read by the
        /// setters on each assignment.
        /// </summary>
        public static int FileNameLength = 64;
        public static int LocationLength = 2048;
        public static int RowVersionLength = 8;
    }
}
