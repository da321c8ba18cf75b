/*
 * Holds one extra remark for a quote base, keyed by Id, Sequence and RemarkTypeCode together. It
 * stores text up to TextLength, a creation date, an external ID and a quote number. RemarkType
 * reads and writes that same byte as an enum, so changing the remark type through it changes the
 * row's key.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础-其他备注
    /// </summary>
    public class ExtraRemark : EntityBase
    {
        public static int TextLength = 255;
        public static int RowVersionLength = 8;

        public ExtraRemark()
        {
        }

        private string _text;
        /// <summary>
        /// The initializer sets Defaults.MinDate directly, which bypasses NormalizeDate; that
        /// normalization runs only when CreatedDate is assigned.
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
        /// 备注类型编码
        /// </summary>
        [Key]
        public byte RemarkTypeCode
        {
            get; set;
        }

        /// <summary>
        /// 备注内容
        /// </summary>
        [Column]
        public string Text
        {
            get { return _text; }
            set { _text = StringHelper.Truncate(value, ExtraRemark.TextLength); }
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

        /// <summary>
        /// Stores the array reference as given, with no copy and no check against RowVersionLength.
        /// </summary>
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// 外部ID
        /// </summary>
        [Column]
        public System.Guid ExternalId
        {
            get; set;
        }

        /// <summary>
        /// 报价单
        /// </summary>
        [Column]
        public int QuoteNumber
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


        /// <summary>
        /// 其他备注类型
        /// </summary>
        [JsonIgnore]
        public EnumUtilRemarkType RemarkType
        {
            // The byte-to-enum cast does no range check. Json.NET ignores this property, so only
            // RemarkTypeCode appears in serialized output.
            get { return (EnumUtilRemarkType)RemarkTypeCode; }
            set { RemarkTypeCode = (byte)value; }
        }
    }


}
