using System.Collections.Generic;
using System.Globalization;

namespace GalriVan
{
    /// <summary>
    /// The input masks known by name, and the culture they are applied with.
    /// </summary>
    public static class MaskCatalog
    {
        public static CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        private static readonly Dictionary<string, string> Masks = new Dictionary<string, string>
        {
            { "Phone", "999-9999" },
            { "AreaPhone", "(999) 999-9999" },
            { "Zip", "00000" },
            { "State", ">LL" },
            { "Currency", "$#,###.00" },
            { "Date", "00/00/0000" },
            { "Time", "00:00" },
        };

        /// <summary>The mask stored under the name, or null for an unknown name.</summary>
        public static string GetMask(string name, CultureInfo culture)
        {
            string mask;
            return name != null && Masks.TryGetValue(name, out mask) ? mask : null;
        }
    }
}
