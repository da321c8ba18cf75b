/*
 * Line of a quote, keyed by the parent's QuoteId and RecordKind plus LineNumber. Its content and
 * remarks setters each hand the value to StringHelper.Truncate with an 8000 limit.
 */
namespace QuoteNetDBEntity
{
    using System;
    using Newtonsoft.Json;

    public class QuoteItem : GalriVan.EntityBase
    {
        public QuoteItem()
        {
        }

        [GalriVan.Key]
        public Guid QuoteId { get; set; }

        [GalriVan.Key]
        public byte RecordKind { get; set; }

        [GalriVan.Key]
        public int LineNumber { get; set; }

        [GalriVan.Column]
        public int Sequence { get; set; }

        /// <summary>
        /// Uses _content and ContentMaxLength, both declared further down; field position does not
        /// matter.
        /// </summary>
        [GalriVan.Column]
        public string Content
        {
            get { return _content; }
            set { _content = GalriVan.StringHelper.Truncate(value, ContentMaxLength); }
        }

        public static int ContentMaxLength = 8000;
        [GalriVan.Column]
        public string Remarks
        {
            get { return _remarks; }
            set { _remarks = GalriVan.StringHelper.Truncate(value, RemarksMaxLength); }
        }

        public static int RemarksMaxLength = 8000;
        public static int RowVersionLength = 8;
        private string _content;
        private string _remarks;
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// JsonIgnore stops a serialized Quote from looping back through its lines.
        /// </summary>
        [JsonIgnore]
        public virtual Quote Quote { get; set; }
    }

}
