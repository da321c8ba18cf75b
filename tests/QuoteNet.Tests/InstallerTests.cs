/*
 * Exercises the registry helpers that write, read and delete install and uninstall values, the
 * updater's working-folder setting, and the loading of proxy credentials from stored values. The
 * constructor and Dispose both delete the current user's install key, so each test starts and ends
 * without leftovers, and Dispose also removes the uninstall key. The proxy test picks the hive
 * from the caller's admin rights and deletes its own values in a finally block, because that hive
 * may not be the one Dispose clears.
 */
using System;
using PInvokeShared;
using Xunit;

namespace QuoteNet.Tests
{
    public class InstallerTests : IDisposable
    {
        public InstallerTests()
        {
            // xUnit creates a new instance for every test, so this runs before each one; passing
            // false keeps a missing key from throwing.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SystemHelper.InstallKey, false);
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SystemHelper.InstallKey, false);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SystemHelper.UninstallKey, false);
        }

        [Fact]
        public void WorkingFolderIsStoredForTheCurrentUserAndClearedOnUninstall()
        {
            // The stored folder gains a trailing backslash, and regPath is expected to end with
            // the install key it was written under.
            string folder = ObriniaUpdater.SetWorkingFolder(@"C:\Apps\OBRINIA", out string regPath, false);
            Assert.Equal(@"C:\Apps\OBRINIA\", folder);
            Assert.EndsWith(SystemHelper.InstallKey, regPath);
            Assert.Equal(folder, ObriniaUpdater.GetPathFromCurrentUserRegistry());

            // Clearing with a folder that does not match the stored one leaves the setting in
            // place; only the matching folder clears it, after which the read gives an empty
            // string.
            ObriniaUpdater.ClearInstallSettings(@"C:\Other", false);
            Assert.Equal(folder, ObriniaUpdater.GetPathFromCurrentUserRegistry());
            ObriniaUpdater.ClearInstallSettings(folder, false);
            Assert.Equal("", ObriniaUpdater.GetPathFromCurrentUserRegistry());
        }

        [Fact]
        public void ProxyUserIsLoadedFromTheStoredValues()
        {
            // Admin rights decide which hive is used, so the same flag goes to every write, read
            // and delete in this test.
            bool allUsers = SystemHelper.IsAdministrator();
            SystemHelper.WriteInstallValue("ProxyUser", "tester", allUsers);
            SystemHelper.WriteInstallValue("ProxyPassword", "secret", allUsers);
            try
            {
                Assert.Equal("tester", QUANOVAN.ProxyHelper.GetProxyUser());
                Assert.Equal("secret", QUANOVAN.ProxyHelper.ProxyPassword);
                Assert.Equal("tester", SystemHelper.ReadInstallValue("ProxyUser", allUsers));
            }
            finally
            {
                // ProxyHelper keeps the credentials in static members, so they are reset here to
                // keep them out of later tests.
                QUANOVAN.ProxyHelper.ProxyUserName = QUANOVAN.ProxyHelper.ProxyPassword = "";
                SystemHelper.DeleteInstallValue("ProxyUser", allUsers);
                SystemHelper.DeleteInstallValue("ProxyPassword", allUsers);
            }
        }

        [Fact]
        public void InstallAndUninstallValuesAreWrittenAndDeleted()
        {
            // Every write and delete here is expected to return an empty string.
            Assert.Equal("", SystemHelper.WriteInstallValue("ProxyHost", "localhost", false));
            Assert.Equal("", SystemHelper.WriteUninstallValue("DisplayName", "OBRINIA 5 Programs", false));
            Assert.Equal("localhost", SystemHelper.ReadInstallValue("ProxyHost", false));
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SystemHelper.UninstallKey))
                Assert.Equal("OBRINIA 5 Programs", key.GetValue("DisplayName"));

            Assert.Equal("", SystemHelper.DeleteInstallValue("ProxyHost", false));
            Assert.Equal("", SystemHelper.DeleteUninstallValue("DisplayName", false));
            Assert.Null(SystemHelper.ReadInstallValue("ProxyHost", false));
            // Once its only value is deleted, the uninstall key itself is expected to be gone, and
            // deleting a value that is already missing still returns an empty string.
            Assert.Null(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SystemHelper.UninstallKey));
            Assert.Equal("", SystemHelper.DeleteInstallValue("ProxyHost", false));
        }
    }
}
