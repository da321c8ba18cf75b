/*
 * Holds six XML-serialized lists of utility override entries: general, water, steam, gas, electric
 * and HVAC. Each entry is keyed by UtilType (1 or 2, chosen by a per-utility boolean, or always 1
 * for gas and electric) and by Sequence. The GetUtilOverride methods look an entry up and return
 * either the stored object by reference or a new object that is not stored. The Update methods
 * stamp a non-empty entry with its type and sequence and append it. Save trims trailing empty
 * entries from every list and returns null when nothing is left to save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using GalriVan;

namespace SoltaRia
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ItemXMLSettings : XMLSettings
    {
        /// <summary>
        /// With XmlElement on a list, each entry is written as a repeated element directly under
        /// the root, with no wrapping element.
        /// </summary>
        [XmlElement]
        public List<UtilOverrides> CatalogOverrides { get; set; }

        [XmlElement]
        public List<UtilOverridesWater> CatalogOverridesWater { get; set; }
        [XmlElement]
        public List<UtilOverridesSteam> CatalogOverridesSteam { get; set; }
        [XmlElement]
        public List<UtilOverridesGas> CatalogOverridesGas { get; set; }
        [XmlElement]
        public List<UtilOverridesElectric> CatalogOverridesElectric { get; set; }
        [XmlElement]
        public List<UtilOverridesHVAC> CatalogOverridesHVAC { get; set; }

        /// <summary>
        /// A list counts as soon as it is non-null and has any entry, even if every entry is blank.
        /// Save, by contrast, trims blank entries first.
        /// </summary>
        public bool HasOverrides()
        {
            if (!CollectionHelper.IsNullOrEmpty(CatalogOverrides))
                return true;

            if (!CollectionHelper.IsNullOrEmpty(CatalogOverridesWater))
                return true;

            if (!CollectionHelper.IsNullOrEmpty(CatalogOverridesSteam))
                return true;

            if (!CollectionHelper.IsNullOrEmpty(CatalogOverridesGas))
                return true;

            if (!CollectionHelper.IsNullOrEmpty(CatalogOverridesElectric))
                return true;

            if (!CollectionHelper.IsNullOrEmpty(CatalogOverridesHVAC))
                return true;

            return false;
        }
        /// <summary>
        /// Afterwards no list is null, HasOverrides returns false, and Save returns null until
        /// entries are added.
        /// </summary>
        public void Reset()
        {
            CatalogOverrides = new List<UtilOverrides>();

            CatalogOverridesWater = new List<UtilOverridesWater>();
            CatalogOverridesSteam = new List<UtilOverridesSteam>();
            CatalogOverridesGas = new List<UtilOverridesGas>();
            CatalogOverridesElectric = new List<UtilOverridesElectric>();
            CatalogOverridesHVAC = new List<UtilOverridesHVAC>();
            return;
        }

        public UtilOverrides GetUtilOverride(int sequence, bool allow, bool isdirect)
        {
            //indirect == 1 , direct == 2
            return GetUtilOverride(this.CatalogOverrides, sequence, allow, isdirect ? (byte)2 : (byte)1);
        }
        public UtilOverridesWater GetUtilOverrideWater(int sequence, bool allow, bool ishot)
        {
            // hot == 2 , cold == 1
            return GetUtilOverride(this.CatalogOverridesWater, sequence, allow, ishot ? (byte)2 : (byte)1);
        }
        public UtilOverridesSteam GetUtilOverrideSteam(int sequence, bool allow, bool isinlet)
        {
            // inlet == 2 , outlet == 1
            return GetUtilOverride(this.CatalogOverridesSteam, sequence, allow, isinlet ? (byte)2 : (byte)1);
        }
        /// <summary>
        /// Gas and electric have no variant, so their entries always use type 1. The same holds in
        /// the matching Update overloads.
        /// </summary>
        public UtilOverridesGas GetUtilOverrideGas(int sequence, bool allow)
        {
            return GetUtilOverride(this.CatalogOverridesGas, sequence, allow, 1);
        }
        public UtilOverridesElectric GetUtilOverrideElectric(int sequence, bool allow)
        {
            return GetUtilOverride(this.CatalogOverridesElectric, sequence, allow, 1);
        }
        public UtilOverridesHVAC GetUtilOverrideHVAC(int sequence, bool allow, bool ismakeup)
        {
            // makeup == 2 , return == 1
            return GetUtilOverride(this.CatalogOverridesHVAC, sequence, allow, ismakeup ? (byte)2 : (byte)1);
        }

        public T GetUtilOverride<T>(List<T> CatalogO, int sequence, bool allow, byte utype) where T : UtilOverrideBase, new()
        {
            // With allow false the result is null, because T is a class. Callers must handle the
            // null.
            if (!allow) return default(T);

            // A non-positive sequence yields a blank entry with type 0 and sequence 0, and the
            // list is not searched.
            if (sequence <= 0) return new T();

            // This only replaces the local reference, so a null field stays null and the lookup
            // falls through to creating a new entry.
            if (CatalogO == null)
                CatalogO = new List<T>();

            // The first match in list order wins. Example: searching [type 2 seq 3, type 0 seq 0]
            // for type 1, sequence 5 skips the first entry, stamps the second as type 1 seq 5, and
            // returns it.
            foreach (T entry in CatalogO)
            {
                // An entry with UtilType 0 counts as unassigned and is claimed for the requested
                // type, but only once its sequence matches too.
                if (entry.UtilType == 0 || entry.UtilType == utype)
                {
                    // A sequence of zero or less also counts as unassigned. The entry is stamped
                    // with the requested type and sequence and returned by reference, so callers
                    // edit the stored object directly.
                    if (entry.Sequence <= 0 || entry.Sequence == sequence)
                    {
                        entry.UtilType = utype;
                        entry.Sequence = sequence;
                        return entry;
                    }
                }
                continue;
            }

            // The new entry is not added to the list. It is stored only if the caller passes it to
            // Update.
            T created = new T();
            created.Sequence = sequence;
            created.UtilType = utype;

            return created;
        }

        /// <summary>
        /// Each overload creates its list if it is null, then maps its boolean to type 2 or 1, as
        /// the getters do.
        /// </summary>
        public void Update(UtilOverrides UO, bool isdirect, int sequence)
        {
            if (CatalogOverrides == null) CatalogOverrides = new List<UtilOverrides>();

            Update(CatalogOverrides, UO, isdirect ? (byte)2 : (byte)1, sequence);
        }
        public void Update(UtilOverridesWater UO, bool ishot, int sequence)
        {
            if (CatalogOverridesWater == null) CatalogOverridesWater = new List<UtilOverridesWater>();

            Update(CatalogOverridesWater, UO, ishot ? (byte)2 : (byte)1, sequence);
        }
        public void Update(UtilOverridesSteam UO, bool isinlet, int sequence)
        {
            if (CatalogOverridesSteam == null) CatalogOverridesSteam = new List<UtilOverridesSteam>();

            Update(CatalogOverridesSteam, UO, isinlet ? (byte)2 : (byte)1, sequence);
        }
        public void Update(UtilOverridesGas UO, int sequence)
        {
            if (CatalogOverridesGas == null) CatalogOverridesGas = new List<UtilOverridesGas>();

            Update(CatalogOverridesGas, UO, 1, sequence);
        }
        public void Update(UtilOverridesElectric UO, int sequence)
        {
            if (CatalogOverridesElectric == null) CatalogOverridesElectric = new List<UtilOverridesElectric>();

            Update(CatalogOverridesElectric, UO, 1, sequence);
        }
        public void Update(UtilOverridesHVAC UO, bool ismakeup, int sequence)
        {
            if (CatalogOverridesHVAC == null) CatalogOverridesHVAC = new List<UtilOverridesHVAC>();

            Update(CatalogOverridesHVAC, UO, ismakeup ? (byte)2 : (byte)1, sequence);
        }

        public void Update<T>(List<T> CatalogO, T UO, byte utype, int sequence) where T:UtilOverrideBase,new()
        {
            // Null and blank entries are dropped, so blank entries never enter a list through
            // Update.
            if (UO == null) return;
            if (UO.IsEmpty()) return;

            UO.UtilType = utype;
            UO.Sequence = sequence;
            
            // This always appends and doesn't look for an existing entry with the same type and
            // sequence. Because lookups return the first match, an earlier entry shadows a later
            // one with the same key.
            CatalogO.Add(UO);

            return;
        }

        /// <summary>
        /// Mutates the list: blank entries are removed from the end until a non-empty one is
        /// reached.
        /// </summary>
        public bool IsEmpty<T>(List<T> CatalogO)where T : UtilOverrideBase,new()
        {
            if (CollectionHelper.IsNullOrEmpty(CatalogO))
                return true;

            while (CatalogO.Any())
            {
                // Only trailing blanks go. Example: [A, blank, blank] becomes [A] and returns
                // false, while [blank, A] is left unchanged and returns false.
                if (CatalogO[CatalogO.Count - 1].IsEmpty())
                    CatalogO.RemoveAt(CatalogO.Count - 1);
                else
                    break;
            }

            return CollectionHelper.IsNullOrEmpty(CatalogO);
        }
        public override string Save()
        {
            // Each list is checked in its own statement rather than in one short-circuited
            // expression, so every list is trimmed before base.Save serializes it.
            bool empty = IsEmpty(CatalogOverrides);
            bool empty_water = IsEmpty(CatalogOverridesWater);
            bool empty_steam = IsEmpty(CatalogOverridesSteam);
            bool empty_gas = IsEmpty(CatalogOverridesGas);
            bool empty_electric = IsEmpty(CatalogOverridesElectric);
            bool empty_hvac = IsEmpty(CatalogOverridesHVAC);

            // Returning null rather than XML signals that there is nothing to store. A null list
            // stays null.
            if (empty && empty_water && empty_steam && empty_gas && empty_electric && empty_hvac) return null;

            return base.Save();
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class UtilOverrideBase
    {
        /// <summary>
        /// 0 marks an unassigned entry, which lookups may claim. Otherwise it is 1 or 2, as mapped
        /// by the getters and Update overloads.
        /// </summary>
        [XmlElement]
        public byte UtilType { get; set; }
        [XmlElement]
        public int Sequence { get; set; }

        /// <summary>
        /// A plain base instance never counts as empty, so Update always stores it and IsEmpty
        /// never trims it.
        /// </summary>
        public virtual bool IsEmpty()
        {
            return false;
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverrides")]
    public class UtilOverrides : UtilOverrideBase
    {
        [XmlElement]
        public string DrainSize { get; set; }
        [XmlElement]
        public string AFF { get; set; }
        [XmlElement]
        public string ACH { get; set; }

        /// <summary>
        /// Empty only when every field is null, empty or whitespace. The other override types
        /// follow the same rule over their own fields.
        /// </summary>
        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(DrainSize)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;
            if (!string.IsNullOrWhiteSpace(ACH)) return false;

            return true;
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverridesWater")]
    public class UtilOverridesWater : UtilOverrideBase
    {
        [XmlElement]
        public string WaterSize { get; set; }
        [XmlElement]
        public string AFF { get; set; }
        [XmlElement]
        public string ACH { get; set; }

        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(WaterSize)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;
            if (!string.IsNullOrWhiteSpace(ACH)) return false;

            return true;
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverridesSteam")]
    public class UtilOverridesSteam : UtilOverrideBase
    {
        [XmlElement]
        public string SteamSize { get; set; }
        [XmlElement]
        public string AFF { get; set; }
        [XmlElement]
        public string ACH { get; set; }

        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(SteamSize)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;
            if (!string.IsNullOrWhiteSpace(ACH)) return false;

            return true;
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverridesGas")]
    public class UtilOverridesGas : UtilOverrideBase
    {
        [XmlElement]
        public string GasSize { get; set; }
        [XmlElement]
        public string MBTUH { get; set; }
        [XmlElement]
        public string AFF { get; set; }
        [XmlElement]
        public string ACH { get; set; }

        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(GasSize) || !string.IsNullOrWhiteSpace(MBTUH)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;
            if (!string.IsNullOrWhiteSpace(ACH)) return false;

            return true;
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverridesElectric")]
    public class UtilOverridesElectric : UtilOverrideBase
    {
        [XmlElement]
        public string Amps { get; set; }
        [XmlElement]
        public string KW { get; set; }
        [XmlElement]
        public string HP { get; set; }
        [XmlElement]
        public string AFF { get; set; }
        [XmlElement]
        public string ACH { get; set; }

        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(Amps) || !string.IsNullOrWhiteSpace(KW) || !string.IsNullOrWhiteSpace(HP)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;
            if (!string.IsNullOrWhiteSpace(ACH)) return false;

            return true;
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlType("UtilOverridesHVAC")]
    public class UtilOverridesHVAC : UtilOverrideBase
    {
        [XmlElement]
        public string CFM { get; set; }
        [XmlElement]
        public string AFF { get; set; }

        /// <summary>
        /// Unlike the other override types, HVAC has no ACH field, so only CFM and AFF decide
        /// emptiness.
        /// </summary>
        public override bool IsEmpty()
        {
            if (!string.IsNullOrWhiteSpace(CFM)) return false;
            if (!string.IsNullOrWhiteSpace(AFF)) return false;

            return true;
        }
    }

}
