/*
 * Per-location quantity under one customer account. Its key repeats the parent's CustomerId and
 * Ordinal and adds LocationId, so entries in one account are told apart by location.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class CustomerAccountEntry : GalriVan.EntityBase
    {
        public CustomerAccountEntry()
        {
        }

        [GalriVan.Key]
        public Guid CustomerId { get; set; }

        [GalriVan.Key]
        public short Ordinal { get; set; }

        [GalriVan.Key]
        public Guid LocationId { get; set; }

        /// <summary>
        /// A short, so quantities run from -32768 to 32767.
        /// </summary>
        [GalriVan.Column]
        public short Quantity { get; set; }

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
        /// Not serialized, so a parent's Entries list can be written to JSON without looping back
        /// through each entry.
        /// </summary>
        [JsonIgnore]
        public virtual CustomerAccount CustomerAccount { get; set; }
    }

}
