using System;

namespace SoltaRia
{
    /// <summary>Tells the user interface that a long filter or load has moved on.</summary>
    public static class StatusTracker
    {
        public static event EventHandler Changed;

        public static void Refresh() => Changed?.Invoke(null, EventArgs.Empty);

        public static void Tick() => Refresh();
    }
}
