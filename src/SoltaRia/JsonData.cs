/*
 * Defines plain data shapes that are written to and read from JSON with Newtonsoft.Json: grid cell
 * placement, workspace state, stored records, contact details and small key holders.
 * WorkspaceState keeps its lookups in members the serializer ignores and exposes them through
 * serialized copies that are rebuilt on each read and turned back into lookups on each assignment.
 * SerializableRecordMap stores the record dictionary as two parallel lists, so the JSON holds a
 * Keys array and a Values array that are matched by position.
 */
using GalriVan;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoltaRia
{
    public class GridCell
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public int Padding { get; set; }

        public string Label { get; set; }

    }
    /// <summary>
    /// The three Serialized properties carry the only state that reaches JSON, while the three
    /// JsonIgnore members below are the ones code works with.
    /// </summary>
    public class WorkspaceState
    {
        public string Title { get; set; }
        /// <summary>
        /// Rebuilt from ItemIdsByName on every read; an assigned list rebuilds ItemIdsByName. Replace
        /// makes the JSON reader hand a new list to the setter instead of filling the getter's copy.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public GarneVel.SerializableGuidMap SerializedItemIdsByName { 
            get {
                return new GarneVel.SerializableGuidMap(this.ItemIdsByName);
            } 
            set {
                this.ItemIdsByName = GarneVel.SerializableGuidMap.ToDictionary(value);
            } 
        }
        /// <summary>
        /// Works the same way as SerializedItemIdsByName, but for ItemIdsByKey.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public GarneVel.SerializableGuidMap SerializedItemIdsByKey { 
            get {
                return new GarneVel.SerializableGuidMap(this.ItemIdsByKey);
            } 
            set {
                this.ItemIdsByKey = GarneVel.SerializableGuidMap.ToDictionary(value);
            } 
        }

        //Convert from/to list object
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public SerializableRecordMap SerializedRecords { 
            get {
                // When Records is null, the map comes back with null Keys and Values, and reading
                // it back gives an empty dictionary rather than null.
                return new SerializableRecordMap(this.Records);
            } 
            set {
                this.Records = SerializableRecordMap.ToDictionary(value);
            } 
        }

        [JsonIgnore]
        public KeyedFlags<Guid> ItemIdsByName { get; set; }

        [JsonIgnore]
        public KeyedFlags<Guid> ItemIdsByKey { get; set; }

        [JsonIgnore]
        public Dictionary<Guid, StoredRecord> Records { get; set; }
    }
    public class SerializableRecordMap
    {
        public SerializableRecordMap() { }
        /// <summary>
        /// Copies the keys and values in the dictionary's own enumeration order, so Keys[i] belongs
        /// with Values[i].
        /// </summary>
        public SerializableRecordMap(Dictionary<Guid, StoredRecord> records)
        {
            if (records == null)
                return;
            this.Keys = records.Keys.ToList();
            this.Values = records.Values.ToList();
        }

        /// <summary>
        /// Rebuilds the dictionary pairwise by index; for example, Keys [a, b] with Values [r1, r2]
        /// gives {a: r1, b: r2}. A repeated key keeps the later value because the indexer
        /// overwrites. A null map, or one with no values, yields an empty dictionary.
        /// </summary>
        public static Dictionary<Guid, StoredRecord> ToDictionary(SerializableRecordMap map)
        {
            if (map == null || GalriVan.CollectionHelper.IsNullOrEmpty(map.Values))
            {
                return new Dictionary<Guid, StoredRecord>();
            }
            Dictionary<Guid, StoredRecord> res = new Dictionary<Guid, StoredRecord>(map.Values.Count);
            for (int i = 0; i < map.Values.Count; i++)
                res[map.Keys[i]] = map.Values[i];
            return res;
        }

        public List<Guid> Keys { get; set; }
        public List<StoredRecord> Values { get; set; }
    }
    public class StoredRecord
    {
        public Guid Id { get; set; }
        public byte Kind { get; set; }
        public string Code { get; set; }
        public string Label { get; set; }
        public int Count { get; set; }

        /// <summary>
        /// Prints Kind as its number, then space-separated fields; for example, Kind 2, Code "X1",
        /// Label "Sink" and Count 3 give "2 X1 Sink 3", and a null Code or Label leaves an empty
        /// gap.
        /// </summary>
        public override string ToString()
        {
            return this.Kind.ToString() + " " + this.Code + " " + this.Label + " " + Count.ToString();
        }
    }
    public class ContactInfo
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsSelected { get; set; }
    }
    public class MapField4Key
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
    public class KeyBox
    {
        public KeyBox() { }
        public KeyBox(string key){
            this.Key = key;
        }
        public string Key { get; set; }
    }
}
