/*
 * Pairs a symbol type with its string value.
 */
using GalriVan;

namespace SoltaRia
{
    public class ProductAttribute
    {
        public EnumSymbolType SymbolType { get; set; }
        public string SymbolValue { get; set; }
    }
}
