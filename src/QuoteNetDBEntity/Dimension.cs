/*
 * Holds one size entry for a quote base, keyed by Id, Sequence and Status together. It stores a
 * name, an integer width, depth and unit price, a creation date and an external ID. Name and
 * CreatedDate pass every assignment through shared helpers, and Json.NET leaves out the Project
 * link.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础-尺寸
    /// </summary>
    public class Dimension : EntityBase
    {
        /// <summary>
        /// The Name setter reads this limit at each assignment. The field is static and writable,
        /// so changing it affects later sets on every instance but leaves names already stored as
        /// they are.
        /// </summary>
        public static int NameLength = 16;
        public static int RowVersionLength = 8;

        public Dimension()
        {
        }

        private string _name;
        /// <summary>
        /// The initializer sets Defaults.MinDate directly, so a new instance holds that value
        /// without it having gone through NormalizeDate.
        /// </summary>
        private DateTime _createdDate = Defaults.MinDate;

        /// <summary>
        /// 报价品类主键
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
        /// 名称
        /// </summary>
        [Column]
        public string Name
        {
            get { return _name; }
            set { _name = StringHelper.Truncate(value, Dimension.NameLength); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        [Column]
        public int Width
        {
            get; set;
        }

        /// <summary>
        /// 单价
        /// </summary>
        [Column]
        public int UnitPrice
        {
            get; set;
        }

        /// <summary>
        /// 深度
        /// </summary>
        [Column]
        public int Depth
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


        #region DataLinkControl
        [JsonIgnore]
        public virtual Location Project
        {
            get; set;
        }
        #endregion DataLinkControl


    }


}
