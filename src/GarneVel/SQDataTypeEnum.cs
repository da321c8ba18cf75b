namespace GarneVel
{
	/// <summary>
	/// Data type of a serialized property. The values 1 to 16 double as the type tags written
	/// before a Nullable value, and the diff records use XClass (51) and XList (52) as their
	/// "object follows" and "list diff follows" markers, so none of these values may change.
	/// </summary>
	public enum SQDataTypeEnum : byte
	{
		None = 0,
		TBoolean = 1,
		TByte = 2,
		TChar = 3,
		TDecimal = 4,
		TDouble = 5,
		TFloat = 6,
		TInt = 7,
		TLong = 8,
		TSByte = 9,
		TShort = 10,
		TString = 11,
		TUInt = 12,
		TULong = 13,
		TUShort = 14,
		TGuid = 15,
		TDateTime = 16,
		TNullable = 50,
		XClass = 51,
		XList = 52
	}
}
