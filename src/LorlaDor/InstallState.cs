using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Win32;
using PInvokeShared;

namespace LorlaDor
{
    /// <summary>
    /// State shared by the wizard pages, the installer and the uninstaller: command-line flags, the
    /// install folder, progress values and the window's callbacks, the pages, and the queries and
    /// actions on the registry, the Revit add-in folders, processes and files.
    /// </summary>
    public static class InstallState
    {
        #region flags

        /// <summary>/q or /quiet: install without a window.</summary>
        public static bool IsQuietMode { get; set; }

        /// <summary>/echo=on: quiet mode writes its messages to the parent console.</summary>
        public static bool IsEchoOn { get; set; }

        /// <summary>Quiet mode shows no message boxes.</summary>
        public static bool IsSilent => IsQuietMode;

        /// <summary>/md: Modify from the Control Panel; the entry already exists.</summary>
        public static bool IsFromControlPanel { get; set; }

        /// <summary>/cp: Uninstall from the Control Panel.</summary>
        public static bool IsUninstallFromControlPanel { get; set; }

        public static bool IsUninstallRequested { get; set; }

        /// <summary>Modify: an install exists (the welcome page then offers Modify; /md comes from its entry).</summary>
        public static bool IsUpdate => HasExistingInstallation;

        /// <summary>Set while the uninstaller removes the desktop program.</summary>
        public static bool IsUninstallingDesktop { get; set; }

        public static bool IsAdministrator => SystemHelper.IsAdministrator();

        public static bool Is64BitOs => Environment.Is64BitOperatingSystem;

        public static bool HasExistingInstallation => IsInstalled(false) || (Is64BitOs && IsInstalled(true));

        #endregion

        #region names and paths

        public const string DesktopExeName = "OBRINIA5.exe";

        public const string ControllerExeName = "OBRINIA5.CADController.exe";

        public static string ProductTitle => "OBRINIA 5 Install Wizard";

        public static string Version => GalriVan.AppSettings.WpfVersion;

        public static string Title => ProductTitle;

        /// <summary>The install folder; InstallPath and InstallDirectory are the same value.</summary>
        public static string InstallFolder { get; set; } = GetDefaultInstallDirectory(Environment.Is64BitOperatingSystem);

        public static string InstallPath { get => InstallFolder; set => InstallFolder = value; }

        public static string InstallDirectory { get => InstallFolder; set => InstallFolder = value; }

        public static string DataFolder { get; set; }

        #endregion

        #region progress and window callbacks

        public static double CurrentProgress;

        public static double MaxProgress = 100;

        public static double DesktopProgressStep;

        public static double ControllerProgressStep;

        public static double PluginProgressStep;

        /// <summary>
        /// Message and progress amount; the first handler keeps CurrentProgress as the sum of the
        /// amounts, the window and quiet mode add their own.
        /// </summary>
        public static Action<string, double> UpdateProgress = (message, amount) => CurrentProgress += amount;

        public static Action CloseWizard;

        public static Action<object> ChangePage;

        public static Func<bool, bool> WindowClosing;

        public static Action<object> OnCancel;

        public static object InstallGrid;

        #endregion

        #region pages

        /// <summary>Shown when something is installed: offers Modify (install) and Uninstall.</summary>
        public static UserControl WelcomeView { get; private set; }

        public static UserControl InstallOptionsView { get; private set; }

        public static UserControl InstallLocationView { get; private set; }

        public static UserControl TermsView { get; private set; }

        public static UserControl UninstallConfirmView { get; private set; }

        public static ProgressPage ProgressView { get; private set; }

        public static void InitializePages()
        {
            WelcomeView = new FinishPage();
            InstallOptionsView = new InstallOptionsPage();
            InstallLocationView = new InstallPathPage();
            TermsView = new TermsPage();
            UninstallConfirmView = new UninstallConfirmPage();
            ProgressView = new ProgressPage();
        }

        #endregion

        #region installed components

        /// <summary>The folder of an existing install, else OBRINIA 5 under Program Files.</summary>
        public static string GetDefaultInstallDirectory(bool is64)
        {
            string folder = ObriniaUpdater.GetPathFromCurrentUserRegistry();
            if (string.IsNullOrEmpty(folder))
            {
                folder = ObriniaUpdater.GetPathFromAllUsersRegistry();
            }
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            string programFiles = is64 ? Environment.GetEnvironmentVariable("ProgramW6432") : null;
            if (string.IsNullOrEmpty(programFiles))
            {
                programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            return Path.Combine(programFiles, "OBRINIA 5") + "\\";
        }

        /// <summary>The install folder stored in the registry for all users or the current user.</summary>
        public static string GetInstallFolderFromRegistry(bool allUsers)
        {
            return allUsers ? ObriniaUpdater.GetPathFromAllUsersRegistry() : ObriniaUpdater.GetPathFromCurrentUserRegistry();
        }

        /// <summary>True when an install folder is stored in the 64-bit (or 32-bit) registry view, for either scope.</summary>
        public static bool IsInstalled(bool is64)
        {
            RegistryView view = is64 ? RegistryView.Registry64 : RegistryView.Registry32;
            foreach (RegistryHive hive in new[] { RegistryHive.CurrentUser, RegistryHive.LocalMachine })
            {
                try
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
                    using (RegistryKey key = baseKey.OpenSubKey(SystemHelper.InstallKey))
                    {
                        if (!string.IsNullOrEmpty(key?.GetValue("WorkingFolder") as string))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public static bool IsDesktopInstalled(bool allUsers)
        {
            string folder = GetInstallFolderFromRegistry(allUsers);
            return !string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, DesktopExeName));
        }

        public static bool IsControllerInstalled()
        {
            return new[] { GetInstallFolderFromRegistry(false), GetInstallFolderFromRegistry(true), InstallFolder }
                .Any(folder => !string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, ControllerExeName)));
        }

