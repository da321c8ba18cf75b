/*
 * Holds one steam line of a quote sheet, either inlet or return, as numbers with unit strings, and
 * moves them between display text, a stored SteamReading, an editable draft and unit overrides.
 * Each value property reads and writes the active reading when there is one, and a private field
 * when there is not. The draft is the active reading when UseDraft is set and a draft exists;
 * otherwise it is Record. The three main units go to the overrides object when one is attached.
 * The Display properties format values through the sheet and parse typed text back into a number
 * and a unit, so Network must be set before they are used. Items are built from a text row, from
 * raw numbers, from a reading, or by import, where only non-blank items join the sheet's
 * SteamItems list.
 */
using QuoteNetDBEntity;
using GalriVan;
using System;
using System.Collections.Generic;
using TData;
using QUANOVAN;
using System.ComponentModel;
using Newtonsoft.Json;

namespace SoltaRia
{
    public class SteamItem : IImportable2, IValidatable, INotifyPropertyChanged, IComparable<SteamItem>, IUtilityHolder
    {
        /// <summary>
        /// Sheet used to format and parse display text, also exposed as the holder's utility; the
        /// Display properties dereference it.
        /// </summary>
        internal QuoteSheet Network;
        private float _startValue;
        private float _endValue;
        private float _midValue;
        private float _pressureIn;
        private float _pressureOut;
        private bool _isInlet;
        private string _code;
        private string _startUnit;
        private string _endUnit;
        private string _midUnit;
        private string _pressureInUnit;
        private string _pressureOutUnit;
        private int _priority;
        public bool IsReady;
        public bool UseDraft;
        /// <summary>
        /// Stored reading; the value properties use it whenever no draft is active.
        /// </summary>
        public SteamReading Record;
        /// <summary>
        /// Editable reading; it becomes the active one only while UseDraft is true.
        /// </summary>
        public SteamReading Draft;
        /// <summary>
        /// When set, StartUnit, EndUnit and MidUnit are stored here instead of in their fields, and
        /// the three matching Display setters parse through ParseFloatWithNotify.
        /// </summary>
        public UtilOverridesSteam Overrides;
        public int Sequence;
        public Guid Identifier;
        public int Index;

        QuoteSheet IUtilityHolder.Utility { get => Network; set => Network = value; }

        /// <summary>
        /// Switches to edit mode: drops the stored reading, starts from an empty draft and makes it
        /// active, so later value setters write to the draft. Overrides are replaced only when the
        /// sheet has XmlSettings; otherwise any earlier overrides stay.
        /// </summary>
        void IUtilityHolder.SetUtility(QuoteSheet sheet)
        {
            Record = null;
            Draft = new SteamReading();
            UseDraft = true;
            if (sheet.XmlSettings != null)
            {
                Overrides = sheet.XmlSettings.GetUtilOverrideSteam(-1, true, false);
            }
        }
        EntityBase IUtilityHolder.SourceSymbol => Record;
        EntityBase IUtilityHolder.TargetSymbol => Draft;
        bool IUtilityHolder.UseDraft { get => UseDraft; set => UseDraft = value; }
        /// <summary>
        /// False only when a draft exists but is not in use; with no draft, or with the draft
        /// active, the item counts as current.
        /// </summary>
        public bool IsCurrent => (Draft != null && !UseDraft) ? false : true;

        bool IValidatable.IsValid() => Validate();
        /// <summary>
        /// Returns true only when the item is blank: every value is zero or less, and every unit
        /// and Code is empty by StringHelper.IsEmptyString. One positive value or one filled
        /// string, such as StartValue 2.5, gives false; AfterImport uses this to skip blank rows.
        /// </summary>
        public bool Validate()
        {
            if (StartValue > 0 || !StringHelper.IsEmptyString(StartUnit))
            {
                return false;
            }
            if (PressureIn > 0 || !StringHelper.IsEmptyString(PressureInUnit))
            {
                return false;
            }
            if (PressureOut > 0 || !StringHelper.IsEmptyString(PressureOutUnit))
            {
                return false;
            }
            if (!StringHelper.IsEmptyString(Code))
            {
                return false;
            }
            if (EndValue > 0 || !StringHelper.IsEmptyString(EndUnit))
            {
                return false;
            }
            if (MidValue > 0 || !StringHelper.IsEmptyString(MidUnit))
            {
                return false;
            }
            return true;
        }

