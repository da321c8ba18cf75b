using System;

namespace SoltaRia
{
    /// <summary>
    /// Shared wording of coded remarks, kept by index (the remark code); SettingsViewModel serves
    /// the company's user field labels through it.
    /// </summary>
    public interface IRemarkTextLookup
    {
        string GetItem(int index);

        void SetItem(int index, string text);

        void LoadAsync(Action<bool> callback);

        void Reset();
    }
}
