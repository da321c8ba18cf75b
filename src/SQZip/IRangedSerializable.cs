using GalriVan;

namespace SQZip
{
	/// <summary>
	/// A value that can write itself to an archive record and read itself back, and can give the
	/// lowest and highest values of its type, used as open range bounds.
	/// </summary>
	public interface IRangedSerializable
	{
		DynamicComparable CreateMaxValue();

		DynamicComparable CreateMinValue();

		void Write(ZipWriter writer);

		void Read(ZipReader reader);
	}
}
