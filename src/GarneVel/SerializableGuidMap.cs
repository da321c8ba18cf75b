using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;

namespace GarneVel
{
    /// <summary>
    /// JSON-friendly form of a name → Guid map: two lists paired by position (the same pattern
    /// as SoltaRia.SerializableRecordMap).
    /// </summary>
    public class SerializableGuidMap
    {
        public SerializableGuidMap() { }

        public SerializableGuidMap(KeyedFlags<Guid> map)
        {
            // With a null map, Keys and Values stay null.
            if (map == null)
                return;
            Keys = map.Keys.ToList();
            Values = map.Values.ToList();
        }

        /// <summary>
        /// Pairs keys and values by position; a null list or empty Values gives an empty map.
        /// </summary>
        public static KeyedFlags<Guid> ToDictionary(SerializableGuidMap map)
        {
            var res = new KeyedFlags<Guid>();
            if (map == null || CollectionHelper.IsNullOrEmpty(map.Values))
                return res;
            for (int i = 0; i < map.Values.Count; i++)
                res[map.Keys[i]] = map.Values[i];
            return res;
        }

        public List<string> Keys { get; set; }
        public List<Guid> Values { get; set; }
    }
}
