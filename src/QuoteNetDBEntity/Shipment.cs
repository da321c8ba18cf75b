/*
 * Shipment row keyed by LocationId and a short Year, so each location holds one row per year. It
 * carries an int Number, audit values and a Location link left out of JSON.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class Shipment : GalriVan.EntityBase
    {
        public Shipment()
        {
        }

        [GalriVan.Key]
        public Guid LocationId {get;set;}

        public static int RowVersionLength = 8;
        [GalriVan.Key]
        public short Year {get;set;}

        [GalriVan.Column]
        public int Number {get;set;}

        /// <summary>
        /// Holds Defaults.DefaultDate until set, because the initializer skips NormalizeDate.
        /// </summary>
        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] RowVersion {get;set;}

        [GalriVan.Column]
        public Guid ModifiedBy {get;set;}

        [JsonIgnore]
        public virtual Location Location {get;set;}

    }
}
