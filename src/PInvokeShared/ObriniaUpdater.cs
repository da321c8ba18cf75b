using System;
using System.IO;
using Microsoft.Win32;

namespace PInvokeShared
{
    /// <summary>
    /// The install folder kept in the registry (the "WorkingFolder" install value, HKLM for all
    /// users, HKCU for the current user), read by the installer and the auto-updater, and the local
    /// application-data folder of the desktop program.
    /// </summary>
    public static class ObriniaUpdater
    {
        private const string WorkingFolderValue = "WorkingFolder";

        /// <summary>Root of the program's local files (DataStore, SiteStore, UserStore).</summary>
        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OBRINIA5");

        public static string GetPathFromCurrentUserRegistry() => SystemHelper.ReadInstallValue(WorkingFolderValue, false) ?? "";

        public static string GetPathFromAllUsersRegistry() => SystemHelper.ReadInstallValue(WorkingFolderValue, true) ?? "";

        /// <summary>
        /// Stores the folder (given a trailing backslash) as the install folder and returns it; on
        /// failure returns "" and regPath carries the key and the error.
        /// </summary>
        public static string SetWorkingFolder(string folder, out string regPath, bool allUsers)
        {
            regPath = (allUsers ? Registry.LocalMachine.Name : Registry.CurrentUser.Name) + "\\" + SystemHelper.InstallKey;
            if (string.IsNullOrEmpty(folder))
            {
                return "";
            }
            if (!folder.EndsWith("\\"))
            {
                folder += "\\";
            }
            string error = SystemHelper.WriteInstallValue(WorkingFolderValue, folder, allUsers);
            if (!string.IsNullOrEmpty(error))
            {
                regPath += " (" + error + ")";
                return "";
            }
            return folder;
        }

        /// <summary>True when .NET Framework 4.5 or later is installed (the v4 Full "Release" value).</summary>
        public static bool IsDotNet4Installed()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
                {
                    return key?.GetValue("Release") is int release && release >= 378389;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Removes the install-folder value when it names the given folder.</summary>
        public static void ClearInstallSettings(string folder, bool allUsers)
        {
            string stored = SystemHelper.ReadInstallValue(WorkingFolderValue, allUsers);
            if (stored != null && string.Equals(stored.TrimEnd('\\'), (folder ?? "").TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
            {
                SystemHelper.DeleteInstallValue(WorkingFolderValue, allUsers);
            }
        }
    }
}
