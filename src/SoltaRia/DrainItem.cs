/*
 * Represents one drain row of a QuoteSheet: three float levels, a direct/indirect flag, a code,
 * three format strings and a rank. Each level and the flag are stored in a backing field and, when
 * a Drain entity is active, also in that entity, which then supplies the values on read.
 * ActiveEntity is the override Drain only while UseOverride is true and one exists; otherwise it
 * is the source Entity. The *Text properties format values through Model and parse user text back.
 * They store the format either in fields or in the UtilOverrides object when one is attached.
 * Import adds the item to the parent sheet's DrainItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalriVan;
using Newtonsoft.Json;
using QuoteNetDBEntity;
using TData;

namespace SoltaRia
{
    public class DrainItem : IUtilityHolder, INotifyPropertyChanged, IValidatable, QUANOVAN.IImportable2, IComparable<DrainItem>
    {
        /// <summary>
        /// Sheet used to format and parse the *Text properties; it must be non-null before any of
        /// them is read or written, or the access throws a NullReferenceException.
        /// </summary>
        internal QuoteSheet Model;

        private Single _primaryLevel;
        private Single _secondaryLevel;
        private Single _tertiaryLevel;
        private Boolean _isDirect;
        private String _code;
        private string _primaryLevelFormat;
        private string _secondaryLevelFormat;
        private string _tertiaryLevelFormat;
        private Int32 _rank;

        public Boolean IsActive;

        /// <summary>
        /// Together with OverrideEntity this selects ActiveEntity: true plus a non-null
        /// OverrideEntity routes reads and writes to the override, anything else routes them to
        /// Entity.
        /// </summary>
        public Boolean UseOverride;
        public Drain Entity;
        public Drain OverrideEntity;

        /// <summary>
        /// When non-null, the three format properties read and write this object's DrainSize, AFF
        /// and ACH members instead of the private fields, and the text setters switch to
        /// ParseFloatWithNotify.
        /// </summary>
        public UtilOverrides Overrides;
        public Int32 Sequence;
        public Guid Id;
        public Int32 Slot;
        #region Interface Helpers
        QuoteSheet IUtilityHolder.Utility
        {
            get
            {
                return Model;
            }

            set
            {
                Model = value;
            }
        }
        Boolean IValidatable.IsValid()
        {
            return Validate();
        }
        /// <summary>
        /// Returns true only when no level is above zero and Code and all three formats count as
        /// empty, so a true result marks a blank row; NaN levels also pass because NaN &gt; 0 is
        /// false.
        /// </summary>
        public Boolean Validate()
        {
            if (PrimaryLevel > 0)
            {
                return false;
            }

            if (!StringHelper.IsEmptyString(PrimaryLevelFormat))
            {
                return false;
            }

            if (!StringHelper.IsEmptyString(Code))
            {
                return false;
            }

            if (SecondaryLevel > 0)
            {
                return false;
            }

            if (!StringHelper.IsEmptyString(SecondaryLevelFormat))
            {
                return false;
            }

            if (TertiaryLevel > 0)
            {
                return false;
            }

            if (!StringHelper.IsEmptyString(TertiaryLevelFormat))
            {
                return false;
            }

            return true;
        }
      
        [JsonIgnore]
        public string PrimaryLevelText
        {

            get
            {
                return Model.FormatValue(PrimaryLevel, PrimaryLevelFormat);
            }
            set
            {
                // Comparing with the current formatted text skips reparsing when the same text is
                // assigned again, for example a grid committing an unchanged cell.
                if (value != PrimaryLevelText)
                {
                    if (Overrides == null)
                    {
                        // ParseValue gets the text by ref and may rewrite it; the rewritten text
                        // is then kept as the format, so the order of these two lines matters.
                        PrimaryLevel = Model.ParseValue(PrimaryLevel, ref value);
                        PrimaryLevelFormat = value;
                    }
                    else
                    {
                        // With overrides attached, the format is stored only through the callback,
                        // which writes into Overrides.DrainSize via the PrimaryLevelFormat setter.
                        PrimaryLevel = Model.ParseFloatWithNotify(PrimaryLevel, PrimaryLevelFormat, ref value, ovr => PrimaryLevelFormat = ovr);
                    }
                }
            }
        }

        [JsonIgnore]
        public string SecondaryLevelText
        {

            get
            {
                return Model.FormatValue(SecondaryLevel, SecondaryLevelFormat);
            }
            set
            {
                if (value != SecondaryLevelText)
                {
                    if (Overrides == null)
                    {
                        SecondaryLevel = Model.ParseValue(SecondaryLevel, ref value);
                        SecondaryLevelFormat = value;
                    }
                    else
                    {
                        SecondaryLevel = Model.ParseFloatWithNotify(SecondaryLevel, SecondaryLevelFormat, ref value, ovr => SecondaryLevelFormat = ovr);
                    }
                }
            }
        }

        [JsonIgnore]
        public string TertiaryLevelText
        {

            get
            {
                return Model.FormatValue(TertiaryLevel, TertiaryLevelFormat);
            }
            set
            {
                if (value != TertiaryLevelText)
                {
                    if (Overrides == null)
                    {
                        TertiaryLevel = Model.ParseValue(TertiaryLevel, ref value);
                        TertiaryLevelFormat = value;
                    }
                    else
                    {
                        TertiaryLevel = Model.ParseFloatWithNotify(TertiaryLevel, TertiaryLevelFormat, ref value, ovr => TertiaryLevelFormat = ovr);
                    }
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Detaches the source entity and makes a fresh override Drain the active one, so later
        /// level writes land in the new Drain; Model itself is not assigned here.
        /// </summary>
        void IUtilityHolder.SetUtility(QuoteSheet sheet)
        {
            Entity = null;
            OverrideEntity = new Drain();
            UseOverride = true;
            if (sheet.XmlSettings != null)
            {
                Overrides = sheet.XmlSettings.GetUtilOverride(-1, true, false);
            }
        }
        EntityBase IUtilityHolder.SourceSymbol
        {
            get
            {
                return Entity;
            }
        }

        EntityBase IUtilityHolder.TargetSymbol
        {
            get
            {
                return OverrideEntity;
            }
        }

        Boolean IUtilityHolder.UseDraft
        {
            get
            {
                return UseOverride;
            }

            set
            {
                UseOverride = value;
            }
        }
        public Boolean IsUsable
        {
            get
            {
                // False only when an override entity exists but is switched off; with no override
                // (OverrideEntity null) the item is always usable.
                return (OverrideEntity != null && !UseOverride ? false : true);
            }
        }
        void QUANOVAN.IImportable2.AfterImport(QUANOVAN.ObjectMapping mapping, QUANOVAN.ImportType importType)
        {
            QuoteSheet quoteSheet = mapping.ParentInstance as QuoteSheet;
            if (quoteSheet != null)
            {
                // The item joins the sheet's DrainItems only when Validate returns false. The list
                // is created on first use, and a mapping named "Direct" sets IsDirect before the add.
                if (!Validate())
                {
                    if (mapping.Name == "Direct")
                    {
                        IsDirect = true;
                    }
                    if (quoteSheet.DrainItems == null)
                    {
                        quoteSheet.DrainItems = new List<DrainItem>();
                    }
                    quoteSheet.DrainItems.Add(this);
                }
            }

        }
        #endregion Interface Helpers

        public DrainItem()
        {
        }

        public DrainItem(QuoteSheet model, String[] values, Boolean isDirect)
        {
            // A five-value row drops its first element by shifting the other four left in place,
            // so the caller's array changes: ["x","1","2","3","C"] becomes ["1","2","3","C","C"]
            // and indices 0 to 3 then hold the levels and code.
            if (values != null && values.Length == 5)
            {
                Array.Copy(values, 1, values, 0, 4);
            }
            Model = model;
            // With no values only Model is set; every other member keeps its default.
            if (values == null)
            {
                return;
            }
            // No entity is set by this constructor, so ActiveEntity is null and the flag and
            // levels all go to backing fields.
            IsDirect = isDirect;
            Int32 index = 0;
            // Each text setter parses through Model, so Model must be assigned first, as it is
            // above; index++ walks positions 0, 1, 2, 3.
            PrimaryLevelText = QuoteSheet.ArgumentAt(values, index++);
            SecondaryLevelText = QuoteSheet.ArgumentAt(values, index++);
            TertiaryLevelText = QuoteSheet.ArgumentAt(values, index++);
            Code = QuoteSheet.ArgumentAt(values, index++);
        }

        /// <summary>
        /// Sets no Model or entity, so all values live in backing fields; the double levels are
        /// narrowed to float, losing precision beyond single range.
        /// </summary>
        public DrainItem(Guid id, Int32 sequence, Int32 slot, EnumDrainType drainType, double primaryLevel, double secondaryLevel, double tertiaryLevel, Int32 rank)
        {
            Id = id;
            Sequence = sequence;
            Slot = slot;
            PrimaryLevel = Convert.ToSingle(primaryLevel);
            SecondaryLevel = Convert.ToSingle(secondaryLevel);
            TertiaryLevel = Convert.ToSingle(tertiaryLevel);
            IsDirect = (drainType == EnumDrainType.Direct);
            Rank = rank;
        }

        /// <summary>
        /// Even with createOverride true, UseOverride stays false, so ActiveEntity remains the
        /// passed drain until UseOverride is set; Id and Rank come from the drain's LocationId and
        /// Stage.
        /// </summary>
        public DrainItem(QuoteSheet model, Int32 slot, Drain drain, Boolean createOverride)
        {
            Model = model;
            Entity = drain;
            if (createOverride)
            {
                OverrideEntity = new Drain();
            }
            Id = drain.LocationId;
            Sequence = drain.Sequence;
            Slot = slot;
            Rank = drain.Stage;
        }
        /// <summary>
        /// Same as the previous constructor, but the override Drain is created only alongside a
        /// non-null overrides object, which also redirects the format properties.
        /// </summary>
        public DrainItem(QuoteSheet model, Int32 slot, Drain drain, UtilOverrides overrides)
        {
            Model = model;
            Entity = drain;
            if (overrides != null)
            {
                OverrideEntity = new Drain();
                Overrides = overrides;
            }
            Id = drain.LocationId;
            Sequence = drain.Sequence;
            Slot = slot;
            Rank = drain.Stage;
        }
        #region Properties XML steroids

        /// <summary>
        /// When an entity is in use (ActiveEntity), the value is kept in ActiveEntity.Amount as well
        /// as the backing field, and reads come from the entity. The field only matters when no
        /// entity is in use.
        /// </summary>
        [ColumnOrder(Order = 0)]
        public Single PrimaryLevel
        {
            // The setter writes both the active entity and the field, so the field still holds the
            // last value if the entity is later detached; the getter prefers the entity's Amount.
            set
            {
                if (HasAnyEntity)
                {
                    ActiveEntity.Amount = value;
                }
                _primaryLevel = value;
            }
            get
            {
                if (HasAnyEntity)
                {
                    return Convert.ToSingle(ActiveEntity.Amount);
                }
                return _primaryLevel;
            }
        }


        [ColumnOrder(Order = 1)]
        public Single SecondaryLevel
        {
            // Maps to the active entity's MinAmount, with the same write-both, read-entity-first
            // rule as PrimaryLevel.
            set
            {
                if (HasAnyEntity)
                {
                    ActiveEntity.MinAmount = value;
                }
                _secondaryLevel = value;
            }
            get
            {
                if (HasAnyEntity)
                {
                    return Convert.ToSingle(ActiveEntity.MinAmount);
                }
                return _secondaryLevel;
            }
        }

        [ColumnOrder(Order = 2)]
        public Single TertiaryLevel
        {
            // Maps to the active entity's MaxAmount, with the same write-both, read-entity-first
            // rule as PrimaryLevel.
            set
            {
                if (HasAnyEntity)
                {
                    ActiveEntity.MaxAmount = value;
                }
                _tertiaryLevel = value;
            }
            get
            {
                if (HasAnyEntity)
                {
                    return Convert.ToSingle(ActiveEntity.MaxAmount);
                }
                return _tertiaryLevel;
            }
        }

        [ColumnOrder(Order = 3)]
        public Boolean IsDirect
        {
            // Stored on the entity as DrainType Direct or Indirect; on read, any DrainType other
            // than Direct gives false.
            set
            {
                if (HasAnyEntity)
                {
                    if (value == true)
                    {
                        ActiveEntity.DrainType = EnumDrainType.Direct;
                    }
                    else
                    {
                        ActiveEntity.DrainType = EnumDrainType.Indirect;
                    }
                }
                _isDirect = value;
            }
            get
            {
                if (HasAnyEntity)
                {
                    return ActiveEntity.DrainType == EnumDrainType.Direct;
                }
                return _isDirect;
            }
        }

        [ColumnOrder(Order = 4)]
        public String Code
        {
            set
            {
                _code = value;
            }
            get
            {
                return _code;
            }
        }

        /// <summary>
        /// Reads and writes go wholly to Overrides.DrainSize while Overrides is set; the private
        /// field is then neither read nor updated.
        /// </summary>
        [ColumnOrder(Order = 5)]
        public string PrimaryLevelFormat
        {
            get
            {
                if (Overrides != null) { return Overrides.DrainSize; }
                return _primaryLevelFormat;
            }
            set { if (Overrides != null) { Overrides.DrainSize = value; } else { _primaryLevelFormat = value; } }
        }

        [ColumnOrder(Order = 6)]
        public string SecondaryLevelFormat
        {
            get
            {
                if (Overrides != null) { return Overrides.AFF; }
                return _secondaryLevelFormat;
            }
            set { if (Overrides != null) { Overrides.AFF = value; } else { _secondaryLevelFormat = value; } }
        }

        [ColumnOrder(Order = 7)]
        public string TertiaryLevelFormat
        {
            get
            {
                if (Overrides != null) { return Overrides.ACH; }
                return _tertiaryLevelFormat;
            }
            set { if (Overrides != null) { Overrides.ACH = value; } else { _tertiaryLevelFormat = value; } }
        }

        [ColumnOrder(Order = 8)]
        public Int32 Rank
        {
            set
            {
                _rank = value;
            }
            get
            {
                return _rank;
            }
        }

        #endregion Properties XML steroids

        [JsonIgnore]
        public Boolean HasAnyEntity
        {
            get
            {
                return ActiveEntity != null;
            }
        }

        [JsonIgnore]
        public Drain ActiveEntity
        {
            get
            {
                // Returns the source Entity, which may be null, whenever the override is switched
                // off or absent; a null result makes HasAnyEntity false and sends every level
                // access to the fields.
                if (!UseOverride || OverrideEntity == null)
                {
                    return Entity;
                }
                return OverrideEntity;
            }
        }

        #region IComparable<DrainItem> Members

        /// <summary>
        /// Orders items by Id and then by Sequence, ignoring Slot and Rank; a null other throws
        /// because other.Id is read unguarded.
        /// </summary>
        Int32 IComparable<DrainItem>.CompareTo(DrainItem other)
        {
            var res = Id.CompareTo(other.Id);
            if (res == 0)
            {
                res = Sequence.CompareTo(other.Sequence);
            }
            return res;
        }
        #endregion

        /// <summary>
        /// Write-only setters that accept a double and narrow it to float before going through the
        /// normal level setter, so entity routing still applies.
        /// </summary>
        [JsonIgnore]
        public Double PrimaryLevelRaw
        {
            set { PrimaryLevel = Convert.ToSingle(value); }
        }
        [JsonIgnore]
        public Double SecondaryLevelRaw
        {
            set { SecondaryLevel = Convert.ToSingle(value); }
        }
        [JsonIgnore]
        public Double TertiaryLevelRaw
        {
            set { TertiaryLevel = Convert.ToSingle(value); }
        }
    }
}
