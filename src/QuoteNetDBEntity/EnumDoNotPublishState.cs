/*
 * Two publish states: Publish is 0, and so the enum's default, while Hide is 1.
 */
namespace QuoteNetDBEntity
{
	public enum EnumDoNotPublishState : byte
	{
		Publish,
		Hide
	}
}
