using System.Collections.Generic;

namespace GalriVan
{
    public static class Arrays
    {
        public static bool IsNullOrEmpty<T>(IList<T> list) => list == null || list.Count == 0;
        public static bool IsEmpty<T>(IList<T> list) => IsNullOrEmpty(list);

        /// <summary>The item at index, or default(T) when the list is null or too short.</summary>
        public static T GetAt<T>(IList<T> list, int index) => list != null && index >= 0 && index < list.Count ? list[index] : default(T);
        public static T GetItem<T>(IList<T> list, int index) => GetAt(list, index);
    }
}
