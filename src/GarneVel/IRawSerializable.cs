namespace GarneVel
{
	/// <summary>
	/// An object that turns itself into a block of bytes; the writer puts a 7-bit length in front
	/// of the block and the reader hands the same bytes back.
	/// </summary>
	public interface IRawSerializable
	{
		byte[] ToBytes();

		void FromBytes(byte[] data);
	}
}
