/*
 * Compression methods with explicit, non-contiguous byte codes, so casting a stored code keeps its
 * number.
 */
namespace SQZip
{
	public enum CompressionMethod : byte
	{
		Stored = 0,
		Deflated = 8,
		Deflate64 = 9,
		BZip2 = 11,
		WinZipAES = 99
	}
}
