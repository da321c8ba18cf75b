/*
 * Holds one special wash method entry for a quote base, keyed by Id, Sequence and Priority
 * together. It stores content text up to ContentLength, a creation date and an external ID, along
 * with a Project link that Json.NET skips.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础-特殊洗水方式
    /// </summary>
    public class WashMethod : EntityBase
    {
        public static int ContentLength = 32;
        public static int RowVersionLength = 8;

        public WashMethod()
        {
        }

        private string _content;
        /// <summary>
        /// The initializer sets Defaults.MinDate directly, so the value is not run through
        /// NormalizeDate until CreatedDate is assigned.
        /// </summary>
        private DateTime _createdDate = Defaults.MinDate;

        /// <summary>
        /// 品类主键
        /// </summary>
        [Key]
        public System.Guid Id
        {
            get; set;
        }

        /// <summary>
        /// 序号
        /// </summary>
        [Key]
        public int Sequence
        {
            get; set;
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Key]
        public byte Priority
        {
            // Priority is part of the key, so rows that share Id and Sequence are told apart by
            // it, and changing it changes the row's identity.
            get; set;
        }

        /// <summary>
        /// 特殊洗水方式内容
        /// </summary>
        [Column]
        public string Content
        {
            get { return _content; }
            set { _content = StringHelper.Truncate(value, WashMethod.ContentLength); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Column]
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = EntityBase.NormalizeDate(value); }
        }

        public byte[] RowVersion { get; set; }

        /// <summary>
        /// 外部ID
        /// </summary>
        [Column]
        public System.Guid ExternalId
        {
            get; set;
        }


        #region DataLinkControl
        [JsonIgnore]
        public virtual Location Project
        {
            get; set;
        }
        #endregion DataLinkControl
    }


}
