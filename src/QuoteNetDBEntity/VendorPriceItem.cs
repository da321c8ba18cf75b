/*
 * Price line under a vendor, keyed by AccountId, Sequence and Rank. AccountId and Rank match
 * Vendor's key, and Sequence tells that vendor's items apart.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class VendorPriceItem : GalriVan.EntityBase
    {
        public VendorPriceItem()
        {
        }

        [GalriVan.Key]
        public Guid AccountId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Key]
        public short Rank { get; set; }

        /// <summary>
        /// Item codes are held to 15 through the setter below, which reads this limit on each set.
        /// </summary>
        public static int ItemCodeMaxLength = 15;
        private string _itemCode;
        [GalriVan.Column]
        public string ItemCode
        {
            get { return _itemCode; }
            set { _itemCode = GalriVan.StringHelper.Truncate(value, ItemCodeMaxLength); }
        }

        /// <summary>
        /// Nullable, so an item with no price stays distinct from a price of zero.
        /// </summary>
        [GalriVan.Column]
        public decimal? Price { get; set; }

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
        public virtual Vendor Vendor { get; set; }
    }

}
