/*
 * Shows the license text, which is read from a resource embedded in the assembly.
 */
namespace LorlaDor {
    using System.IO;
    using System.Reflection;
    using System.Windows;

    /// <summary>
    /// TermsPage
    /// </summary>
    public partial class TermsPage : System.Windows.Controls.UserControl {

        public TermsPage() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TermsPage_Loaded);
        }

        private void TermsPage_Loaded(object sender, RoutedEventArgs e) {
            // Runs on every Loaded, so the text is read again each time the page is shown.
            LoadLicenseText();
        }

        public void LoadLicenseText() {
            // Any failure is caught and ignored, and the text block then keeps its previous text.
            // This includes a missing resource, since the null stream makes the StreamReader
            // constructor throw.
            try {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LorlaDor.LICENSE.TXT")) {
                    using (StreamReader reader = new StreamReader(stream)) {
                        LicenseTextBlock.Text = reader.ReadToEnd();
                    }
                }
            } catch {
            }
        }
    }
}
