/*
 * Holds a quote header keyed by QuoteId, with its description, date, customer ID and revision. It
 * also owns the lists of quote lines and charge groups. The constructor fills both lists so items
 * can be added at once. Json.NET writes Lines and Groups with the header but skips the Customer
 * link.
 */
using System;
using System.Collections.Generic;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础信息表
    /// </summary>
    public class Quote3 : EntityBase
    {
        public static int DescriptionLength = 128;
        public static int RowVersionLength = 8;

        public Quote3()
        {
            // The setters can still replace these lists, including with null, so the lists are
            // non-null only until something assigns over them.
            Lines = new List<QuoteLine>();
            Groups = new List<QuoteGroup>();
        }

        private string _description;
        private DateTime _quoteDate = Defaults.MinDate;

        /// <summary>
        /// 报价基础ID
        /// </summary>
        [Key]
        public System.Guid QuoteId
        {
            get; set;
        }

        /// <summary>
        /// 报价说明
        /// </summary>
        [Column]
        public string Description
        {
            get { return _description; }
            set { _description = StringHelper.Truncate(value, Quote3.DescriptionLength); }
        }

        /// <summary>
        /// 报价时间
        /// </summary>
        [Column]
        public DateTime QuoteDate
        {
            get { return _quoteDate; }
            set { _quoteDate = EntityBase.NormalizeDate(value); }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        [Column]
        public System.Guid CustomerId
        {
            get; set;
        }


        public byte[] RowVersion { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [Column]
        public int Revision
        {
            get; set;
        }


        #region DataLinkControl
        [JsonIgnore]
        public virtual CaseRecord Customer
        {
            get; set;
        }

        /// <summary>
        /// 品类清单
        /// </summary>
        [Collection]
        public virtual IList<QuoteLine> Lines
        {
            // QuoteLine.Quote and QuoteGroup.Quote are marked JsonIgnore, so serializing a quote
            // with its lines and groups does not loop back to the quote.
            get; set;
        }


        [Collection]
        public virtual IList<QuoteGroup> Groups
        {
            get; set;
        }
        #endregion DataLinkControl

    }




}