        /// <summary>True when no network (all-users) install is present, or, for false, no current-user install.</summary>
        public static bool CheckNetworkInstall(bool allUsers)
        {
            return string.IsNullOrEmpty(GetInstallFolderFromRegistry(allUsers));
        }

        /// <summary>
        /// True when the folder (empty: the install folder) can take the install: an all-users
        /// install needs administrator rights, and the folder's drive must exist.
        /// </summary>
        public static bool CheckNetworkFolder(string folder, bool allUsers)
        {
            if (allUsers && !IsAdministrator)
            {
                return false;
            }
            if (string.IsNullOrEmpty(folder))
            {
                folder = InstallFolder;
            }
            try
            {
                string root = Path.GetPathRoot(folder);
                return !string.IsNullOrEmpty(root) && Directory.Exists(root);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static DriveType GetDriveType(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("\\\\"))
            {
                return DriveType.Network;
            }
            try
            {
                return new DriveInfo(Path.GetPathRoot(path)).DriveType;
            }
            catch (Exception)
            {
                return DriveType.Unknown;
            }
        }

        #endregion

        #region Revit

        private static readonly string[] revitYears = { "2012", "2013", "2014", "2015", "2016", "2017", "2018", "2019", "2020", "2021" };

        /// <summary>Years of Revit found on this machine; true when found for all users.</summary>
        private static Dictionary<string, bool> detectedRevitYears = new Dictionary<string, bool>();

        /// <summary>
        /// Finds the installed Revit years: a year counts when its add-in folder exists for all
        /// users or for the current user, or Revit of that year is registered.
        /// </summary>
        public static void DetectRevitAddinPaths()
        {
            detectedRevitYears = new Dictionary<string, bool>();
            foreach (string year in revitYears)
            {
                bool common = Directory.Exists(GetPluginFolder(year, true)) || IsRevitRegistered(year);
                if (common || Directory.Exists(GetPluginFolder(year, false)))
                {
                    detectedRevitYears[year] = common;
                }
            }
        }

        private static bool IsRevitRegistered(string year)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\Revit\Autodesk Revit " + year))
                {
                    return key != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Revit years to offer; a network install offers only those found for all users.</summary>
        public static IEnumerable<string> GetRevitVersions(bool network)
        {
            return detectedRevitYears.Where(pair => !network || pair.Value).Select(pair => pair.Key).ToList();
        }

        public static List<string> GetAddinProducts(bool allUsers)
        {
            return GetRevitVersions(allUsers).ToList();
        }

        public static List<string> GetInstalledRevitPlugins(bool allUsers)
        {
            return revitYears.Where(year => IsRevitPluginInstalled(year, allUsers)).ToList();
        }

        /// <summary>The Revit add-in folder of the year: under ProgramData for all users, else under the user's AppData.</summary>
        public static string GetPluginFolder(string year, bool allUsers)
        {
            string root = Environment.GetFolderPath(allUsers ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData);
            return Path.Combine(root, "Autodesk", "Revit", "Addins", year);
        }

        public static bool IsRevitPluginInstalled(string year, bool allUsers)
        {
            return File.Exists(Path.Combine(GetPluginFolder(year, allUsers), "OBRINIARevit" + year + ".addin"));
        }

        public static bool IsRevitRunning()
        {
            return Process.GetProcessesByName("Revit").Length > 0;
        }

        #endregion

        #region processes and files

        /// <summary>Ends every running process of the program file's name and waits for it.</summary>
        public static void KillProcess(string exe)
        {
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void StartProcess(string path)
        {
            Process.Start(new ProcessStartInfo(path) { WorkingDirectory = Path.GetDirectoryName(path) });
        }

        /// <summary>True when the file existed and was deleted.</summary>
        public static bool TryDeleteFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>True when the folder existed and was deleted (with its content when recursive).</summary>
        public static bool TryDeleteFolder(string path, bool recursive)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    return false;
                }
                Directory.Delete(path, recursive);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool HasFolder(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        #endregion

        #region proxy

        /// <summary>The stored UseProxy install value of the chosen scope.</summary>
        public static bool ShouldUseProxy()
        {
            return bool.TryParse(SystemHelper.ReadInstallValue("UseProxy", ObriniaInstaller.AllUsers), out bool useProxy) && useProxy;
        }

        /// <summary>Reads the proxy values an earlier install stored into ObriniaInstaller.</summary>
        public static void LoadProxySettings()
        {
            bool allUsers = ObriniaInstaller.AllUsers;
            ObriniaInstaller.UseProxy = ShouldUseProxy();
            ObriniaInstaller.ProxyHost = SystemHelper.ReadInstallValue("ProxyHost", allUsers);
            ObriniaInstaller.ProxyPort = SystemHelper.ReadInstallValue("ProxyPort", allUsers);
            ObriniaInstaller.ProxyUser = SystemHelper.ReadInstallValue("ProxyUser", allUsers);
            ObriniaInstaller.ProxyPassword = SystemHelper.ReadInstallValue("ProxyPassword", allUsers);
        }

        #endregion
    }
}
