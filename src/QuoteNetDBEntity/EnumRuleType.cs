namespace QuoteNetDBEntity
{
	/// <summary>
	/// Four rule types stored as bytes: Inactive is 0 and the default, and DiscountFrom is 3.
	/// </summary>
	public enum EnumRuleType : byte
	{
		Inactive,
		FreightUpTo,
		FreightFrom,
		DiscountFrom
	}
}
