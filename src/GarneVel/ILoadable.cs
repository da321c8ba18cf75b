namespace GarneVel
{
	/// <summary>
	/// An object that hands out the descriptor of its own class, used to diff and merge nested
	/// objects and list elements.
	/// </summary>
	public interface ILoadable
	{
		ClassDescriptor GetClassDescriptor();
	}
}
