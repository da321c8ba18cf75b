namespace GalriVan
{
    public static class StringExtensions
    {
        /// <summary>
        /// Null or "".
        /// </summary>
        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>
        /// Null, "" or whitespace only.
        /// </summary>
        public static bool IsBlank(this string text) => string.IsNullOrWhiteSpace(text);
    }
}
