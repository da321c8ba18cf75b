/*
 * Holds one quote sheet's utility rows, remarks and coded user fields, converts single values
 * between typed fields and pending text, and writes the sheet to XML. FormatValue and ParseValue
 * work on a value plus a text buffer: formatting prefers the text, and parsing moves the text into
 * the value and clears it, but only while ParseFromText is set. AppendToXml walks the groups in a
 * fixed order. For each group it reconciles overrides with XmlSettings, points rows back at this
 * sheet, writes a joined summary through ExportItemList and BuildItemText, then writes one element
 * per row through AddElement. IsValid decides whether AfterImport hands the sheet and its
 * DimensionsText to an import target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;
using QUANOVAN;
using System.Xml.Linq;
using TData;
using ValidationException = System.ComponentModel.DataAnnotations.ValidationException;

namespace SoltaRia
{
    /// <summary>
    /// Sheets are ordered through IComparable by Identifier, then SortOrder. IsValid also serves as
    /// the IValidatable check, with user data excluded.
    /// </summary>
    public class QuoteSheet : IImportable, IComparable<QuoteSheet>, IValidatable
    {
        public bool IsLocked;
        public bool IsDirty;
        /// <summary>
        /// Gates every ParseValue overload and ParseFloatWithNotify. While it is false they return
        /// the incoming value and leave the text buffer alone. The blank-text branches of the two
        /// float parsers are the exception: they run either way.
        /// </summary>
        public bool ParseFromText;
        /// <summary>
        /// Tie-breaker in CompareTo, used only when two sheets share the same Identifier.
        /// </summary>
        public int SortOrder;
        /// <summary>
        /// Primary key of CompareTo. Sheets with different identifiers never reach the SortOrder
        /// comparison.
        /// </summary>
        public Guid Identifier;
        public int Revision;
        /// <summary>
        /// Source of catalog overrides for AppendToXml. When it is null, rows keep whatever
        /// override objects they already hold and nothing is stored back.
        /// </summary>
        public ItemXMLSettings XmlSettings;

        #region Properties

        /// <summary>
        /// The ColumnOrder values on the collection properties run 0 to 10 in the order the
        /// properties are declared.
        /// </summary>
        [ColumnOrder(Order = 0)]
        public JobInfo JobInfo { get; set; }

        [ColumnOrder(Order = 1)]
        public List<QuoteSheetCodedRemark> UserFields { get; set; }

        [ColumnOrder(Order = 2)]
        public List<QuoteSheetRemark> Remarks { get; set; }

        [ColumnOrder(Order = 3)]
        public List<ElectricalItem> ElectricalItems { get; set; }

        [ColumnOrder(Order = 4)]
        public List<WaterItem> WaterItems { get; set; }

        [ColumnOrder(Order = 5)]
        public List<DrainItem> DrainItems { get; set; }

        [ColumnOrder(Order = 6)]
        public List<GasItem> GasItems { get; set; }

        [ColumnOrder(Order = 7)]
        public List<SteamItem> SteamItems { get; set; }

        [ColumnOrder(Order = 8)]
        public List<HvacItem> HvacItems { get; set; }

        [ColumnOrder(Order = 9)]
        public List<DataConnection> DataConnections { get; set; }

        [ColumnOrder(Order = 10)]
        public List<EquipmentDimension> Dimensions { get; set; }

        #endregion

        #region Values

        /// <summary>
        /// Text wins over the numeric value, so text not yet parsed is shown as entered. A zero
        /// value and the text "0.0" both render as empty. Example: (0f, null) gives "", (2.5f,
        /// null) gives 2.5 formatted with the current culture, and (9f, "abc") gives "abc".
        /// </summary>
        public string FormatValue(float pValue, string pText)
        {
            if (!StringHelper.IsNullOrEmpty(pText))
            {
                // Because of TrimEnd, trailing blanks still match, so "0.0  " also renders as
                // empty; leading blanks do not match.
                if (pText.TrimEnd() == "0.0")
                    return "";
                return pText;
            }
            if (pValue == 0f)
                return "";
            return pValue.ToString();
        }

        /// <summary>
        /// Float parser that reports each change of the text buffer through pSetText. Blank or
        /// whitespace text always resolves to 0 with an empty buffer, even when ParseFromText is
        /// false. Unlike ParseValue it never throws: unparsable text stays in the buffer, is
        /// reported, and 0 is returned.
        /// </summary>
        public float ParseFloatWithNotify(float pValue, string pStored, ref string pText, Action<string> pSetText)
        {
            if (string.IsNullOrWhiteSpace(pText))
            {
                pText = "";
                pSetText(pText);
                return 0f;
            }
            if (ParseFromText)
            {
                // Text with a slash or backslash is first tried as a Fraction, and on success the
                // buffer is replaced by the string of its DecimalValue. On failure the text is
                // left for float.TryParse below, which cannot read a slash, so the text is kept
                // and 0 returned.
                if (!StringHelper.IsNullOrEmpty(pText) && (pText.Contains("/") || pText.Contains("\\")))
                {
                    Fraction _fraction;
                    if (Fraction.TryParse(pText, out _fraction))
                        pText = _fraction.DecimalValue.ToString();
                }
                // If the stored text is " 0" (with a leading blank) and the new text is the bare
                // "0", the buffer becomes " 0" again. The method then returns 0 without calling
                // pSetText, so the stored form survives.
                if (pText == "0" && pStored == " 0")
                {
                    pText = " 0";
                    return 0f;
                }
                // float.TryParse accepts leading whitespace, so " 0" parses to 0; the TrimEnd
                // check then catches it and keeps " 0" in the buffer instead of clearing it. Any
                // text that fails to parse is likewise kept and reported, and 0 is returned.
                if (!float.TryParse(pText, out pValue) || pText.TrimEnd() == " 0")
                {
                    pSetText(pText);
                    return 0f;
                }
                // On a successful parse the buffer is emptied and reported. The parsed number has
                // already replaced pValue through the out argument.
                pText = "";
                pSetText(pText);
            }
            // With ParseFromText off, non-blank text is neither parsed nor reported, and the
            // incoming value is returned.
            return pValue;
        }

        /// <summary>
        /// Throwing counterpart of ParseFloatWithNotify. Blank text yields 0 and an empty buffer
        /// regardless of ParseFromText, and fractions are converted the same way, but unparsable
        /// text raises ValidationException.
        /// </summary>
        public float ParseValue(float pValue, ref string pText)
        {
            if (string.IsNullOrWhiteSpace(pText))
            {
                pText = "";
                return 0f;
            }
            if (ParseFromText)
            {
                if (!StringHelper.IsNullOrEmpty(pText) && (pText.Contains("/") || pText.Contains("\\")))
                {
                    Fraction _fraction;
                    if (Fraction.TryParse(pText, out _fraction))
                        pText = _fraction.DecimalValue.ToString();
                }
                // The buffer is cleared before the throw, so after a ValidationException the
                // caller's ref text is already empty and the rejected entry is gone.
                bool _ok = float.TryParse(pText, out pValue);
                pText = "";
                if (!_ok)
                    throw new ValidationException("Invalid value, pls. update");
            }
            return pValue;
        }

        /// <summary>
        /// Non-empty text replaces the stored string. There is no blank or zero handling, so an
        /// empty pValue comes back as is.
        /// </summary>
        public string FormatValue(string pValue, string pText)
        {
            if (!StringHelper.IsNullOrEmpty(pText))
                return pText;
            return pValue;
        }

        /// <summary>
        /// Unlike the numeric overloads nothing is validated here: the text, even null or empty,
        /// becomes the value and the buffer is emptied.
        /// </summary>
        public string ParseValue(string pValue, ref string pText)
        {
            if (ParseFromText)
            {
                pValue = pText;
                pText = "";
            }
            return pValue;
        }

        /// <summary>
        /// Same rule as the float overload without the "0.0" case: text first, and 0 renders as
        /// empty.
        /// </summary>
        public string FormatValue(short pValue, string pText)
        {
            if (!StringHelper.IsNullOrEmpty(pText))
                return pText;
            if (pValue == 0)
                return "";
            return pValue.ToString();
        }

        /// <summary>
        /// There is no blank-text shortcut here. An empty or whitespace buffer fails short.TryParse
        /// and throws, as does anything outside -32768 to 32767, such as "40000". The buffer is
        /// cleared before the throw.
        /// </summary>
        public short ParseValue(short pValue, ref string pText)
        {
            if (ParseFromText)
            {
                bool _ok = short.TryParse(pText, out pValue);
                pText = "";
                if (!_ok)
                    throw new ValidationException("Invalid value, pls. update");
            }
            return pValue;
        }

        /// <summary>
        /// Same rule as the short overload, for Int32 values.
        /// </summary>
        public string FormatValue(int pValue, string pText)
        {
            if (!StringHelper.IsNullOrEmpty(pText))
                return pText;
            if (pValue == 0)
                return "";
            return pValue.ToString();
        }

        /// <summary>
        /// Same as the short overload with the Int32 range; empty text throws rather than yielding
        /// 0.
        /// </summary>
        public int ParseValue(int pValue, ref string pText)
        {
            if (ParseFromText)
            {
                bool _ok = int.TryParse(pText, out pValue);
                pText = "";
                if (!_ok)
                    throw new ValidationException("Invalid value, pls. update");
            }
            return pValue;
        }

        /// <summary>
        /// Without text, true renders as "Y" and false as "N", never as empty.
        /// </summary>
        public string FormatValue(bool pValue, string pText)
        {
            if (!StringHelper.IsNullOrEmpty(pText))
                return pText;
            return pValue ? "Y" : "N";
        }

        /// <summary>
        /// Any text starting with t or y, or exactly "1" or "x", counts as true. Text starting with
        /// f or n, or exactly "0" or "", counts as false. For example "Yes" and "TRUE" give true,
        /// "no" gives false, and "2" throws.
        /// </summary>
        public bool ParseValue(bool pValue, ref string pText)
        {
            if (ParseFromText)
            {
                // The buffer must not be null, because ToLower is called on it directly.
                // Lowercasing makes the prefix checks case-insensitive.
                pText = pText.ToLower();
                if (pText.StartsWith("t") || pText.StartsWith("y") || pText == "1" || pText == "x")
                    pValue = true;
                else if (pText.StartsWith("f") || pText.StartsWith("n") || pText == "0" || pText == "")
                    pValue = false;
                else
                    throw new ValidationException("Invalid value, pls. update");
                // Reached only after a match, so on the throw path the caller's buffer keeps the
                // rejected text, already lowercased.
                pText = "";
            }
            return pValue;
        }

        #endregion

        #region Item Text

        /// <summary>
        /// Flattens one utility group into a single string: the fields of a row are joined with
        /// pSeparator and the rows with pRowSeparator. For example, two gas rows give
        /// "a~b~c~d~code^e~f~g~h~code". The group name is matched after lowercasing and trimming,
        /// so " Hot Water" selects the hot rows, and an unknown name yields "". The selected list
        /// must not be null, since it is enumerated directly.
        /// </summary>
        public string BuildItemText(string pGroup, string pSeparator = "~", string pRowSeparator = "^")
        {
            StringHelper.Split(pGroup, "~", false, true, false, StringComparison.CurrentCulture);
            pGroup = pGroup.ToLower().Trim();

            // Null display values stay null and become empty fields in string.Join; all other
            // values pass through SortHelper.TrimZeros.
            string Clean(string pValue) => pValue == null ? null : SortHelper.TrimZeros(pValue);

            // Projects each row to its field array, joins those fields, then joins the rows, so an
            // empty list gives "".
            string Join<T>(List<T> pRows, Func<T, string[]> pFields)
            {
                return string.Join(pRowSeparator, pRows.Select(r => string.Join(pSeparator, pFields(r))));
            }

            switch (pGroup)
            {
                case "electrical":
                    // Each electrical row has twelve fields. The enabled and locked flags become
                    // "X" only when they equal "Y" exactly, otherwise an empty field, and a null
                    // Tag becomes empty.
                    return Join(ElectricalItems, e => new[]
                    {
                        Clean(e.AmpsDisplay),
                        Clean(e.KwDisplay),
                        Clean(e.HpDisplay),
                        Clean(e.LabelDisplay),
                        Clean(e.PolesDisplay),
                        Clean(e.CircuitsDisplay),
                        e.EnabledFlag == "Y" ? "X" : "",
                        e.LockedFlag == "Y" ? "X" : "",
                        Clean(e.NoteDisplay),
                        Clean(e.RatingDisplay),
                        Clean(e.DeratingDisplay),
                        e.Tag ?? ""
                    });
                case "gas":
                    // The field order is Gas1, Gas4, Gas2, Gas3, which matches the Size, MBTUH,
                    // AFH, ACH order of the per-row XML in AppendToXml.
                    return Join(GasItems, g => new[]
                    {
                        Clean(g.Gas1Display),
                        Clean(g.Gas4Display),
                        Clean(g.Gas2Display),
                        Clean(g.Gas3Display),
                        g.Code ?? ""
                    });
                case "cold water":
                    // Cold rows carry four fields. Hot rows add DepthText as their second field,
                    // so the two water strings differ in field count.
                    return Join(WaterItems.Where(t => !t.IsHot).ToList(), w => new[]
                    {
                        Clean(w.AmountText),
                        Clean(w.PressureText),
                        Clean(w.TemperatureText),
                        w.Code ?? ""
                    });
                case "direct drain":
                    // Direct and indirect drains share one field layout and differ only in the
                    // IsDirect filter.
                    return Join(DrainItems.Where(t => t.IsDirect).ToList(), d => new[]
                    {
                        Clean(d.PrimaryLevelText),
                        Clean(d.SecondaryLevelText),
                        Clean(d.TertiaryLevelText),
                        d.Code ?? ""
                    });
                case "hot water":
                    return Join(WaterItems.Where(t => t.IsHot).ToList(), w => new[]
                    {
                        Clean(w.AmountText),
                        Clean(w.DepthText),
                        Clean(w.PressureText),
                        Clean(w.TemperatureText),
                        w.Code ?? ""
                    });
                case "hvac makeup":
                    // Makeup and exhaust rows share one field layout and differ only in the
                    // IsMakeUp filter.
                    return Join(HvacItems.Where(t => t.IsMakeUp).ToList(), h => new[]
                    {
                        Clean(h.AirflowText),
                        Clean(h.LengthText),
                        Clean(h.HeightText),
                        Clean(h.DepthText),
                        h.Label ?? ""
                    });
                case "hvac exhaust":
                    return Join(HvacItems.Where(t => !t.IsMakeUp).ToList(), h => new[]
                    {
                        Clean(h.AirflowText),
                        Clean(h.LengthText),
                        Clean(h.HeightText),
                        Clean(h.DepthText),
                        h.Label ?? ""
                    });
                case "indirect drain":
                    return Join(DrainItems.Where(t => !t.IsDirect).ToList(), d => new[]
                    {
                        Clean(d.PrimaryLevelText),
                        Clean(d.SecondaryLevelText),
                        Clean(d.TertiaryLevelText),
                        d.Code ?? ""
                    });
                case "steam in":
                    // Inlet rows carry six fields and return rows four; PressureIn and PressureOut
                    // appear only for inlet rows.
                    return Join(SteamItems.Where(t => t.IsInlet).ToList(), s => new[]
                    {
                        Clean(s.StartValueDisplay),
                        Clean(s.PressureInDisplay),
                        Clean(s.PressureOutDisplay),
                        Clean(s.EndValueDisplay),
                        Clean(s.MidValueDisplay),
                        s.Code ?? ""
                    });
                case "steam return":
                    // The first return field goes through SortHelper.TrimZerosSafe directly
                    // instead of Clean, so a null StartValueDisplay is passed to that helper
                    // rather than kept as null.
                    return Join(SteamItems.Where(t => !t.IsInlet).ToList(), s => new[]
                    {
                        SortHelper.TrimZerosSafe(s.StartValueDisplay),
                        Clean(s.EndValueDisplay),
                        Clean(s.MidValueDisplay),
                        s.Code ?? ""
                    });
                // Any other name, including data connections or dimensions, produces no summary
                // text.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Only the upper end is checked: an index at or past the end yields "", while a negative
        /// index still reaches the array and throws.
        /// </summary>
        public static string ArgumentAt(string[] pArgs, int pIndex)
        {
            if (pIndex < pArgs.Length)
                return pArgs[pIndex];
            return "";
        }

        /// <summary>
        /// Runs after an import mapping has filled this sheet. When IsValid(false) holds, the sheet
        /// is not forwarded; otherwise it is added, with its DimensionsText, to the parent if that
        /// parent implements IImportTarget.
        /// </summary>
        void IImportable.AfterImport(ObjectMapping pMapping, ImportType pImportType)
        {
            if (IsValid(false))
                return;

            // A parent of any other type receives nothing, and no error is raised.
            if (pMapping.ParentInstance is IImportTarget)
                (pMapping.ParentInstance as IImportTarget).AddImport(this, DimensionsText());
        }

        /// <summary>
        /// Builds a height x width x length caption from the first dimension only. For example,
        /// Height 30, Depth 24 and Length 36 in a non-centimeter unit give 30"Hx24"Wx36"L, with
        /// Depth printed under the W suffix. A null or empty list, or all three sizes at zero,
        /// yields "".
        /// </summary>
        public string DimensionsText()
        {
            if (!CollectionHelper.IsNullOrEmpty(Dimensions))
            {
                EquipmentDimension _dim = Dimensions[0];
                string _unit;
                // Every dimension type other than Centimeters uses the inch mark.
                if (_dim.DimensionType == QuoteNetDBEntity.EnumDimensionType.Centimeters)
                    _unit = "cm";
                else
                    _unit = "\"";

                if (_dim.Height == 0f && _dim.Depth == 0f && _dim.Length == 0f)
                    return "";

                // Floats are appended with their default ToString, so fractional sizes print with
                // current-culture decimals, such as 30.5.
                string _text = _dim.Height + _unit + "H";
                _text = _text + "x" + _dim.Depth + _unit + "W";
                _text = _text + "x" + _dim.Length + _unit + "L";
                return _text;
            }
            return "";
        }

        #endregion

        #region Interface

        /// <summary>
        /// Orders by Identifier and uses SortOrder only when the Identifiers are equal. pOther must
        /// not be null.
        /// </summary>
        int IComparable<QuoteSheet>.CompareTo(QuoteSheet pOther)
        {
            int _result = Identifier.CompareTo(pOther.Identifier);
            if (_result == 0)
                _result = SortOrder.CompareTo(pOther.SortOrder);
            return _result;
        }

        /// <summary>
        /// Interface callers always get the check without user data.
        /// </summary>
        bool IValidatable.IsValid()
        {
            return IsValid(false);
        }

        /// <summary>
        /// Returns false as soon as DataConnections, Dimensions or any utility list has an entry,
        /// or when the remarks or UserFields fail CollectionHelper.AreValid. It returns true only
        /// when every one of those lists is null or empty and both validity checks pass.
        /// </summary>
        public bool IsValid(bool pIncludeUserData = false)
        {
            if (!CollectionHelper.IsNullOrEmpty(DataConnections))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(Dimensions))
                return false;

            // With user data included, remarks of type UserEquip are left out of the validity
            // check; without it, every remark is checked.
            if (pIncludeUserData)
            {
                if (Remarks != null 
                    && !CollectionHelper.AreValid(Remarks.Where(r => r.RemarkType != QuoteNetDBEntity.EnumUtilRemarkType.UserEquip).ToList()))
                    return false;
            }
            else if (Remarks != null && !CollectionHelper.AreValid(Remarks))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(ElectricalItems))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(HvacItems))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(DrainItems))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(GasItems))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(SteamItems))
                return false;

            if (!CollectionHelper.IsNullOrEmpty(WaterItems))
                return false;

            // UserFields is passed to AreValid without the null check that Remarks gets.
            if (!CollectionHelper.AreValid(UserFields))
                return false;

            return true;
        }

        /// <summary>
        /// Writes every utility group to pParent. Owner and UtilityOverride are set on each item
        /// before BuildItemText runs through ExportItemList, so the summary text sees the
        /// overrides. An override edited on a row that XmlSettings does not hold yet is first
        /// stored there under the row's key.
        /// </summary>
        public void AppendToXml(XElement pParent, bool pIncludeUserData = false)
        {
            #region Remarks
            // Remarks are written one element each, in list order, directly under pParent.
            if (Remarks != null)
            {
                string label = "";
                foreach (QuoteSheetRemark item in Remarks)
                {
                    switch (item.RemarkType)
                    {
                        // Category remarks get their own element name and skip the shared Add
                        // below through continue.
                        case QuoteNetDBEntity.EnumUtilRemarkType.Category:
                            pParent.Add(new XElement("Category", item.RemarkText));
                            continue;
                        case QuoteNetDBEntity.EnumUtilRemarkType.UserElectrical:
                            label = "UserElectricalRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.UserEquip:
                            label = "UserEquipmentRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.UserHVAC:
                            label = "UserHVACRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.UserPlumbing:
                            label = "UserPlumbingRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.UserRefrigeration:
                            label = "UserRefrigerationRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.Electrical:
                            label = "ElecRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.Equip:
                            label = "EquipRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.HVAC:
                            label = "HVACRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.Plumbing:
                            label = "PlumbRemarks";
                            break;
                        case QuoteNetDBEntity.EnumUtilRemarkType.Refrigeration:
                            label = "RefrigerationRemarks";
                            break;
                        // Unmapped remark types are dropped. The continue also keeps the previous
                        // remark's label from being reused.
                        default:
                            continue;
                    }
                    pParent.Add(new XElement(label, item.RemarkText));
                }
            }
            #endregion

            #region Electrical
            if (ElectricalItems != null)
            {
                foreach (ElectricalItem electrical in ElectricalItems)
                {
                    if (XmlSettings != null)
                    {
                        // Order matters here: the row's current override is handed to Update
                        // before GetUtilOverrideElectric is read back by Index. The value read
                        // back therefore reflects what was just stored.
                        StoreOverride(XmlSettings.CatalogOverridesElectric, electrical.Electric, electrical.Index, o => XmlSettings.Update(o, electrical.Index));
                        electrical.Electric = XmlSettings.GetUtilOverrideElectric(electrical.Index, true);
                    }
                    electrical.Book = this;
                }
                // The summary is written before the per-row elements, so an element named
                // electrical precedes ColElec in the output.
                ExportItemList(pParent, "electrical");

                // Each row element lists every field tag, because AddElement writes an empty tag
                // for null, false, zero, "" or "0".
                List<XElement> _colE = new List<XElement>();

                foreach (ElectricalItem electrical in ElectricalItems)
                {
                    XElement _e = new XElement("ElecItem");
                    // The User tag exists only when pIncludeUserData is set; a false IsOverridden
                    // then still writes an empty User element.
                    if (pIncludeUserData)
                        AddElement(_e, "Elec.User", electrical.IsOverridden);
                    AddElement(_e, "Elec.Amps", electrical.AmpsDisplay);
                    AddElement(_e, "Elec.KW", electrical.KwDisplay);
                    AddElement(_e, "Elec.HP", electrical.HpDisplay);
                    AddElement(_e, "Elec.Volts", electrical.LabelDisplay);
                    AddElement(_e, "Elec.Phase", electrical.PolesDisplay);
                    AddElement(_e, "Elec.Hertz", electrical.CircuitsDisplay);
                    AddElement(_e, "Elec.DEC", electrical.EnabledFlag);
                    AddElement(_e, "Elec.CordPlug", electrical.LockedFlag);
                    AddElement(_e, "Elec.NEMA", electrical.NoteDisplay);
                    AddElement(_e, "Elec.AFH", electrical.RatingDisplay);
                    AddElement(_e, "Elec.ACH", electrical.DeratingDisplay);
                    AddElement(_e, "Elec.RoughIn", electrical.Tag);
                    AddElement(_e, "Elec.BTU", electrical.PositionDisplay);
                    _colE.Add(_e);
                }
                // ColElec is added only when at least one row exists, so an empty list leaves no
                // wrapper element.
                if (!CollectionHelper.IsNullOrEmpty(_colE))
                    pParent.Add(new XElement("ColElec", _colE));
            }

            #endregion

            #region Water
            // Hot and cold rows share WaterItems and are split by IsHot into the hotwater and
            // coldwater summaries and the ColHot and ColCold lists.
            if (WaterItems != null)
            {
                foreach (WaterItem water in WaterItems)
                {
                    if (XmlSettings != null)
                    {
                        // Water overrides are keyed by Position and stored separately for hot and
                        // cold through the IsHot argument.
                        StoreOverride(XmlSettings.CatalogOverridesWater, water.OverrideWater, water.Position, o => XmlSettings.Update(o, water.IsHot, water.Position));
                        water.OverrideWater = XmlSettings.GetUtilOverrideWater(water.Position, true, water.IsHot);
                    }
                    water.SheetRef = this;
                }

                ExportItemList(pParent, "hot water");
                ExportItemList(pParent, "cold water");

                List<XElement> _colHWRaw = new List<XElement>();
                List<XElement> _colCWRaw = new List<XElement>();

                foreach (WaterItem water in WaterItems)
                {
                    XElement element;
                    string prefix;
                    if (water.IsHot)
                    {
                        element = new XElement("HotItem");
                        prefix = "Hot.";
                    }
                    else
                    {
                        element = new XElement("ColdItem");
                        prefix = "Cold.";
                    }
                    if (pIncludeUserData)
                        AddElement(element, prefix + "User", water.UseDraft);
                    AddElement(element, prefix + "Size", water.AmountText);
                    // GPH exists only on hot rows, mirroring the extra DepthText field in the
                    // hot-water summary.
                    if (water.IsHot)
                        AddElement(element, prefix + "GPH", water.DepthText);
                    AddElement(element, prefix + "AFH", water.PressureText);
                    AddElement(element, prefix + "ACH", water.TemperatureText);
                    AddElement(element, prefix + "RoughIn", water.Code);

                    if (water.IsHot)
                        _colHWRaw.Add(element);
                    else
                        _colCWRaw.Add(element);
                }
                if (!CollectionHelper.IsNullOrEmpty(_colHWRaw))
                    pParent.Add(new XElement("ColHot", _colHWRaw));

                if (!CollectionHelper.IsNullOrEmpty(_colCWRaw))
                    pParent.Add(new XElement("ColCold", _colCWRaw));
            }
            #endregion

            #region Drains
            if (DrainItems != null)
            {
                foreach (DrainItem drain in DrainItems)
                {
                    if (XmlSettings != null)
                    {
                        // Drain overrides go to CatalogOverrides, keyed by Slot and split by
                        // IsDirect.
                        StoreOverride(XmlSettings.CatalogOverrides, drain.Overrides, drain.Slot, o => XmlSettings.Update(o, drain.IsDirect, drain.Slot));
                        drain.Overrides = XmlSettings.GetUtilOverride(drain.Slot, true, drain.IsDirect);
                    }
                    drain.Model = this;
                }
                // Spaces are removed from the group names, so these summaries appear as
                // directdrain and indirectdrain.
                ExportItemList(pParent, "direct drain");
                ExportItemList(pParent, "indirect drain");

                List<XElement> _colDRRaw = new List<XElement>();
                List<XElement> _colDIRaw = new List<XElement>();

                foreach (DrainItem drain in DrainItems)
                {
                    // Override and Owner are set again here with the same GetUtilOverride call as the loop above.
                    if (XmlSettings != null)
                        drain.Overrides = XmlSettings.GetUtilOverride(drain.Slot, true, drain.IsDirect);
                    drain.Model = this;

                    XElement element;
                    string prefix;
                    if (drain.IsDirect)
                    {
                        element = new XElement("DirectItem");
                        prefix = "Direct.";
                    }
                    else
                    {
                        element = new XElement("IndirectItem");
                        prefix = "Indirect.";
                    }
                    if (pIncludeUserData)
                        AddElement(element, prefix + "User", drain.UseOverride);
                    AddElement(element, prefix + "Size", drain.PrimaryLevelText);
                    AddElement(element, prefix + "AFH", drain.SecondaryLevelText);
                    AddElement(element, prefix + "ACH", drain.TertiaryLevelText);
                    AddElement(element, prefix + "RoughIn", drain.Code);

                    if (drain.IsDirect)
                        _colDRRaw.Add(element);
                    else
                        _colDIRaw.Add(element);
                }
                if (!CollectionHelper.IsNullOrEmpty(_colDRRaw))
                    pParent.Add(new XElement("ColDirect", _colDRRaw));

                if (!CollectionHelper.IsNullOrEmpty(_colDIRaw))
                    pParent.Add(new XElement("ColIndirect", _colDIRaw));
            }
            #endregion

            #region Steam
            if (SteamItems != null)
            {
                foreach (SteamItem steam in SteamItems)
                {
                    if (XmlSettings != null)
                    {
                        // Steam overrides are keyed by Index and split by IsInlet.
                        StoreOverride(XmlSettings.CatalogOverridesSteam, steam.Overrides, steam.Index, o => XmlSettings.Update(o, steam.IsInlet, steam.Index));
                        steam.Overrides = XmlSettings.GetUtilOverrideSteam(steam.Index, true, steam.IsInlet);
                    }
                    steam.Network = this;
                }
                ExportItemList(pParent, "steam in");
                ExportItemList(pParent, "steam return");

                List<XElement> _colReturnRaw = new List<XElement>();
                List<XElement> _colInletRaw = new List<XElement>();

                foreach (SteamItem steam in SteamItems)
                {
                    XElement element;
                    string prefix;
                    if (steam.IsInlet)
                    {
                        element = new XElement("ItemInlet");
                        prefix = "Inlet.";
                    }
                    else
                    {
                        element = new XElement("ReturnItem");
                        prefix = "Return.";
                    }
                    if (pIncludeUserData)
                        AddElement(element, prefix + "User", steam.UseDraft);
                    AddElement(element, prefix + "Size", steam.StartValueDisplay);
                    if (steam.IsInlet)
                    {
                        AddElement(element, prefix + "LBHR", steam.PressureInDisplay);
                        AddElement(element, prefix + "PSIG", steam.PressureOutDisplay);
                    }
                    AddElement(element, prefix + "AFH", steam.EndValueDisplay);
                    AddElement(element, prefix + "ACH", steam.MidValueDisplay);
                    AddElement(element, prefix + "RoughIn", steam.Code);

                    if (steam.IsInlet)
                        _colInletRaw.Add(element);
                    else
                        _colReturnRaw.Add(element);
                }
                // ColReturn is appended before ColInlet, the reverse of the steamin then
                // steamreturn summary order above.
                if (!CollectionHelper.IsNullOrEmpty(_colReturnRaw))
                    pParent.Add(new XElement("ColReturn", _colReturnRaw));

                if (!CollectionHelper.IsNullOrEmpty(_colInletRaw))
                    pParent.Add(new XElement("ColInlet", _colInletRaw));

            }
            #endregion

            #region Gas
            if (GasItems != null)
            {
                foreach (GasItem gas in GasItems)
                {
                    if (XmlSettings != null)
                    {
                        // Gas has a single list, so Update gets only LineNumber with no subgroup
                        // flag.
                        StoreOverride(XmlSettings.CatalogOverridesGas, gas.Overrides, gas.LineNumber, o => XmlSettings.Update(o, gas.LineNumber));
                        gas.Overrides = XmlSettings.GetUtilOverrideGas(gas.LineNumber, true);
                    }
                    gas.Document = this;
                }
                ExportItemList(pParent, "gas");

                List<XElement> _colG = new List<XElement>();

                foreach (GasItem gas in GasItems)
                {
                    XElement _g = new XElement("GasItem");
                    if (pIncludeUserData)
                        AddElement(_g, "Gas.User", gas.EditedEnabled);
                    AddElement(_g, "Gas.Size", gas.Gas1Display);
                    AddElement(_g, "Gas.MBTUH", gas.Gas4Display);
                    AddElement(_g, "Gas.AFH", gas.Gas2Display);
                    AddElement(_g, "Gas.ACH", gas.Gas3Display);
                    AddElement(_g, "Gas.RoughIn", gas.Code);
                    _colG.Add(_g);
                }
                if (!CollectionHelper.IsNullOrEmpty(_colG))
                    pParent.Add(new XElement("ColGas", _colG));
            }
            #endregion

            #region HVAC
            if (HvacItems != null)
            {
                foreach (HvacItem hvac in HvacItems)
                {
                    if (XmlSettings != null)
                    {
                        // HVAC overrides are keyed by Position and split by IsMakeUp.
                        StoreOverride(XmlSettings.CatalogOverridesHVAC, hvac.UtilOverride, hvac.Position, o => XmlSettings.Update(o, hvac.IsMakeUp, hvac.Position));
                        hvac.UtilOverride = XmlSettings.GetUtilOverrideHVAC(hvac.Position, true, hvac.IsMakeUp);
                    }
                    hvac.owner = this;
                }
                // The exhaust summary precedes the makeup summary, but below ColHVM is added
                // before ColHVE.
                ExportItemList(pParent, "hvac exhaust");
                ExportItemList(pParent, "hvac makeup");

                List<XElement> _colVERaw = new List<XElement>();
                List<XElement> _colVMRaw = new List<XElement>();

                foreach (HvacItem hvac in HvacItems)
                {
                    XElement element;
                    string prefix;
                    if (hvac.IsMakeUp)
                    {
                        element = new XElement("HVMItem");
                        prefix = "HVM.";
                    }
                    else
                    {
                        element = new XElement("HVEItem");
                        prefix = "HVE.";
                    }
                    if (pIncludeUserData)
                        AddElement(element, prefix + "User", hvac.IsDetailed);
                    AddElement(element, prefix + "DuctSize", hvac.AirflowText);
                    AddElement(element, prefix + "CFM", hvac.LengthText);
                    AddElement(element, prefix + "SPWG", hvac.HeightText);
                    AddElement(element, prefix + "AFH", hvac.DepthText);
                    AddElement(element, prefix + "RoughIn", hvac.Label);

                    if (hvac.IsMakeUp)
                        _colVMRaw.Add(element);
                    else
                        _colVERaw.Add(element);
                }
                if (!CollectionHelper.IsNullOrEmpty(_colVMRaw))
                    pParent.Add(new XElement("ColHVM", _colVMRaw));
                if (!CollectionHelper.IsNullOrEmpty(_colVERaw))
                    pParent.Add(new XElement("ColHVE", _colVERaw));
            }
            #endregion

            #region User Labels
            if (UserFields != null)
            {
                foreach (QuoteSheetCodedRemark userField in UserFields)
                {
                    // Each coded remark writes two elements, UserLabel plus Code with LookupText
                    // and UserData plus Code with FallbackText, even when the texts are empty.
                    // Code becomes part of the element name, so it must keep the name a valid XML
                    // name or XElement construction throws.
                    pParent.Add(new XElement("UserLabel" + userField.Code, userField.LookupText));
                    pParent.Add(new XElement("UserData" + userField.Code, userField.FallbackText));
                }
            }
            #endregion

            #region Data Items
            // Data connections have no overrides or summary text; the owner is set in the same
            // loop that writes each element.
            if (DataConnections != null)
            {
                List<XElement> _colRaw = new List<XElement>();
                foreach (DataConnection _item in DataConnections)
                {
                    _item.owner = this;
                    XElement _itemX = new XElement("DataConnectionItem");
                    if (pIncludeUserData)
                        AddElement(_itemX, "Data.User", _item.IsDetailed);
                    AddElement(_itemX, "Data.Connection", _item.CodeText);
                    AddElement(_itemX, "Data.DedicatedCircuits", _item.QuantityText);
                    AddElement(_itemX, "Data.UPS", _item.RankText);
                    AddElement(_itemX, "Data.EmergencyPower", _item.WeightText);
                    _colRaw.Add(_itemX);
                }

                if (!CollectionHelper.IsNullOrEmpty(_colRaw))
                    pParent.Add(new XElement("ColData", _colRaw));
            }
            #endregion

            #region Dimension Items
            // Dimensions are written as rows only; DimensionsText is not used here.
            if (Dimensions != null)
            {
                List<XElement> _colRaw = new List<XElement>();
                foreach (EquipmentDimension _item in Dimensions)
                {
                    _item.Owner = this;
                    XElement _itemX = new XElement("DimensionItem");
                    if (pIncludeUserData)
                        AddElement(_itemX, "Dimension.User", _item.IsUserDefined);
                    AddElement(_itemX, "Dimension.EquipmentDimensions", _item.EquipmentDimensionsText);
                    AddElement(_itemX, "Dimension.DimensionType", _item.DimensionTypeText);
                    AddElement(_itemX, "Dimension.Packaging", _item.PackagingText);
                    AddElement(_itemX, "Dimension.Length", _item.LengthText);
                    AddElement(_itemX, "Dimension.Depth", _item.DepthText);
                    AddElement(_itemX, "Dimension.Height", _item.HeightText);
                    AddElement(_itemX, "Dimension.Weight", _item.WeightText);
                    AddElement(_itemX, "Dimension.Cube", _item.CubeText);
                    _colRaw.Add(_itemX);
                }

                if (!CollectionHelper.IsNullOrEmpty(_colRaw))
                    pParent.Add(new XElement("ColDimension", _colRaw));
            }
            #endregion
        }
        /// <summary>
        /// Hands a row's override to pUpdate when the stored list does not hold it yet; Update
        /// keeps it unless it is blank.
        /// </summary>
        void StoreOverride<T>(List<T> pStored, T pOverride, int pKey, Action<T> pUpdate) where T : UtilOverrideBase
        {
            // A row without its key yet (0 or -1) stores nothing: a stored override without a
            // positive key would be handed to the next row that asks.
            if (pOverride != null && pKey > 0 && (pStored == null || !pStored.Contains(pOverride)))
                pUpdate(pOverride);
        }
        /// <summary>
        /// Writes the group's summary under an element named after pGroup with spaces removed, so
        /// "hot water" becomes hotwater. Nothing is written when the summary is empty.
        /// BuildItemText lowercases its own copy of the name, but the element name keeps the
        /// caller's casing.
        /// </summary>
        public void ExportItemList(XElement pParent, string pGroup)
        {
            var text = BuildItemText(pGroup);
            if (!StringHelper.IsNullOrEmpty(text))
                pParent.Add(new XElement(pGroup.Replace(" ", ""), text));
        }

        /// <summary>
        /// Guarantees that the tag is present: when TryAddElement declines the value, an empty
        /// element with the same name is added instead. For example, "0" for Elec.Amps gives an
        /// empty Elec.Amps element.
        /// </summary>
        public void AddElement(XElement pElement, string pName, object pValue)
        {
            if (!TryAddElement(pElement, pName, pValue))
                pElement.Add(new XElement(pName, ""));
        }
        /// <summary>
        /// Adds pName with pValue only when the value counts as present. It returns false for null,
        /// false, and a zero byte, float or short, and for "" and "0". Types are matched by runtime
        /// type name, so Int32, Double and other types fall to the default branch and are always
        /// written, even when they are 0.
        /// </summary>
        public bool TryAddElement(XElement pElement, string pName, object pValue)
        {
            if (pValue == null)
                return false;

            switch (pValue.GetType().Name)
            {
                case "Boolean":
                    // Only true is written; XElement renders it as the text true.
                    if (((bool)pValue) != true)
                        return false;
                    break;
                case "Byte":
                    if (((byte)pValue) == 0)
                        return false;
                    break;
                case "Single":
                    if (((float)pValue) == 0)
                        return false;
                    break;
                case "Int16":
                    if (((short)pValue) == 0)
                        return false;
                    break;
                case "String":
                    // Only the exact strings "" and "0" are suppressed; "0.0" or " 0" are written
                    // as they are.
                    if (((string)pValue) == "" || ((string)pValue) == "0")
                        return false;
                    break;
                default:
                    break;
            }

            // XElement converts the value to its text form, for example a float 2.5 or a bool
            // true.
            pElement.Add(new XElement(pName, pValue));
            return true;
        }
        #endregion

    }
}
