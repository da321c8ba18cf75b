/*
 * Two format codes stored in one byte: USA is 0 and Other is 1.
 */
namespace QuoteNetDBEntity
{
	public enum EnumFormatCode : byte
	{
		USA,
		Other
	}
}
