/*
 * Four association kinds stored as bytes, numbered from Item at 0 through Person at 3.
 */
namespace QuoteNetDBEntity
{
	public enum MediaAssociationType : byte
	{
		Item,
		Manufacturer,
		Project,
		Person
	}
}
