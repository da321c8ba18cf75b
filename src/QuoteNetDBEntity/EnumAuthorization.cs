/*
 * Eight authorization levels stored as bytes, Demo at 0 through OwnCompany at 7.
 */
namespace QuoteNetDBEntity
{
	public enum EnumAuthorization : byte
	{
		Demo,
		User,
		PowerUser,
		Admin,
		Supervisor,
		Restricted,
		Private,
		OwnCompany
	}
}
