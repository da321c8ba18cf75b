/*
 * Holds catalog state in static fields shared by all callers. Only Entries starts as an empty
 * list; the other lists and Context stay null, and Token stays Guid.Empty, until code assigns
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GalriVan;

namespace SoltaRia
{
    public static class CatalogData
    {
        public static List<SettingPair> Items;
        public static List<SettingPair> ArchivedItems;
        public static List<SettingPair> PendingItems;
        public static List<string> Labels;
        public static List<SettingPair> Entries = new List<SettingPair>();
        public static WorkspaceState Context = null;
        public static Guid Token = Guid.Empty;

        private static List<ItemGroup> _groups = null;
    }
}
