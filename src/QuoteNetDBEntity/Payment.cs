/*
 * Payment row keyed by AccountId, Sequence and Method. It holds a decimal Amount, so sums stay
 * exact in base ten, and its Invoice link is left out of JSON.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class Payment : GalriVan.EntityBase
    {
        public Payment()
        {
        }

        [GalriVan.Key]
        public Guid AccountId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        /// <summary>
        /// Part of the key, so two payments that differ only in method are separate rows.
        /// </summary>
        [GalriVan.Key]
        public short Method { get; set; }

        [GalriVan.Column]
        public decimal Amount { get; set; }

        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        public static int RowVersionLength = 8;
        public byte[] RowVersion { get; set; }

        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }

        [JsonIgnore]
        public virtual Invoice Invoice { get; set; }
    }

}
