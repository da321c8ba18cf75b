using System;
using Newtonsoft.Json;
using QuoteNetDBEntity;

namespace SoltaRia
{
    /// <summary>
    /// A quote-sheet row for the equipment's size, kept on a DimensionDetail record: Length, Depth
    /// and Height in their columns, the packaging in Label, the weight in Width and the cube in
    /// Area.
    /// </summary>
    public class EquipmentDimension
    {
        internal QuoteSheet Owner;
        public DimensionDetail Detail;
        public bool IsUserDefined;

        public EquipmentDimension() : this(null, new DimensionDetail())
        {
        }

        public EquipmentDimension(QuoteSheet owner, DimensionDetail detail)
        {
            Owner = owner;
            Detail = detail;
        }

        public EnumDimensionType DimensionType { get { return Detail.DimensionType; } set { Detail.DimensionType = value; } }
        public float Length { get { return Convert.ToSingle(Detail.Length); } set { Detail.Length = value; } }
        public float Depth { get { return Convert.ToSingle(Detail.Depth); } set { Detail.Depth = value; } }
        public float Height { get { return Convert.ToSingle(Detail.Height); } set { Detail.Height = value; } }

        /// <summary>
        /// Height x depth x length with the unit, e.g. 30"Hx24"Wx48"L, or "" when all three are
        /// zero.
        /// </summary>
        [JsonIgnore]
        public string EquipmentDimensionsText
        {
            get
            {
                if (Height == 0f && Depth == 0f && Length == 0f)
                    return "";
                string _unit = DimensionType == EnumDimensionType.Centimeters ? "cm" : "\"";
                return Height + _unit + "Hx" + Depth + _unit + "Wx" + Length + _unit + "L";
            }
        }

        [JsonIgnore] public string DimensionTypeText { get { return DimensionType.ToString(); } }
        [JsonIgnore] public string PackagingText { get { return Detail.Label ?? ""; } }
        [JsonIgnore] public string LengthText { get { return Owner.FormatValue(Length, null); } }
        [JsonIgnore] public string DepthText { get { return Owner.FormatValue(Depth, null); } }
        [JsonIgnore] public string HeightText { get { return Owner.FormatValue(Height, null); } }
        [JsonIgnore] public string WeightText { get { return Owner.FormatValue(Convert.ToSingle(Detail.Width), null); } }
        [JsonIgnore] public string CubeText { get { return Owner.FormatValue(Convert.ToSingle(Detail.Area), null); } }
    }
}
