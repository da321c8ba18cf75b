/*
 * Byte output target that takes one value, a whole array or a slice, and exposes Size and Flush.
 */
namespace SQZip
{
	public interface IByteSink
	{
		long Size
		{
			get;
		}

		void Flush();
		void Write(int bval);

		void Write(byte[] buffer);

		void Write(byte[] buf, int off, int len);
	}
}
