using System.Collections.Generic;
using System.Linq;

namespace GalriVan
{
    public static class CollectionHelper
    {
        public static bool IsNullOrEmpty<T>(ICollection<T> list) => list == null || list.Count == 0;

        /// <summary>True when no item holds text, i.e. every item's IsValid() is false.</summary>
        public static bool AreValid(IEnumerable<IValidatable> items) => items == null || !items.Any(i => i != null && i.IsValid());

        /// <summary>Inserts the item at its place in a list kept sorted by the comparer.</summary>
        public static void InsertSorted<T>(List<T> list, T item, IComparer<T> comparer)
        {
            int index = list.BinarySearch(item, comparer);
            list.Insert(index < 0 ? ~index : index, item);
        }

        /// <summary>Binary search of a sorted list; the stored item comparing equal, or null.</summary>
        public static T Find<T>(List<T> list, T item, IComparer<T> comparer) where T : class
        {
            if (list == null) return null;
            int index = list.BinarySearch(item, comparer);
            return index < 0 ? null : list[index];
        }

        public static T Find<T>(List<T> list, T item) where T : class, System.IComparable<T> => Find(list, item, Comparer<T>.Default);
    }
}
