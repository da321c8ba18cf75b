/*
 * Contract for objects that read themselves from a ZipReader and write themselves to a ZipWriter.
 */
namespace SQZip
{
	public interface IArchiveSerializer
	{
		void Read(ZipReader rd);

		void Write(ZipWriter wr);
	}
}
