namespace QuoteNetDBEntity
{
	public class Friendship : GalriVan.EntityBase, System.IComparable<Friendship>
	{

		#region 内部変数。
		/// <summary>
		/// Zero here means "not set"; see the Ordinal getter.
		/// </summary>
		private int _ordinal;
		private string _referenceCode;
		private string _description;
		#endregion

		#region 追加実装
		/// <summary>
		/// 本フィールドは、未設定の場合、親エンティティの値を取る。
		/// （<see cref="ItemDetailEntity.DisplayOrder" /> 参照）。
		/// </summary>
		public int Ordinal
		{
			get {
				// Only a positive value counts as set. Zero or a negative value falls back to the
				// parent quote's DisplayOrder, or to 0 when no quote is attached, so assigning 0 clears
				// an explicit ordinal.
				if (_ordinal > 0) {
					return _ordinal;
				} else if (Quote != null) {
					return Quote.DisplayOrder;
				} else {
					return 0;
				}
			}
			set {
				_ordinal = value;
			}
		}

		/// <summary>
		/// インタフェースの実装： 'compareTo'。
		/// </summary>
		int System.IComparable<Friendship>.CompareTo(Friendship other)
		{
			// Sorts by the two key properties, QuoteId first and then LineNumber. A null other
			// throws, because other is dereferenced without a check.
			int a = QuoteId.CompareTo(other.QuoteId);
			if (a == 0) a = LineNumber.CompareTo(other.LineNumber);
			return a;
		}

		#endregion
		#region プロパティ
		[GalriVan.KeyAttribute]
		public System.Guid QuoteId { get; set; }
		[GalriVan.KeyAttribute]
		public int LineNumber { get; set; }
		[GalriVan.ColumnAttribute]
		public string ReferenceCode
		{
			get { return this._referenceCode; }
			// Text longer than ReferenceCodeMaxLength is cut rather than rejected, so reading the
			// property back can return less than was assigned. For example, a 20-character code
			// keeps only its first 16 characters.
			set { this._referenceCode = GalriVan.StringHelper.Truncate(value, ReferenceCodeMaxLength); }
		}
		[GalriVan.ColumnAttribute]
		public decimal Amount { get; set; }
		[GalriVan.ColumnAttribute]
		public string Comments { get; set; }
		[GalriVan.ColumnAttribute]
		public System.DateTime CreatedOn
		{
			get { return this._createdOn; }
			// The stored value goes through NormalizeDateTime, so it may not equal the value
			// assigned. Comparisons should use the property, not the original input.
			set { this._createdOn = GalriVan.EntityBase.NormalizeDateTime(value); }
		}
		public byte[] Attachment { get; set; }
		[GalriVan.ColumnAttribute]
		public System.Guid OwnerId { get; set; }
		[GalriVan.ColumnAttribute]
		public bool IsApproved { get; set; }
		[GalriVan.ColumnAttribute]
		public bool IsDefault { get; set; }
		[GalriVan.ColumnAttribute]
		public byte StatusCode { get; set; }
		[GalriVan.ColumnAttribute]
		public System.Guid TokenId { get; set; }
		[GalriVan.ColumnAttribute]
		public string Description
		{
			get { return this._description; }
			// Same rule as ReferenceCode: anything beyond DescriptionMaxLength (500) is silently
			// dropped.
			set { this._description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
		}
		[GalriVan.ColumnAttribute]
		public System.DateTime UpdatedOn
		{
			get { return this._updatedOn; }
			set { this._updatedOn = GalriVan.EntityBase.NormalizeDateTime(value); }
		}

		/// <summary>
		/// <see cref="ItemDetailEntity" /> への参照。
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public virtual ItemDetailEntity Quote { get; set; }

		/// <summary>
		/// '<see cref="EnumFriendStatus">friend_status</see>' の実装コード。
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public EnumFriendStatus Status
		{
			get { return (EnumFriendStatus)StatusCode; }
			// The enum is stored through a byte cast, so only values that fit in 0 to 255
			// round-trip. The getter casts back without checking that the code is a defined
			// member.
			set { StatusCode = (byte)value; }
		}
		#endregion
		#region 内部変数の初期値
		/// <summary>
		/// <see cref="CreatedOn" /> の初期値。
		/// </summary>
		private System.DateTime _createdOn = GalriVan.Defaults.MinDateTime;
		/// <summary>
		/// <see cref="UpdatedOn" /> の初期値。
		/// </summary>
		private System.DateTime _updatedOn = GalriVan.Defaults.MinDateTime;
		#endregion
		/// <summary>
		/// 【関数】コンストラクタ。
		/// </summary>
		public Friendship()
		{
		}


		#region データ長
		/// <summary>
		/// 列データ長： <see cref="ReferenceCode" /> に対応する定数。
		/// </summary>
		public static int ReferenceCodeMaxLength = 16;
		/// <summary>
		/// 列データ長： <see cref="Attachment" /> に対応する定数。
		/// </summary>
		public static int AttachmentMaxLength = 8;
		/// <summary>
		/// 列データ長： <see cref="Description" /> に対応する定数。
		/// </summary>
		public static int DescriptionMaxLength = 500;
		#endregion
	}
	public class PriceRule : GalriVan.EntityBase, System.IComparable<PriceRule>
	{

