/*
 * Shows installation progress with three parts: a line for the latest message, a scrolling log of
 * every message so far, and a bar that advances by amounts the caller passes in.
 */
namespace LorlaDor {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// ProgressPage
    /// </summary>
    public partial class ProgressPage : System.Windows.Controls.UserControl {

        private List<string> _messages;

        public ProgressPage() {
            InitializeComponent();
            _messages = new List<string>();
        }

        public void AppendMessage(string message) {
            CurrentMessageTextBlock.Text = message;
            _messages.Add(message);
            // Rebuilds the whole log from the list on each call, so after "a" and then "b" the
            // block shows both messages, one per line.
            LogTextBlock.Text = string.Join(Environment.NewLine, _messages);
            LogScrollViewer.ScrollToBottom();
        }

        public void IncrementProgress(double amount) {
            // WPF coerces Value into the bar's Minimum to Maximum range, so any amounts beyond the
            // maximum leave the bar full.
            InstallProgressBar.Value += amount;
        }
    }
}
