/*
 * MediaAttachment holds raw Content and Preview bytes together with key, title, size and type
 * columns for one attachment. ShortName and Title store what Truncate returns for their limits,
 * and CreatedAt stores what NormalizeDate returns. MediaType gives a typed view of the byte stored
 * in MediaTypeCode.
 */
using System;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class MediaAttachment : GalriVan.EntityBase
    {
        public static int ShortNameMaxLength = 10;
        public static int TitleMaxLength = 64;
        public static int ChecksumLength = 8;

        private byte[] _content;
        /// <summary>
        /// Content and Preview have no Column attribute and are not JSON-ignored, so
        /// Newtonsoft.Json writes them, as base64 strings.
        /// </summary>
        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private byte[] _preview;
        public byte[] Preview
        {
            get { return _preview; }
            set { _preview = value; }
        }

        [GalriVan.Key]
        public System.Guid Id { get; set; }

        [GalriVan.Key]
        public System.Guid MediaId { get; set; }

        private string _shortName;
        [GalriVan.Column]
        public string ShortName
        {
            get { return _shortName; }
            set { _shortName=GalriVan.StringHelper.Truncate(value, ShortNameMaxLength); }
        }

        [GalriVan.Column]
        public byte MediaTypeCode { get; set; }

        private string _title;
        [GalriVan.Column]
        public string Title
        {
            get { return _title; }
            set { _title=GalriVan.StringHelper.Truncate(value, TitleMaxLength); }
        }

        [GalriVan.Column]
        public int Width { get; set; }

        [GalriVan.Column]
        public int Height { get; set; }

        /// <summary>
        /// Default comes from Defaults.MinDateTime, and every set goes through NormalizeDate.
        /// </summary>
        private DateTime _createdAt = GalriVan.Defaults.MinDateTime;
        [GalriVan.Column]
        public DateTime CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt=GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] Checksum { get; set; }

        [GalriVan.Column]
        public System.Guid OwnerId { get; set; }

        [JsonIgnore]
        public virtual CaseRecord Owner { get; set; }

        /// <summary>
        /// BatchData has no Column attribute and is excluded from JSON, so it lives only on the
        /// in-memory instance.
        /// </summary>
        [JsonIgnore]
        public string BatchData { get; set; }

        [JsonIgnore]
        public EnumMediaType MediaType
        {
            get { return (EnumMediaType)this.MediaTypeCode; }
            set { this.MediaTypeCode = (byte)value; }
        }
    }
}
