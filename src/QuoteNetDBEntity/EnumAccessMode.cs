/*
 * Five access modes stored as bytes, numbered 0 through 4 in declared order.
 */
namespace QuoteNetDBEntity
{
	public enum EnumAccessMode : byte
	{
		NoEdits,
		CompanyEditor_OwnPerson,
		EditPrivate,
		EditPublic,
		AddPriveMFR
	}
}
