using System.IO;
using System.IO.Compression;

namespace GalriVan
{
	/// <summary>
	/// Reads one block written by BlockWriter; compressed must match the flag given to ToArray.
	/// </summary>
	public class BlockReader : BinaryReader
	{
		public BlockReader(byte[] data, bool compressed)
			: base(compressed ? (Stream)new DeflateStream(new MemoryStream(data), CompressionMode.Decompress) : new MemoryStream(data))
		{
		}

		public int ReadCount()
		{
			return Read7BitEncodedInt();
		}
	}
}
