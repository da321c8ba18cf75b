/*
 * Holds one electrical entry of a quote sheet, either in its own fields or in a Reading record,
 * with free-text overrides kept beside each value. Each value property reads from ActiveEntity
 * when there is one: that is the override Reading when IsOverridden is set and it exists, and the
 * base Reading otherwise. When there is no Reading it falls back to a private field, and its
 * setter writes both. Display properties pair each value with its raw or override text and format
 * and parse them through the owning QuoteSheet. Five of the override strings are redirected into a
 * UtilOverridesElectric record when one is attached. Items are built from a Reading, from a string
 * row or from explicit values, and after import only items that hold some data join the parent
 * sheet's list.
 */
using GalriVan;
using SoltaRia;
using QUANOVAN;
using Newtonsoft.Json;
using QuoteNetDBEntity;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace SoltaRia
{
	public class ElectricalItem : IUtilityHolder, INotifyPropertyChanged, IValidatable, IImportable2, IComparable<ElectricalItem>
	{
		/// <summary>
		/// Owning sheet, used by every display property to format and parse, so it must be set
		/// before any of them is read or assigned.
		/// </summary>
		internal QuoteSheet Book;

		private float _amps;

		private float _kw;

		private float _hp;

		private string _label;

		private short _poles;

		private short _circuits;

		private bool _enabledRaw;

		private bool _lockedRaw;

		private float _rating;

		private float _derating;

		private string _note;

		private string _tag;

		private int _position;

		private string _ampsOverride;

		private string _kwOverride;

		private string _hpOverride;

		private string _labelRaw;

		private string _polesRaw;

		private string _circuitsRaw;

		private string _enabledRawText;

		private string _lockedRawText;

		private string _ratingOverride;

		private string _deratingOverride;

		private string _noteRaw;

		private string _positionRaw;

		private int _sequence;

		public bool IsPending;

		/// <summary>
		/// Picks OverrideEntity over BaseEntity in ActiveEntity, and also feeds IsCurrent and the
		/// UseDraft property of IUtilityHolder.
		/// </summary>
		public bool IsOverridden;

		public Reading BaseEntity;

		public Reading OverrideEntity;

		/// <summary>
		/// When non-null, the Amps, Kw, Hp, Rating and Derating override strings are stored here
		/// instead of in this item's own fields, and display setters parse through
		/// ParseFloatWithNotify.
		/// </summary>
		public UtilOverridesElectric Electric;

		/// <summary>
		/// Taken from the Reading's Sequence and used as the second sort key after Id in CompareTo.
		/// </summary>
		public int Revision;

		public Guid Id;

		public int Index;

		QuoteSheet IUtilityHolder.Utility
		{
			get
			{
				return Book;
			}
			set
			{
				Book = value;
			}
		}

		bool IValidatable.IsValid()
		{
			return Validate();
		}

		/// <summary>
		/// Returns true only when the item is blank: each value is zero or false and each matching
		/// raw or override text is empty, checked in turn, with the first filled field returning
		/// false. Tag and Sequence are not checked. AfterImport keeps an item only when this
		/// returns false.
		/// </summary>
		public bool Validate()
		{
			if (Position > 0 || !StringHelper.IsEmptyString(PositionRaw))
			{
				return false;
			}
			if (Amps > 0f || !StringHelper.IsEmptyString(AmpsOverride))
			{
				return false;
			}
			if (Kw > 0f || !StringHelper.IsEmptyString(KwOverride))
			{
				return false;
			}
			if (Hp > 0f || !StringHelper.IsEmptyString(HpOverride))
			{
				return false;
			}
			if (!StringHelper.IsEmptyString(Label) || !StringHelper.IsEmptyString(LabelRaw))
			{
				return false;
			}
			if (Poles > 0 || !StringHelper.IsEmptyString(PolesRaw))
			{
				return false;
			}
			if (Circuits > 0 || !StringHelper.IsEmptyString(CircuitsRaw))
			{
				return false;
			}
			if (EnabledRaw || !StringHelper.IsEmptyString(EnabledRawText))
			{
				return false;
			}
			if (LockedRaw || !StringHelper.IsEmptyString(LockedRawText))
			{
				return false;
			}
			if (Rating > 0f || !StringHelper.IsEmptyString(RatingOverride))
			{
				return false;
			}
			if (Derating > 0f || !StringHelper.IsEmptyString(DeratingOverride))
			{
				return false;
			}
			if (!StringHelper.IsEmptyString(Note) || !StringHelper.IsEmptyString(NoteRaw))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The getter combines the value with its override text through the sheet. The setter skips
		/// all work when the text matches what is shown now, so assigning the same text leaves both
		/// the value and the override unchanged.
		/// </summary>
		[JsonIgnore]
		public string AmpsDisplay
		{
			get
			{
				return Book.FormatValue(Amps, AmpsOverride);
			}
			set
			{
				if (value != AmpsDisplay)
				{
					if (Electric == null)
					{
						// ParseValue takes the text by ref and may rewrite it, so the override is
						// stored only after the parse, from the possibly changed text.
						Amps = Book.ParseValue(Amps, ref value);
						AmpsOverride = value;
					}
					else
					{
						// With an electric record attached, the new override is written through
						// the callback into Electric.Amps rather than being assigned here.
						Amps = Book.ParseFloatWithNotify(Amps, AmpsOverride, ref value, delegate(string ovr)
						{
							AmpsOverride = ovr;
						});
					}
				}
			}
		}

		[JsonIgnore]
		public string KwDisplay
		{
			get
			{
				return Book.FormatValue(Kw, KwOverride);
			}
			set
			{
				if (value != KwDisplay)
				{
					if (Electric == null)
					{
						Kw = Book.ParseValue(Kw, ref value);
						KwOverride = value;
					}
					else
					{
						Kw = Book.ParseFloatWithNotify(Kw, KwOverride, ref value, delegate(string ovr)
						{
							KwOverride = ovr;
						});
					}
				}
			}
		}

		[JsonIgnore]
		public string HpDisplay
		{
			get
			{
				return Book.FormatValue(Hp, HpOverride);
			}
			set
			{
				if (value != HpDisplay)
				{
					if (Electric == null)
					{
						Hp = Book.ParseValue(Hp, ref value);
						HpOverride = value;
					}
					else
					{
						Hp = Book.ParseFloatWithNotify(Hp, HpOverride, ref value, delegate(string ovr)
						{
							HpOverride = ovr;
						});
					}
				}
			}
		}

		[JsonIgnore]
		public string LabelDisplay
		{
			get
			{
				return Book.FormatValue(Label, LabelRaw);
			}
			set
			{
				// Unlike the numeric displays, the text, count, flag and position displays never
				// go through Electric and always keep their raw text in this item's own fields.
				if (value != LabelDisplay)
				{
					Label = Book.ParseValue(Label, ref value);
					LabelRaw = value;
				}
			}
		}

		[JsonIgnore]
		public string PolesDisplay
		{
			get
			{
				return Book.FormatValue(Poles, PolesRaw);
			}
			set
			{
				if (value != PolesDisplay)
				{
					Poles = Book.ParseValue(Poles, ref value);
					PolesRaw = value;
				}
			}
		}

		[JsonIgnore]
		public string CircuitsDisplay
		{
			get
			{
				return Book.FormatValue(Circuits, CircuitsRaw);
			}
			set
			{
				if (value != CircuitsDisplay)
				{
					Circuits = Book.ParseValue(Circuits, ref value);
					CircuitsRaw = value;
				}
			}
		}

		[JsonIgnore]
		public string EnabledFlag
		{
			get
			{
				return Book.FormatValue(EnabledRaw, EnabledRawText);
			}
			set
			{
				if (value != EnabledFlag)
				{
					EnabledRaw = Book.ParseValue(EnabledRaw, ref value);
					EnabledRawText = value;
				}
			}
		}

		[JsonIgnore]
		public string LockedFlag
		{
			get
			{
				return Book.FormatValue(LockedRaw, LockedRawText);
			}
			set
			{
				if (value != LockedFlag)
				{
					LockedRaw = Book.ParseValue(LockedRaw, ref value);
					LockedRawText = value;
				}
			}
		}

		[JsonIgnore]
		public string NoteDisplay
		{
			get
			{
				return Book.FormatValue(Note, NoteRaw);
			}
			set
			{
				if (value != NoteDisplay)
				{
					Note = Book.ParseValue(Note, ref value);
					NoteRaw = value;
				}
			}
		}

		[JsonIgnore]
		public string RatingDisplay
		{
			get
			{
				return Book.FormatValue(Rating, RatingOverride);
			}
			set
			{
				if (value != RatingDisplay)
				{
					if (Electric == null)
					{
						Rating = Book.ParseValue(Rating, ref value);
						RatingOverride = value;
					}
					else
					{
						Rating = Book.ParseFloatWithNotify(Rating, RatingOverride, ref value, delegate(string ovr)
						{
							RatingOverride = ovr;
						});
					}
				}
			}
		}

		[JsonIgnore]
		public string DeratingDisplay
		{
			get
			{
				return Book.FormatValue(Derating, DeratingOverride);
			}
			set
			{
				if (value != DeratingDisplay)
				{
					if (Electric == null)
					{
						Derating = Book.ParseValue(Derating, ref value);
						DeratingOverride = value;
					}
					else
					{
						Derating = Book.ParseFloatWithNotify(Derating, DeratingOverride, ref value, delegate(string ovr)
						{
							DeratingOverride = ovr;
						});
					}
				}
			}
		}

		[JsonIgnore]
		public string PositionDisplay
		{
			get
			{
				return Book.FormatValue(Position, PositionRaw);
			}
			set
			{
				if (value != PositionDisplay)
				{
					Position = Book.ParseValue(Position, ref value);
					PositionRaw = value;
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copies the handler to a local first so that a subscriber removed between the null check
		/// and the call cannot cause a null invocation.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Discards the base Reading and switches to a fresh, empty override Reading, so
		/// ActiveEntity now returns blank values. It attaches the sheet's electric override record
		/// when the sheet has XmlSettings.
		/// </summary>
		void IUtilityHolder.SetUtility(QuoteSheet sheet)
		{
			BaseEntity = null;
			OverrideEntity = new Reading();
			IsOverridden = true;
			if (sheet.XmlSettings != null)
			{
				Electric = sheet.XmlSettings.GetUtilOverrideElectric(-1, true);
			}
		}

		EntityBase IUtilityHolder.SourceSymbol
		{
			get
			{
				return BaseEntity;
			}
		}

		EntityBase IUtilityHolder.TargetSymbol
		{
			get
			{
				return OverrideEntity;
			}
		}

		bool IUtilityHolder.UseDraft
		{
			get
			{
				return IsOverridden;
			}
			set
			{
				IsOverridden = value;
			}
		}

		/// <summary>
		/// False only when an override Reading exists but is not in use. A plain item with no
		/// override, or an item in override mode, counts as current.
		/// </summary>
		public bool IsCurrent
		{
			get
			{
				if (OverrideEntity != null && !IsOverridden)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Reads the formatted flag text: a locked item is never enabled, and any enabled text
		/// other than N counts as enabled, so an empty flag reads as enabled.
		/// </summary>
		[JsonIgnore]
		public bool IsEnabled
		{
			get
			{
				// The Book check comes first because LockedFlag formats through Book.
				if (Book != null && LockedFlag == "Y")
				{
					return false;
				}
				return EnabledFlag != "N";
			}
			set
			{
				// Enabling also unlocks the item and clears its note. Disabling touches only the
				// enabled flag, so the lock and note stay as they were.
				if (value)
				{
					EnabledFlag = "Y";
					LockedFlag = "N";
					NoteDisplay = "";
				}
				else
				{
					EnabledFlag = "N";
				}
				// An empty property name tells PropertyChanged listeners that all properties may
				// have changed.
				OnPropertyChanged("");
				OnPropertyChanged("");
				OnPropertyChanged("");
				OnPropertyChanged("");
			}
		}

		/// <summary>
		/// Skipped means current but not enabled, so an item whose override Reading exists but is
		/// not in use is never reported as skipped.
		/// </summary>
		[JsonIgnore]
		public bool IsSkipped
		{
			get
			{
				if (IsCurrent)
				{
					return !IsEnabled;
				}
				return false;
			}
		}

		/// <summary>
		/// Appends the item to the parent sheet's list, creating the list when it is null, only
		/// when the parent is a QuoteSheet and the item holds some data, so blank rows are dropped.
		/// </summary>
		void IImportable2.AfterImport(ObjectMapping mapping, ImportType importType)
		{
			QuoteSheet sheet = mapping.ParentInstance as QuoteSheet;
			if (sheet != null && !Validate())
			{
				if (sheet.ElectricalItems == null)
				{
					sheet.ElectricalItems = new List<ElectricalItem>();
				}
				sheet.ElectricalItems.Add(this);
			}
		}

		public ElectricalItem()
		{
		}

		/// <summary>
		/// IsOverridden stays false here, so even with addOverride set, ActiveEntity keeps
		/// returning the base Reading until override mode is switched on. Revision comes from the
		/// Reading's Sequence and Sequence from its Channel.
		/// </summary>
		public ElectricalItem(QuoteSheet book, int index, Reading reading, bool addOverride)
		{
			Book = book;
			BaseEntity = reading;
			if (addOverride)
			{
				OverrideEntity = new Reading();
			}
			Id = reading.ReadingId;
			Revision = reading.Sequence;
			Index = index;
			Sequence = reading.Channel;
		}

		/// <summary>
		/// Same as the constructor above, except that an override Reading is created only when an
		/// electric record is given, and that record is attached for the override strings.
		/// </summary>
		public ElectricalItem(QuoteSheet book, int index, Reading reading, UtilOverridesElectric electric)
		{
			Book = book;
			BaseEntity = reading;
			if (electric != null)
			{
				OverrideEntity = new Reading();
				Electric = electric;
			}
			Id = reading.ReadingId;
			Revision = reading.Sequence;
			Index = index;
			Sequence = reading.Channel;
		}

		/// <summary>
		/// Builds an item from one row of text fields in a fixed order: amps, kW, hp, label, poles,
		/// circuits, enabled, locked, note, rating, derating and tag.
		/// </summary>
		public ElectricalItem(QuoteSheet book, string[] values)
		{
			// A 13-field row has an extra leading field. Shifting the array left by one drops it
			// and lines the rest up with the 12-field layout. Array.Copy handles the overlapping
			// source and target correctly, and the last slot is left as it was but never read.
			if (values != null && values.Length == 13)
			{
				Array.Copy(values, 1, values, 0, 12);
			}
			// Book is set before the null check, so a null row still yields an item attached to
			// the sheet, with all values at their defaults.
			Book = book;
			if (values == null)
			{
				return;
			}
			AmpsDisplay = QuoteSheet.ArgumentAt(values, 0);
			KwDisplay = QuoteSheet.ArgumentAt(values, 1);
			HpDisplay = QuoteSheet.ArgumentAt(values, 2);
			LabelDisplay = QuoteSheet.ArgumentAt(values, 3);
			PolesDisplay = QuoteSheet.ArgumentAt(values, 4);
			CircuitsDisplay = QuoteSheet.ArgumentAt(values, 5);
			EnabledFlag = QuoteSheet.ArgumentAt(values, 6);
			// X in either flag column is taken as Y.
			if (EnabledFlag == "X")
			{
				EnabledFlag = "Y";
			}
			LockedFlag = QuoteSheet.ArgumentAt(values, 7);
			if (LockedFlag == "X")
			{
				LockedFlag = "Y";
			}
			NoteDisplay = QuoteSheet.ArgumentAt(values, 8);
			RatingDisplay = QuoteSheet.ArgumentAt(values, 9);
			DeratingDisplay = QuoteSheet.ArgumentAt(values, 10);
			Tag = QuoteSheet.ArgumentAt(values, 11);
			// Resolves a row whose enabled and locked flags match. If there is a note, the item
			// becomes disabled and locked. If there is no note and the flags are both something
			// other than N, it becomes enabled and unlocked, for example Y and Y gives Y and N.
			// Both N with no note is left alone.
			if (EnabledFlag == LockedFlag)
			{
				if (!StringHelper.IsEmptyString(NoteDisplay))
				{
					EnabledFlag = "N";
					LockedFlag = "Y";
				}
				else if (EnabledFlag != "N" || LockedFlag != "N")
				{
					EnabledFlag = "Y";
					LockedFlag = "N";
				}
			}
		}

		/// <summary>
		/// Sets no Book and no Reading, so HasBase is false and every value lands in the backing
		/// fields. Converting the doubles to float can lose precision.
		/// </summary>
		public ElectricalItem(Guid id, int revision, int index, double amps, double kw, double hp, string label, short poles, short circuits, bool enabled, bool locked, double rating, double derating, string note, int position, int sequence)
		{
			Id = id;
			Revision = revision;
			Index = index;
			Amps = Convert.ToSingle(amps);
			Kw = Convert.ToSingle(kw);
			Hp = Convert.ToSingle(hp);
			Label = label;
			Poles = poles;
			Circuits = circuits;
			EnabledRaw = enabled;
			LockedRaw = locked;
			Rating = Convert.ToSingle(rating);
			Derating = Convert.ToSingle(derating);
			Note = note;
			Position = position;
			Sequence = sequence;
		}

		/// <summary>
		/// Converts between double and float over Amps, so a value set here is narrowed to float
		/// precision.
		/// </summary>
		[JsonIgnore]
		public double AmpsAsDouble
		{
			get
			{
				return Amps;
			}
			set
			{
				Amps = (float)value;
			}
		}

		[TData.ColumnOrder(Order = 0)]
		public float Amps
		{
			get
			{
				if (HasBase)
				{
					return Convert.ToSingle(ActiveEntity.Minimum);
				}
				return _amps;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Minimum = value;
				}
				// The backing field is always updated as well, so it still holds the last value if
				// ActiveEntity later becomes null.
				_amps = value;
			}
		}

		[TData.ColumnOrder(Order = 1)]
		public float Kw
		{
			get
			{
				if (HasBase)
				{
					return Convert.ToSingle(ActiveEntity.Maximum);
				}
				return _kw;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Maximum = value;
				}
				_kw = value;
			}
		}

		[TData.ColumnOrder(Order = 2)]
		public float Hp
		{
			get
			{
				if (HasBase)
				{
					return Convert.ToSingle(ActiveEntity.Average);
				}
				return _hp;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Average = value;
				}
				_hp = value;
			}
		}

		[TData.ColumnOrder(Order = 3)]
		public string Label
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.Unit;
				}
				return _label;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Unit = value;
				}
				_label = value;
			}
		}

		[TData.ColumnOrder(Order = 4)]
		public short Poles
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.Axis;
				}
				return _poles;
			}
			set
			{
				if (HasBase)
				{
					// Convert.ToByte throws OverflowException for values outside 0 to 255, so such
					// a pole count fails while a Reading is active but is accepted when there is
					// none.
					ActiveEntity.Axis = Convert.ToByte(value);
				}
				_poles = value;
			}
		}

		[TData.ColumnOrder(Order = 5)]
		public short Circuits
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.Direction;
				}
				return _circuits;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Direction = Convert.ToByte(value);
				}
				_circuits = value;
			}
		}

		[TData.ColumnOrder(Order = 6)]
		public bool EnabledRaw
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.IsValid;
				}
				return _enabledRaw;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.IsValid = value;
				}
				_enabledRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 7)]
		public bool LockedRaw
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.IsManual;
				}
				return _lockedRaw;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.IsManual = value;
				}
				_lockedRaw = value;
			}
		}

		[JsonIgnore]
		public double RatingAsDouble
		{
			get
			{
				return Rating;
			}
			set
			{
				Rating = (float)value;
			}
		}

		[TData.ColumnOrder(Order = 8)]
		public float Rating
		{
			get
			{
				if (HasBase)
				{
					return Convert.ToSingle(ActiveEntity.Temperature);
				}
				return _rating;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Temperature = value;
				}
				_rating = value;
			}
		}

		[JsonIgnore]
		public double DeratingAsDouble
		{
			get
			{
				return Derating;
			}
			set
			{
				Derating = (float)value;
			}
		}

		[TData.ColumnOrder(Order = 9)]
		public float Derating
		{
			get
			{
				if (HasBase)
				{
					return Convert.ToSingle(ActiveEntity.Humidity);
				}
				return _derating;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Humidity = value;
				}
				_derating = value;
			}
		}

		[TData.ColumnOrder(Order = 10)]
		public string Note
		{
			get
			{
				if (HasBase)
				{
					return ActiveEntity.Comment;
				}
				return _note;
			}
			set
			{
				if (HasBase)
				{
					ActiveEntity.Comment = value;
				}
				_note = value;
			}
		}

		[TData.ColumnOrder(Order = 11)]
		public string Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		[TData.ColumnOrder(Order = 12)]
		public int Position
		{
			get
			{
				return _position;
			}
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// The Order values run from 0 to 25 across the stored properties. This override goes to
		/// Electric when one is attached and to the field otherwise, never to both, so the field
		/// keeps no copy while Electric is set.
		/// </summary>
		[TData.ColumnOrder(Order = 13)]
		public string AmpsOverride
		{
			get
			{
				if (Electric != null)
				{
					return Electric.Amps;
				}
				return _ampsOverride;
			}
			set
			{
				if (Electric != null)
				{
					Electric.Amps = value;
				}
				else
				{
					_ampsOverride = value;
				}
			}
		}

		[TData.ColumnOrder(Order = 14)]
		public string KwOverride
		{
			get
			{
				if (Electric != null)
				{
					return Electric.KW;
				}
				return _kwOverride;
			}
			set
			{
				if (Electric != null)
				{
					Electric.KW = value;
				}
				else
				{
					_kwOverride = value;
				}
			}
		}

		[TData.ColumnOrder(Order = 15)]
		public string HpOverride
		{
			get
			{
				if (Electric != null)
				{
					return Electric.HP;
				}
				return _hpOverride;
			}
			set
			{
				if (Electric != null)
				{
					Electric.HP = value;
				}
				else
				{
					_hpOverride = value;
				}
			}
		}

		[TData.ColumnOrder(Order = 16)]
		public string LabelRaw
		{
			get
			{
				return _labelRaw;
			}
			set
			{
				_labelRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 17)]
		public string PolesRaw
		{
			get
			{
				return _polesRaw;
			}
			set
			{
				_polesRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 18)]
		public string CircuitsRaw
		{
			get
			{
				return _circuitsRaw;
			}
			set
			{
				_circuitsRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 19)]
		public string EnabledRawText
		{
			get
			{
				return _enabledRawText;
			}
			set
			{
				_enabledRawText = value;
			}
		}

		[TData.ColumnOrder(Order = 20)]
		public string LockedRawText
		{
			get
			{
				return _lockedRawText;
			}
			set
			{
				_lockedRawText = value;
			}
		}

		[TData.ColumnOrder(Order = 21)]
		public string RatingOverride
		{
			get
			{
				if (Electric != null)
				{
					return Electric.AFF;
				}
				return _ratingOverride;
			}
			set
			{
				if (Electric != null)
				{
					Electric.AFF = value;
				}
				else
				{
					_ratingOverride = value;
				}
			}
		}

		[TData.ColumnOrder(Order = 22)]
		public string DeratingOverride
		{
			get
			{
				if (Electric != null)
				{
					return Electric.ACH;
				}
				return _deratingOverride;
			}
			set
			{
				if (Electric != null)
				{
					Electric.ACH = value;
				}
				else
				{
					_deratingOverride = value;
				}
			}
		}

		[TData.ColumnOrder(Order = 23)]
		public string NoteRaw
		{
			get
			{
				return _noteRaw;
			}
			set
			{
				_noteRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 24)]
		public string PositionRaw
		{
			get
			{
				return _positionRaw;
			}
			set
			{
				_positionRaw = value;
			}
		}

		[TData.ColumnOrder(Order = 25)]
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

		/// <summary>
		/// True whenever either the override or the base Reading can serve the values.
		/// </summary>
		[JsonIgnore]
		public bool HasBase
		{
			get
			{
				return ActiveEntity != null;
			}
		}

		[JsonIgnore]
		public Reading ActiveEntity
		{
			get
			{
				// Falls back to BaseEntity both when override mode is off and when override mode
				// is on but no override Reading exists. It yields null when the base Reading is
				// also missing.
				if (!IsOverridden || OverrideEntity == null)
				{
					return BaseEntity;
				}
				return OverrideEntity;
			}
		}

		/// <summary>
		/// Orders items by Id, and items with the same Id by Revision.
		/// </summary>
		int IComparable<ElectricalItem>.CompareTo(ElectricalItem other)
		{
			int result = Id.CompareTo(other.Id);
			if (result == 0)
			{
				return this.Revision.CompareTo(other.Revision);
			}
			return result;
		}

		/// <summary>
		/// These write-only setters take a double and narrow it to float before storing it through
		/// the matching value property.
		/// </summary>
		[JsonIgnore]
		public double SetAmps
		{
			set
			{
				Amps = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double SetKw
		{
			set
			{
				Kw = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double SetHp
		{
			set
			{
				Hp = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double SetRating
		{
			set
			{
				Rating = Convert.ToSingle(value);
			}
		}

		[JsonIgnore]
		public double SetDerating
		{
			set
			{
				Derating = Convert.ToSingle(value);
			}
		}
	}
}
