/*
 * Two HVAC kinds stored in one byte: MakeUp is 0 and Exhaust is 1.
 */
namespace QuoteNetDBEntity
{
	public enum EnumHVACType : byte
	{
		MakeUp,
		Exhaust
	}
}
