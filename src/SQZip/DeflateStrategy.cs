/*
 * Three deflate strategies stored as bytes, numbered from Default at 0 through HuffmanOnly at 2.
 */
namespace SQZip
{
	public enum DeflateStrategy : byte
	{
		Default,
		Filtered,
		HuffmanOnly
	}
}
