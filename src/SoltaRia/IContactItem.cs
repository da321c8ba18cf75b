namespace SoltaRia
{
    /// <summary>
    /// A pickable name in the contact wizard; IsIndexed mirrors the name into a ContactRegistry list.
    /// </summary>
    public interface IContactItem
    {
        bool IsReadOnly { get; }

        int Id { get; }

        string Name { get; }

        bool IsIndexed { get; set; }

        bool IsPrimary { get; set; }

        TplIconEnum Icon { get; set; }
    }
}
