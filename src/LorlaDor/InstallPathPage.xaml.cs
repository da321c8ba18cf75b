/*
 * Installer page where the user picks the install folder, the shortcut options and the proxy
 * settings. Each control's event handler writes its change straight into the static InstallState
 * or ObriniaInstaller settings. The public proxy properties only read or write the controls, so
 * their values reach ObriniaInstaller through the handlers that these writes trigger. On Loaded,
 * the page fills the path box and, if the proxy box is unchecked, the proxy default from
 * InstallState. Folders are chosen through a Windows Forms dialog, which warns when the drive is
 * not a fixed local disk.
 */
namespace LorlaDor {
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// InstallPathPage
    /// </summary>
    public partial class InstallPathPage : System.Windows.Controls.UserControl {

        /// <summary>
        /// Reads IsChecked.Value, so the box must not be in its null (indeterminate) state when
        /// read; setting it raises Checked or Unchecked, which update ObriniaInstaller.UseProxy and
        /// the group's visibility.
        /// </summary>
        public bool IsUseProxyChecked {
            get { return CustomizeCheckBox.IsChecked.Value; }
            set { CustomizeCheckBox.IsChecked = value; }
        }

        /// <summary>
        /// These four proxy properties only touch their text boxes; when the text actually changes,
        /// the matching TextChanged handler below copies it into ObriniaInstaller.
        /// </summary>
        public string ProxyHost {
            get { return FirstValueTextBox.Text; }
            set { FirstValueTextBox.Text = value; }
        }

        public string ProxyPort {
            get { return SecondValueTextBox.Text; }
            set { SecondValueTextBox.Text = value; }
        }

        public string ProxyUser {
            get { return ThirdValueTextBox.Text; }
            set { ThirdValueTextBox.Text = value; }
        }

        public string ProxyPassword {
            get { return FourthValueTextBox.Text; }
            set { FourthValueTextBox.Text = value; }
        }

        public InstallPathPage() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(InstallPathPage_Loaded);
        }

        private void InstallPathPage_Loaded(object sender, RoutedEventArgs e) {
            // Only an unchecked box takes the stored default, so a value already set through
            // IsUseProxyChecked is kept when Loaded fires again on re-showing the page.
            if (CustomizeCheckBox.IsChecked == false) {
                // Setting true raises Checked, which shows the proxy group and sets
                // ObriniaInstaller.UseProxy.
                CustomizeCheckBox.IsChecked = InstallState.ShouldUseProxy();
            }
            // Assigning the text raises PathTextBox_TextChanged, which writes the same value back
            // into InstallState.InstallPath.
            PathTextBox.Text = InstallState.InstallPath;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e) {
            using Forms.FolderBrowserDialog dialog = new Forms.FolderBrowserDialog();
            dialog.Description = "Select Folder for Installation of OBRINIA 5.6 and Data";
            dialog.SelectedPath = InstallState.InstallPath;
            dialog.ShowNewFolderButton = true;
            if (dialog.ShowDialog() == Forms.DialogResult.OK) {
                // A drive that is not fixed, such as a network or removable one, asks for
                // confirmation. Cancel returns and leaves the path unchanged, while OK, or any
                // fixed drive, goes on to store the choice.
                if (InstallState.GetDriveType(dialog.SelectedPath) != DriveType.Fixed
                    && Forms.MessageBox.Show("We strongly suggest you install on a local drive (Cancel to pick another drive or OK to continue).", "Network/removable drive", Forms.MessageBoxButtons.OKCancel) == Forms.DialogResult.Cancel) {
                    return;
                }
                InstallState.InstallPath = dialog.SelectedPath;
                PathTextBox.Text = InstallState.InstallPath;
            }
        }

        private void DesktopIconCheckBox_Unchecked(object sender, RoutedEventArgs e) {
            // Each checkbox handler pair copies its box's state into a static ObriniaInstaller
            // flag.
            ObriniaInstaller.CreateDesktopShortcut = false;
        }

        private void DesktopIconCheckBox_Checked(object sender, RoutedEventArgs e) {
            ObriniaInstaller.CreateDesktopShortcut = true;
        }

        private void StartMenuCheckBox_Unchecked(object sender, RoutedEventArgs e) {
            ObriniaInstaller.CreateStartMenuIcon = false;
        }

        private void StartMenuCheckBox_Checked(object sender, RoutedEventArgs e) {
            ObriniaInstaller.CreateStartMenuIcon = true;
        }

        private void PathTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            // Runs on every keystroke, so InstallState.InstallPath holds exactly what is typed,
            // with no check here that the folder exists.
            InstallState.InstallPath = PathTextBox.Text;
        }

        private void CustomizeCheckBox_Unchecked(object sender, RoutedEventArgs e) {
            // Hiding the group leaves the proxy fields and their ObriniaInstaller copies as they
            // were; only UseProxy turns off.
            OptionsGroupBox.Visibility = Visibility.Collapsed;
            ObriniaInstaller.UseProxy = false;
        }

        private void CustomizeCheckBox_Checked(object sender, RoutedEventArgs e) {
            OptionsGroupBox.Visibility = Visibility.Visible;
            ObriniaInstaller.UseProxy = true;
        }

        private void FirstValueTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            ObriniaInstaller.ProxyHost = FirstValueTextBox.Text;
        }

        private void SecondValueTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            // The port is kept as text; nothing here checks that it is a number.
            ObriniaInstaller.ProxyPort = SecondValueTextBox.Text;
        }

        private void ThirdValueTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            ObriniaInstaller.ProxyUser = ThirdValueTextBox.Text;
        }

        private void FourthValueTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            ObriniaInstaller.ProxyPassword = FourthValueTextBox.Text;
        }
    }
}
