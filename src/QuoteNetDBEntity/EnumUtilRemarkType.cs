/*
 * Remark types where each User entry equals its base entry plus 10, e.g. Electrical 1 pairs with
 * UserElectrical 11, and 10 is unassigned.
 */
namespace QuoteNetDBEntity
{
	public enum EnumUtilRemarkType : byte
	{
		Category,
		Electrical,
		Plumbing,
		HVAC,
		Equip,
		Refrigeration,
		Electrical2,
		Plumbing2,
		HVAC2,
		Data,
		UserElectrical = 11,
		UserPlumbing,
		UserHVAC,
		UserEquip,
		UserRefrigeration,
		UserElectrical2,
		UserPlumbing2,
		UserHVAC2,
		UserData
	}
}
