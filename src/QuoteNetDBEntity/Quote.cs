/*
 * Quote header keyed by QuoteId and a RecordKind byte. It holds subject, description, code,
 * currency, ordering numbers, dates and audit values, plus a link to an account record and a list
 * of QuoteItem lines. String setters hand each value to StringHelper.Truncate with the static
 * limit of the same name, and date setters go through NormalizeDate. Fields and limits are
 * declared out of order, which is harmless because C# runs all field initializers before the
 * constructor regardless of position.
 */
namespace QuoteNetDBEntity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class Quote : GalriVan.EntityBase
    {
        /// <summary>
        /// Items starts empty, so lines can be added straight away.
        /// </summary>
        public Quote()
        {
            Items = new List<QuoteItem>();
        }

        [GalriVan.Key]
        public Guid QuoteId { get; set; }

        /// <summary>
        /// Belongs to Subject, not to RecordKind below it. DescriptionMaxLength, CodeMaxLength and
        /// CurrencyCodeMaxLength likewise sit away from their properties.
        /// </summary>
        public static int SubjectMaxLength = 256;
        [GalriVan.Key]
        public byte RecordKind { get; set; }

        public static int DescriptionMaxLength = 3600;
        private string _subject;

        public static int CodeMaxLength = 50;
        public static int CurrencyCodeMaxLength = 16;
        [GalriVan.Column]
        public int Sequence { get; set; }

        public static int RowVersionLength = 8;
        [GalriVan.Column]
        public Guid AccountId { get; set; }

        public byte[] RowVersion { get; set; }
        [GalriVan.Column]
        public string Subject
        {
            get { return _subject; }
            set { _subject = GalriVan.StringHelper.Truncate(value, SubjectMaxLength); }
        }

        private DateTime _issuedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime IssuedDate
        {
            get { return _issuedDate; }
            set { _issuedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        private string _code;
        [GalriVan.Column]
        public string Code
        {
            get { return _code; }
            set { _code = GalriVan.StringHelper.Truncate(value, CodeMaxLength); }
        }

        [GalriVan.Column]
        public int Ordinal { get; set; }

        private string _currencyCode;
        [GalriVan.Column]
        public string CurrencyCode
        {
            get { return _currencyCode; }
            set { _currencyCode = GalriVan.StringHelper.Truncate(value, CurrencyCodeMaxLength); }
        }

        [GalriVan.Column]
        public byte Rank { get; set; }

        /// <summary>
        /// Reads and writes _modifiedDate, declared just below. Its initializer still gives a new
        /// Quote Defaults.DefaultDate until this setter is used.
        /// </summary>
        [GalriVan.Column]
        public System.DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }
        [GalriVan.Column]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Left out of JSON, while Items is serialized. Each QuoteItem's own Quote link is ignored
        /// too, so no cycle forms.
        /// </summary>
        [JsonIgnore]
        public virtual CaseRecord Account { get; set; }

        [GalriVan.Collection]
        public virtual IList<QuoteItem> Items { get; set; }
    }

}
