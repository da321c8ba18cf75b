namespace GarneVel
{
	/// <summary>
	/// An object that writes and reads itself; the writer puts no length prefix in front of it,
	/// so Deserialize must consume exactly what Serialize wrote.
	/// </summary>
	public interface ICustomSerializable
	{
		void Serialize(ArrayComparer writer);

		void Deserialize(CustomObjectReader reader);
	}

	/// <summary>
	/// Hands the shared reader to an ICustomSerializable, positioned at its first byte.
	/// </summary>
	public class CustomObjectReader
	{
		public readonly ObjectReader Reader;

		public CustomObjectReader(ObjectReader reader)
		{
			Reader = reader;
		}
	}
}
