/*
 * Steam reading for a location, keyed by LocationId, Sequence, a type code and Stage. It holds
 * amount, pressure, temperature, a minimum and maximum, and a GroupId. It follows Drain's shape
 * with two extra measures, and SteamType gives an enum view of the stored byte.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class SteamReading : GalriVan.EntityBase
    {
        public SteamReading()
        {
        }

        [GalriVan.Key]
        public Guid LocationId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Key]
        public byte SteamTypeCode { get; set; }

        [GalriVan.Key]
        public byte Stage { get; set; }

        [GalriVan.Column]
        public double Amount { get; set; }

        [GalriVan.Column]
        public double Pressure { get; set; }

        [GalriVan.Column]
        public double Temperature { get; set; }

        [GalriVan.Column]
        public double MinAmount { get; set; }

        [GalriVan.Column]
        public double MaxAmount { get; set; }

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
        [GalriVan.Column]
        public int GroupId { get; set; }
        public static int RowVersionLength = 8;

        [JsonIgnore]
        public virtual Location Location { get; set; }

        /// <summary>
        /// Cast both ways with no range check. Any stored byte reads back as an EnumSteamType,
        /// named or not, and JSON carries only SteamTypeCode.
        /// </summary>
        [JsonIgnore]
        public EnumSteamType SteamType
        {
            get => (EnumSteamType)SteamTypeCode;
            set => SteamTypeCode = (byte)value;
        }
    }

}
