namespace QuoteNetDBEntity
{
    /// <summary>
    /// An item an IItemProvider lists and holds as its current choice.
    /// </summary>
    public interface IProviderItem
    {
    }
}
