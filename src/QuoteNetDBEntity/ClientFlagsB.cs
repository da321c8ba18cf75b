using System;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// Flags of a catalogue entry item, read from one digit '0'..'9' of the extended
    /// SerializedItems format; a filter value matches an item holding all its bits.
    /// </summary>
    [Flags]
    public enum ClientFlagsB : byte
    {
        None = 0
    }
}
