/*
 * Calls an action once for each item of a sequence, in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace GalriVan
{
    public static class ListUtils
    {
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }
    }
}
