/*
 * Product row keyed by AccountId and ProductId, with a name, a description, audit values and a
 * link to an account record that is left out of JSON. Each string setter hands the value to
 * StringHelper.Truncate with its own static limit.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class Product : GalriVan.EntityBase
    {
        public Product()
        {
        }

        [GalriVan.Key]
        public Guid AccountId { get; set; }

        [GalriVan.Key]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Description's limit is 64 and Name's is 256, so the two fields are capped independently.
        /// Both limits are public writable statics read on each set.
        /// </summary>
        public static int DescriptionMaxLength = 64;
        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        public static int NameMaxLength = 256;
        private string _name;
        [GalriVan.Column]
        public string Name
        {
            get { return _name; }
            set { _name = GalriVan.StringHelper.Truncate(value, NameMaxLength); }
        }

        public static int RowVersionLength = 8;
        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] RowVersion { get; set; }

        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }

        [JsonIgnore]
        public virtual CaseRecord Account { get; set; }
    }

}
