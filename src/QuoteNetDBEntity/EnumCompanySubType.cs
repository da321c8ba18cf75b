/*
 * Eleven company subtypes stored as bytes, Other at 0 through BuyingGroup at 10.
 */
namespace QuoteNetDBEntity
{
	public enum EnumCompanySubType : byte
	{
		Other,
		Dealer,
		Rep,
		Consultant,
		Architect,
		Chain,
		Designer,
		Education,
		Fabricator_Mfr,
		Government,
		BuyingGroup
	}
}
