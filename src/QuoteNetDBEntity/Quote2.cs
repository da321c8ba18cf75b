/*
 * Defines entity classes that each model one record as public properties. Every length-limited
 * text property stores whatever StringHelper.Truncate returns for the incoming value and that
 * class's matching static MaxLength field, and every date property passes through
 * EntityBase.ValidDate. Parent classes such as Quote2, Floor, Catalog and Index hold child lists
 * that their constructors create empty. The child classes point back through virtual navigation
 * properties marked JsonIgnore, so Newtonsoft serialization writes a parent with its children but
 * never follows a child back to its parent. Apart from the list set-up in four constructors,
 * instances hold no logic and share no state besides the mutable static length limits.
 */
using System;
using GalriVan;
namespace QuoteNetDBEntity
{
    using System.Collections.Generic;
    
    
    #region Quote2 Entity
    
    /// <summary>
    /// Quote record with five length-limited text fields and a child list of attachments; QuoteId
    /// is its only [Key] property.
    /// </summary>
    public  class Quote2: EntityBase
    {
        /// <summary>
        /// These limits are public static fields, not constants, and each setter reads its field at
        /// the moment of assignment. Changing CustomerNameMaxLength at runtime affects only later
        /// assignments, and values already stored keep whatever the old limit produced.
        /// </summary>
        public static int CustomerNameMaxLength= 128;
        public static int DescriptionMaxLength= 64;
        public static int RowVersionLength= 8;
        public static int AddressMaxLength= 2096;
        public static int NotesMaxLength= 2096;
        public static int SummaryMaxLength= 2096;
        
        /// <summary>
        /// Backing fields exist only for the properties whose setters transform the value; plain
        /// auto-properties such as Reference and Remarks keep their input unchanged.
        /// </summary>
        private System.String _customerName;
        private System.String _description;
        private System.String _address;
        private System.String _notes;
        private System.String _summary;
        /// <summary>
        /// Nothing in this class reads or writes this field after its initializer.
        /// </summary>
        private System.DateTime _modifiedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid QuoteId {get; set;}

        [Column]
        public System.String CustomerName
        {
            get { return _customerName; }
            // The limit is passed as 128 here, so a 200-character name is handed to
            // StringHelper.Truncate together with 128 and the field keeps the returned string.
            set { _customerName = StringHelper.Truncate(value, CustomerNameMaxLength); }
        }

        /// <summary>
        /// Unlike Estimate.Reference, this reference has no length limit and is stored exactly as
        /// assigned.
        /// </summary>
        [Column]
        public System.String Reference {get; set;}

