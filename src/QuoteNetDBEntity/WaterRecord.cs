/*
 * Holds one water measurement for a quote base, keyed by Id, Sequence, WaterTypeCode and Status
 * together. It stores volume, gross level, a low and a high height, a creation date, an external
 * ID and a quote number. WaterType is an enum view over WaterTypeCode, so setting it rewrites part
 * of the key. Json.NET skips both that view and the Project link.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础-水位记录
    /// </summary>
    public class WaterRecord : EntityBase
    {
        public static int RowVersionLength = 8;

        public WaterRecord()
        {
        }

        /// <summary>
        /// Starts at Defaults.MinDate without passing through NormalizeDate, unlike any value
        /// assigned through CreatedDate.
        /// </summary>
        private DateTime _createdDate = Defaults.MinDate;

        /// <summary>
        /// 主键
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
        /// 水类型编码
        /// </summary>
        [Key]
        public byte WaterTypeCode
        {
            get; set;
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Key]
        public byte Status
        {
            get; set;
        }

        /// <summary>
        /// 水量
        /// </summary>
        [Column]
        public double Volume
        {
            // Volume, GrossLevel and the two heights are plain doubles with no derived relation in
            // this class, so each changes only when assigned directly.
            get; set;
        }

        /// <summary>
        /// 总水位
        /// </summary>
        [Column]
        public double GrossLevel
        {
            get; set;
        }

        /// <summary>
        /// 最低高度
        /// </summary>
        [Column]
        public double HeightLow
        {
            get; set;
        }

        /// <summary>
        /// 最高高度
        /// </summary>
        [Column]
        public double HeightHigh
        {
            get; set;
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
        /// 水类型
        /// </summary>
        [JsonIgnore]
        public EnumWaterType WaterType
        {
            // The cast does not check that the byte names a defined EnumWaterType member, so an
            // unknown code comes back as a raw enum value.
            get { return (EnumWaterType)WaterTypeCode; }
            set { WaterTypeCode = (byte)value; }
        }
    }
}
