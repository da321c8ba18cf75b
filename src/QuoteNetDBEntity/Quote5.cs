/*
 * Quote5 is a quote header whose key is Id plus Revision, with amount, flag and contact columns
 * and a list of QuoteItem3 lines in Items. Contact and memo strings store what Truncate returns
 * for their limits. The constructor creates Items empty. Sorting orders quotes by Id and then by
 * Revision.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class Quote5 : GalriVan.EntityBase, IComparable<Quote5>
    {
        public static int QuoteNumberMaxLength = 15;
        public static int ContactNameMaxLength = 30;
        public static int ContactEmailMaxLength = 30;
        public static int MemoMaxLength = 2000;
        public static int ChecksumLength = 8;

        /// <summary>
        /// Items starts as an empty list, so lines can be added to a new quote without a null
        /// check; it is null only if assigned null.
        /// </summary>
        public Quote5() { Items = new List<QuoteItem3>(); }

        /// <summary>
        /// 用于排序。
        /// </summary>
        int IComparable<Quote5>.CompareTo(Quote5 other)
        {
            Int32 c = this.Id.CompareTo(other.Id);
            if (c == 0)
            { c = this.Revision.CompareTo(other.Revision); }

            return c;
        }

        [GalriVan.Key]
        public System.Guid Id { get; set; }

        [GalriVan.Key]
        public int Revision { get; set; }

        /// <summary>
        /// Subtotal, Tax and Total are independent columns; this class never derives Total from the
        /// other two, so callers must keep them consistent.
        /// </summary>
        [GalriVan.Column]
        public decimal Subtotal { get; set; }

        [GalriVan.Column]
        public decimal Tax { get; set; }

        [GalriVan.Column]
        public short Version { get; set; }

        [GalriVan.Column]
        public bool IsApproved { get; set; }

        private string _quoteNumber;
        [GalriVan.Column]
        public string QuoteNumber
        {
            get { return _quoteNumber; }
            set { _quoteNumber=GalriVan.StringHelper.Truncate(value, QuoteNumberMaxLength); }
        }

        private string _contactName;
        [GalriVan.Column]
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName=GalriVan.StringHelper.Truncate(value, ContactNameMaxLength); }
        }

        private string _contactEmail;
        [GalriVan.Column]
        public string ContactEmail
        {
            get { return _contactEmail; }
            set { _contactEmail=GalriVan.StringHelper.Truncate(value, ContactEmailMaxLength); }
        }

        [GalriVan.Column]
        public bool IsDraft { get; set; }

        [GalriVan.Column]
        public decimal Total { get; set; }

        [GalriVan.Column]
        public bool IsLocked { get; set; }

        private string _memo;
        [GalriVan.Column]
        public string Memo
        {
            get { return _memo; }
            set { _memo=GalriVan.StringHelper.Truncate(value, MemoMaxLength); }
        }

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

        [JsonIgnore]
        public virtual CaseRecord Company { get; set; }

        /// <summary>
        /// Unlike Company, Items is not JSON-ignored, so serializing a quote writes its line items
        /// too.
        /// </summary>
        [GalriVan.Collection]
        public virtual IList<QuoteItem3> Items { get; set; }
    }
}
