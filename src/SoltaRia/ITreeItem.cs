namespace SoltaRia
{
    /// <summary>
    /// A node of the category / manufacturer filter tree: selecting it filters the entries it
    /// holds.
    /// </summary>
    public interface ITreeItem
    {
        bool IsSelected { get; set; }

        bool IsVisible { get; set; }

        TplIconEnum Icon { get; set; }

        void DeselectAll();

        void SetQuotesSelected(bool selected);
    }
}
