using System;

namespace SoltaRia
{
    /// <summary>
    /// Shared wording of the coded remarks, kept by code.
    /// </summary>
    public interface IRemarkTextLookup
    {
        string GetItem(int index);
        void SetItem(int index, string text);
        void LoadAsync(Action<bool> callback);
        void Reset();
    }
}
