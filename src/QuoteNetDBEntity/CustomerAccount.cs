/*
 * Account row owned by a customer, keyed by CustomerId plus a short Ordinal, so one customer can
 * hold several accounts, each with a list of entries beneath it. Description passes through
 * StringHelper.Truncate with DescriptionMaxLength on each set. ModifiedDate passes through
 * NormalizeDate on each set.
 */
namespace QuoteNetDBEntity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class CustomerAccount : GalriVan.EntityBase
    {
        /// <summary>
        /// Entries starts empty, so a new account can take children without a null check.
        /// </summary>
        public CustomerAccount()
        {
            Entries = new List<CustomerAccountEntry>();
        }

        [GalriVan.Key]
        public Guid CustomerId { get; set; }

        [GalriVan.Key]
        public short Ordinal { get; set; }

        public static int DescriptionMaxLength = 128;
        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        [GalriVan.Column]
        public bool IsDefault { get; set; }

        [GalriVan.Column]
        public bool IsEnabled { get; set; }

        [GalriVan.Column]
        public bool IsArchived { get; set; }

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

        /// <summary>
        /// JsonIgnore breaks the cycle with Customer.CustomerAccounts. That list is serialized, but
        /// this back link is not.
        /// </summary>
        [JsonIgnore]
        public virtual Customer Customer { get; set; }

        [GalriVan.Collection]
        public virtual IList<CustomerAccountEntry> Entries { get; set; }
    }

}
