/*
 * Item kinds where ProductFromConfig is fixed at 4, so values 2 and 3 are unassigned.
 */
namespace QuoteNetDBEntity
{
	public enum EnumItemType : byte
	{
		Product,
		Accessory,
		ProductFromConfig = 4
	}
}
