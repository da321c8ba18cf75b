/*
 * Twenty-one index node kinds numbered implicitly, Root at 0 through TextSearchModels at 20, so
 * inserting a member shifts every later value.
 */
namespace QuoteNetDBEntity
{
	public enum EnumIndexType : byte
	{
		Root,
		Category,
		Property,
		Value,
		Brand,
		SubCategory,
		Contacts,
		CompanyType,
		CompanyLocation,
		Folders,
		Manufacturers,
		Customers,
		SalesPersons,
		PManufacturers,
		PShipping,
		PFreight,
		PRooms,
		PDepartment,
		PDFId,
		OrderGuide,
		TextSearchModels
	}
}
