using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GalriVan
{
    public static class StringHelper
    {
        #region Tests

        /// <summary>
        /// The empty tests all mean null or "": whitespace counts as text. IsBlank and HasText
        /// treat whitespace-only text as blank.
        /// </summary>
        public static bool IsNullOrEmpty(string text) => string.IsNullOrEmpty(text);
        public static bool IsEmpty(string text) => string.IsNullOrEmpty(text);
        public static bool IsEmptyString(string text) => string.IsNullOrEmpty(text);
        public static bool IsBlank(string text) => string.IsNullOrWhiteSpace(text);
        public static bool HasText(string text) => !string.IsNullOrWhiteSpace(text);

        /// <summary>
        /// Case-insensitive; a null text contains nothing.
        /// </summary>
        public static bool ContainsText(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        #endregion

        #region Cutting

        /// <summary>
        /// Cuts text to at most maxLength characters; null stays null.
        /// </summary>
        public static string Truncate(string text, int maxLength) => text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        public static string Left(string text, int length) => Truncate(text, length);

        /// <summary>
        /// LeftOf gives the whole text when the separator is missing, RightOf gives "".
        /// </summary>
        public static string LeftOf(string text, string separator) => Cut(text, separator, true, false, false, false, StringComparison.Ordinal, true);
        public static string RightOf(string text, string separator) => Cut(text, separator, false, false, false, false, StringComparison.Ordinal, false);
        public static string RightOf(string text, string separator, bool includeSeparator, bool fromEnd, bool trim, StringComparison comparison) => Cut(text, separator, false, includeSeparator, fromEnd, trim, comparison, false);
        public static string LeftOfLast(string text, string separator, bool includeSeparator, bool wholeIfMissing, bool trim, StringComparison comparison) => Cut(text, separator, true, includeSeparator, true, trim, comparison, wholeIfMissing);

        /// <summary>
        /// "a.b.zip" with "." and fromEnd gives "a.b" before and ".zip" after (separator included).
        /// Without the separator, before gives the whole text and after gives "".
        /// </summary>
        public static string SubstringBefore(string text, string separator, bool includeSeparator, bool fromEnd, bool trim, StringComparison comparison) => Cut(text, separator, true, includeSeparator, fromEnd, trim, comparison, true);
        public static string SubstringAfter(string text, string separator, bool includeSeparator, bool fromEnd, bool trim, StringComparison comparison) => Cut(text, separator, false, includeSeparator, fromEnd, trim, comparison, false);

        private static string Cut(string text, string separator, bool before, bool includeSeparator, bool fromEnd, bool trim, StringComparison comparison, bool wholeIfMissing)
        {
            if (text == null) return null;
            int i = fromEnd ? text.LastIndexOf(separator, comparison) : text.IndexOf(separator, comparison);
            string result = i < 0 ? (wholeIfMissing ? text : "")
                : before ? text.Substring(0, includeSeparator ? i + separator.Length : i)
                : text.Substring(includeSeparator ? i : i + separator.Length);
            return trim ? result.Trim() : result;
        }

        /// <summary>
        /// Splits on a separator string; with includeSeparator each piece but the last keeps its
        /// separator. A null text gives no pieces.
        /// </summary>
        public static string[] Split(string text, string separator, bool includeSeparator, bool removeEmpty, bool trim, StringComparison comparison)
        {
            var pieces = new List<string>();
            int start = 0;
            while (text != null)
            {
                int i = text.IndexOf(separator, start, comparison);
                string piece = i < 0 ? text.Substring(start) : text.Substring(start, i - start + (includeSeparator ? separator.Length : 0));
                if (trim) piece = piece.Trim();
                if (!removeEmpty || piece.Length > 0) pieces.Add(piece);
                if (i < 0) break;
                start = i + separator.Length;
            }
            return pieces.ToArray();
        }

        #endregion

        #region Shaping

        public static string Trim(string text) => text?.Trim();

        /// <summary>
        /// Drops control characters other than tab and line breaks, then trims; null stays null.
        /// </summary>
        public static string Clean(string text) => text == null ? null : new string(text.Where(c => !char.IsControl(c) || c == '\t' || c == '\r' || c == '\n').ToArray()).Trim();

        /// <summary>
        /// Adds line on a new line; an empty text gives just the line.
        /// </summary>
        public static string AppendLine(string text, string line) => string.IsNullOrEmpty(text) ? line : text + Environment.NewLine + line;

        public static string EnsureEndsWith(string text, string suffix) => text != null && text.EndsWith(suffix, StringComparison.Ordinal) ? text : text + suffix;

        /// <summary>
        /// Removes every leading repeat of prefix.
        /// </summary>
        public static string TrimLeading(string text, string prefix, StringComparison comparison)
        {
            while (text != null && prefix.Length > 0 && text.StartsWith(prefix, comparison))
                text = text.Substring(prefix.Length);
            return text;
        }

        /// <summary>
        /// Lower-cases (unless keepCase) and strips accents one character at a time, so a
        /// simplified part is always found in the simplified whole.
        /// </summary>
        public static string Simplify(string text, bool keepCase)
        {
            if (text == null) return null;
            var sb = new StringBuilder(text.Length);
            foreach (char c in text.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(keepCase ? c : char.ToLowerInvariant(c));
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string SimplifyForSearch(string text) => Simplify(text, false);

        #endregion

        #region Encoding

        /// <summary>
        /// Escapes each path segment; "/" separators are kept. Null stays null.
        /// </summary>
        public static string UrlEncode(string text) => text == null ? null : string.Join("/", text.Split('/').Select(Uri.EscapeDataString));
        public static string UrlDecode(string text) => text == null ? null : Uri.UnescapeDataString(text);

        /// <summary>
        /// Base64 to its URL-safe form: '+' → '-', '/' → '_', padding dropped.
        /// </summary>
        public static string ToUrlSafe(string base64) => base64?.TrimEnd('=').Replace('+', '-').Replace('/', '_');

        /// <summary>
        /// Writes non-printable and non-ASCII characters, and the quote, backslash and markup
        /// characters, as \uXXXX, so the text fits inside an XML attribute; FromUnicode undoes it.
        /// </summary>
        public static string ToUnicode(string text)
        {
            if (text == null) return null;
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c < 32 || c > 126 || "\"'\\<>&".IndexOf(c) >= 0) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static string FromUnicode(string text) => text == null ? null : Regex.Replace(text, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());

        #endregion

        #region Numbers

        /// <summary>
        /// Parses invariant-culture text; on failure returns 0 and sets usedDefault.
        /// </summary>
        public static double ParseNumber(string text, out bool usedDefault)
        {
            usedDefault = !double.TryParse(text?.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value);
            return usedDefault ? 0 : value;
        }

        /// <summary>
        /// Parses a price such as "$1,234.50" (currency symbols are ignored); on failure returns 0
        /// and sets error.
        /// </summary>
        public static decimal ToPrice(string text, out bool error)
        {
            string digits = text == null ? null : new string(text.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.CurrencySymbol).ToArray()).Trim();
            error = !decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal price);
            return error ? 0m : price;
        }

        #endregion
    }
}
