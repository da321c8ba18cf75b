/*
 * Reading for a location stage, keyed by LocationId, Sequence and Stage. It stores the reading
 * with a tolerance, a minimum and maximum, and a GroupId. Unlike Drain it has no type code in its
 * key, so one location, sequence and stage holds a single reading.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class DrainReading : GalriVan.EntityBase
    {
        public DrainReading()
        {
        }

        [GalriVan.Key]
        public Guid LocationId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Key]
        public byte Stage { get; set; }

        [GalriVan.Column]
        public double Reading { get; set; }

        [GalriVan.Column]
        public double Tolerance { get; set; }

        [GalriVan.Column]
        public double MinAmount { get; set; }

        [GalriVan.Column]
        public double MaxAmount { get; set; }

        /// <summary>
        /// Starts at Defaults.DefaultDate without normalization; only assigned values go through
        /// NormalizeDate.
        /// </summary>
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
        [GalriVan.Column]
        public int GroupId { get; set; }
        [JsonIgnore]
        public virtual Location Location { get; set; }
    }

}
