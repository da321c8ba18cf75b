namespace SoltaRia
{
    /// <summary>The running program's options: the shared options view model.</summary>
    public static class AppConfig
    {
        public static SettingsViewModel Settings => SettingsViewModel.Instance;
    }
}
