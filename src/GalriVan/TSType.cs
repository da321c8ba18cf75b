namespace GalriVan
{
	/// <summary>
	/// Kind of an entry in the global name index; stored as one byte, so values must stay fixed.
	/// </summary>
	public enum TSType : byte
	{
		None = 0,
		Item = 1,
		Group = 2
	}
}
