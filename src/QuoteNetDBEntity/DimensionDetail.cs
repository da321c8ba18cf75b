/*
 * Holds one measured detail for a quote base, keyed by Id, Sequence and Status together. It stores
 * a dimension type code, a short label, length, depth, height, width and area as doubles, a
 * creation date and an external ID. DimensionType is a typed view over the stored
 * DimensionTypeCode byte. Json.NET skips both that view and the Project link, so only the byte
 * code is serialized.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础-尺寸明细
    /// </summary>
    public class DimensionDetail : EntityBase
    {
        public static int LabelLength = 16;
        public static int RowVersionLength = 8;

        public DimensionDetail()
        {
        }

        private string _label;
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
        /// 状态
        /// </summary>
        [Key]
        public byte Status
        {
            get; set;
        }

        /// <summary>
        /// 维度类型编码
        /// </summary>
        [Column]
        public byte DimensionTypeCode
        {
            get; set;
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Column]
        public string Label
        {
            get { return _label; }
            // The limit is LabelLength as it stands at assignment time, and labels already stored
            // are not cut again if the limit later changes.
            set { _label = StringHelper.Truncate(value, DimensionDetail.LabelLength); }
        }

        /// <summary>
        /// 长度
        /// </summary>
        [Column]
        public double Length
        {
            get; set;
        }

        /// <summary>
        /// 深度
        /// </summary>
        [Column]
        public double Depth
        {
            get; set;
        }

        /// <summary>
        /// 高度
        /// </summary>
        [Column]
        public double Height
        {
            get; set;
        }

        /// <summary>
        /// 宽度
        /// </summary>
        [Column]
        public double Width
        {
            get; set;
        }

        /// <summary>
        /// 面积
        /// </summary>
        [Column]
        public double Area
        {
            // Area is stored on its own, and nothing here derives it from Length, Width, Height or
            // Depth, so it changes only when assigned.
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


        #region DataLinkControl
        [JsonIgnore]
        public virtual Location Project
        {
            get; set;
        }
        #endregion DataLinkControl

        /// <summary>
        /// 维度类型
        /// </summary>
        [JsonIgnore]
        public EnumDimensionType DimensionType
        {
            // The cast does no check, so a code that matches no defined EnumDimensionType member
            // comes back as that raw value. Setting this property overwrites DimensionTypeCode.
            get { return (EnumDimensionType)DimensionTypeCode; }
            set { DimensionTypeCode = (byte)value; }
        }
    }


}
