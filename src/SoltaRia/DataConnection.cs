/*
 * Wraps one quote-sheet connection row. Its Code, Quantity, Rank and Weight either live in local
 * fields or are written through to a Dimension record. ActiveDetail picks between the loaded
 * record and an override copy, depending on IsDetailed. Each value is paired with raw text, and
 * the *Text properties format through the owning QuoteSheet and parse edits back into both. After
 * import, a row is added to its parent sheet's DataConnections only when at least one value or raw
 * text is filled in, and the owner must be set before any *Text property is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuoteNetDBEntity;

namespace SoltaRia
{
	public class DataConnection : IUtilityHolder, System.ComponentModel.INotifyPropertyChanged, GalriVan.IValidatable, QUANOVAN.IImportable2, System.IComparable<DataConnection>
	{
		internal QuoteSheet owner;

		#region properties

		QuoteSheet IUtilityHolder.Utility
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		public bool IsSelected;
		public bool IsDetailed;

		public Dimension Detail;

		public Dimension OverrideDetail;

		public int Index;
		public Guid Id;
		public int Position;

		bool GalriVan.IValidatable.IsValid()
		{
			return Validate();
		}
		/// <summary>
		/// Returns true only when every value is zero or less and every raw text is empty. Any
		/// content, such as Quantity 3 or a non-empty RawRank, makes it false, and AfterImport uses
		/// this to leave blank rows out.
		/// </summary>
		public bool Validate()
		{
			if (!GalriVan.StringHelper.IsEmptyString(Code) || !GalriVan.StringHelper.IsEmptyString(RawCode))
				return false;
			if (Quantity > 0 || !GalriVan.StringHelper.IsEmptyString(RawQuantity))
				return false;
			if (Rank > 0 || !GalriVan.StringHelper.IsEmptyString(RawRank))
				return false;
			if (Weight > 0 || !GalriVan.StringHelper.IsEmptyString(RawWeight))
				return false;
			return true;
		}

		[Newtonsoft.Json.JsonIgnore]
		public string CodeText
		{
			get
			{
				return owner.FormatValue(Code, RawCode);
			}
			// The parse is skipped when the new text matches what is already shown, so re-entering
			// the same text leaves the value and raw text alone. ParseValue gets the text by ref
			// and may rewrite it, and whatever it leaves is kept as RawCode.
			set
			{
				if (value != CodeText)
				{
					Code = owner.ParseValue(Code, ref value);
					RawCode = value;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string QuantityText
		{
			get
			{
				return owner.FormatValue(Quantity, RawQuantity);
			}
			set
			{
				if (value != QuantityText)
				{
					Quantity = owner.ParseValue(Quantity, ref value);
					RawQuantity = value;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string RankText
		{
			get
			{
				return owner.FormatValue(Rank, RawRank);
			}
			set
			{
				if (value != RankText)
				{
					Rank = owner.ParseValue(Rank, ref value);
					RawRank = value;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string WeightText
		{
			get
			{
				return owner.FormatValue(Weight, RawWeight);
			}
			set
			{
				if (value != WeightText)
				{
					Weight = owner.ParseValue(Weight, ref value);
					RawWeight = value;
				}
			}
		}

		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Drops the loaded record and switches to a fresh, empty override with IsDetailed on. From
		/// then on ActiveDetail is that override, so later writes land in it.
		/// </summary>
		void IUtilityHolder.SetUtility(QuoteSheet sheet)
		{
			Detail = null;
			OverrideDetail = new Dimension();
			IsDetailed = true;
		}

		GalriVan.EntityBase IUtilityHolder.SourceSymbol
		{
			get
			{
				return Detail;
			}
		}
		GalriVan.EntityBase IUtilityHolder.TargetSymbol
		{
			get
			{
				return OverrideDetail;
			}
		}
		bool IUtilityHolder.UseDraft
		{
			get
			{
				return IsDetailed;
			}
			set
			{
				IsDetailed = value;
			}
		}

		/// <summary>
		/// False only when an override copy exists but IsDetailed is off, as right after the
		/// Dimension constructor with addOverride true.
		/// </summary>
		public bool IsReady
		{
			get
			{
				if (OverrideDetail != null && !IsDetailed)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Rows for which Validate returns true are not added. The sheet's list is created on first
		/// use.
		/// </summary>
		void QUANOVAN.IImportable2.AfterImport(QUANOVAN.ObjectMapping mapping, QUANOVAN.ImportType importType)
		{
			QuoteSheet sheet = mapping.ParentInstance as QuoteSheet;
			if (sheet != null && !Validate())
			{
				if (sheet.DataConnections == null)
					sheet.DataConnections = new List<DataConnection>();
				sheet.DataConnections.Add(this);
			}
		}

		public DataConnection()
		{ }
		/// <summary>
		/// No record is attached, so HasDetail is false and these assignments fill only the local
		/// fields.
		/// </summary>
		public DataConnection(Guid id, int index, int position, string code,int quantity, int rank, int weight, int sortOrder)
		{
			this.Id = id;
			this.Index = index;
			this.Position = position;
			this.Code = code;
			this.Quantity = quantity;
			this.Rank = rank;
			this.Weight = weight;
			this.SortOrder = sortOrder;
		}
		/// <summary>
		/// An override copy, when requested, starts empty, but IsDetailed stays false, so reads and
		/// writes still go to the passed record until IsDetailed is set.
		/// </summary>
		public DataConnection(QuoteSheet owner, int position, QuoteNetDBEntity.Dimension dimension, bool addOverride)
		{
			this.owner = owner;
			this.Detail = dimension;
			if (addOverride)
			{
				OverrideDetail = new QuoteNetDBEntity.Dimension();
			}
			this.Id = dimension.Id;
			this.Index = dimension.Sequence;
			this.Position = position;
			this.SortOrder = dimension.Status;
		}

		/// <summary>
		/// Code, Quantity, Rank and Weight are stored in the record's Name, Width, UnitPrice and Depth.
		/// Reads prefer the active record, and writes update both it and the local field.
		/// </summary>
		[TData.ColumnOrder(Order = 0)]
		public string Code { get { if (HasDetail) return ActiveDetail.Name; return code; } set { if (HasDetail) ActiveDetail.Name = value; code = value; } }
		string code;
		[TData.ColumnOrder(Order = 1)]
		public int Quantity { get { if (HasDetail) return ActiveDetail.Width; return quantity; } set { if (HasDetail) ActiveDetail.Width = value; quantity = value; } }
		int quantity;
		[TData.ColumnOrder(Order = 2)]
		public int Rank { get { if (HasDetail) return ActiveDetail.UnitPrice; return rank; } set { if (HasDetail) ActiveDetail.UnitPrice = value; rank = value; } }
		int rank;
		[TData.ColumnOrder(Order = 3)]
		public int Weight { get { if (HasDetail) return ActiveDetail.Depth; return weight; } set { if (HasDetail) ActiveDetail.Depth = value; weight = value; } }
		int weight;

		[TData.ColumnOrder(Order = 4)]
		public string RawCode { get { return rawCode; } set { rawCode = value; } }
		string rawCode;

		[TData.ColumnOrder(Order = 5)]
		public string RawQuantity { get { return rawQuantity; } set { rawQuantity = value; } }
		string rawQuantity;
		[TData.ColumnOrder(Order = 6)]
		public string RawRank { get { return rawRank; } set { rawRank = value; } }
		string rawRank;
		[TData.ColumnOrder(Order = 7)]
		public string RawWeight { get { return rawWeight; } set { rawWeight = value; } }
		string rawWeight;

		[TData.ColumnOrder(Order = 8)]
		public int SortOrder { get { return sortOrder; } set { sortOrder = value; } }
		int sortOrder;

		[Newtonsoft.Json.JsonIgnore]
		public bool HasDetail { get { return this.ActiveDetail != null; } }

		[Newtonsoft.Json.JsonIgnore]
		public Dimension ActiveDetail
		{
			get
			{
				// The override wins only when it exists and IsDetailed is on. Otherwise the loaded
				// record is used, and it may be null, which makes HasDetail false.
				if (!IsDetailed || OverrideDetail == null)
					return Detail;
				return OverrideDetail;
			}
		}

		/// <summary>
		/// Orders by Id, then by Index when the Ids are equal.
		/// </summary>
		int System.IComparable<DataConnection>.CompareTo(DataConnection other)
		{
			int r = this.Id.CompareTo(other.Id);
			if (r == 0) r = this.Index.CompareTo(other.Index);
			return r;
		}
	}
}
