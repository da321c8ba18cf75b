/*
 * Drain row for a location, keyed by LocationId, Sequence, type code and Stage. It holds an amount
 * with its minimum and maximum, plus a GroupId. DrainType gives an enum view of the stored byte
 * code.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class Drain : GalriVan.EntityBase
    {
        public Drain()
        {
        }
        [GalriVan.Key]
        public Guid LocationId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Key]
        public byte DrainTypeCode { get; set; }

        [GalriVan.Key]
        public byte Stage { get; set; }

        [GalriVan.Column]
        public double Amount { get; set; }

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

        public static int RowVersionLength = 8;
        public byte[] RowVersion { get; set; }

        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }
        [GalriVan.Column]
        public int GroupId { get; set; }

        [JsonIgnore]
        public virtual Location Location { get; set; }

        /// <summary>
        /// Cast both ways on each access with no check. Any byte read from the row comes back as an
        /// EnumDrainType even if no named member has that value, and JSON sees only DrainTypeCode.
        /// </summary>
        [JsonIgnore]
        public EnumDrainType DrainType
        {
            get => (EnumDrainType)DrainTypeCode;
            set => DrainTypeCode = (byte)value;
        }
    }

}
