/*
 * Sixteen company types numbered implicitly, FoodManufacturers at 0 through OBRINIAManufacturer at
 * 15, so adding a member midway shifts later values.
 */
namespace QuoteNetDBEntity
{
	public enum EnumCompanyType : byte
	{
		FoodManufacturers,
		FoodWholeSalers,
		Consultant,
		Customer,
		Dealer,
		MarketingAgencies,
		IndustrialAgentsReps,
		Manufacturer,
		Rep,
		ServiceAgent,
		Hotels,
		Other,
		Restaurants,
		Demo,
		OBRINIACustomer,
		OBRINIAManufacturer
	}
}
