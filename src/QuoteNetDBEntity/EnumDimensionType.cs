/*
 * Six length units stored as bytes, Inches at 0 through Yard at 5.
 */
namespace QuoteNetDBEntity
{
	public enum EnumDimensionType : byte
	{
		Inches,
		Centimeters,
		Millimeters,
		Meters,
		Feet,
		Yard
	}
}
