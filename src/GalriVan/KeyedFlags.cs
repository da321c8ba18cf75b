using System.Collections.Generic;

namespace GalriVan
{
    /// <summary>A map from names to values; keys are matched exactly (case-sensitive).</summary>
    public class KeyedFlags<T> : Dictionary<string, T>
    {
    }
}
