namespace QuoteNetDBEntity
{
	/// <summary>
	/// Two steam kinds stored in one byte: Inlet is 0 and Return is 1.
	/// </summary>
	public enum EnumSteamType : byte
	{
		Inlet,
		Return
	}
}
