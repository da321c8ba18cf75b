/*
 * Five friend statuses: None is 0 and the default, and InviteCompany is 4.
 */
namespace QuoteNetDBEntity
{
	public enum EnumFriendStatus : byte
	{
		None,
		Accepted,
		Block,
		Invite,
		InviteCompany
	}
}
