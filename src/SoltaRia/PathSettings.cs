namespace SoltaRia
{
    /// <summary>Folders the program reads drawing blocks from.</summary>
    public static class PathSettings
    {
        /// <summary>
        /// Folder scanned for the balloon block drawings (Balloon*.dwg); the program's own folder
        /// unless set.
        /// </summary>
        public static string BalloonBlockFolder = System.AppDomain.CurrentDomain.BaseDirectory;
    }
}
