using System;
using System.Collections.Generic;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 报价单费用分组
    /// </summary>
    public class QuoteGroup : EntityBase
    {
        private string _groupName;
        private string _label;

        public QuoteGroup()
        {
            // Charges is created up front so a new group can take charges without a null check.
            Charges = new List<QuoteCharge>();

        }
        /// <summary>
        /// 主键
        /// </summary>
        [Key]
        public System.Guid GroupId
        {
            get; set;
        }

        /// <summary>
        /// 报价主键
        /// </summary>
        [Column]
        public System.Guid QuoteId
        {
            get; set;
        }

        /// <summary>
        /// 上级分组主键
        /// </summary>
        [Column]
        public System.Guid ParentGroupId
        {
            // Non-nullable Guid, so a group with no parent carries Guid.Empty here.
            get; set;
        }

        /// <summary>
        /// 分组名称
        /// </summary>
        [Column]
        public string GroupName
        {
            get { return _groupName; }
            // The length limits used here are static fields declared further down the class.
            set { _groupName = StringHelper.Truncate(value, QuoteGroup.GroupNameLength); }
        }

        /// <summary>
        /// 关联ID
        /// </summary>

        [Column]
        public System.Nullable<System.Guid> ReferenceId
        {
            // Nullable, unlike the other ids, so a missing reference is stored as null.
            get; set;
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Column]
        public string Label
        {
            get { return _label; }
            set { _label = StringHelper.Truncate(value, QuoteGroup.LabelLength); }
        }

        /// <summary>
        /// These limits are public static and not readonly, so changing them at run time changes
        /// truncation for every later assignment.
        /// </summary>
        public static int GroupNameLength = 128;
        public static int LabelLength = 52;
        public static int RowVersionLength = 8;
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Read by the quote rows of this group whose own Priority is unset.
        /// </summary>
        [JsonIgnore]
        public int Priority { get; set; }

        #region DataLinkControl
        /// <summary>
        /// 报价基础表
        /// </summary>
        [JsonIgnore]
        public virtual Quote3 Quote
        {
            get; set;
        }

        /// <summary>
        /// 费用明细
        /// </summary>
        [Collection]
        public virtual IList<QuoteCharge> Charges
        {
            get; set;
        }
        #endregion DataLinkControl



    }


}
