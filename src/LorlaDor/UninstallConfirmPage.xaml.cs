/*
 * Backs the page that picks which installed components to uninstall by keeping the static
 * Uninstaller fields in step with its checkboxes. Loading the page picks the registry hive, resets
 * every choice to checked, and rebuilds one checkbox per installed Revit plugin version. Each
 * checkbox handler then mirrors its own box into the matching Uninstaller field. The hive must be
 * set before the Revit versions are read, because that read uses it.
 */
namespace LorlaDor {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// UninstallConfirmPage: the components found installed, each checked by default; the choices
    /// go to the Uninstaller's flags, which the Uninstall button then uses.
    /// </summary>
    public partial class UninstallConfirmPage : UserControl {

        public UninstallConfirmPage() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UninstallConfirmPage_Loaded);
        }

        /// <summary>
        /// The current user's install is removed when there is one, else the all-users install.
        /// </summary>
        private void UninstallConfirmPage_Loaded(object sender, RoutedEventArgs e) {
            // If neither hive has an install folder, this is false, so the current-user hive is
            // used.
            Uninstaller.AllUsers = string.IsNullOrEmpty(InstallState.GetInstallFolderFromRegistry(false))
                && !string.IsNullOrEmpty(InstallState.GetInstallFolderFromRegistry(true));
            DesktopCheckBox.IsChecked = true;
            ControllerCheckBox.IsChecked = true;
            Uninstaller.UninstallDesktop = true;
            Uninstaller.UninstallController = true;
            // The list and the panel are both rebuilt, so loading the page again does not
            // duplicate versions.
            Uninstaller.RevitVersions = new List<string>();
            RevitPanel.Children.Clear();
            foreach (string version in InstallState.GetInstalledRevitPlugins(Uninstaller.AllUsers)) {
                // Tag keeps the bare version string so that RevitCheckBox_Changed can find its
                // list entry.
                CheckBox box = new CheckBox { Content = "OBRINIA Plugin for Revit " + version, Tag = version, IsChecked = true };
                box.Checked += RevitCheckBox_Changed;
                box.Unchecked += RevitCheckBox_Changed;
                RevitPanel.Children.Add(box);
                Uninstaller.RevitVersions.Add(version);
            }
        }

        private void DesktopCheckBox_Changed(object sender, RoutedEventArgs e) {
            // IsChecked is nullable, and an indeterminate (null) box counts as not removing.
            Uninstaller.UninstallDesktop = DesktopCheckBox.IsChecked == true;
        }

        private void ControllerCheckBox_Changed(object sender, RoutedEventArgs e) {
            Uninstaller.UninstallController = ControllerCheckBox.IsChecked == true;
        }

        private void RevitCheckBox_Changed(object sender, RoutedEventArgs e) {
            CheckBox box = (CheckBox)sender;
            string version = (string)box.Tag;
            // Removing first and then re-adding on check keeps at most one entry per version, even
            // if the same event fires twice.
            Uninstaller.RevitVersions.Remove(version);
            if (box.IsChecked == true) {
                Uninstaller.RevitVersions.Add(version);
            }
        }
    }
}
