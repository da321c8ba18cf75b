using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace PInvokeShared
{
    /// <summary>
    /// Registry values of the installed product: install values (working folder, proxy) under
    /// Software\OBRINIA5 and the Control-Panel entry under the Windows Uninstall key, in HKLM for
    /// all users or HKCU for the current user. Writes and deletes return an error text, or "" when
    /// they succeed.
    /// </summary>
    public static class SystemHelper
    {
        public const string InstallKey = @"Software\OBRINIA5";

        public const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\OBRINIA5";

        public static bool IsAdministrator()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string WriteInstallValue(string name, string value, bool allUsers) => WriteValue(InstallKey, name, value, allUsers);

        public static string WriteUninstallValue(string name, string value, bool allUsers) => WriteValue(UninstallKey, name, value, allUsers);

        public static string DeleteInstallValue(string name, bool allUsers) => DeleteValue(InstallKey, name, allUsers);

        public static string DeleteUninstallValue(string name, bool allUsers) => DeleteValue(UninstallKey, name, allUsers);

        /// <summary>The install value, or null when it or its key is missing or cannot be read.</summary>
        public static string ReadInstallValue(string name, bool allUsers)
        {
            try
            {
                using (RegistryKey key = Hive(allUsers).OpenSubKey(InstallKey))
                {
                    return key?.GetValue(name) as string;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static RegistryKey Hive(bool allUsers) => allUsers ? Registry.LocalMachine : Registry.CurrentUser;

        private static string WriteValue(string keyPath, string name, string value, bool allUsers)
        {
            try
            {
                using (RegistryKey key = Hive(allUsers).CreateSubKey(keyPath))
                {
                    key.SetValue(name, value ?? "");
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static string DeleteValue(string keyPath, string name, bool allUsers)
        {
            try
            {
                using (RegistryKey key = Hive(allUsers).OpenSubKey(keyPath, true))
                {
                    if (key == null)
                    {
                        return "";
                    }
                    key.DeleteValue(name, false);
                    if (key.ValueCount == 0 && key.SubKeyCount == 0)
                    {
                        key.Close();
                        Hive(allUsers).DeleteSubKey(keyPath, false);
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
