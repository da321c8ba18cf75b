/*
 * Links a customer to a location. Because the key is CustomerId, LocationId and IsPrimary, one
 * customer and location pair can appear at most twice: once with IsPrimary true and once with it
 * false.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class CustomerContact : GalriVan.EntityBase
    {
        public CustomerContact()
        {
        }

        [GalriVan.Key]
        public Guid CustomerId { get; set; }

        [GalriVan.Key]
        public Guid LocationId { get; set; }

        [GalriVan.Key]
        public bool IsPrimary { get; set; }

        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] RowVersion { get; set; }

        public static int RowVersionLength = 8;
        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }

        [JsonIgnore]
        public virtual Customer Customer { get; set; }

        /// <summary>
        /// Unlike the Customer link above, this one has no JsonIgnore, so a serialized contact
        /// carries its whole Location.
        /// </summary>
        [GalriVan.Required]
        public virtual Location Location { get; set; }
    }
}
