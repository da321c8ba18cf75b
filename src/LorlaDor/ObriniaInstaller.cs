using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using PInvokeShared;
using QUANOVAN;
namespace LorlaDor
{
  /// <summary>
  /// Static installer driven by the public fields at the end of the class. One run can install the
  /// Desktop app, the Controller and any selected Revit plugins, so those fields must be set before
  /// InstallAsync is called.
  /// </summary>
  public static class ObriniaInstaller
  {
    /// <summary>
    /// Returns false when nothing is selected, when the user cancels, when a required step fails,
    /// or on any exception, and each of these is reported through UpdateProgress. A failed
    /// component download is reported inside its own method and does not change the result to
    /// false.
    /// </summary>
    public static async Task<bool> InstallAsync()
    {
      //if nothing to install then exit
      if (!InstallDesktop && !InstallController && RevitVersions.Count == 0)
        return false;
      try
      {
        //first ensure the installation directory is valid
        ResetProgress();
        // regPath is filled by SetWorkingFolder and is used only in that call's failure message.
        string regPath;
        //first ensure that we can install for all users or just for the current user (based on IsForAllUsers)
        if (AllUsers)
        {
          //install for all users, ensure that OBRINIA 5 is not already installed for the current user first!
          string prevBaseInstallFolder = InstallState.InstallFolder;
          //check for OBRINIA 5 Desktop
          string obrinia5DesktopInstallFolder = PInvokeShared.ObriniaUpdater.GetPathFromCurrentUserRegistry();
          // An install for all users first requires removing an install found in the current
          // user's scope. The else branch below is the same check in reverse.
          if (!string.IsNullOrEmpty(obrinia5DesktopInstallFolder))
          {
            //OBRINIA 5 Desktop is already installed for the current user!!
            //if this is a silent install then do not prompt and simply install...
            DialogResult res = DialogResult.OK;
            // In silent mode res stays OK, so the existing install is removed without asking.
            if (!InstallState.IsSilent)
              res = MessageBox.Show("The current user has been detected to have OBRINIA 5 already installed. OK to uninstall before proceeding? This is required before installing for all users!", InstallState.Title, MessageBoxButtons.OKCancel);
            else
              Console.WriteLine("The current user has been detected to have OBRINIA 5 already installed. Uninstalling for current user...");
            if (res.Equals(DialogResult.OK))
            {
              //uninstall the current OBRINIA 5 Desktop IN SILENT MODE!!
              InstallState.InstallFolder = obrinia5DesktopInstallFolder;
              Uninstaller.AllUsers = false;
              Uninstaller.UninstallDesktop = true;
              Uninstaller.UninstallController = true;
              Uninstaller.RevitVersions = InstallState.GetInstalledRevitPlugins(false);
              Uninstaller.StartUninstall(false);
              // The Uninstaller's static selections are cleared after use so that a later
              // uninstall does not repeat this one.
              Uninstaller.UninstallDesktop = false;
              Uninstaller.UninstallController = false;
              Uninstaller.RevitVersions = new List<string>();
              InstallState.InstallFolder = prevBaseInstallFolder;
            }
            else //cancel the install
            {
              InstallState.UpdateProgress.Invoke("Failed to install: A user already has OBRINIA installed on this machine!", 0);
              return false;
            }
          }
        }
        else
        {
          //install for this user only, ensure that OBRINIA 5 is not already installed for all users first!
          string prevBaseInstallFolder = InstallState.InstallFolder;
          //check for OBRINIA 5 Desktop
          string obrinia5DesktopInstallFolder = PInvokeShared.ObriniaUpdater.GetPathFromAllUsersRegistry();
          if (!string.IsNullOrEmpty(obrinia5DesktopInstallFolder))
          {
            //OBRINIA 5 Desktop is already installed for all users!!
            //if this is a silent install then do not prompt and simply install...
            DialogResult res = DialogResult.OK;
            if (!InstallState.IsSilent)
              res = MessageBox.Show("This machine has been detected to have OBRINIA 5 already installed for all users. OK to uninstall for all users before proceeding? This is required before installing for the current user!", InstallState.Title, MessageBoxButtons.OKCancel);
            else
              Console.WriteLine("This machine has been detected to have OBRINIA 5 already installed. To install for the current user, the current installation must be uninstalled (Requires Administrator...");
            // Removing an install for all users needs administrator rights. This is checked before
            // InstallFolder or the Uninstaller settings are changed.
            if (res.Equals(DialogResult.OK))
            {
              //have to make sure the executing user here has Administrative rights (not guaranteed; this could also be a normal user opening the file...)
              if (!PInvokeShared.SystemHelper.IsAdministrator())
              {
                InstallState.UpdateProgress.Invoke("Failed to uninstall from this machine: Administrative Rights are required to perform this action!", 0);
                return false;
              }
              //uninstall the current OBRINIA 5 Desktop IN SILENT MODE!!
              InstallState.InstallFolder = obrinia5DesktopInstallFolder;
              Uninstaller.AllUsers = true;
              Uninstaller.UninstallDesktop = true;
              Uninstaller.UninstallController = true;
              Uninstaller.RevitVersions = InstallState.GetInstalledRevitPlugins(true);
              Uninstaller.StartUninstall(false);
              Uninstaller.UninstallDesktop = false;
              Uninstaller.UninstallController = false;
              Uninstaller.RevitVersions = new List<string>();
              InstallState.InstallFolder = prevBaseInstallFolder;
            }
            else
            {
              InstallState.UpdateProgress.Invoke("Failed to install: A user already has OBRINIA installed on this machine!", 0);
              return false;
            }
          }
        }
        //check if any components selected from the said Installer already exist, if so prompt the user...
        if (!ConfirmOverwrite())
        {
          //user has cancelled
          InstallState.UpdateProgress.Invoke("Installation has been cancelled!", InstallState.MaxProgress - 100);
          // OnCancel runs only on this cancel path and receives the install grid.
          InstallState.OnCancel?.Invoke(InstallState.InstallGrid);
          return false;
        }
        //before installing anything, create registry keys to designate installation folder, which can then be used by auto-updater...
        string installFolder = PInvokeShared.ObriniaUpdater.SetWorkingFolder(InstallState.InstallFolder, out regPath, AllUsers);
        // The folder is written to the registry before any files are copied, so the auto-updater
        // can find it. An empty result means the write failed and nothing has been copied yet.
        // File names are appended to installFolder directly, so it has to end with a path
        // separator.
        if (string.IsNullOrEmpty(installFolder))
        {
          InstallState.UpdateProgress.Invoke("Failed to install; Unable to save a registry setting, need extra permissions: " + regPath, 0);
          return false;
        }
        //Create Installation Directory if it doesn't exist
        Directory.CreateDirectory(InstallState.InstallFolder);
        //Now create registry keys to integrate with Control Panel
        if (!InstallState.IsFromControlPanel)
        {
          // Control Panel entries are written only when not started from the Control Panel.
          // Otherwise only the saved proxy settings are loaded.
          if(!AddControlPanelSettings(installFolder))
            return false;
        }
        else
        {
          InstallState.LoadProxySettings();
        }
        // This check runs after the registry and Control Panel entries are written, and returning
        // here does not remove them.
        if (!PInvokeShared.ObriniaUpdater.IsDotNet4Installed())
        {
          InstallState.UpdateProgress.Invoke("Failed to install: .NET Framework 4.5 is required! Use Windows Update to install (and try again).", 0);
          return false;
        }
        // The second argument is the negated current progress, while other calls pass 0, a step or
        // MaxProgress. Proxy settings are applied after this and before any download, so
        // ProxyHelper is set when the downloads run.
        InstallState.UpdateProgress.Invoke("Installation is in progress...", InstallState.CurrentProgress * -1);
        //update proxy settings? (same as updater, so if the updater is running still that will be updated...)
        if (UseProxy)
          SaveProxySettings();
        //download OBRINIA 5 Desktop
        if (InstallDesktop)
          await InstallDesktopAppAsync(installFolder);
        //download OBRINIA Controller
        if (InstallController)
          await InstallControllerAsync(installFolder);
        //download OBRINIA Revit Plugins (always do this at the end to give Revit addins some more time to pull down before they are registered...)
        if (RevitVersions.Count > 0)
          await InstallRevitPluginsAsync();
        //add desktop icon for OBRINIA 5 Desktop
        if (CreateDesktopShortcut && InstallDesktop)
        {
          InstallState.UpdateProgress.Invoke("Creating Desktop Shortcut for OBRINIA 5 Desktop...", 0);
          string desktop = AllUsers ? 
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + "\\OBRINIA56.lnk" : 
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\OBRINIA56.lnk";
          // Shortcuts depend only on the InstallDesktop flag, not on whether the download
          // succeeded, because a download failure is not reported back to this method.
          CreateShortcut(installFolder + InstallState.DesktopExeName, desktop, "OBRINIA 5 Desktop Application");
          InstallState.UpdateProgress.Invoke("Desktop Shortcut for OBRINIA 5 Desktop created!", 0);
        }
        //add start menu icon for OBRINIA 5 Desktop
        if (CreateStartMenuIcon && InstallDesktop)
        {
          InstallState.UpdateProgress.Invoke("Creating Start Menu Icon for OBRINIA 5 Desktop...", 0);
          //Shortcut folder: In Programs folder of Start menu, create folder "OBRINIA 5"
          string shortcutFolder = Path.Combine(AllUsers ? 
            Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) : 
            Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), "Programs", "OBRINIA 5");
          // Creates any missing parent folders and does nothing if the folder already exists.
          Directory.CreateDirectory(shortcutFolder); //creates all specified directories...
          //Shortcut Path (OBRINIA 5 start menu link)
          string shortcutPath = Path.Combine(shortcutFolder, "OBRINIA 5.lnk");
          CreateShortcut(installFolder + InstallState.DesktopExeName, shortcutPath, "OBRINIA 5 Desktop Application");
          InstallState.UpdateProgress.Invoke("Start Menu Shortcut for OBRINIA 5 Desktop created!", 0);
        }
        InstallState.UpdateProgress.Invoke("Installation is complete!", InstallState.MaxProgress);
      }
      catch (Exception ex)
      {
        InstallState.UpdateProgress.Invoke("Failed to install: " + ex.Message, 0);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Splits 100 by the number of selected components. For example, Desktop plus Controller plus
    /// one Revit version gives count 3, Desktop step 33.33, Controller step (100 - 33.33) / 3 =
    /// 22.22 and Plugin step (100 - 33.33 - 22.22) / 3 = 14.81.
    /// </summary>
    private static void ResetProgress()
    {
      InstallState.CurrentProgress = 0;
      InstallState.MaxProgress = 100;
      int count = 0;
      if (InstallDesktop) count++;
      if (InstallController) count++;
      for (int i = 0; i < RevitVersions.Count; i++)
        count++;
      // count is at least 1 here, because InstallAsync returns before this call when nothing is
      // selected.
      InstallState.DesktopProgressStep = 100.0 / count;
      InstallState.ControllerProgressStep = (100 - InstallState.DesktopProgressStep) / count;
      InstallState.PluginProgressStep = (100 - InstallState.DesktopProgressStep - InstallState.ControllerProgressStep) / count;
    }
    /// <summary>
    /// Returns true when nothing conflicts or in silent mode, and otherwise returns the user's
    /// Yes/No. Desktop and plugin checks use the AllUsers scope, while the Controller check takes
    /// no scope.
    /// </summary>
    private static bool ConfirmOverwrite()
    {
      List<string> conflicts = new List<string>();
      //check OBRINIA5 Desktop
      if (InstallDesktop && InstallState.IsDesktopInstalled(AllUsers))
        conflicts.Add("OBRINIA 5 Desktop");
      //check obrinia controller
      if (InstallController && InstallState.IsControllerInstalled())
        conflicts.Add("OBRINIA 5 Controller");
      //check Revit Plugins
      foreach (string version in RevitVersions)
      {
        if (InstallState.IsRevitPluginInstalled(version, AllUsers))
          conflicts.Add("OBRINIA Plugin for Revit " + version);
      }
      if (conflicts.Count > 0 && !InstallState.IsSilent) //when in commandline (silent) mode, don't do this prompt...
      {
        string message = "The following components are already installed. Would you like to continue with the installation as these will be overwritten:";
        for (int i = 0; i < conflicts.Count; i++)
          message += Environment.NewLine + conflicts[i];
        return (MessageBox.Show(message, "Overwrite Current Installation?", MessageBoxButtons.YesNo) == DialogResult.Yes);
      }
      return true;
    }
    /// <summary>
    /// Returns false only when the DisplayName write fails and the user picks Cancel.
    /// </summary>
    private static bool AddControlPanelSettings(string installFolder)
    {
      //Copy self to location...
      string self = System.Reflection.Assembly.GetEntryAssembly().Location;
      // The copy is skipped when already running from inside installFolder, which would otherwise
      // copy the file onto itself. The prefix test ignores case and trims whitespace around
      // installFolder. An existing copy is overwritten.
      if (File.Exists(self) && !self.ToLower().StartsWith(installFolder.Trim().ToLower()))
        File.Copy(self, installFolder + "LorlaDor.exe", true); //overwite any prev.
      //...with the libraries it loads, so the Control Panel entry can start it
      foreach (string lib in new[] { "QuoteNet.dll", "Newtonsoft.Json.dll" })
        if (File.Exists(Path.Combine(Path.GetDirectoryName(self), lib)) && !self.ToLower().StartsWith(installFolder.Trim().ToLower()))
          File.Copy(Path.Combine(Path.GetDirectoryName(self), lib), installFolder + lib, true);
      //Write registry keys for the Control Panel entry...
      string res = PInvokeShared.SystemHelper.WriteUninstallValue("DisplayName", "OBRINIA 5 Programs", AllUsers);
      // An empty result means the write succeeded, and non-empty text is the error.
      if (!string.IsNullOrEmpty(res))
      {
        res = "Failed to update registry (rerun as Administrator or skip Control Panel option?): " + res;
        if (MessageBox.Show(res, "Continue Installation?", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
        {
          InstallState.UpdateProgress.Invoke("Failed to install: An error occurred while writing to the registry!", 0);
          return false;
        }
      }
      //Add/Remove Programs: Entry for Windows to display in its list of installed applications.
      res = PInvokeShared.SystemHelper.WriteUninstallValue("UninstallString", "\"" + installFolder + "LorlaDor.exe" + "\"" + " /cp", AllUsers); //do not show main window
      //ModifyPath: command used by the Change option
      res = PInvokeShared.SystemHelper.WriteUninstallValue("ModifyPath", "\"" + installFolder + "LorlaDor.exe" + "\"" + " /md", AllUsers); //show main window...
      //Publisher: Name of app publisher
      res = PInvokeShared.SystemHelper.WriteUninstallValue("Publisher", "Sample Design Co.", AllUsers);
      //HelpLink: URL of the app or publisher. Clicking this link opens this URL in browser
      res = PInvokeShared.SystemHelper.WriteUninstallValue("HelpLink", "http://www.vendor.example", AllUsers);
      return true;
    }
    /// <summary>
    /// Download failures and install exceptions are reported and swallowed, so InstallAsync goes on
    /// to the next component.
    /// </summary>
    private static async Task InstallDesktopAppAsync(string installFolder)
    {
      try
      {
        //Since we don't have VirtualStore it is safe to assume that current user has full control over the parent (Program Files\OBRINIA or similar)
        //download OBRINIA5Desktop...
        InstallState.UpdateProgress.Invoke("Downloading OBRINIA 5 Desktop...", 0);
        // The callback gets null when the download failed.
        await WebServiceClient.DownloadPluginAsync("kc5600.00", delegate (byte[] data)
        {
          try
          {
            if (data == null)
            {
              InstallState.UpdateProgress.Invoke("Failed to download OBRINIA 5 Desktop! Please try again later or contact info@vendor.example. Skipping...", 0);
              return; //don't call installcompletion...
            }
            // The running app is ended first so its executable can be moved and replaced.
            InstallState.KillProcess(InstallState.DesktopExeName);
            InstallState.UpdateProgress.Invoke("Installing OBRINIA 5 Desktop...", 0);
            string filename = installFolder + InstallState.DesktopExeName;
            // Drops the last four characters and adds "_bu.exe", so "App.exe" becomes
            // "App_bu.exe". This relies on a four-character extension.
            string backupFile = filename.Substring(0, filename.Length - 4) + "_bu" + ".exe";
            // The old backup is removed first because MoveTo fails if the destination exists. Only
            // one backup is kept.
            if (File.Exists(backupFile))
              InstallState.TryDeleteFile(backupFile);
            if (File.Exists(filename))
            {
              FileInfo fi = new FileInfo(filename);
              fi.MoveTo(backupFile);
            }
            File.WriteAllBytes(filename, data);
            //we need to create some other useful dirs while initializing this file...
            string subFolder = installFolder + "DataStore";
            if (!Directory.Exists(subFolder))
              Directory.CreateDirectory(subFolder);
            subFolder = installFolder + "OBRINIATemp";
            if (!Directory.Exists(subFolder))
              Directory.CreateDirectory(subFolder);
            // Progress advances by the Desktop step only on success, and failures pass 0.
            InstallState.UpdateProgress.Invoke("OBRINIA 5 Desktop Installed!", InstallState.DesktopProgressStep);
          }
          catch (Exception ex)
          {
            InstallState.UpdateProgress.Invoke("Failed to install OBRINIA 5 Desktop: " + ex.Message, 0);
          }
        });
      }
      catch (Exception ex)
      {
        InstallState.UpdateProgress.Invoke("Failed to install OBRINIA 5 Desktop: " + ex.Message, 0);
      }
    }
    private static void CreateShortcut(string targetPath, string shortcutPath, string description)
    {
      IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();
      IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(shortcutPath);
      shortcut.Description = description; //The description of the shortcut
      shortcut.TargetPath = targetPath; //The path of the file that will launch when the shortcut is run
      shortcut.Save(); //Save the shortcut
    }
    private static async Task InstallControllerAsync(string installFolder)
    {
      try
      {
        //Since we don't have VirtualStore it is safe to assume that current user has full control over the parent (Program Files\OBRINIA or similar)
        //download OBRINIADesktopController...
        InstallState.UpdateProgress.Invoke("Downloading OBRINIA 5 Controller...", 0);
        await WebServiceClient.DownloadPluginAsync("cad500.00", delegate (byte[] data)
        {
          try
          {
            if (data == null)
            {
              InstallState.UpdateProgress.Invoke("Failed to download OBRINIA 5 Controller! Please try again later or contact info@vendor.example. Skipping...", 0);
              return; //don't call installcompletion...
            }
            // The same name is used for the process that is ended and for the file that is
            // written.
            string ctrlFileName = "OBRINIA5.CADController.exe";
            InstallState.KillProcess(ctrlFileName);
            InstallState.UpdateProgress.Invoke("Installing OBRINIA 5 Controller...", 0);
            string filename = installFolder + ctrlFileName;
            string backupFile = filename.Substring(0, filename.Length - 4) + "_bu" + ".exe";
            if (File.Exists(backupFile))
              InstallState.TryDeleteFile(backupFile);
            if (File.Exists(filename))
            {
              FileInfo fi = new FileInfo(filename);
              fi.MoveTo(backupFile);
            }
            File.WriteAllBytes(filename, data);
            //we need to reserve the http://127.0.0.1 IPs for the current or all users (this is so it can start w/o admin privelages)
            //Administrator privileges required to add reservation
            IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();
            wsh.Exec("netsh http add urlacl url=http://127.0.0.1:4529/ user=" + (AllUsers ? "Everyone" : "\"" + Environment.UserName + "\""));
            //add startup icon for OBRINIA 5 Controller (for all users or current user)
            if (CreateDesktopShortcut)
            {
              // The Startup-folder entry is controlled by CreateDesktopShortcut, not by a separate
              // option. It goes in the common Startup folder for all users.
              string startup = AllUsers ?
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup) + "\\OBRINIA5Controller.lnk" :
                Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\OBRINIA5Controller.lnk";
              IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(startup);
              shortcut.Description = "OBRINIA5 CADController";
              shortcut.TargetPath = filename;
              shortcut.Save();
            }
            //start the program
            InstallState.StartProcess(filename);
            InstallState.UpdateProgress.Invoke("OBRINIA 5 Controller Installed!", InstallState.ControllerProgressStep);
          }
          catch (Exception ex)
          {
            InstallState.UpdateProgress.Invoke("Failed to install OBRINIA 5 Controller: " + ex.Message, 0);
          }
        });
      }
      catch (Exception ex)
      {
        InstallState.UpdateProgress.Invoke("Failed to install OBRINIA 5 Controller: " + ex.Message, 0);
      }
    }
    /// <summary>
    /// If any Revit instance is open, no plugin is installed, and InstallAsync still continues to
    /// the shortcuts. Versions are installed one after another.
    /// </summary>
    private static async Task InstallRevitPluginsAsync()
    {
      if (InstallState.IsRevitRunning())
      {
        InstallState.UpdateProgress.Invoke("Open instances of Revit are preventing installation of OBRINIA Revit Add-Ins!", 0);
        return;
      }
      foreach (string version in RevitVersions)
        await InstallRevitPluginAsync(version);
    }
    private static async Task InstallRevitPluginAsync(string version)
    {
      InstallState.UpdateProgress.Invoke("Downloading OBRINIA Plugin for Revit " + version + "...", 0);
      // The package name is the version plus "-1.00.zip", so "2012" becomes "2012-1.00.zip".
      await WebServiceClient.DownloadPluginAsync(version + "-1.00.zip", delegate (byte[] data)
      {
        //get the bytes...
        if (data == null)
        {
          InstallState.UpdateProgress.Invoke("Failed to download OBRINIA Revit " + version + "Plugin! Skipping...", 0);
          return;
        }
        InstallState.UpdateProgress.Invoke("Installing OBRINIA Plugin for Revit " + version + "...", 0);
        // Downloads of 50 KB (51,200 bytes) or less are skipped with no message and no progress
        // step.
        if (data != null && data.Length > 50 * 1024) //if we have a legit plugin .zip file (basically over 50 KB)
        {
          string addInFilePath = InstallState.GetPluginFolder(version, AllUsers);
          string addInFile = addInFilePath + "\\OBRINIARevit" + version + ".zip";
          Directory.CreateDirectory(addInFilePath);
          //store the binary data as file, for use with auto-updater
          try
          {
            //write the downloaded file, overwriting current...
            if (File.Exists(addInFile))
              InstallState.TryDeleteFile(addInFile);
            // The zip is saved before extraction, so it stays on disk even if extraction fails.
            File.WriteAllBytes(addInFile, data);
            //open the zip archive and extract its files; we overwrite the old files if they exist...
            GalriVan.ZipArchive zip = new GalriVan.ZipArchive(data, false);
            // Extracts from the downloaded bytes in memory, not from the file just written.
            zip.Extract(addInFilePath, "*.*", true, false, true, true, null);
          }
          catch (Exception ex)
          {
            MessageBox.Show("An update to the OBRINIA Add-In (zip) could not be loaded as " + addInFile.Replace(".zip", ".dll") + ", if the error persists please contact support info@vendor.example: " + ex.ToString(),
              InstallState.Title);
            // After an extraction failure the .addin manifest is not written and no progress step
            // is added.
            return; //generally the zip exception will be in critical spots and is unrecoverable so bail
          }
          //Write the .addin file as well (always, low overhead...)
          addInFile = addInFilePath + "\\OBRINIARevit" + version + ".addin";
          //write the file
          StringBuilder addInSB = new StringBuilder();
          addInSB.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
          addInSB.AppendLine("<RevitAddIns>");
          addInSB.AppendLine("  <AddIn Type=\"Application\">");
          addInSB.AppendLine("    <Name>OBRINIA CADalog</Name>");
          // Only version "2012" points at the SL-suffixed assembly, and every other version uses
          // OBRINIARevit{version}.dll.
          if (version == "2012") //special case, Silverlight version...
            addInSB.AppendLine("    <Assembly>OBRINIARevit" + version + "SL.dll</Assembly>");
          else
            addInSB.AppendLine("    <Assembly>OBRINIARevit" + version + ".dll</Assembly>");
          // The AddInId, FullClassName and VendorId are the same for every version.
          addInSB.AppendLine("    <AddInId>fae04ec0-301f-11d3-bf4b-00c04f79efbc</AddInId>");
          addInSB.AppendLine("    <FullClassName>OBRINIARevitSL.KCLSLPanel</FullClassName>");
          addInSB.AppendLine("    <VendorId>KCLC</VendorId>");
          addInSB.AppendLine("    <VendorDescription>Sample Design Co.</VendorDescription>");
          addInSB.AppendLine("  </AddIn>");
          addInSB.AppendLine("</RevitAddIns>");
          try
          {
            System.IO.File.WriteAllText(addInFile, addInSB.ToString());
          }
          catch (Exception ex)
          {
            System.Windows.Forms.MessageBox.Show("An update to the OBRINIA Revit Add-In could not be saved as " + addInFile + ", if the error persists please contact support info@vendor.example: " + ex.ToString(),
              InstallState.Title);
          }
          // The step is added even when the .addin write failed, because that error is only shown
          // in a message box.
          InstallState.UpdateProgress.Invoke("OBRINIA Plugin for Revit " + version + " Installed!", InstallState.PluginProgressStep);
        }
      });
    }
    /// <summary>
    /// UseProxy is always stored. Host, user, password and port are stored only when UseProxy is
    /// true, and earlier values are not cleared here.
    /// </summary>
    private static void SaveProxySettings()
    {
      try
      {
        PInvokeShared.SystemHelper.WriteInstallValue("UseProxy", UseProxy.ToString(), AllUsers);
        // The installer's own downloads go through the same proxy, when it has a host.
        QUANOVAN.ProxyHelper.UseProxy = UseProxy && !string.IsNullOrEmpty(ProxyHost);
        // Built as "host:port", for example "proxy:8080". With no host this gives ":8080", but
        // ProxyHelper.UseProxy is false in that case.
        QUANOVAN.ProxyHelper.ProxyAddress = ProxyHost + ":" + ProxyPort;
        QUANOVAN.ProxyHelper.ProxyUserName = ProxyUser;
        QUANOVAN.ProxyHelper.ProxyPassword = ProxyPassword;
        if (UseProxy)
        {
          PInvokeShared.SystemHelper.WriteInstallValue("ProxyHost", ProxyHost, AllUsers);
          PInvokeShared.SystemHelper.WriteInstallValue("ProxyUser", ProxyUser, AllUsers);
          PInvokeShared.SystemHelper.WriteInstallValue("ProxyPassword", ProxyPassword, AllUsers);
          PInvokeShared.SystemHelper.WriteInstallValue("ProxyPort", ProxyPort, AllUsers);
        }
        InstallState.UpdateProgress.Invoke("Proxy settings have been successfully saved!", 0);
      }
      catch (Exception ex)
      {
        InstallState.UpdateProgress.Invoke("Error while writing proxy settings to registry: " + ex.Message, 0);
      }
    }
    /// <summary>
    /// These fields are read by InstallAsync and its helpers and must be set before calling it.
    /// </summary>
    public static bool UseProxy = false;
    public static string ProxyHost;
    public static string ProxyPort;
    public static string ProxyUser;
    public static string ProxyPassword;
    public static bool AllUsers = false;
    public static bool InstallDesktop;
    public static bool InstallController = false;
    /// <summary>
    /// Revit version strings. Each one is used in the package name, the plugin file names and the
    /// .addin assembly name.
    /// </summary>
    public static List<string> RevitVersions = new List<string>();
    public static bool CreateStartMenuIcon;
    public static bool CreateDesktopShortcut;
  }
}
