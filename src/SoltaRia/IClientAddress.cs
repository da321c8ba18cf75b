namespace SoltaRia
{
    /// <summary>
    /// Network address of a session's client; its ToString is the text shown after "IP".
    /// </summary>
    public interface IClientAddress
    {
    }
}
