using System.IO;
using System.IO.Compression;

namespace GalriVan
{
	/// <summary>
	/// Builds one block of the index store in memory; counts use the 7-bit encoding.
	/// </summary>
	public class BlockWriter : BinaryWriter
	{
		public BlockWriter() : base(new MemoryStream())
		{
		}

		public void WriteCount(int value)
		{
			Write7BitEncodedInt(value);
		}

		/// <summary>The bytes written so far, deflated when compress is set (read them with a BlockReader set the same way).</summary>
		public byte[] ToArray(bool compress)
		{
			Flush();
			byte[] data = ((MemoryStream)BaseStream).ToArray();
			if (!compress)
				return data;
			MemoryStream packed = new MemoryStream();
			using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Compress, true))
				deflate.Write(data, 0, data.Length);
			return packed.ToArray();
		}
	}
}
