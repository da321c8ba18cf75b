namespace LorlaDor {

    /// <summary>
    /// FinishPage: the welcome page shown when OBRINIA is already installed; the window shows its
    /// Modify (install) and Uninstall buttons on it.
    /// </summary>
    public partial class FinishPage : System.Windows.Controls.UserControl {

        public FinishPage() {
            InitializeComponent();
        }
    }
}
