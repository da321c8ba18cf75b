namespace QuoteNetDBEntity
{
	/// <summary>
	/// People types with explicit values: Owner is 3, IT 5, Executive 6, Accounting 7 and
	/// CustomerSvc 58, so 4 is unassigned.
	/// </summary>
	public enum EnumPeopleType : byte
	{
		None,
		Engineering,
		Marketing,
		Owner,
		IT = 5,
		CustomerSvc = 58,
		Executive = 6,
		Accounting = 7
	}
}
