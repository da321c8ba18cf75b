namespace QuoteNetDBEntity
{
	/// <summary>
	/// Thirteen media kinds stored as bytes, numbered implicitly from Logo at 0 through RevitSymbol
	/// at 12.
	/// </summary>
	public enum EnumMediaType : byte
	{
		Logo,
		Picture,
		GroupPicture,
		Cutsheet,
		Warranty,
		DocLink,
		Thumb,
		ThumbFromPDF,
		PictureFromPDF,
		Video,
		PersonPicture,
		Symbol,
		RevitSymbol
	}
}
