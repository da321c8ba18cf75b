namespace GalriVan
{
    /// <summary>Word lists and character sets of a spell-check language.</summary>
    public interface ILanguageResources
    {
        string Name { get; }
        string Description { get; }
        string Url { get; }
        string Label { get; }
        string Code { get; }
        string Path { get; }
    }
}
