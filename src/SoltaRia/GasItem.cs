/*
 * Wraps one gas row of a quote sheet: four numeric values, their unit or label strings, a code and
 * a sequence number. Each numeric value is read from and written to the active drain reading
 * record when one exists, and each string goes to the shared gas overrides when they are set;
 * otherwise both fall back to private fields. The display properties turn "number plus text"
 * strings into a value and its unit through the owning sheet, so Document must be set before any
 * of them is used. Imported rows join the sheet's list only when they carry data.
 */
using System;
using System.Collections.Generic;
using QuoteNetDBEntity;
using GalriVan;
using QUANOVAN;
using Newtonsoft.Json;
using System.ComponentModel;
using TData;

namespace SoltaRia {
    public class GasItem : IUtilityHolder, INotifyPropertyChanged, IValidatable,
        IImportable2, IComparable<GasItem>
    {
        [JsonIgnore]
        internal QuoteSheet Document;
        QuoteSheet IUtilityHolder.Utility { get { return Document; } set { Document = value; } }

        bool IValidatable.IsValid() => Validate();
        /// <summary>
        /// Returns true only when every value is zero or less and every string and the code are
        /// empty, so true means an empty row.
        /// </summary>
        public bool Validate()
        {
            if (Gas1 > 0 || !StringHelper.IsEmptyString(Gas1Unit))
                return false;
            if (Gas4 > 0 || !StringHelper.IsEmptyString(Gas4Unit))
                return false;
            if (!StringHelper.IsEmptyString(Code))
                return false;
            if (Gas2 > 0 || !StringHelper.IsEmptyString(Gas2Label))
                return false;
            if (Gas3 > 0 || !StringHelper.IsEmptyString(Gas3Label))
                return false;
			return true;
        }

        [JsonIgnore]
        public string Gas1Display {
            // The getter and setter both call Document, so they throw until a sheet is attached.
            get { return Document.FormatValue(Gas1, Gas1Unit); }
            set {
                // Assigning the text already shown does nothing, so the value and unit are not
                // rewritten.
                if (value != Gas1Display) {
                    if (Overrides == null) {
                        // ParseValue gets the current value and may change the text in place;
                        // whatever text it leaves is stored as the unit.
                        Gas1 = Document.ParseValue(Gas1, ref value);
                        Gas1Unit = value;
                    }
                    else
                        Gas1 = Document.ParseFloatWithNotify(Gas1, Gas1Unit, ref value, ovr => Gas1Unit = ovr);
                }
            }
        }
        [JsonIgnore]
        public string Gas2Display {
            get { return Document.FormatValue(Gas2, Gas2Label); }
            set {
                if (value != Gas2Display) {
                    if (Overrides == null) {
                        // Same flow as Gas1Display, using Gas2 and its label.
                        Gas2 = Document.ParseValue(Gas2, ref value);
                        Gas2Label = value;
                    }
                    else
                        Gas2 = Document.ParseFloatWithNotify(Gas2, Gas2Label, ref value, ovr => Gas2Label = ovr);
                }
            }
        }
        [JsonIgnore]
        public string Gas3Display {
            get { return Document.FormatValue(Gas3, Gas3Label); }
            set {
                if (value != Gas3Display) {
                    if (Overrides == null) {
                        // Same flow as Gas1Display, using Gas3 and its label.
                        Gas3 = Document.ParseValue(Gas3, ref value);
                        Gas3Label = value;
                    }
                    else
                        Gas3 = Document.ParseFloatWithNotify(Gas3, Gas3Label, ref value, ovr => Gas3Label = ovr);
                }
            }
        }
        [JsonIgnore]
        public string Gas4Display {
            get { return Document.FormatValue(Gas4, Gas4Unit); }
            set {
                if (value != Gas4Display) {
                    if (Overrides == null) {
                        // Same flow as Gas1Display, using Gas4 and its unit.
                        Gas4 = Document.ParseValue(Gas4, ref value);
                        Gas4Unit = value;
                    }
                    else
                        Gas4 = Document.ParseFloatWithNotify(Gas4, Gas4Unit, ref value, ovr => Gas4Unit = ovr);
                }
            }
        }



        #region GasItem Members

        public event PropertyChangedEventHandler PropertyChanged;

        #region Private Fields

        #region EquipmentLC

        public QuoteNetDBEntity.DrainReading Original;

        public QuoteNetDBEntity.DrainReading Edited;

        public UtilOverridesGas Overrides;

        #endregion EquipmentLC

		/// <summary>
		/// Fallback values, used by the getters when there is no active record; the setters write
		/// them on every call.
		/// </summary>
		float _gas1;
		float _gas2;
		float _gas3;
		float _gas4;
		string _code;
		string _gas4Unit;
		string _gas1Unit;
		string _gas2Label;
		string _gas3Label;
		int _sequence;

		public bool IsDirty;
		public bool EditedEnabled;

		public int Revision;
		public Guid Id;
		public int LineNumber;
		#endregion

		#endregion

		/// <summary>
		/// Starts a new draft: drops the source record, creates a blank edited record and turns the
		/// draft on, so ActiveRecord becomes the new empty record.
		/// </summary>
		void IUtilityHolder.SetUtility(QuoteSheet sheet)
		{
			Original = null;
			Edited = new QuoteNetDBEntity.DrainReading();
			EditedEnabled = true;

            // Overrides stay unchanged when the sheet has no XML settings.
            if (sheet.XmlSettings != null)
                Overrides = sheet.XmlSettings.GetUtilOverrideGas(-1, true);
		}

		EntityBase IUtilityHolder.SourceSymbol { get { return Original; } }
		EntityBase IUtilityHolder.TargetSymbol { get { return Edited; } }
		bool IUtilityHolder.UseDraft { get { return EditedEnabled; } set { EditedEnabled = value; } }
		[JsonIgnore]
		public bool IsSynced { get { return (Edited == null || EditedEnabled); } }

		void IImportable2.AfterImport(ObjectMapping mapping, ImportType importType)
		{
			// Only an item whose parent is a quote sheet is added, and only when Validate reports
			// that it holds data; the list is created on first use.
			if (mapping.ParentInstance is QuoteSheet sheet)
			{
				if (!Validate())
				{
					if (sheet.GasItems == null)
						sheet.GasItems = new List<GasItem>();
					sheet.GasItems.Add(this);
				}
			}
		}

		#region Construction & Import

		public GasItem() {}

		public GasItem(QuoteSheet document, string[] fields) {
			// A six-field row drops its first field by shifting the others left, for example
			// [x,a,b,c,d,e] becomes [a,b,c,d,e,e], and then only the first five are read.
			if (fields != null && fields.Length == 6)
				Array.Copy(fields, 1, fields, 0, 5);
			// Document is set before the display setters run because they call into it.
			Document = document;
			if (fields == null)
				return;

			int index = 0;
			// Fields are read in the order Gas1, Gas4, Gas2, Gas3, Code, which is not the
			// ColumnOrder order.
			Gas1Display = QuoteSheet.ArgumentAt(fields, index++);
			Gas4Display = QuoteSheet.ArgumentAt(fields, index++);
			Gas2Display = QuoteSheet.ArgumentAt(fields, index++);
			Gas3Display = QuoteSheet.ArgumentAt(fields, index++);
			Code = QuoteSheet.ArgumentAt(fields, index++);
		}

		public GasItem(
            QuoteSheet document, Guid id, int revision, int lineNumber,
            double gas1, double gas2, double gas3, double gas4,
            int sequence) {
			// No record is attached here, so the Gas setters below store only into the private
			// fields.
			Document = document;
			Id = id;
			Revision = revision;
			LineNumber = lineNumber;

			Gas1 = Convert.ToSingle(gas1);
			Gas2 = Convert.ToSingle(gas2);
			Gas3 = Convert.ToSingle(gas3);
			Gas4 = Convert.ToSingle(gas4);

			Sequence = sequence;
		}

		public GasItem(QuoteSheet document, int lineNumber, DrainReading reading, bool addEdited) {
			Document = document;
			Original = reading;
			// EditedEnabled is still false, so ActiveRecord stays the source reading until the
			// draft is turned on.
			if (addEdited)
				Edited = new DrainReading();

			// Id comes from LocationId, Revision from reading.Sequence and the item's Sequence
			// from Stage.
			Id = reading.LocationId;
			Revision = reading.Sequence;
			LineNumber = lineNumber;

			Sequence = reading.Stage;
		}

		public GasItem(QuoteSheet document, int lineNumber, DrainReading reading, UtilOverridesGas overrides) {
			Document = document;
			Original = reading;
            // An edited record is created only when overrides are given, and like the constructor
            // above it is not yet active.
            if (overrides != null) {
                Edited = new DrainReading();
                Overrides = overrides;
            }

			Id = reading.LocationId;
			Revision = reading.Sequence;
			LineNumber = lineNumber;

			Sequence = reading.Stage;
		}

		#endregion

		[ColumnOrder(Order = 0)]
		public float Gas1{
			// Gas1 maps to Reading, Gas2 to MinAmount, Gas3 to MaxAmount and Gas4 to Tolerance on
			// the active record.
			get { return HasOriginal ?	Convert.ToSingle(ActiveRecord.Reading) :		_gas1; }
			// The record is written when present, and the private field is always written as well.
			set { if (HasOriginal)	ActiveRecord.Reading =						value; _gas1 = value; }
		}
		[ColumnOrder(Order = 1)]
		public float Gas2 {
			get { return HasOriginal ?	Convert.ToSingle(ActiveRecord.MinAmount) :	_gas2; }
			set { if (HasOriginal)	ActiveRecord.MinAmount =					value; _gas2 = value; }
		}
		[ColumnOrder(Order = 2)]
		public float Gas3 {
			get { return HasOriginal ?	Convert.ToSingle(ActiveRecord.MaxAmount) :	_gas3; }
			set { if (HasOriginal)	ActiveRecord.MaxAmount =					value; _gas3 = value; }
		}
		[ColumnOrder(Order = 3)]
		public float Gas4 {
			get { return HasOriginal ?	Convert.ToSingle(ActiveRecord.Tolerance) :		_gas4; }
			set { if (HasOriginal)	ActiveRecord.Tolerance =							value; _gas4 = value; }
		}

		[ColumnOrder(Order = 4)]
		public string Code
			{ get { return _code; } set { _code = value; } }


		[ColumnOrder(Order = 5)]
		public string Gas4Unit {
			// All four unit and label strings go to the overrides when set; otherwise they use the
			// private fields.
			get { return Overrides != null ? Overrides.MBTUH : _gas4Unit; }
			set { if (Overrides != null) Overrides.MBTUH = value; else _gas4Unit = value; }
		}
		[ColumnOrder(Order = 6)]
		public string Gas1Unit {
			get { return Overrides != null ? Overrides.GasSize : _gas1Unit; }
			set { if (Overrides != null) Overrides.GasSize = value; else _gas1Unit = value; }
		}
		[ColumnOrder(Order = 7)]
		public string Gas2Label {
			get { return Overrides != null ? Overrides.AFF : _gas2Label; }
			set { if (Overrides != null) Overrides.AFF = value; else _gas2Label = value; }
		}
		[ColumnOrder(Order = 8)]
		public string Gas3Label {
			get { return Overrides != null ? Overrides.ACH : _gas3Label; }
			set { if (Overrides != null) Overrides.ACH = value; else _gas3Label = value; }
		}

		[ColumnOrder(Order = 9)]
		public int Sequence
			{ get { return _sequence; } set { _sequence = value; } }



		[JsonIgnore]
		public bool HasOriginal { get { return ActiveRecord != null; } }
		[JsonIgnore]
		public DrainReading ActiveRecord { get { return ((EditedEnabled && Edited != null) ? Edited : Original); } }

		int IComparable<GasItem>.CompareTo(GasItem other) {
			// Items sort by Id first, then by Revision.
			int result = Id.CompareTo(other.Id);
			if (result == 0)
				result = Revision.CompareTo(other.Revision);
			return result;
		}

		#region AccessorsForImport
		[JsonIgnore]
		public double Gas4Input { set { Gas4 = Convert.ToSingle(value); } }
		[JsonIgnore]
		public double Gas1Input { set { Gas1 = Convert.ToSingle(value); } }
		[JsonIgnore]
		public double Gas2Input { set { Gas2 = Convert.ToSingle(value); } }
		[JsonIgnore]
		public double Gas3Input { set { Gas3 = Convert.ToSingle(value);} }
		#endregion AccessorsForImport
    }
}