        [Column]
        public System.String Description
        {
            get { return _description; }
            set { _description = StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        /// <summary>
        /// Nullable, so an unknown expiry is stored as null instead of a sentinel date, and it does
        /// not pass through EntityBase.ValidDate as the non-nullable dates do.
        /// </summary>
        [Column]
        public System.Nullable<System.DateTime> ExpiryDate {get; set;}

        [Column]
        public System.Guid ProjectId {get; set;}

        [Column]
        public System.Boolean IsActive {get; set;}

        [Column]
        public System.String Remarks {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// A byte, so the priority can only hold values from 0 to 255.
        /// </summary>
        [Column]
        public System.Byte Priority {get; set;}

        [Column]
        public System.String Address
        {
            get { return _address; }
            set { _address = StringHelper.Truncate(value, AddressMaxLength); }
        }

        [Column]
        public System.String Notes
        {
            get { return _notes; }
            set { _notes = StringHelper.Truncate(value, NotesMaxLength); }
        }

        [Column]
        public System.String Summary
        {
            get { return _summary; }
            set { _summary = StringHelper.Truncate(value, SummaryMaxLength); }
        }

        /// <summary>
        /// Not marked JsonIgnore, so Newtonsoft serialization of a quote includes every attachment
        /// in this list.
        /// </summary>
        [Collection]
        public virtual IList<QuoteAttachment> Items { get; set; }
        
        public Quote2()
        {
            // Creates the list so that code adding attachments to a new quote never meets a null
            // list; a caller can still replace it with null through the public setter.
            Items = new List<QuoteAttachment>(); 
        }
    }
    #endregion
    
    #region Floor Entity
    
    /// <summary>
    /// Floor keyed by a 16-bit number, with a label and the list of BuildingFloor links that refer
    /// to it.
    /// </summary>
    public  class Floor: EntityBase
    {
        public static int LabelMaxLength= 80;
        public static int RowVersionLength= 8;
        
        private System.String _label;
        
        [Key]
        public System.Int16 FloorNumber {get; set;}

        [Column]
        public System.String Label
        {
            get { return _label; }
            set { _label = StringHelper.Truncate(value, LabelMaxLength); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// Each BuildingFloor in this list has its Floor back-reference marked JsonIgnore, so
        /// serializing a floor writes the links once without looping back into the floor.
        /// </summary>
        [Collection]
        public virtual IList<BuildingFloor> FloorLinks { get; set; }
        
        public Floor()
        {
            FloorLinks = new List<BuildingFloor>(); 
        }
    }
    #endregion
    
    #region AssemblyItem Entity
    
    /// <summary>
    /// Four properties carry [Key]: the id, Quantity, Level and Rank. The same shape, limits and
    /// field set appear on GroupMember, differing only in the navigation property.
    /// </summary>
    public  class AssemblyItem: EntityBase
    {
        public static int TitleMaxLength= 800;
        public static int CodeMaxLength= 128;
        public static int RowVersionLength= 8;
        
        private System.String _title;
        private System.String _code;
        
        [Key]
        public System.Guid AssemblyItemId {get; set;}

        [Key]
        public System.Int32 Quantity {get; set;}

        [Key]
        public System.Byte Level {get; set;}

        [Key]
        public System.Int16 Rank {get; set;}

        [Column]
        public System.String Title
        {
            get { return _title; }
            // The limit is 800 characters, the largest text limit in this file.
            set { _title = StringHelper.Truncate(value, TitleMaxLength); }
        }

        /// <summary>
        /// Raw bytes with no length limit or check in this class.
        /// </summary>
        [Column]
        public System.Byte[] Hash {get; set;}

        [Column]
        public System.String Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        [Column]
        public System.Int32 Size {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// JsonIgnore keeps the linked ItemDetailEntity out of serialized output, so only the
        /// scalar fields of this item are written.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ItemDetailEntity Assembly {get;set;}
        
        public AssemblyItem()
        {
     	}
    }
    #endregion
    
    #region BuildingFloor Entity
    
    /// <summary>
    /// Link between a building and a floor, carrying its own id, the floor number and an ordinal
    /// for ordering.
    /// </summary>
    public  class BuildingFloor: EntityBase
    {
        public static int RowVersionLength= 8;
        
        [Key]
        public System.Guid BuildingFloorId {get; set;}

        /// <summary>
        /// Shares the Int16 type of Floor.FloorNumber, so a floor number stored here can take any
        /// value the Floor key can.
        /// </summary>
        [Key]
        public System.Int16 FloorNumber {get; set;}

        [Column]
        public System.Int16 Ordinal {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// Both navigation properties are JsonIgnore, so a serialized link carries only its ids and
        /// Ordinal.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual Floor Floor {get;set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}
        
        public BuildingFloor()
        {
     	}
    }
    #endregion
    
    #region BuildingEquipment Entity
    
    /// <summary>
    /// Equipment placed in a building, with a quantity, three ordering values and a cycle count;
    /// only the id carries [Key].
    /// </summary>
    public  class BuildingEquipment: EntityBase
    {
        public static int RowVersionLength= 8;
        
        [Key]
        public System.Guid BuildingEquipmentId {get; set;}

        [Column]
        public System.Int32 Quantity {get; set;}

        [Column]
        public System.Int16 Sequence {get; set;}

        [Column]
        public System.Int16 SubSequence {get; set;}

        /// <summary>
        /// DisplayOrder is a 32-bit value while Sequence and SubSequence are 16-bit, so only
        /// DisplayOrder can exceed 32767.
        /// </summary>
        [Column]
        public System.Int32 DisplayOrder {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Int32 Cycles {get; set;}

        /// <summary>
        /// The equipment type is reached only through this QuoteEntry navigation; the class has no
        /// id property of its own for it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual QuoteEntry EquipmentType {get;set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}
        
        public BuildingEquipment()
        {
     	}
    }
    #endregion
    
    #region Installation Entity
    
    /// <summary>
    /// Installation job at a site, with four [Key] properties (InstallationId, ContractId, Year and
    /// Revision), contact fields limited by the static MaxLength values, counts and two status
    /// flags.
    /// </summary>
    public  class Installation: EntityBase
    {
        public static int JobCodeMaxLength= 32;
        public static int SiteNameMaxLength= 128;
        public static int PhoneMaxLength= 16;
        public static int EmailMaxLength= 255;
        public static int RegionMaxLength= 32;
        public static int RowVersionLength= 8;
        
        private System.String _jobCode;
        private System.String _siteName;
        private System.String _phone;
        private System.String _email;
        private System.String _region;
        /// <summary>
        /// The field initializer assigns Defaults.MinDate directly, so this starting value never
        /// passes through EntityBase.ValidDate; only values assigned through InstalledAt do.
        /// </summary>
        private System.DateTime _installedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid InstallationId {get; set;}

        [Key]
        public System.Guid ContractId {get; set;}

        [Key]
        public System.Int32 Year {get; set;}

        [Key]
        public System.Int32 Revision {get; set;}

        [Column]
        public System.String JobCode
        {
            get { return _jobCode; }
            set { _jobCode = StringHelper.Truncate(value, JobCodeMaxLength); }
        }

        [Column]
        public System.String SiteName
        {
            get { return _siteName; }
            set { _siteName = StringHelper.Truncate(value, SiteNameMaxLength); }
        }

        /// <summary>
        /// Stored as a double with no range check, so negative or non-finite values are kept as
        /// given.
        /// </summary>
        [Column]
        public System.Double Area {get; set;}

        [Column]
        public System.String Phone
        {
            get { return _phone; }
            // Phone is capped at 16 and Email at 255, so a 20-character phone number reaches
            // StringHelper.Truncate together with 16.
            set { _phone = StringHelper.Truncate(value, PhoneMaxLength); }
        }

        [Column]
        public System.String Email
        {
            get { return _email; }
            set { _email = StringHelper.Truncate(value, EmailMaxLength); }
        }

        [Column]
        public System.Int32 Floors {get; set;}

        [Column]
        public System.Int32 Rooms {get; set;}

        [Column]
        public System.String Region
        {
            get { return _region; }
            set { _region = StringHelper.Truncate(value, RegionMaxLength); }
        }

        [Column]
        public System.Int32 WorkDays {get; set;}

        [Column]
        public System.Int32 Crew {get; set;}

        /// <summary>
        /// IsCompleted and IsApproved are set independently; nothing here ties approval to
        /// completion.
        /// </summary>
        [Column]
        public System.Boolean IsCompleted {get; set;}

        [Column]
        public System.Boolean IsApproved {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.DateTime InstalledAt
        {
            get { return _installedAt; }
            // Every assignment, including one from a deserializer or data reader that uses this
            // setter, goes through EntityBase.ValidDate, and the field keeps its result.
            set { _installedAt = EntityBase.ValidDate(value); }
        }

        /// <summary>
        /// A plain Guid column stored alongside the Building navigation; this class does not keep
        /// the two in step.
        /// </summary>
        [Column]
        public System.Guid SiteId {get; set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual UnitTemplate Contractor {get;set;}
        
        public Installation()
        {
     	}
    }
    #endregion
    
    #region PartSpec Entity
    
    /// <summary>
    /// Part specification with only an id key, a quantity, a 16-bit grade and a link to a
    /// CaseRecord.
    /// </summary>
    public  class PartSpec: EntityBase
    {
        public static int RowVersionLength= 8;
        
        [Key]
        public System.Guid PartSpecId {get; set;}

        [Column]
        public System.Int32 Quantity {get; set;}

        [Column]
        public System.Int16 Grade {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// JsonIgnore keeps the linked CaseRecord out of serialized output.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual CaseRecord Part {get;set;}
        
        public PartSpec()
        {
     	}
    }
    #endregion
    
    #region GroupMember Entity
    
    /// <summary>
    /// Same fields, limits and four-part key as AssemblyItem; the only difference is that the
    /// navigation property points to a PersonEntity.
    /// </summary>
    public  class GroupMember: EntityBase
    {
        public static int TitleMaxLength= 800;
        public static int CodeMaxLength= 128;
        public static int RowVersionLength= 8;
        
        private System.String _title;
        private System.String _code;
        
        [Key]
        public System.Guid GroupMemberId {get; set;}

        [Key]
        public System.Int32 Quantity {get; set;}

        [Key]
        public System.Byte Level {get; set;}

        [Key]
        public System.Int16 Rank {get; set;}

        [Column]
        public System.String Title
        {
            get { return _title; }
            set { _title = StringHelper.Truncate(value, TitleMaxLength); }
        }

        [Column]
        public System.Byte[] Hash {get; set;}

        [Column]
        public System.String Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        [Column]
        public System.Int32 Size {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// Excluded from Newtonsoft serialization like the other navigation properties in this
        /// file.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual PersonEntity Group {get;set;}
        
        public GroupMember()
        {
     	}
    }
    #endregion
    
    #region Catalog Entity
    
    /// <summary>
    /// Catalog with a status byte, name and code each limited to 255 characters, a version number
    /// and its items.
    /// </summary>
    public  class Catalog: EntityBase
    {
        public static int NameMaxLength= 255;
        public static int CodeMaxLength= 255;
        public static int RowVersionLength= 8;
        
        private System.String _name;
        private System.String _code;
        
        [Key]
        public System.Guid CatalogId {get; set;}

        /// <summary>
        /// Status is a raw byte with no enum wrapper, unlike HvacUnit and Index, which expose their
        /// codes as enums.
        /// </summary>
        [Column]
        public System.Byte Status {get; set;}

        [Column]
        public System.String Name
        {
            get { return _name; }
            set { _name = StringHelper.Truncate(value, NameMaxLength); }
        }

        [Column]
        public System.String Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        [Column]
        public System.Int32 Version {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// Serialized with the catalog; each CatalogItem's Catalog back-reference is JsonIgnore,
        /// which stops the parent and child from writing each other in a loop.
        /// </summary>
        [Collection]
        public virtual IList<CatalogItem> CatalogItems { get; set; }
        
        public Catalog()
        {
            // Starts empty so that items can be added to a new catalog at once.
            CatalogItems = new List<CatalogItem>(); 
        }
    }
    #endregion
    
    #region CatalogItem Entity
    
    /// <summary>
    /// Catalog entry whose [Key] properties are CatalogItemId and Kind, with a code limited to 255
    /// characters and an optional owning catalog id.
    /// </summary>
    public  class CatalogItem: EntityBase
    {
        public static int CodeMaxLength= 255;
        public static int RowVersionLength= 8;
        
        private System.String _code;
        
        [Key]
        public System.Guid CatalogItemId {get; set;}

        [Column]
        public System.String Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        /// <summary>
        /// The second key property comes after a [Column] property, so key members are not grouped
        /// at the top as in the other classes.
        /// </summary>
        [Key]
        public System.Byte Kind {get; set;}

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        /// <summary>
        /// Nullable, so an item can exist with no catalog id. The class does not keep this value
        /// consistent with the Catalog navigation, so setting one leaves the other as it was.
        /// </summary>
        [Column]
        public System.Nullable<System.Guid> CatalogId {get; set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Catalog Catalog {get;set;}
        
        public CatalogItem()
        {
     	}
    }
    #endregion
    
    #region Reading Entity
    
    /// <summary>
    /// Measurement record keyed by id, Sequence and Channel, holding minimum, maximum and average
    /// values, environment data, a unit, a short comment and a timestamp.
    /// </summary>
    public  class Reading: EntityBase
    {
        public static int UnitMaxLength= 12;
        /// <summary>
        /// At 8 characters this is the tightest text limit here, smaller than the 12 allowed for
        /// Unit, so a 20-character comment reaches StringHelper.Truncate together with 8.
        /// </summary>
        public static int CommentMaxLength= 8;
        public static int RowVersionLength= 8;
        
        private System.String _unit;
        private System.String _comment;
        private System.DateTime _recordedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid ReadingId {get; set;}

        [Key]
        public System.Int32 Sequence {get; set;}

        [Key]
        public System.Byte Channel {get; set;}

        [Column]
        public System.Double Minimum {get; set;}

        /// <summary>
        /// Minimum, Maximum and Average are set independently; nothing here requires Minimum ≤
        /// Average ≤ Maximum.
        /// </summary>
        [Column]
        public System.Double Maximum {get; set;}

        [Column]
        public System.Double Average {get; set;}

        [Column]
        public System.String Unit
        {
            get { return _unit; }
            set { _unit = StringHelper.Truncate(value, UnitMaxLength); }
        }

        [Column]
        public System.Byte Axis {get; set;}

        [Column]
        public System.Byte Direction {get; set;}

        /// <summary>
        /// IsValid and IsManual are independent flags with no rule between them in this class.
        /// </summary>
        [Column]
        public System.Boolean IsValid {get; set;}

        [Column]
        public System.Boolean IsManual {get; set;}

        [Column]
        public System.Double Temperature {get; set;}

        [Column]
        public System.Double Humidity {get; set;}

        [Column]
        public System.String Comment
        {
            get { return _comment; }
            set { _comment = StringHelper.Truncate(value, CommentMaxLength); }
        }

        [Column]
        public System.DateTime RecordedAt
        {
            get { return _recordedAt; }
            // Uses the same EntityBase.ValidDate path as the other date setters, while the initial
            // Defaults.MinDate value bypasses it.
            set { _recordedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        /// <summary>
        /// Status and State are two separate Int32 columns with no enum mapping or link between
        /// them here.
        /// </summary>
        [Column]
        public System.Int32 Status {get; set;}

        [Column]
        public System.Int32 State {get; set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}
        
        public Reading()
        {
     	}
    }
    #endregion
    
    #region HvacUnit Entity
    
    /// <summary>
    /// HVAC unit reading with four [Key] properties, one of which is the raw type code; the
    /// HvacType property exposes that code as an enum.
    /// </summary>
    public  class HvacUnit: EntityBase
    {
        public static int ModelMaxLength= 16;
        public static int RowVersionLength= 8;
        
        private System.String _model;
        private System.DateTime _recordedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid HvacUnitId {get; set;}

        [Key]
        public System.Int32 Quantity {get; set;}

        /// <summary>
        /// This byte is the stored form of the unit type; HvacType reads and writes it by casting.
        /// </summary>
        [Key]
        public System.Byte HvacTypeCode {get; set;}

        [Key]
        public System.Byte Phase {get; set;}

        [Column]
        public System.String Model
        {
            get { return _model; }
            set { _model = StringHelper.Truncate(value, ModelMaxLength); }
        }

        [Column]
        public System.Double Pressure {get; set;}

        [Column]
        public System.Double Power {get; set;}

        [Column]
        public System.Double Voltage {get; set;}

        [Column]
        public System.DateTime RecordedAt
        {
            get { return _recordedAt; }
            set { _recordedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        [Column]
        public System.Int32 State {get; set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}

        /// <summary>
        /// JsonIgnore keeps the enum view out of Newtonsoft output, so serialized data carries only
        /// HvacTypeCode and the type is not written twice.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EnumHVACType HvacType
        {
            // A plain cast does not check for a defined member, so any byte, for example 250 with
            // no matching name, becomes an EnumHVACType value without an exception.
            get { return (EnumHVACType)HvacTypeCode;}
            // If the enum's underlying type is wider than byte, a cast in an unchecked context
            // keeps only the low eight bits, so a value of 300 would be stored as 44.
            set { HvacTypeCode = (byte)value;}
        }
        
        
        public HvacUnit()
        {
     	}
    }
    #endregion
    
    #region Index Entity
    
    /// <summary>
    /// Index definition with a code, parent id, weight, type code, precision and update time, plus
    /// the BuildingIndex links that refer to it.
    /// </summary>
    public  class Index: EntityBase
    {
        public static int CodeMaxLength= 50;
        public static int RowVersionLength= 8;
        
        private System.String _code;
        private System.DateTime _updatedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid IndexId {get; set;}

        [Column]
        public System.Int32 Sequence {get; set;}

        [Column]
        public System.String Code
        {
            get { return _code; }
            set { _code = StringHelper.Truncate(value, CodeMaxLength); }
        }

        /// <summary>
        /// A non-nullable Guid, so a missing parent can only be shown by a value such as
        /// Guid.Empty, not by null.
        /// </summary>
        [Column]
        public System.Guid ParentId {get; set;}

        [Column]
        public System.Byte Weight {get; set;}

        /// <summary>
        /// Stored form of IndexType; unlike HvacUnit, this code is a [Column] and not part of the
        /// key.
        /// </summary>
        [Column]
        public System.Byte IndexTypeCode {get; set;}

        [Column]
        public System.DateTime UpdatedAt
        {
            get { return _updatedAt; }
            set { _updatedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        [Column]
        public System.Int16 Precision {get; set;}

        /// <summary>
        /// Each BuildingIndex here marks its Index back-reference JsonIgnore, so serializing an
        /// Index writes its links without recursing into the Index.
        /// </summary>
        [Collection]
        public virtual IList<BuildingIndex> BuildingIndexes { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public EnumIndexType IndexType
        {
            get { return (EnumIndexType)IndexTypeCode;}
            // Same unchecked-cast behaviour as HvacUnit.HvacType: any byte reads back as an enum
            // value, and a wider enum value keeps only its low eight bits when stored.
            set { IndexTypeCode = (byte)value;}
        }
        
        public Index()
        {
            // Starts empty so that links can be added before the entity is saved.
            BuildingIndexes = new List<BuildingIndex>(); 
        }
    }
    #endregion
    
    #region Estimate Entity
    
    /// <summary>
    /// Cost estimate with three [Key] properties (id, Version and Sequence), a reference limited to
    /// 15 characters and three nullable decimal amounts.
    /// </summary>
    public  class Estimate: EntityBase
    {
        public static int ReferenceMaxLength= 15;
        public static int RowVersionLength= 8;
        
        private System.String _reference;
        private System.DateTime _preparedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid EstimateId {get; set;}

        [Key]
        public System.Int32 Version {get; set;}

        [Key]
        public System.Int32 Sequence {get; set;}

        [Column]
        public System.Guid ProjectId {get; set;}

        [Column]
        public System.String Reference
        {
            get { return _reference; }
            set { _reference = StringHelper.Truncate(value, ReferenceMaxLength); }
        }

        /// <summary>
        /// Nullable decimals allow a cost to be unknown instead of zero, so code summing them must
        /// decide how to treat null.
        /// </summary>
        [Column]
        public System.Decimal? Labor {get; set;}

        [Column]
        public System.Decimal? Material {get; set;}

        /// <summary>
        /// Stored as given; nothing in this class works out Total from Labor and Material, so all
        /// three are kept exactly as assigned.
        /// </summary>
        [Column]
        public System.Decimal? Total {get; set;}

        [Column]
        public System.DateTime PreparedAt
        {
            get { return _preparedAt; }
            set { _preparedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}
        
        public Estimate()
        {
     	}
    }
    #endregion
    
    #region BuildingIndex Entity
    
    /// <summary>
    /// Link between a building and an Index with its own id, the index id, a link time and a site
    /// id.
    /// </summary>
    public  class BuildingIndex: EntityBase
    {
        public static int RowVersionLength= 8;
        
        private System.DateTime _linkedAt =Defaults.MinDate;
        
        [Key]
        public System.Guid BuildingIndexId {get; set;}

        /// <summary>
        /// Stored beside the Index navigation; the class does not keep the id and the navigation
        /// consistent.
        /// </summary>
        [Key]
        public System.Guid IndexId {get; set;}

        [Column]
        public System.DateTime LinkedAt
        {
            get { return _linkedAt; }
            set { _linkedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        /// <summary>
        /// The property name matches the Index type, which C# allows; JsonIgnore keeps the linked
        /// Index out of serialized output.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual Index Index {get;set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location Building {get;set;}
        
        public BuildingIndex()
        {
     	}
    }
    #endregion
    
    #region BuildingConnection Entity
    
    /// <summary>
    /// Directed link between two buildings: the source and target ids are both [Key] properties,
    /// with a sequence number and a connection time.
    /// </summary>
    public  class BuildingConnection: EntityBase
    {
        public static int RowVersionLength= 8;
        
        private System.DateTime _connectedAt =Defaults.MinDate;
        
        /// <summary>
        /// Nothing in this class stops the source and target from holding the same id, so a
        /// building can be linked to itself.
        /// </summary>
        [Key]
        public System.Guid SourceBuildingId {get; set;}

        [Key]
        public System.Guid TargetBuildingId {get; set;}

        [Column]
        public System.Int32 Sequence {get; set;}

        [Column]
        public System.DateTime ConnectedAt
        {
            get { return _connectedAt; }
            set { _connectedAt = EntityBase.ValidDate(value); }
        }

        ///<summary>
        ///时间戳。自动生成
        ///<para>不定长：最大长度：8字节,</para>
        ///</summary>
        public System.Byte[] RowVersion {get; set;}

        [Column]
        public System.Guid SiteId {get; set;}

        /// <summary>
        /// Both ends are JsonIgnore, so a serialized connection contains only the two ids,
        /// Sequence, ConnectedAt and SiteId.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual Location SourceBuilding {get;set;}

        [Newtonsoft.Json.JsonIgnore]
        public virtual Location TargetBuilding {get;set;}
        
        public BuildingConnection()
        {
     	}
    }
    #endregion
}
