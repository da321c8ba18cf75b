using System;

namespace GalriVan
{
    /// <summary>
    /// The zip header's general purpose bit flags; Unicode (bit 11) marks a UTF-8 file name.
    /// </summary>
    [Flags]
    public enum GeneralPurposeBitFlags : short
    {
        None = 0,
        Unicode = 0x0800
    }
}
