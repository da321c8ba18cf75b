/*
 * Two drain kinds stored in one byte: Direct is 0 and Indirect is 1.
 */
namespace QuoteNetDBEntity
{
	public enum EnumDrainType : byte
	{
		Direct,
		Indirect
	}
}
