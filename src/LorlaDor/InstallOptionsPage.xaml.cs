/*
 * Code-behind for a WPF page that turns the user's install choices into the shared
 * ObriniaInstaller and InstallState settings. On load it picks a local or network install, turns
 * on the desktop option and calls RefreshRevitVersions, which shows and checks one box per year
 * that InstallState.GetRevitVersions returns for the chosen location. Each box, radio and toggle
 * writes its state through its Checked and Unchecked handlers, so setting IsChecked in code is how
 * one handler drives another. The two option toggles set DesktopCheckBox and the year boxes, and
 * those boxes add or remove years in ObriniaInstaller.RevitVersions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DradaVel;

namespace LorlaDor
{
    /// <summary>
    /// Interaction logic for InstallOptionsPage.xaml
    /// </summary>
    public partial class InstallOptionsPage : UserControl
    {
        public InstallOptionsPage()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }
        /// <summary>
        /// Stays false until OnLoaded runs. RefreshRevitVersions returns at once while it is false,
        /// so a radio Checked handler that fires before load leaves the year boxes alone.
        /// </summary>
        private bool _isLoaded = false;
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set before the radio assignments below, so that the Checked handlers they trigger
            // really rebuild the year list.
            _isLoaded = true;

            VersionsExpander.IsExpanded = true;

            // Local is chosen when CheckNetworkInstall(false) is false or the network radio is not
            // already checked. A change to true fires LocalInstallRadio_Checked, which sets
            // AllUsers, refreshes the years and sets DataFolder.
            LocalInstallRadio.IsChecked = !InstallState.CheckNetworkInstall(false) || NetworkInstallRadio.IsChecked == false;
            // For an update, the network radio is checked when CheckNetworkInstall(true) returns
            // false. A change here fires NetworkInstallRadio_Checked or
            // NetworkInstallRadio_Unchecked.
            if (InstallState.IsUpdate)
                NetworkInstallRadio.IsChecked = !InstallState.CheckNetworkInstall(true);
            // Its Checked handler checks DesktopCheckBox, which in turn sets
            // ObriniaInstaller.InstallDesktop to true.
            DesktopOptionToggle.IsChecked = true;

            RefreshRevitVersions();
            // After the refresh, IsEnabled is true only if GetRevitVersions yielded at least one
            // item, so the toggle ends checked exactly when there was a year to offer.
            VersionsOptionToggle.IsChecked = VersionsOptionToggle.IsEnabled;
        }

        private void RefreshRevitVersions()
        {
            if (!_isLoaded)
                return;
            // 更新复选框状态
            VersionsOptionToggle.IsEnabled = false;
            // Setting the toggle false fires its Unchecked handler, which unchecks every year box
            // and removes those years from ObriniaInstaller.RevitVersions, so the list is cleared
            // before it is rebuilt.
            VersionsOptionToggle.IsChecked = false;
            // Every box is hidden first, so years not found for the current location stay hidden
            // after the rebuild.
            Year2012CheckBox.Visibility = Visibility.Collapsed;
            Year2013CheckBox.Visibility = Visibility.Collapsed;
            Year2014CheckBox.Visibility = Visibility.Collapsed;
            Year2015CheckBox.Visibility = Visibility.Collapsed;
            Year2016CheckBox.Visibility = Visibility.Collapsed;
            Year2017CheckBox.Visibility = Visibility.Collapsed;
            Year2018CheckBox.Visibility = Visibility.Collapsed;
            Year2019CheckBox.Visibility = Visibility.Collapsed;
            Year2020CheckBox.Visibility = Visibility.Collapsed;
            Year2021CheckBox.Visibility = Visibility.Collapsed;
            // The flag picks which location GetRevitVersions looks at. A string with no matching
            // case below still enables the toggle but shows no box.
            foreach (var year in InstallState.GetRevitVersions(NetworkInstallRadio.IsChecked == true))
            {
                // Example with "2019" and "2021". On the first pass the toggle changes to checked,
                // and its Checked handler sets every box false because all are still collapsed.
                // The switch then shows and checks 2019, adding it to RevitVersions. On the second
                // pass the toggle is already checked, so no event fires, and 2021 is added.
                VersionsOptionToggle.IsEnabled = true; // 如果有可选版本,启用接口必要选项
                VersionsOptionToggle.IsChecked = true;
                switch (year)
                {
                    case "2012":
                        Year2012CheckBox.Visibility = Visibility.Visible;
                        Year2012CheckBox.IsChecked = true;
                        break;
                    case "2013":
                        Year2013CheckBox.Visibility = Visibility.Visible;
                        Year2013CheckBox.IsChecked = true;
                        break;
                    case "2014":
                        Year2014CheckBox.Visibility = Visibility.Visible;
                        Year2014CheckBox.IsChecked = true;
                        break;
                    case "2015":
                        Year2015CheckBox.Visibility = Visibility.Visible;
                        Year2015CheckBox.IsChecked = true;
                        break;
                    case "2016":
                        Year2016CheckBox.Visibility = Visibility.Visible;
                        Year2016CheckBox.IsChecked = true;
                        break;
                    case "2017":
                        Year2017CheckBox.Visibility = Visibility.Visible;
                        Year2017CheckBox.IsChecked = true;
                        break;
                    case "2018":
                        Year2018CheckBox.Visibility = Visibility.Visible;
                        Year2018CheckBox.IsChecked = true;
                        break;
                    case "2019":
                        Year2019CheckBox.Visibility = Visibility.Visible;
                        Year2019CheckBox.IsChecked = true;
                        break;
                    case "2020":
                        Year2020CheckBox.Visibility = Visibility.Visible;
                        Year2020CheckBox.IsChecked = true;
                        break;
                    case "2021":
                        Year2021CheckBox.Visibility = Visibility.Visible;
                        Year2021CheckBox.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// These two handlers are the only writers of InstallDesktop in this class; the toggles
        /// change it by setting this box.
        /// </summary>
        private void DesktopCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.InstallDesktop = true;
        }

        private void DesktopCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.InstallDesktop = false;
        }

        /// <summary>
        /// The message only warns. InstallController is still set to true, and both boxes stay
        /// checked. The ?. keeps this handler from throwing if it runs before DesktopCheckBox is
        /// assigned.
        /// </summary>
        private void InstallController_Checked(object sender, RoutedEventArgs e)
        {
            if (DesktopCheckBox?.IsChecked == true)
                MessageBox.Show("When you install OBRINIA Desktop there is no need to also install the Mobile/Web CAD Controller, pls. uncheck one of the 2 options", "Install issue");
            ObriniaInstaller.InstallController = true;
        }

        private void InstallController_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.InstallController = false;
        }

        /// <summary>
        /// AllUsers goes false, the year list is refreshed, and only then is DataFolder set to a
        /// SoltaRia folder under the user profile.
        /// </summary>
        private void LocalInstallRadio_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.AllUsers = false; // 本地连接
            RefreshRevitVersions();
            InstallState.DataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),"SoltaRia");
        }

        /// <summary>
        /// Reverses the AllUsers value set by LocalInstallRadio_Checked; DataFolder is left as it
        /// is.
        /// </summary>
        private void LocalInstallRadio_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.AllUsers = true; // 远程接口
        }

        private void NetworkInstallRadio_Checked(object sender, RoutedEventArgs e)
        {
            // CheckNetworkFolder is called with an empty path and true. When it returns false, an
            // update keeps the network choice with AllUsers true, while a fresh install falls back
            // to the local radio.
            if (!InstallState.CheckNetworkFolder("", true))
            {
                // Checking LocalInstallRadio in the else branch runs LocalInstallRadio_Checked at
                // once, before the DataFolder line below.
                if (InstallState.IsUpdate)
                    ObriniaInstaller.AllUsers = true;
                else
                    LocalInstallRadio.IsChecked = true;
                // The data folder reset runs only on the failed folder check.
                InstallState.DataFolder = "";
            }
            // The year list is refreshed for the location now chosen, whether the check passed or
            // not, because the detected years can differ between local and network installs.
            RefreshRevitVersions();
        }

        private void NetworkInstallRadio_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.AllUsers = false;
        }

        /// <summary>
        /// Each year box adds its string to RevitVersions on Checked and removes it on Unchecked.
        /// Code elsewhere on this page changes the list only by setting IsChecked, and WPF raises
        /// these events only when the value changes, so setting an already checked box to true adds
        /// nothing.
        /// </summary>
        private void Year2021CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2021");
        }

        private void Year2021CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2021");
        }

        private void Year2020CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2020");
        }

        private void Year2020CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2020");
        }

        private void Year2019CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2019");
        }

        private void Year2019CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2019");
        }

        private void Year2018CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2018");
        }

        private void Year2018CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2018");
        }

        private void Year2017CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2017");
        }

        private void Year2017CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2017");
        }

        private void Year2016CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2016");
        }

        private void Year2016CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2016");
        }

        private void Year2015CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2015");
        }

        private void Year2015CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2015");
        }

        private void Year2014CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2014");
        }

        private void Year2014CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2014");
        }

        private void Year2013CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2013");
        }

        private void Year2013CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2013");
        }

        private void Year2012CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Add("2012");
        }

        private void Year2012CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ObriniaInstaller.RevitVersions.Remove("2012");
        }

        /// <summary>
        /// Only the icon and DesktopCheckBox change; the install flag follows through the box's own
        /// handler.
        /// </summary>
        private void DesktopOptionToggle_Checked(object sender, RoutedEventArgs e)
        {
            DesktopOptionIcon.Source = ThemeResources.Images.CheckedIcon;
            // DesktopCheckBox drives ObriniaInstaller.InstallDesktop through its own Checked and
            // Unchecked handlers.
            DesktopCheckBox.IsChecked = true;
        }

        /// <summary>
        /// DesktopCheckBox stays checked while the versions toggle is on. Together with
        /// VersionsOptionToggle_Unchecked, this keeps the box checked whenever either toggle is
        /// checked.
        /// </summary>
        private void DesktopOptionToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            DesktopOptionIcon.Source = ThemeResources.Images.UncheckedIcon;
            DesktopCheckBox.IsChecked = (VersionsOptionToggle.IsChecked == true);
        }

        /// <summary>
        /// Visible boxes are checked and collapsed ones unchecked, so RevitVersions ends up holding
        /// exactly the years offered for the current location. Turning this toggle on also forces
        /// DesktopCheckBox on.
        /// </summary>
        private void VersionsOptionToggle_Checked(object sender, RoutedEventArgs e)
        {
            VersionsOptionIcon.Source = ThemeResources.Images.CheckedIcon;
            DesktopCheckBox.IsChecked = true;
            Year2012CheckBox.IsChecked = Year2012CheckBox.Visibility == Visibility.Visible;
            Year2013CheckBox.IsChecked = Year2013CheckBox.Visibility == Visibility.Visible;
            Year2014CheckBox.IsChecked = Year2014CheckBox.Visibility == Visibility.Visible;
            Year2015CheckBox.IsChecked = Year2015CheckBox.Visibility == Visibility.Visible;
            Year2016CheckBox.IsChecked = Year2016CheckBox.Visibility == Visibility.Visible;
            Year2017CheckBox.IsChecked = Year2017CheckBox.Visibility == Visibility.Visible;
            Year2018CheckBox.IsChecked = Year2018CheckBox.Visibility == Visibility.Visible;
            Year2019CheckBox.IsChecked = Year2019CheckBox.Visibility == Visibility.Visible;
            Year2020CheckBox.IsChecked = Year2020CheckBox.Visibility == Visibility.Visible;
            Year2021CheckBox.IsChecked = Year2021CheckBox.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Clearing every year box removes all ten years from RevitVersions through their Unchecked
        /// handlers. DesktopCheckBox keeps only the desktop toggle's state.
        /// </summary>
        private void VersionsOptionToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            VersionsOptionIcon.Source = ThemeResources.Images.UncheckedIcon;
            DesktopCheckBox.IsChecked = (DesktopOptionToggle.IsChecked == true);
            Year2012CheckBox.IsChecked = false;
            Year2013CheckBox.IsChecked = false;
            Year2014CheckBox.IsChecked = false;
            Year2015CheckBox.IsChecked = false;
            Year2016CheckBox.IsChecked = false;
            Year2017CheckBox.IsChecked = false;
            Year2018CheckBox.IsChecked = false;
            Year2019CheckBox.IsChecked = false;
            Year2020CheckBox.IsChecked = false;
            Year2021CheckBox.IsChecked = false;
        }
    }
}
