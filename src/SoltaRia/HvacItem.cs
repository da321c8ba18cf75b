/*
 * Holds one air-handling row for a quote sheet, built from a database HvacUnit, a plain value list
 * or direct arguments, and ordered by Id then Index. Model, pressure, power, voltage and type
 * values are read from and written through to the record chosen by ActiveDetail, while local
 * fields keep the last written value. Length and depth units move into a UtilOverridesHVAC object
 * when one is attached. The *Text properties format and parse through the owning QuoteSheet, so
 * owner must be set first, and import appends only non-blank rows to the sheet's HvacItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuoteNetDBEntity;

namespace SoltaRia
{
	/// <summary>
	/// A quote-sheet row for one air-handling unit. Its values live in local fields or, when a
	/// database record or override copy is in use, on that record (see ActiveDetail).
	/// </summary>
	public class HvacItem : IUtilityHolder,  System.ComponentModel.INotifyPropertyChanged, GalriVan.IValidatable, QUANOVAN.IImportable2, System.IComparable<HvacItem>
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

		public HvacUnit Detail; 

		public HvacUnit OverrideDetail; 

		public UtilOverridesHVAC UtilOverride;

		public int Index;
		public Guid Id;
		public int Position;

		bool GalriVan.IValidatable.IsValid()
		{
			return Validate();
		}
		/// <summary>
		/// True only for a blank row: any airflow code or unit, label, or positive size or unit
		/// makes it false. Only AirflowCode is checked for airflow; the Airflow float is not.
		/// </summary>
		public bool Validate()
		{
			if (!GalriVan.StringHelper.IsEmptyString(AirflowUnit) || !GalriVan.StringHelper.IsEmptyString(AirflowCode))
				return false;
			if (Length > 0 || !GalriVan.StringHelper.IsEmptyString(LengthUnit))
				return false;
			if (!GalriVan.StringHelper.IsEmptyString(Label))
				return false;
			if (Height > 0 || !GalriVan.StringHelper.IsEmptyString(HeightUnit))
				return false;
			if (Depth > 0 || !GalriVan.StringHelper.IsEmptyString(DepthUnit))
				return false;
			return true;
		}

		[Newtonsoft.Json.JsonIgnore]
		public string AirflowText
		{
			get
			{
				return owner.FormatValue(AirflowCode, AirflowUnit);
			}
			set
			{
				// Re-entering the currently shown text changes nothing. Otherwise ParseValue may
				// rewrite the text through ref, and what remains is kept as AirflowUnit.
				if (value != AirflowText)
				{
					AirflowCode = owner.ParseValue(AirflowCode, ref value);
					AirflowUnit = value;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string LengthText
		{
			get
			{
				return owner.FormatValue(Length, LengthUnit);
			}
			set
			{
				if (value != LengthText)
				{
					// Without a UtilOverride, the leftover text is kept locally as LengthUnit.
					// With one, ParseFloatWithNotify gets the current unit and reports a new one
					// through the callback, and the LengthUnit setter then stores it in
					// UtilOverride.CFM rather than in the local field.
					if (UtilOverride == null)
					{
						Length = owner.ParseValue(Length, ref value);
						LengthUnit = value;
					}
					else
					{
						Length = owner.ParseFloatWithNotify(Length, LengthUnit, ref value, delegate(string ovr) { LengthUnit = ovr; });
					}
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string HeightText
		{
			get
			{
				return owner.FormatValue(Height, HeightUnit);
			}
			set
			{
				if (value != HeightText)
				{
					Height = owner.ParseValue(Height, ref value);
					HeightUnit = value;
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public string DepthText
		{
			get
			{
				return owner.FormatValue(Depth, DepthUnit);
			}
			set
			{
				if (value != DepthText)
				{
				  // Same split as LengthText, except the unit ends up in UtilOverride.AFF when an
				  // override is attached.
				  if (UtilOverride == null)
					{
						Depth = owner.ParseValue(Depth, ref value);
						DepthUnit = value;
					}
					else
					{
						Depth = owner.ParseFloatWithNotify(Depth, DepthUnit, ref value, delegate(string ovr) { DepthUnit = ovr; });
					}
				}
			}
		}

		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Replaces the loaded unit with an empty override and turns IsDetailed on, so ActiveDetail
		/// becomes the override. When the sheet has XmlSettings, a UtilOverride is also attached,
		/// which redirects the length and depth units.
		/// </summary>
		void IUtilityHolder.SetUtility(QuoteSheet sheet)
		{
			Detail = null;
			OverrideDetail = new HvacUnit();
			IsDetailed = true;

			if (sheet.XmlSettings != null)
			{
				UtilOverride = sheet.XmlSettings.GetUtilOverrideHVAC(-1, true, false);
			}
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
		/// False only when an override copy exists but IsDetailed is still off.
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

		void QUANOVAN.IImportable2.AfterImport(QUANOVAN.ObjectMapping mapping, QUANOVAN.ImportType importType)
		{
			QuoteSheet sheet = mapping.ParentInstance as QuoteSheet;
			if (sheet != null && !Validate())
			{
				// Rows mapped under "Makeup" are flagged as make-up; other rows keep whatever
				// IsMakeUp already holds.
				if (mapping.Name == "Makeup")
					this.IsMakeUp = true;
				if (sheet.HvacItems == null)
					sheet.HvacItems = new List<HvacItem>();
				sheet.HvacItems.Add(this);
			}
		}

		public HvacItem()
		{ }
		/// <summary>
		/// No record is attached, so values land only in local fields. Doubles are narrowed to
		/// float, and any type other than MakeUp gives IsMakeUp false.
		/// </summary>
		public HvacItem(Guid id, int index, int position, QuoteNetDBEntity.EnumHVACType hvacType, string airflowCode, double length, double height, double depth, int sortOrder)
		{
			this.Id = id;
			this.Index = index;
			this.Position = position;
			this.AirflowCode = airflowCode;
			this.Length = Convert.ToSingle(length);
			this.Height = Convert.ToSingle(height);
			this.Depth = Convert.ToSingle(depth);
			this.IsMakeUp = (hvacType == QuoteNetDBEntity.EnumHVACType.MakeUp);
			this.SortOrder = sortOrder;
		}
		public HvacItem(QuoteSheet owner, string[] values, bool isMakeUp)
		{
			// A six-entry list has its first entry dropped by shifting entries 1 to 5 down in
			// place, which also changes the caller's array. Lists of any other length are read
			// from index 0 as given.
			if (values != null && values.Length == 6)
				Array.Copy(values, 1, values, 0, 5);
			this.owner = owner;
			// Owner is set before this return, so a null list still leaves a row with its owner
			// set. Owner must also come before the *Text setters below, which format and parse
			// through it.
			if (values == null) return;
			this.IsMakeUp = isMakeUp;
			// Entries 0 to 4 are read in order as airflow, length, height, depth and label. With
			// no record attached, IsMakeUp only touches the local flag.
			int index = 0;
			this.AirflowText = QuoteSheet.ArgumentAt(values, index++);
			this.LengthText = QuoteSheet.ArgumentAt(values, index++);
			this.HeightText = QuoteSheet.ArgumentAt(values, index++);
			this.DepthText = QuoteSheet.ArgumentAt(values, index++);
			this.Label = QuoteSheet.ArgumentAt(values, index++);
		}
		/// <summary>
		/// An override copy, if requested, starts empty and is not active until IsDetailed is set.
		/// </summary>
		public HvacItem(QuoteSheet owner, int position, QuoteNetDBEntity.HvacUnit unit, bool addOverride)
		{
			this.owner = owner;
			this.Detail = unit;
			if (addOverride)
			{
				OverrideDetail = new QuoteNetDBEntity.HvacUnit();
			}
			this.Id = unit.HvacUnitId;
			this.Index = unit.Quantity;
			this.Position = position;
			this.SortOrder = unit.Phase;
		}
		/// <summary>
		/// A non-null UtilOverride both creates the empty override record and attaches the
		/// override, so length and depth units go to it straight away.
		/// </summary>
		public HvacItem(QuoteSheet owner, int position, QuoteNetDBEntity.HvacUnit unit, UtilOverridesHVAC utilOverride)
		{
			this.owner = owner;
			this.Detail = unit;
			if (utilOverride != null)
			{
				OverrideDetail = new QuoteNetDBEntity.HvacUnit();
				this.UtilOverride = utilOverride;
			}
			this.Id = unit.HvacUnitId;
			this.Index = unit.Quantity;
			this.Position = position;
			this.SortOrder = unit.Phase;
		}

		/// <summary>
		/// The float is kept only locally. Its ToString form, which follows the current culture, is
		/// also written to AirflowCode, and so to the record's Model when one is active.
		/// </summary>
		[TData.ColumnOrder(Order = 0)]
		public float Airflow { get { return airflow; } set { airflow = value; AirflowCode = value.ToString(); } }
		float airflow;
		/// <summary>
		/// Length, Height and Depth are stored in the record's Pressure, Power and Voltage. Reads
		/// prefer the record, and writes go to both the record and the local field.
		/// </summary>
		[TData.ColumnOrder(Order = 1)]
		public float Length { get { if (HasDetail) return Convert.ToSingle(ActiveDetail.Pressure); return length; } set { if (HasDetail) ActiveDetail.Pressure = value; length = value; } }
		float length;
		[TData.ColumnOrder(Order = 2)]
		public float Height { get { if (HasDetail) return Convert.ToSingle(ActiveDetail.Power); return height; } set { if (HasDetail) ActiveDetail.Power = value; height = value; } }
		float height;
		[TData.ColumnOrder(Order = 3)]
		public float Depth { get { if (HasDetail) return Convert.ToSingle(ActiveDetail.Voltage); return depth; } set { if (HasDetail) ActiveDetail.Voltage = value; depth = value; } }
		float depth;

		/// <summary>
		/// Stored on the record as HvacType: true writes MakeUp and false writes Exhaust. A record
		/// of any other type therefore reads back as false and becomes Exhaust once false is
		/// assigned.
		/// </summary>
		[TData.ColumnOrder(Order = 4)]
		public bool IsMakeUp { get { if (HasDetail) return ActiveDetail.HvacType == QuoteNetDBEntity.EnumHVACType.MakeUp; return isMakeUp; } set { if (HasDetail) ActiveDetail.HvacType = value ? QuoteNetDBEntity.EnumHVACType.MakeUp : QuoteNetDBEntity.EnumHVACType.Exhaust; isMakeUp = value; } }
		bool isMakeUp;

		[TData.ColumnOrder(Order = 5)]
		public string Label { get { return label; } set { label = value; } }
		string label;

		[TData.ColumnOrder(Order = 6)]
		public string AirflowUnit { get { return airflowUnit; } set { airflowUnit = value; } }
		string airflowUnit;
		/// <summary>
		/// While a UtilOverride is attached, reads and writes use its CFM and the local field is
		/// left untouched, so detaching the override brings the earlier local value back.
		/// </summary>
		[TData.ColumnOrder(Order = 7)]
		public string LengthUnit { get { if (UtilOverride != null) return UtilOverride.CFM; return lengthUnit; } set { if (UtilOverride != null) UtilOverride.CFM = value; else lengthUnit = value; } }
		string lengthUnit;
		[TData.ColumnOrder(Order = 8)]
		public string HeightUnit { get { return heightUnit; } set { heightUnit = value; } }
		string heightUnit;
		/// <summary>
		/// Redirected through UtilOverride.AFF in the same way as LengthUnit.
		/// </summary>
		[TData.ColumnOrder(Order = 9)]
		public string DepthUnit { get { if (UtilOverride != null) return UtilOverride.AFF; return depthUnit; } set { if (UtilOverride != null) UtilOverride.AFF = value; else depthUnit = value; } }
		string depthUnit;
		/// <summary>
		/// Kept in the record's Model when a record is active, and always in the local field as
		/// well.
		/// </summary>
		[TData.ColumnOrder(Order = 10)]
		public string AirflowCode { get { if (HasDetail) return ActiveDetail.Model; return airflowCode; } set { if (HasDetail) ActiveDetail.Model = value; airflowCode = value; } }
		string airflowCode;

		[TData.ColumnOrder(Order = 11)]
		public int SortOrder { get { return sortOrder; } set { sortOrder = value; } }
		int sortOrder;

		[Newtonsoft.Json.JsonIgnore]
		public bool HasDetail { get { return this.ActiveDetail != null; } }

		[Newtonsoft.Json.JsonIgnore]
		public HvacUnit ActiveDetail
		{
			get
			{
				// The override is used only when it exists and IsDetailed is on; otherwise this
				// returns Detail, which may be null.
				if (!IsDetailed || OverrideDetail == null)
					return Detail;
				return OverrideDetail;
			}
		}

		int System.IComparable<HvacItem>.CompareTo(HvacItem other)
		{
			int r = Id.CompareTo(other.Id);
			if (r == 0) r = Index.CompareTo(other.Index);
			return r;
		}

		#region input setters
		/// <summary>
		/// Write-only double entry points. Each value is narrowed to float (0.1 becomes about
		/// 0.100000001) and then passed through the normal setter to the record or the local field.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public double LengthInput
		{
			set
			{
				Length = Convert.ToSingle(value);
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public double HeightInput
		{
			set
			{
				Height = Convert.ToSingle(value);
			}
		}
		[Newtonsoft.Json.JsonIgnore]
		public double DepthInput
		{
			set
			{
				Depth = Convert.ToSingle(value);
			}
		}
		#endregion
	}
}