        [JsonIgnore] public string StartValueDisplay
        {
            get => Network.FormatValue(StartValue, StartUnit);
            // Does nothing when the text equals the current formatted text, so rewriting the shown
            // value keeps the number and unit. Without overrides, ParseValue gets the old number
            // and the text by ref, and whatever text it leaves is kept as the unit. With
            // overrides, ParseFloatWithNotify reports the unit through the callback, which writes
            // it to Overrides.
            set
            {
                if (value != StartValueDisplay)
                {
                    if (Overrides == null)
                    {
                        StartValue = Network.ParseValue(StartValue, ref value);
                        StartUnit = value;
                        return;
                    }
                    StartValue = Network.ParseFloatWithNotify(StartValue, StartUnit, ref value, new Action<string>(ovr => StartUnit = ovr));
                }
            }
        }
        /// <summary>
        /// Works like StartValueDisplay, for EndValue and EndUnit.
        /// </summary>
        [JsonIgnore] public string EndValueDisplay
        {
            get => Network.FormatValue(EndValue, EndUnit);
            set
            {
                if (value != EndValueDisplay)
                {
                    if (Overrides == null)
                    {
                        EndValue = Network.ParseValue(EndValue, ref value);
                        EndUnit = value;
                        return;
                    }
                    EndValue = Network.ParseFloatWithNotify(EndValue, EndUnit, ref value, new Action<string>(ovr => EndUnit = ovr));
                }
            }
        }
        /// <summary>
        /// Works like StartValueDisplay, for MidValue and MidUnit.
        /// </summary>
        [JsonIgnore] public string MidValueDisplay
        {
            get => Network.FormatValue(MidValue, MidUnit);
            set
            {
                if (value != MidValueDisplay)
                {
                    if (Overrides == null)
                    {
                        MidValue = Network.ParseValue(MidValue, ref value);
                        MidUnit = value;
                        return;
                    }
                    MidValue = Network.ParseFloatWithNotify(MidValue, MidUnit, ref value, new Action<string>(ovr => MidUnit = ovr));
                }
            }
        }
        [JsonIgnore] public string PressureInDisplay
        {
            get => Network.FormatValue(PressureIn, PressureInUnit);
            // Always takes the ParseValue path, even with Overrides set, since the pressure units
            // live only in their own fields.
            set
            {
                if (value != PressureInDisplay)
                {
                    PressureIn = Network.ParseValue(PressureIn, ref value);
                    PressureInUnit = value;
                }
            }
        }
        [JsonIgnore] public string PressureOutDisplay
        {
            get => Network.FormatValue(PressureOut, PressureOutUnit);
            // Same as PressureInDisplay, for PressureOut and PressureOutUnit.
            set
            {
                if (value != PressureOutDisplay)
                {
                    PressureOut = Network.ParseValue(PressureOut, ref value);
                    PressureOutUnit = value;
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The item joins the parent's SteamItems only when the parent is a QuoteSheet and Validate
        /// reports it non-blank. A mapping named "Inlet" marks it as inlet; any other name leaves
        /// IsInlet as it was. The list is created on first use.
        /// </summary>
        void IImportable2.AfterImport(ObjectMapping mapping, ImportType importType)
        {
            QuoteSheet sheet = mapping.ParentInstance as QuoteSheet;
            if (sheet != null && !Validate())
            {
                if (mapping.Name == "Inlet")
                {
                    IsInlet = true;
                }
                if (sheet.SteamItems == null)
                {
                    sheet.SteamItems = new List<SteamItem>();
                }
                sheet.SteamItems.Add(this);
            }
        }

        public SteamItem() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public SteamItem(QuoteSheet network, string[] values, bool isInlet)
        {
            // Rows one field longer than needed, 5 for return and 7 for inlet, have a leading
            // field. The array is shifted left by one in place, so the caller's array changes and
            // its last element appears twice. For example, {a,b,c,d,e} becomes {b,c,d,e,e}, and
            // fields 0 to 3 read b,c,d,e.
            if (!isInlet && values != null && values.Length == 5)
            {
                Array.Copy(values, 1, values, 0, 4);
            }
            else if (isInlet && values != null && values.Length == 7)
            {
                Array.Copy(values, 1, values, 0, 6);
            }
            // Must come before the Display setters below, which format and parse through the
            // sheet; with a null values array only the sheet is kept.
            Network = network;
            if (values == null)
            {
                return;
            }
            IsInlet = isInlet;
            // Fields are read as start, then both pressures for inlet rows only, then end, mid and
            // Code. A return row uses indexes 0 to 3 and an inlet row uses 0 to 5.
            int index = 0;
            StartValueDisplay = QuoteSheet.ArgumentAt(values, index++);
            if (isInlet)
            {
                PressureInDisplay = QuoteSheet.ArgumentAt(values, index++);
                PressureOutDisplay = QuoteSheet.ArgumentAt(values, index++);
            }
            EndValueDisplay = QuoteSheet.ArgumentAt(values, index++);
            MidValueDisplay = QuoteSheet.ArgumentAt(values, index++);
            Code = QuoteSheet.ArgumentAt(values, index++);
        }

        /// <summary>
        /// No sheet, reading or draft is attached, so every value lands in its backing field.
        /// Doubles are narrowed to float, and only the Inlet steam type sets IsInlet.
        /// </summary>
        public SteamItem(Guid identifier, int sequence, int index, EnumSteamType steamType,
            double startValue, double endValue, double midValue, double pressureIn, double pressureOut, int priority)
        {
            Identifier = identifier;
            Sequence = sequence;
            Index = index;
            StartValue = Convert.ToSingle(startValue);
            EndValue = Convert.ToSingle(endValue);
            MidValue = Convert.ToSingle(midValue);
            PressureIn = Convert.ToSingle(pressureIn);
            PressureOut = Convert.ToSingle(pressureOut);
            IsInlet = (steamType == EnumSteamType.Inlet);
            Priority = priority;
        }

        /// <summary>
        /// Identifier, Sequence and Priority are copied from the reading, so reading must not be
        /// null. A created draft stays inactive until UseDraft is set, so values still come from
        /// the reading.
        /// </summary>
        public SteamItem(QuoteSheet network, int index, SteamReading reading, bool createDraft)
        {
            Network = network;
            Record = reading;
            if (createDraft)
            {
                Draft = new SteamReading();
            }
            Identifier = reading.LocationId;
            Sequence = reading.Sequence;
            Index = index;
            Priority = reading.Stage;
        }

        /// <summary>
        /// Like the previous constructor, but a draft is created only together with overrides,
        /// which then hold the three main units.
        /// </summary>
        public SteamItem(QuoteSheet network, int index, SteamReading reading, UtilOverridesSteam overrides)
        {
            Network = network;
            Record = reading;
            if (overrides != null)
            {
                Draft = new SteamReading();
                Overrides = overrides;
            }
            Identifier = reading.LocationId;
            Sequence = reading.Sequence;
            Index = index;
            Priority = reading.Stage;
        }

        #region Project Properties mapping

        /// <summary>
        /// With a record or draft in use, the values are read from and written to the active one;
        /// the backing field is always written too, so it keeps the last value set.
        /// </summary>
        [ColumnOrder(Order = 0)] public float StartValue { get => HasRecord ? Convert.ToSingle(ActiveRecord.Amount) : _startValue; set { if (HasRecord) { ActiveRecord.Amount = value; } _startValue = value; } }
        /// <summary>
        /// EndValue maps to the reading's MinAmount, and MidValue on the next line maps to
        /// MaxAmount.
        /// </summary>
        [ColumnOrder(Order = 1)] public float EndValue { get => HasRecord ? Convert.ToSingle(ActiveRecord.MinAmount) : _endValue; set { if (HasRecord) { ActiveRecord.MinAmount = value; } _endValue = value; } }
        [ColumnOrder(Order = 2)] public float MidValue { get => HasRecord ? Convert.ToSingle(ActiveRecord.MaxAmount) : _midValue; set { if (HasRecord) { ActiveRecord.MaxAmount = value; } _midValue = value; } }
        /// <summary>
        /// PressureIn maps to the reading's Pressure, and PressureOut on the next line maps to its
        /// Temperature.
        /// </summary>
        [ColumnOrder(Order = 3)] public float PressureIn { get => HasRecord ? Convert.ToSingle(ActiveRecord.Pressure) : _pressureIn; set { if (HasRecord) { ActiveRecord.Pressure = value; } _pressureIn = value; } }
        [ColumnOrder(Order = 4)] public float PressureOut { get => HasRecord ? Convert.ToSingle(ActiveRecord.Temperature) : _pressureOut; set { if (HasRecord) { ActiveRecord.Temperature = value; } _pressureOut = value; } }
        /// <summary>
        /// Any steam type other than Inlet reads as false; writing false stores Return.
        /// </summary>
        [ColumnOrder(Order = 5)] public bool IsInlet { get => HasRecord ? (ActiveRecord.SteamType == EnumSteamType.Inlet ? true : false) : _isInlet;
            set { if (HasRecord) { ActiveRecord.SteamType = (value ? EnumSteamType.Inlet : EnumSteamType.Return); } _isInlet = value; } }
        /// <summary>
        /// Code, both pressure units and Priority are kept only in fields and never reach the
        /// reading.
        /// </summary>
        [ColumnOrder(Order = 6)] public string Code { get => _code; set => _code = value; }
        /// <summary>
        /// With overrides attached, the unit is read from and written to them alone, so the field
        /// keeps its older value and shows again if Overrides is cleared.
        /// </summary>
        [ColumnOrder(Order = 7)] public string StartUnit { get => Overrides != null ? Overrides.SteamSize : _startUnit;
            set { if (Overrides != null) { Overrides.SteamSize = value; } else { _startUnit = value; } } }
        [ColumnOrder(Order = 8)] public string EndUnit { get => Overrides != null ? Overrides.AFF : _endUnit;
            set { if (Overrides != null) { Overrides.AFF = value; } else { _endUnit = value; } } }
        [ColumnOrder(Order = 9)] public string MidUnit { get => Overrides != null ? Overrides.ACH : _midUnit;
            set { if (Overrides != null) { Overrides.ACH = value; } else { _midUnit = value; } } }
        [ColumnOrder(Order = 10)] public string PressureInUnit { get => _pressureInUnit; set => _pressureInUnit = value; }
        [ColumnOrder(Order = 11)] public string PressureOutUnit { get => _pressureOutUnit; set => _pressureOutUnit = value; }
        [ColumnOrder(Order = 12)] public int Priority { get => _priority; set => _priority = value; }

        #endregion Project Properties mapping

        [JsonIgnore] public bool HasRecord => ActiveRecord != null;
        /// <summary>
        /// Draft is used only when UseDraft is true and a draft exists; otherwise Record. If Record
        /// is null, HasRecord is false and the fields are used.
        /// </summary>
        [JsonIgnore] public SteamReading ActiveRecord => !UseDraft || Draft == null ? Record : Draft;

        /// <summary>
        /// Orders by Identifier, and by Sequence when the identifiers are equal.
        /// </summary>
        int IComparable<SteamItem>.CompareTo(SteamItem other)
        {
            int c = Identifier.CompareTo(other.Identifier);
            return c != 0 ? c : Sequence.CompareTo(other.Sequence);
        }
        /// <summary>
        /// Write-only helpers that narrow a double to float and go through the normal property, so
        /// the active reading is updated too.
        /// </summary>
        [JsonIgnore] public double PressureInAsDouble { set => PressureIn = Convert.ToSingle(value); }
        [JsonIgnore] public double StartValueAsDouble { set => StartValue = Convert.ToSingle(value); }
        [JsonIgnore] public double EndValueAsDouble { set => EndValue = Convert.ToSingle(value); }
        [JsonIgnore] public double MidValueAsDouble { set => MidValue = Convert.ToSingle(value); }
    }
}
