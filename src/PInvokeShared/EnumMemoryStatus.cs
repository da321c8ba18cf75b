namespace PInvokeShared
{
    /// <summary>How much physical memory the machine has left for the program's caches.</summary>
    public enum EnumMemoryStatus
    {
        Normal,
        Low,
        Critical
    }
}
