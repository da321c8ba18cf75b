using GalriVan;

namespace SoltaRia
{
    public static class TextHelper
    {
        /// <summary>
        /// The label the company gave the category in its settings, or the category's own id
        /// when it has none.
        /// </summary>
        public static string GetCategoryLabel(string internalId)
        {
            string label;
            if (internalId != null && AppConfig.Settings.RenameCategories.TryGetValue(internalId, out label) && !StringHelper.IsNullOrEmpty(label))
                return label;
            return internalId;
        }
    }
}
