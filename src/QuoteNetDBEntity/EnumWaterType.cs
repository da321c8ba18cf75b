namespace QuoteNetDBEntity
{
	/// <summary>
	/// Two water kinds stored in one byte: Hot is 0 and Cold is 1.
	/// </summary>
	public enum EnumWaterType : byte
	{
		Hot,
		Cold
	}
}
