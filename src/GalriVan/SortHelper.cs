using System.Linq;
using System.Text.RegularExpressions;

namespace GalriVan
{
    public static class SortHelper
    {
        /// <summary>Upper-cased text with digit runs zero-padded, so "Item 2" sorts before "Item 10". Null gives "".</summary>
        public static string ToSortText(string text) =>
            text == null ? "" : Regex.Replace(text.ToUpperInvariant(), @"\d+", m => m.Value.PadLeft(10, '0'));

        /// <summary>Null gives ""; control characters (tabs, line breaks) become spaces.</summary>
        public static string Sanitize(string text) =>
            text == null ? "" : new string(text.Select(c => char.IsControl(c) ? ' ' : c).ToArray());
        public static string Normalize(string text) => Sanitize(text);

        /// <summary>Drops trailing decimal zeros of a number: "1.500" gives "1.5", "2.0" gives "2"; other text is unchanged.</summary>
        public static string TrimZeros(string text) =>
            !Regex.IsMatch(text, @"^-?\d*\.\d+$") ? text : text.TrimEnd('0').TrimEnd('.');
        public static string TrimZerosSafe(string text) => text == null ? "" : TrimZeros(text);
    }
}
