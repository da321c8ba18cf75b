// Stand-in: decodes nothing. Decode returns its argument unchanged.
namespace GalriVan
{
    public static class StringDecoder
    {
        public static string Decode(string value) => value;
    }
}
