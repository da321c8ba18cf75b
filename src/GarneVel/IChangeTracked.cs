namespace GarneVel
{
	/// <summary>
	/// Change flags the reader and the diff writer look at: IsUpdated/IsNew decide whether the
	/// update stamp is set, IsSelected keeps a list element out of a list diff.
	/// </summary>
	public interface IChangeTracked
	{
		bool IsUpdated { get; set; }
		bool IsNew { get; }
		bool IsSelected { get; }
	}
}
