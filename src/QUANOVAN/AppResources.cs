namespace QUANOVAN
{
    /// <summary>The program's one settings resolver over app.config.</summary>
    public static class AppResources
    {
        public static SettingsResolver Config { get; } = new SettingsResolver();
    }
}
