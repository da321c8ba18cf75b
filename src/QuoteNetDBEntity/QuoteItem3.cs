/*
 * QuoteItem3 is one quote line whose key is Id, Sequence and ProductId, with price, discount,
 * status, from/to and text columns. Text setters store what Truncate returns for each limit, and
 * CreatedAt stores what NormalizeDate returns. Sorting compares Id, then Sequence, then ProductId.
 */
using System;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class QuoteItem3 : GalriVan.EntityBase, IComparable<QuoteItem3>
    {
        public static int NotesMaxLength = 1000;
        public static int CodeMaxLength = 15;
        public static int CommentMaxLength = 500;
        public static int UnitMaxLength = 25;
        public static int MemoMaxLength = 2000;
        public static int ChecksumLength = 8;

        public string FromNameValue;
        /// <summary>
        /// FromName and ToName only wrap public fields and neither is JSON-ignored, so
        /// Newtonsoft.Json writes each value twice, as FromNameValue and FromName; on reading,
        /// whichever comes later in the JSON wins.
        /// </summary>
        public string FromName
        {
            get { return this.FromNameValue; }
            set { this.FromNameValue = value; }
        }

        public string ToNameValue;
        public string ToName
        {
            get { return this.ToNameValue; }
            set { this.ToNameValue=value; }
        }

        /// <summary>
        /// 用于排序。
        /// </summary>
        int IComparable<QuoteItem3>.CompareTo(QuoteItem3 other)
        {
            Int32 c = this.Id.CompareTo(other.Id);
            if (c == 0)
            { c = this.Sequence.CompareTo(other.Sequence); }
            if (c == 0)
            { c = this.ProductId.CompareTo(other.ProductId); }
            return c;
        }

        [GalriVan.Key]
        public System.Guid Id { get; set; }

        [GalriVan.Key]
        public int Sequence { get; set; }

        [GalriVan.Key]
        public System.Guid ProductId { get; set; }

        /// <summary>
        /// Status is stored as a raw byte, and no range is checked here.
        /// </summary>
        [GalriVan.Column]
        public byte Status { get; set; }

        private string _notes;
        [GalriVan.Column]
        public string Notes
        {
            get { return _notes; }
            set { _notes=GalriVan.StringHelper.Truncate(value, NotesMaxLength); }
        }

        [GalriVan.Column]
        public System.Guid FromId { get; set; }

        [GalriVan.Column]
        public System.Guid ToId { get; set; }

        private string _code;
        [GalriVan.Column]
        public string Code
        {
            get { return _code; }
            // Code is capped at 15 here, while Customer2's Code uses its own limit of 10.
            set { _code=GalriVan.StringHelper.Truncate(value, CodeMaxLength); }
        }

        [GalriVan.Column]
        public decimal UnitPrice { get; set; }

        [GalriVan.Column]
        public decimal Discount { get; set; }

        private string _comment;
        [GalriVan.Column]
        public string Comment
        {
            get { return _comment; }
            set { _comment=GalriVan.StringHelper.Truncate(value, CommentMaxLength); }
        }

        private string _unit;
        [GalriVan.Column]
        public string Unit
        {
            get { return _unit; }
            set { _unit=GalriVan.StringHelper.Truncate(value, UnitMaxLength); }
        }

        private string _memo;
        [GalriVan.Column]
        public string Memo
        {
            get { return _memo; }
            set { _memo=GalriVan.StringHelper.Truncate(value, MemoMaxLength); }
        }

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
        public System.Guid CreatedBy { get; set; }

        /// <summary>
        /// ParentQuote is JSON-ignored, so serializing an item never recurses into a Quote5, whose
        /// Items would lead back to the items.
        /// </summary>
        [JsonIgnore]
        public virtual Quote5 ParentQuote { get; set; }
    }
}
