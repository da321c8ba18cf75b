namespace QuoteNetDBEntity
{
	/// <summary>
	/// Nine subtypes stored as bytes, numbered implicitly from Main at 0 through Detail at 8.
	/// </summary>
	public enum EnumSubType : byte
	{
		Main,
		Elevation,
		Plan,
		IsoMetric3D,
		Side,
		RoomCard,
		FromPDF,
		Back,
		Detail
	}
}
