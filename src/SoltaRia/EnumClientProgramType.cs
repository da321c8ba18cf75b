namespace SoltaRia
{
    /// <summary>
    /// The program a session's client runs.
    /// </summary>
    public enum EnumClientProgramType
    {
        None
    }
}