		#region 内部変数。
		private string _title;
		private string _code;
		#endregion

		#region 追加実装
		/// <summary>
		/// インタフェースの実装： 'compareTo'。
		/// </summary>
		int System.IComparable<PriceRule>.CompareTo(PriceRule other)
		{
			// Sorts by the four key properties in declaration order: QuoteId, IsDefault, Sequence,
			// Tier. A null other throws.
			int a = QuoteId.CompareTo(other.QuoteId);
			// bool.CompareTo puts false before true, so non-default rules for a quote sort ahead
			// of the default ones.
			if (a == 0) a = IsDefault.CompareTo(other.IsDefault);
			if (a == 0) a = Sequence.CompareTo(other.Sequence);
			if (a == 0) a = Tier.CompareTo(other.Tier);
			return a;
		}


		#endregion
		#region プロパティ
		[GalriVan.KeyAttribute]
		public System.Guid QuoteId { get; set; }
		[GalriVan.KeyAttribute]
		public bool IsDefault { get; set; }
		[GalriVan.KeyAttribute]
		public int Sequence { get; set; }
		[GalriVan.KeyAttribute]
		public byte Tier { get; set; }
		[GalriVan.ColumnAttribute]
		public byte RuleTypeCode { get; set; }
		[GalriVan.ColumnAttribute]
		public decimal BasePrice { get; set; }
		[GalriVan.ColumnAttribute]
		public decimal CostPrice { get; set; }
		[GalriVan.ColumnAttribute]
		public decimal FinalPrice { get; set; }
		[GalriVan.ColumnAttribute]
		public string Title
		{
			get { return this._title; }
			// Titles longer than TitleMaxLength (256) are cut to that length.
			set { this._title = GalriVan.StringHelper.Truncate(value, TitleMaxLength); }
		}
		[GalriVan.ColumnAttribute]
		public string Code
		{
			get { return this._code; }
			// Codes longer than CodeMaxLength (16) are cut, which can make two different inputs
			// equal.
			set { this._code = GalriVan.StringHelper.Truncate(value, CodeMaxLength); }
		}
		[GalriVan.ColumnAttribute]
		public System.DateTime CreatedOn
		{
			get { return this._createdOn; }
			set { this._createdOn = GalriVan.EntityBase.NormalizeDateTime(value); }
		}
		public byte[] Attachment { get; set; }
		[GalriVan.ColumnAttribute]
		public System.Guid OwnerId { get; set; }

		/// <summary>
		/// <see cref="ItemDetailEntity" /> への参照。
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public virtual ItemDetailEntity Quote { get; set; }

		/// <summary>
		/// '<see cref="EnumRuleType">rule_type</see>' の実装コード。
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public EnumRuleType RuleType
		{
			get { return (EnumRuleType)RuleTypeCode; }
			// As with Status, the rule type round-trips only through a single byte.
			set { RuleTypeCode = (byte)value; }
		}
		#endregion
		#region 内部変数の初期値
		/// <summary>
		/// <see cref="CreatedOn" /> の初期値。
		/// </summary>
		private System.DateTime _createdOn = GalriVan.Defaults.MinDateTime;
		#endregion
		/// <summary>
		/// 【関数】コンストラクタ。
		/// </summary>
		public PriceRule()
		{
		}


		#region データ長
		/// <summary>
		/// 列データ長： <see cref="Title" /> に対応する定数。
		/// </summary>
		public static int TitleMaxLength = 256;
		/// <summary>
		/// 列データ長： <see cref="Code" /> に対応する定数。
		/// </summary>
		public static int CodeMaxLength = 16;
		/// <summary>
		/// 列データ長： <see cref="Attachment" /> に対応する定数。
		/// </summary>
		public static int AttachmentMaxLength = 8;
		#endregion
	}
}
