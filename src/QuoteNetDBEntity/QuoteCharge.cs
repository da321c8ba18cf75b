/*
 * Holds one charge amount with a charge code, keyed by ChargeId and LineId together. It links to a
 * QuoteGroup, whose Charges collection lists QuoteCharge items.
 */
using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价单费用明细
    /// </summary>
    public class QuoteCharge : EntityBase
    {
        public static int ChargeCodeLength = 255;
        public static int RowVersionLength = 8;

        public QuoteCharge()
        {
        }

        private string _chargeCode;

        /// <summary>
        /// 主键
        /// </summary>
        [Key]
        public System.Guid ChargeId
        {
            get; set;
        }

        /// <summary>
        /// 品类清单主键
        /// </summary>
        [Key]
        public System.Guid LineId
        {
            // LineId is part of the key, so the key tells rows apart only by the pair of ChargeId
            // and LineId.
            get; set;
        }

        /// <summary>
        /// 金额
        /// </summary>
        [Column]
        public double Amount
        {
            get; set;
        }

        /// <summary>
        /// 费用编码
        /// </summary>
        [Column]
        public string ChargeCode
        {
            get { return _chargeCode; }
            set { _chargeCode = StringHelper.Truncate(value, ChargeCodeLength); }
        }

        public byte[] RowVersion { get; set; }

        #region DataLinkControl
        /// <summary>
        /// 报价费用项目表
        /// </summary>
        [JsonIgnore]
        public virtual QuoteGroup Group
        {
            // Json.NET skips Group, so serializing a group's Charges does not lead back to the
            // group.
            get; set;
        }
        #endregion DataLinkControl


    }


}
