/*
 * Vendor row keyed by AccountId and a short Rank. It has a description capped through
 * StringHelper.Truncate at DescriptionMaxLength, audit values, a link to an account record and a
 * list of price items.
 */
namespace QuoteNetDBEntity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class Vendor : GalriVan.EntityBase
    {
        public Vendor()
        {
            // PriceItems starts empty, so items can be added without a null check.
            PriceItems = new List<VendorPriceItem>();
        }

        [GalriVan.Key]
        public Guid AccountId { get; set; }

        [GalriVan.Key]
        public short Rank { get; set; }

        public static int DescriptionMaxLength = 50;
        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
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

        /// <summary>
        /// Ignored by JSON. PriceItems is serialized and each item's Vendor link is ignored too, so
        /// no cycle forms.
        /// </summary>
        [JsonIgnore]
        public virtual CaseRecord Account { get; set; }

        [GalriVan.Collection]
        public virtual IList<VendorPriceItem> PriceItems { get; set; }
    }

}
