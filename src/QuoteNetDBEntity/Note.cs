/*
 * Note attached to a location, keyed by LocationId and Sequence. It has pinned and visible flags
 * and a body whose setter hands each value to StringHelper.Truncate with BodyMaxLength.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class Note : GalriVan.EntityBase
    {
        public Note()
        {
        }

        [GalriVan.Key]
        public Guid LocationId { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Column]
        public bool IsPinned { get; set; }

        [GalriVan.Column]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Read at every set of Body, so lowering it changes only notes assigned afterwards; bodies
        /// already held keep their length.
        /// </summary>
        public static int BodyMaxLength = 1000;
        private string _body;
        [GalriVan.Column]
        public string Body
        {
            get { return _body; }
            set { _body = GalriVan.StringHelper.Truncate(value, BodyMaxLength); }
        }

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

        /// <summary>
        /// JsonIgnore keeps the Location out of a serialized note.
        /// </summary>
        [JsonIgnore]
        public virtual Location Location { get; set; }
    }
}
