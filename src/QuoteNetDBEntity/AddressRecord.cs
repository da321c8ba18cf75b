/*
 * Represents one address row as a persisted entity. Every string column is cut on assignment by
 * StringHelper.Truncate against its own public static length limit. Every non-nullable DateTime
 * column is passed through EntityBase.NormalizeDate on assignment. Records order by Token through
 * an explicit IComparable implementation, and the owning AddressGroup is kept out of JSON.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class AddressRecord : EntityBase, IComparable<AddressRecord>
    {
        /// <summary>
        /// Explicit implementation, so it is reached only through an
        /// IComparable&lt;AddressRecord&gt; reference, such as the default comparer used by
        /// List.Sort. Ordering is by Token alone, so two records with equal Tokens compare as 0
        /// even if every other column differs. A null other throws NullReferenceException, because
        /// other.Token is read.
        /// </summary>
        int IComparable<AddressRecord>.CompareTo(AddressRecord other)
        {
            return this.Token.CompareTo(other.Token);
        }

        private string _key;
        /// <summary>
        /// The setter trims with the KeyMaxLength value in force at the moment of assignment.
        /// Lowering the limit later does not re-trim values already stored. The same holds for
        /// every truncated string property below.
        /// </summary>
        [Key]
        public string Key
        {
            get { return _key; }
            set { _key = StringHelper.Truncate(value, KeyMaxLength); }
        }
        /// <summary>
        /// This limit is public, static and writable, so changing it affects every AddressRecord in
        /// the process, not just one instance.
        /// </summary>
        public static int KeyMaxLength = 20;

        private string _secondaryKey;
        [Column]
        public string SecondaryKey
        {
            get { return _secondaryKey; }
            set { _secondaryKey = StringHelper.Truncate(value, SecondaryKeyMaxLength); }
        }
        public static int SecondaryKeyMaxLength = 20;

        private string _label;
        [Column]
        public string Label
        {
            get { return _label; }
            set { _label = StringHelper.Truncate(value, LabelMaxLength); }
        }
        public static int LabelMaxLength = 20;

        /// <summary>
        /// This is the only value CompareTo looks at.
        /// </summary>
        [Column]
        public Guid Token { get; set; }
        
        private string _addressLine1;
        [Column]
        public string AddressLine1
        {
            get { return _addressLine1; }
            set { _addressLine1 = StringHelper.Truncate(value, AddressLine1MaxLength); }
        }
        public static int AddressLine1MaxLength = 20;

        private string _addressLine2;
        [Column]
        public string AddressLine2
        {
            get { return _addressLine2; }
            set { _addressLine2 = StringHelper.Truncate(value, AddressLine2MaxLength); }
        }
        public static int AddressLine2MaxLength = 20;

        /// <summary>
        /// The MinDate initializer writes the field directly, so the default skips NormalizeDate.
        /// Only values assigned through StartDate are normalized.
        /// </summary>
        private System.DateTime _startDate = Defaults.MinDate;
        [Column]
        public System.DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = EntityBase.NormalizeDate(value); }
        }

        private string _city;
        [Column]
        public string City
        {
            get { return _city; }
            set { _city = StringHelper.Truncate(value, CityMaxLength); }
        }
        public static int CityMaxLength = 20;

        private string _region;
        [Column]
        public string Region
        {
            get { return _region; }
            set { _region = StringHelper.Truncate(value, RegionMaxLength); }
        }
        public static int RegionMaxLength = 20;

        private string _postalCode;
        [Column]
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = StringHelper.Truncate(value, PostalCodeMaxLength); }
        }
        public static int PostalCodeMaxLength = 20;

        private string _country;
        [Column]
        public string Country
        {
            get { return _country; }
            set { _country = StringHelper.Truncate(value, CountryMaxLength); }
        }
        public static int CountryMaxLength = 20;

        private System.DateTime _endDate = Defaults.MinDate;
        [Column]
        public System.DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = EntityBase.NormalizeDate(value); }
        }

        [Column]
        public short SortOrder { get; set; }

        private System.DateTime _reviewedAt = Defaults.MinDate;
        [Column]
        public System.DateTime ReviewedAt
        {
            get { return _reviewedAt; }
            set { _reviewedAt = EntityBase.NormalizeDate(value); }
        }

        private string _phone;
        [Column]
        public string Phone
        {
            get { return _phone; }
            set { _phone = StringHelper.Truncate(value, PhoneMaxLength); }
        }
        public static int PhoneMaxLength = 6;


        [Column]
        public bool IsActive { get; set; }

        [Column]
        public bool IsDefault { get; set; }

        [Column]
        public bool IsLocked { get; set; }

        [Column]
        public Guid SessionId { get; set; }

        private System.DateTime _lastLoginAt = Defaults.MinDate;
        [Column]
        public System.DateTime LastLoginAt
        {
            get { return _lastLoginAt; }
            set { _lastLoginAt = EntityBase.NormalizeDate(value); }
        }

        private System.DateTime _recordedAt = Defaults.MinDate;
        [Column]
        public System.DateTime RecordedAt
        {
            get { return _recordedAt; }
            set { _recordedAt = EntityBase.NormalizeDate(value); }
        }

        public Byte[] Payload { get; set; }
        public static int PayloadMaxLength = 8;

        [Column]
        public Guid ReferenceId { get; set; }

        /// <summary>
        /// Excluded from Newtonsoft serialization, so serializing an address does not pull in its
        /// parent group.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual AddressGroup ParentRecord { get; set; }

        private System.DateTime _archivedAt = Defaults.MinDate;
        /// <summary>
        /// Unlike the non-nullable dates above, this and ArchivedAt are plain auto-properties. They
        /// store assigned values as given, without NormalizeDate, and can be null.
        /// </summary>
        [Column]
        public System.DateTime? DeletedAt { get; set; }

        [Column]
        public System.DateTime? ArchivedAt { get; set; }

        private System.DateTime _deletedAt = Defaults.MinDate;


        [Column]
        public Int32 Rank { get; set; }

        [Column]
        public Int16 MinScore { get; set; }

        [Column]
        public Int16 MaxScore { get; set; }

        private string _remarks;
        [Column]
        public string Remarks
        {
            get { return _remarks; }
            set { _remarks = StringHelper.Truncate(value, RemarksMaxLength); }
        }
        public static int RemarksMaxLength = 64;
    }
}
