/*
 * Holds one item line of a quote, keyed by LineId. It stores name, code, unit and notes strings,
 * each cut to its own static limit, plus a product ID, a price type byte and flags for taxable,
 * active, optional, locked and visible. QuoteId stores the owning quote's ID as a column, while
 * Json.NET leaves out the Quote link. As a result, a line serialized inside Quote3.Lines does not
 * write its quote again.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价基础品类清单
    /// </summary>
    public class QuoteLine : EntityBase
    {
        /// <summary>
        /// The four string setters read these limits at assignment: 96 for ItemName, 32 for
        /// ItemCode and ItemUnit, and 24 for Notes. They are writable statics shared by all
        /// instances.
        /// </summary>
        public static int ItemNameLength = 96;
        public static int ItemCodeLength = 32;
        public static int ItemUnitLength = 32;
        public static int NotesLength = 24;
        public static int RowVersionLength = 8;

        public QuoteLine()
        {
        }

        private string _itemName;
        private string _itemCode;
        private string _itemUnit;
        private string _notes;

        /// <summary>
        /// 报价品类清单ID
        /// </summary>
        [Key]
        public System.Guid LineId
        {
            get; set;
        }

        /// <summary>
        /// 报价基础Id
        /// </summary>
        [Column]
        public System.Guid QuoteId
        {
            get; set;
        }

        /// <summary>
        /// 品名
        /// </summary>
        [Column]
        public string ItemName
        {
            get { return _itemName; }
            set { _itemName = StringHelper.Truncate(value, QuoteLine.ItemNameLength); }
        }

        /// <summary>
        /// 品类编码
        /// </summary>
        [Column]
        public string ItemCode
        {
            get { return _itemCode; }
            set { _itemCode = StringHelper.Truncate(value, QuoteLine.ItemCodeLength); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Column]
        public string ItemUnit
        {
            get { return _itemUnit; }
            set { _itemUnit = StringHelper.Truncate(value, QuoteLine.ItemUnitLength); }
        }


        /// <summary>
        /// 产品ID
        /// </summary>
        [Column]
        public System.Guid ProductId
        {
            get; set;
        }

        /// <summary>
        /// 是否计税
        /// </summary>
        [Column]
        public bool IsTaxable
        {
            // Like the other bool flags, this is false on a new instance, so a freshly built line
            // is inactive, invisible, untaxed, not optional and unlocked until each flag is set.
            get; set;
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        [Column]
        public bool IsActive
        {
            get; set;
        }



        /// <summary>
        /// 价格类型
        /// </summary>
        [Column]
        public byte PriceType
        {
            // A bare byte with no enum view in this class, unlike the type codes of
            // DimensionDetail, ExtraRemark and WaterRecord.
            get; set;
        }

        [JsonIgnore]
        public virtual Quote3 Quote
        {
            get; set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Column]
        public string Notes
        {
            get { return _notes; }
            set { _notes = StringHelper.Truncate(value, QuoteLine.NotesLength); }
        }

        /// <summary>
        /// 是否可选
        /// </summary>
        [Column]
        public bool IsOptional
        {
            get; set;
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        [Column]
        public bool IsLocked
        {
            get; set;
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        [Column]
        public bool IsVisible
        {
            get; set;
        }

        public byte[] RowVersion { get; set; }
    }


}
