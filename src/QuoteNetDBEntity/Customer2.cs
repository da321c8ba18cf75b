/*
 * Customer2 holds one customer record: attributes from GalriVan mark which properties are keys and
 * columns, string setters store the output of StringHelper.Truncate under the class's length
 * limits, and CreatedAt stores the output of EntityBase.NormalizeDate. Name and Alias are
 * JSON-ignored wrappers over public fields, so in JSON these values travel as NameValue and
 * AliasValue.
 */
using System;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class Customer2 : GalriVan.EntityBase
    {
        /// <summary>
        /// These limits are public mutable statics read on every set, so changing one affects later
        /// assignments on every instance.
        /// </summary>
        public static int CodeMaxLength = 10;
        public static int PrefixMaxLength = 10;
        public static int ChecksumLength = 8;

        public Customer2() { }

        /// <summary>
        /// Only ExternalId and Name are set here; Id and TypeCode keep their default values until
        /// assigned.
        /// </summary>
        public Customer2(Guid id, string name) { this.ExternalId = id;this.Name=name; }

        /// <summary>
        /// Newtonsoft.Json writes public fields, so with Name ignored, this field is what carries
        /// the name in JSON, under the key NameValue.
        /// </summary>
        public string NameValue;
        [JsonIgnore]
        public string Name
        {
            get { return this.NameValue; }
            set { this.NameValue = value; }
        }

        public string AliasValue;
        [JsonIgnore]
        public string Alias
        {
            get { return this.AliasValue; }
            set { this.AliasValue = value; }
        }

        [GalriVan.Key]
        public System.Guid Id { get; set; }

        [GalriVan.Key]
        public byte TypeCode { get; set; }

        [GalriVan.Key]
        public System.Guid ExternalId { get; set; }

        private string _code;
        [GalriVan.Column]
        public string Code
        {
            get { return _code; }
            // The stored value is whatever Truncate returns for CodeMaxLength, so reading Code
            // back may not equal what was assigned.
            set { _code=GalriVan.StringHelper.Truncate(value, CodeMaxLength); }
        }

        [GalriVan.Column]
        public System.Guid ReferenceId { get; set; }

        private string _prefix;
        [GalriVan.Column]
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix=GalriVan.StringHelper.Truncate(value, PrefixMaxLength); }
        }

        /// <summary>
        /// Starts at Defaults.MinDateTime rather than default(DateTime); the setter stores
        /// NormalizeDate(value), not the raw argument.
        /// </summary>
        private DateTime _createdAt = GalriVan.Defaults.MinDateTime;
        [GalriVan.Column]
        public DateTime CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt=GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] Checksum { get; set; }

        [GalriVan.Column]
        public System.Guid CreatedBy { get; set; }

        [JsonIgnore]
        public virtual CaseRecord Company { get; set; }
    }
}
