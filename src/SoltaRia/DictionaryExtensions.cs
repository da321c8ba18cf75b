/*
 * Adds a KeyValuePair to a Dictionary in one call; like Dictionary.Add, it throws when the key is
 * already present or is null.
 */
using System.Collections.Generic;

namespace SoltaRia
{
    public static class DictionaryExtensions
    {
        public static void AddPair<TKey, TValue>(this Dictionary<TKey, TValue> dictionary,
            KeyValuePair<TKey, TValue> pair)
        {
            dictionary.Add(pair.Key, pair.Value);
        }
    }
}
