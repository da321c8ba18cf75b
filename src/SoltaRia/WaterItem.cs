/*
 * Holds one water line of a quote sheet. Amount, pressure, temperature, depth and the hot flag are
 * kept in private fields, or in a WaterRecord when one is attached; UseDraft then chooses between
 * Draft and Original. The text properties parse user strings through SheetRef. The numeric part
 * becomes the value and the leftover text goes to a companion string, which is stored in
 * OverrideWater when one is present. Items are built from a split text line, a stored record or
 * raw values. On import, non-blank items append themselves to the sheet's WaterItems list, and
 * items sort by Key and then Rank.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime;
using System.Resources;
using QuoteNetDBEntity;
using QUANOVAN;
using Newtonsoft.Json;
using GalriVan;
using SoltaRia;
using TData;
using static SoltaRia.QuoteSheet;

namespace SoltaRia 
{
	public class WaterItem : IUtilityHolder, INotifyPropertyChanged, IValidatable, IImportable2, System.IComparable<WaterItem>
	{

	//---------------------------- IUtilityHolder
		QuoteSheet IUtilityHolder.Utility { get { return SheetRef; } set { SheetRef = value; } }
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Puts the item into draft mode: Original is cleared and an empty Draft becomes current,
		/// so every numeric property then uses the Draft record. The override is read only when the
		/// sheet has XML settings; otherwise OverrideWater keeps its previous value.
		/// </summary>
		void IUtilityHolder.SetUtility(QuoteSheet sheet) 
		{
			Original = null;
			Draft = new WaterRecord();
			UseDraft = true;

			if (sheet.XmlSettings != null) 
			{
				OverrideWater = sheet.XmlSettings.GetUtilOverrideWater(-1, true, false);
			}
		}

		EntityBase IUtilityHolder.SourceSymbol { get { return Original; } }
		EntityBase IUtilityHolder.TargetSymbol { get { return Draft; } }

		bool IUtilityHolder.UseDraft { get { return UseDraft; } set { UseDraft = value; } }

		/// <summary>
		/// An item without a Draft always counts as active; with one, it follows UseDraft.
		/// </summary>
		public bool IsActive { get { return Draft != null ? UseDraft : true; } }

	//---------------------------- variables
		internal QuoteSheet SheetRef;
		public WaterRecord Original;
		public WaterRecord Draft;

		public bool IsDirty;
		public bool UseDraft;
		public UtilOverridesWater OverrideWater;
		public int Rank;
		public Guid Key;
		public int Position;

		bool IValidatable.IsValid() { return Validate(); }

		/// <summary>
		/// Returns true only when the item is blank: every number is zero or below, and WaterSize,
		/// Note, Code, AffName and AchName are all empty. Any positive number or non-empty string
		/// gives false; for example Amount 0 with Code "X" gives false.
		/// </summary>
		public bool Validate() 
		{
			if (Amount > 0 || !StringHelper.IsEmptyString(WaterSize))
			{
				return false;
			}

			if (Depth > 0 || !StringHelper.IsEmptyString(Note))
			{
				return false;
			}

			if (!StringHelper.IsEmptyString(Code))
			{
				return false;
			}

			if (Pressure > 0 || !StringHelper.IsEmptyString(AffName))
			{
				return false;
			}

			if (Temperature > 0 || !StringHelper.IsEmptyString(AchName))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The text form joins Amount with WaterSize through SheetRef, so SheetRef must be set
		/// before this is read or written.
		/// </summary>
		[JsonIgnore]
		public string AmountText
		{
			get
			{
				return SheetRef.FormatValue(Amount, WaterSize);
			}
			set
			{
				// Setting text equal to the current formatted text does nothing. ParseValue takes
				// the text by ref, and whatever is left in value afterwards becomes WaterSize.
				// With an override, the callback writes the new size into the override instead.
				if (value != AmountText)
				{
					if (OverrideWater == null)
					{
						Amount = SheetRef.ParseValue(Amount, ref value);
						WaterSize = value;
					}
					else
					{
						Amount = SheetRef.ParseFloatWithNotify(Amount, WaterSize, ref value, (ovr) => { WaterSize = ovr; });
					}
				}
			}
		}

		[JsonIgnore]
		public string PressureText
		{
			get
			{
				return SheetRef.FormatValue(Pressure, AffName);
			}
			set
			{
				if (value != PressureText)
				{
					if (OverrideWater == null)
					{
						Pressure = SheetRef.ParseValue(Pressure, ref value);
						AffName = value;
					}
					else
					{
						Pressure = SheetRef.ParseFloatWithNotify(Pressure, AffName, ref value, (ovr) => { AffName = ovr; });
					}
				}
			}
		}

		[JsonIgnore]
		public string TemperatureText
		{
			get
			{
				return SheetRef.FormatValue(Temperature, AchName);
			}
			set
			{
				if (value != TemperatureText)
				{
					if (OverrideWater == null)
					{
						Temperature = SheetRef.ParseValue(Temperature, ref value);
						AchName = value;
					}
					else
					{
						Temperature = SheetRef.ParseFloatWithNotify(Temperature, AchName, ref value, (ovr) => { AchName = ovr; });
					}
				}
			}
		}

		/// <summary>
		/// Depth always goes through ParseValue and stores its leftover text in Note, even when an
		/// override exists, unlike the other text properties.
		/// </summary>
		[JsonIgnore]
		public string DepthText
		{
			get
			{
				return SheetRef.FormatValue(Depth, Note);
			}
			set
			{
				if (value != DepthText)
				{
					Depth = SheetRef.ParseValue(Depth, ref value);
					Note = value;
				}
			}
		}

		/// <summary>
		/// Ignores blank rows (Validate true) and mappings whose parent is not a QuoteSheet. Other
		/// rows are marked hot when the mapping is named Hot, then appended to the sheet's list,
		/// which is created on first use.
		/// </summary>
		void IImportable2.AfterImport(ObjectMapping mapping, ImportType importType)
		{
				var sheet = mapping.ParentInstance as QuoteSheet;
				if (sheet == null || Validate())
				{
					return;
				}

				if (mapping.Name == "Hot")
				{
					IsHot = true;
				}

				if (sheet.WaterItems == null)
				{
					sheet.WaterItems = new List<WaterItem>();
				}

				sheet.WaterItems.Add(this);
		}

		public WaterItem()
		{
		}

		/// <summary>
		/// Builds an item from a split text line. A five-part cold line or a six-part hot line
		/// loses its first part by shifting the array left in place; this changes the caller's
		/// array and leaves the last slot duplicated. Example: cold {a,b,c,d,e} becomes
		/// {b,c,d,e,e}, giving Amount b, Pressure c, Temperature d and Code e. Hot lines put Depth
		/// between Amount and Pressure.
		/// </summary>
		public WaterItem(QuoteSheet sheet, string[] parts, bool isHot)
		{
			if (!isHot && parts != null && parts.Length == 5)
			{
				Array.Copy(parts, 1, parts, 0, 4);
			}
			else if (isHot && parts != null && parts.Length == 6)
			{
				Array.Copy(parts, 1, parts, 0, 5);
			}

			// Assigned before the text setters run, because they format and parse through it. No
			// record is attached yet, so the parsed numbers land in the private fields.
			SheetRef = sheet;
			if (parts == null)
			{
				return;
			}

			IsHot = isHot;
			AmountText = ArgumentAt(parts, 0);
			int i = 1;
			if (isHot)
			{
				DepthText = ArgumentAt(parts, i++);
			}
			PressureText = ArgumentAt(parts, i++);
			TemperatureText = ArgumentAt(parts, i++);
			Code = ArgumentAt(parts, i++);
		}

		/// <summary>
		/// Wraps a stored record: its Id, Sequence and Status become Key, Rank and Sequence.
		/// UseDraft stays false here, so CurrentEntity is Original even when a Draft is created.
		/// </summary>
		public WaterItem(QuoteSheet sheet, int position, WaterRecord record, bool addDraft)
		{
			SheetRef = sheet;
			Original = record;
			if (addDraft)
			{
				Draft = new WaterRecord();
			}
			Key = record.Id;
			Rank = record.Sequence;
			Position = position;
			Sequence = record.Status;
		}

		/// <summary>
		/// A Draft is created only together with an override, which then also redirects WaterSize,
		/// AffName and AchName.
		/// </summary>
		public WaterItem(QuoteSheet sheet, int position, WaterRecord record, UtilOverridesWater overrideWater)
		{
			SheetRef = sheet;
			Original = record;
			if (overrideWater != null)
			{
				Draft = new WaterRecord();
				OverrideWater = overrideWater;
			}
			Key = record.Id;
			Rank = record.Sequence;
			Position = position;
			Sequence = record.Status;
		}

		/// <summary>
		/// Builds a detached item from raw values. With no record, each number is narrowed from
		/// double to float and kept in its private field; SheetRef is not set here.
		/// </summary>
		public WaterItem(Guid key, int rank, int position, EnumWaterType waterType, double amount, double pressure, double temperature, double depth, int sequence)
		{
			Key = key;
			Rank = rank;
			Position = position;

			Amount = Convert.ToSingle(amount);
			Pressure = Convert.ToSingle(pressure);
			Temperature = Convert.ToSingle(temperature);
			Depth = Convert.ToSingle(depth);

			IsHot = waterType == EnumWaterType.Hot;
			Sequence = sequence;
		}

		private float _amount;
		private float _pressure;
		private float _temperature;
		private float _depth;
		private bool _isHot;
		private string _code;
		private string _waterSize;
		private string _affName;
		private string _achName;
		private string _note;
		private int _sequence;

		/// <summary>
		/// Each numeric property reads CurrentEntity when there is one, else its private field.
		/// Writes go to both, so the private value tracks the record. Amount maps to the record's
		/// Volume.
		/// </summary>
		[ColumnOrder(Order = 0)]
		public float Amount
		{
			get
			{
				return HasData ? Convert.ToSingle(CurrentEntity.Volume) : _amount;
			}
			set
			{
				if (HasData)
				{
					CurrentEntity.Volume = value;
				}

				_amount = value;
			}
		}

		/// <summary>
		/// Pressure is stored in the record's HeightLow.
		/// </summary>
		[ColumnOrder(Order = 1)]
		public float Pressure
		{
			get
			{
				return HasData ? Convert.ToSingle(CurrentEntity.HeightLow) : _pressure;
			}
			set
			{
				if (HasData)
				{
					CurrentEntity.HeightLow = value;
				}

				_pressure = value;
			}
		}

		/// <summary>
		/// Temperature is stored in the record's HeightHigh.
		/// </summary>
		[ColumnOrder(Order = 2)]
		public float Temperature
		{
			get
			{
				return HasData ? Convert.ToSingle(CurrentEntity.HeightHigh) : _temperature;
			}
			set
			{
				if (HasData)
				{
					CurrentEntity.HeightHigh = value;
				}

				_temperature = value;
			}
		}

		/// <summary>
		/// Depth is stored in the record's GrossLevel.
		/// </summary>
		[ColumnOrder(Order = 3)]
		public float Depth
		{
			get
			{
				return HasData ? Convert.ToSingle(CurrentEntity.GrossLevel) : _depth;
			}
			set
			{
				if (HasData)
				{
					CurrentEntity.GrossLevel = value;
				}

				_depth = value;
			}
		}

		/// <summary>
		/// With a record, hot means WaterType Hot, and setting false writes Cold.
		/// </summary>
		[ColumnOrder(Order = 4)]
		public bool IsHot
		{
			get
			{
				return HasData ? CurrentEntity.WaterType == EnumWaterType.Hot : _isHot;
			}
			set
			{
				if (HasData)
				{
					if (value)
					{
						CurrentEntity.WaterType = EnumWaterType.Hot;
					}
					else
					{
						CurrentEntity.WaterType = EnumWaterType.Cold;
					}
				}

				_isHot = value;
			}
		}

		/// <summary>
		/// Code, Note and Sequence live only on the item and are never written to a record.
		/// </summary>
		[ColumnOrder(Order = 5)]
		public string Code
		{
			get
			{
				return _code;
			}
			set
			{
				_code = value;
			}
		}

		/// <summary>
		/// When an override exists, WaterSize, AffName and AchName read and write the override and
		/// leave the private field unchanged.
		/// </summary>
		[ColumnOrder(Order = 6)]
		public string WaterSize
		{
			get
			{
				if (OverrideWater != null)
				{
					return OverrideWater.WaterSize;
				}

				return _waterSize;
			}
			set
			{
				if (OverrideWater != null)
				{
					OverrideWater.WaterSize = value;
				}
				else
				{
					_waterSize = value;
				}
			}
		}

		[ColumnOrder(Order = 7)]
		public string AffName
		{
			get
			{
				if (OverrideWater != null)
				{
					return OverrideWater.AFF;
				}

				return _affName;
			}
			set
			{
				if (OverrideWater != null)
				{
					OverrideWater.AFF = value;
				}
				else
				{
					_affName = value;
				}
			}
		}

		[ColumnOrder(Order = 8)]
		public string AchName
		{
			get
			{
				if (OverrideWater != null)
				{
					return OverrideWater.ACH;
				}

				return _achName;
			}
			set
			{
				if (OverrideWater != null)
				{
					OverrideWater.ACH = value;
				}
				else
				{
					_achName = value;
				}
			}
		}

		[ColumnOrder(Order = 9)]
		public string Note
		{
			get
			{
				return _note;
			}
			set
			{
				_note = value;
			}
		}

		[ColumnOrder(Order = 10)]
		public int Sequence
		{
			get
			{
				return _sequence;
			}
			set
			{
				_sequence = value;
			}
		}

		[JsonIgnore]
		public bool HasData => CurrentEntity != null;

		/// <summary>
		/// Draft is used only while UseDraft is true and a Draft exists; otherwise Original, which
		/// may be null and then makes HasData false.
		/// </summary>
		[JsonIgnore] 
		public WaterRecord CurrentEntity => UseDraft && Draft != null ? Draft : Original;

		/// <summary>
		/// Orders by Key first and uses Rank only to break ties between equal keys.
		/// </summary>
		int IComparable<WaterItem>.CompareTo(WaterItem other)
		{
			int i = Key.CompareTo(other.Key);
			if (i == 0)
			{
				i = Rank.CompareTo(other.Rank);
			}

			return i;
		}

		/// <summary>
		/// These write-only setters narrow doubles to float, so values beyond float precision are
		/// rounded.
		/// </summary>
		[JsonIgnore]
		public double AmountAsDouble
		{
			set
			{
				Amount = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double DepthAsDouble
		{
			set
			{
				Depth = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double PressureAsDouble
		{
			set
			{
				Pressure = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double TemperatureAsDouble
		{
			set
			{
				Temperature = Convert.ToSingle(value);
			}
		}
	}
}
