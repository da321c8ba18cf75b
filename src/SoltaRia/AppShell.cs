/*
 * Opens a web address with the operating system's default handler. When starting that process
 * throws, it shows a message box and then copies the address to the clipboard, so the user can
 * paste it by hand. Both flags always report true.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace SoltaRia
{
    public static class AppShell
    {
        public static bool IsBrowserAvailable => true;

        public static bool IsWebEnabled => true;

        public static class Window
        {
            public static void OpenUrl(Uri address, string target = "")
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address.AbsoluteUri));
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("Failed to navigate to the following webpage: " + address.AbsoluteUri + System.Environment.NewLine + "By hitting OK, the URL will be copied to your clipboard to manually navigate to the webpage.", "Access denied to open webpage!");
                    // MessageBox.Show blocks, so the copy happens only after the user dismisses
                    // the message.
                    System.Windows.Clipboard.SetText(address.AbsoluteUri);
                }
            }
        }
    }
}
