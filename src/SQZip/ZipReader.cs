using System.IO;

namespace SQZip
{
	/// <summary>
	/// Reads what ZipWriter writes: UTF-8 strings, 7-bit lengths and length-prefixed byte blocks.
	/// </summary>
	public class ZipReader : BinaryReader
	{
		public ZipReader(byte[] data) : base(new MemoryStream(data), System.Text.Encoding.UTF8)
		{
		}

		public ZipReader(Stream stream) : base(stream, System.Text.Encoding.UTF8)
		{
		}

		/// <summary>A block written by ZipWriter.WriteBytes; a null block reads back empty.</summary>
		public byte[] ReadBytes()
		{
			return ReadBytes(ReadLength());
		}

		public int ReadLength()
		{
			return Read7BitEncodedInt();
		}
	}
}
