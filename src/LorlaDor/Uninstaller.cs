/*
 * Removes the OBRINIA 5 desktop app, its CAD controller and its Revit add-ins, as chosen by the
 * static flags and version list at the end of the class, which callers set before calling
 * StartUninstall. StartUninstall first sizes the progress steps. It then looks up the install
 * folder for the scope chosen by AllUsers and, if that folder exists, removes the controller, then
 * the desktop app, then leftover installer files and the folder contents. Shortcuts, registry
 * values and the local app data folder follow, and the Revit add-ins are handled last even when
 * neither app flag is set. Every step reports through InstallState.UpdateProgress, and any
 * exception that reaches StartUninstall ends the run with a failure message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace LorlaDor
{
	public static class Uninstaller
	{
		public static void StartUninstall(bool showThanks = true)
		{
			try
			{
				ResetProgressSteps();
				// ResetProgressSteps has just set CurrentProgress to 0, so the amount passed here
				// works out to zero.
				InstallState.UpdateProgress("Uninstallation is in progress...", InstallState.CurrentProgress * -1.0);
				if (Uninstaller.UninstallDesktop || Uninstaller.UninstallController)
				{
					// The folder is looked up again for the scope in AllUsers, so it reflects the
					// scope being removed rather than whatever InstallFolder held before.
					InstallState.InstallFolder = InstallState.GetInstallFolderFromRegistry(Uninstaller.AllUsers);
					if (System.IO.Directory.Exists(InstallState.InstallFolder))
					{
						string installDir = InstallState.InstallFolder;
						// The helpers below build paths by plain concatenation, such as installDir
						// + "OBRINIA5.exe", so the folder must end in a separator.
						if (!installDir.EndsWith("\\"))
						{
							installDir += "\\";
						}
						// The controller is removed before the desktop app, and both removals
						// happen only when the install folder exists; the cleanup after this block
						// runs either way.
						if (Uninstaller.UninstallController)
						{
							Uninstaller.UninstallControllerApp(installDir);
						}
						if (Uninstaller.UninstallDesktop)
						{
							InstallState.IsUninstallingDesktop = true;
							string exePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, System.AppDomain.CurrentDomain.FriendlyName);
							string tempExePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.AppDomain.CurrentDomain.FriendlyName);
							// showThanks is false only when InstallAsync removes the install of the other
							// scope: the running installer is then neither moved away nor ended.
							if (showThanks)
							try
							{
								if (System.IO.File.Exists(tempExePath))
								{
									System.IO.File.Delete(tempExePath);
								}
								System.IO.File.Move(exePath, tempExePath);
							}
							catch
							{
							}
							Uninstaller.UninstallDesktopApp(installDir);
							if (showThanks)
							{
								Uninstaller.CleanupInstallWizard(installDir);
							}
							Uninstaller.CleanupDataFolder(installDir);
						}
					}
					// These steps run whenever either app flag is set, even if the install folder
					// was missing.
					Uninstaller.RemoveLocalAppDataFolder("OBRINIA5");
					PInvokeShared.ObriniaUpdater.ClearInstallSettings(InstallState.InstallFolder, Uninstaller.AllUsers);
					Uninstaller.RemoveProxySettings();
					if (InstallState.IsUninstallFromControlPanel)
					{
						Uninstaller.RemoveUninstallRegistryEntries();
					}
				}
				// The Revit add-ins are always attempted, even when neither app flag is set; with
				// an empty RevitVersions list this does nothing.
				Uninstaller.UninstallRevitPlugins();
				InstallState.UpdateProgress("Uninstallation is complete!", InstallState.MaxProgress);
				if (showThanks)
				{
					InstallState.UpdateProgress("Thank you for using OBRINIA!", 0.0);
				}
			}
			catch (System.Exception ex)
			{
				// An exception from any step skips every step after it, so a partial uninstall
				// ends with only this message.
				InstallState.UpdateProgress("Failed to uninstall: " + ex.Message, 0.0);
			}
		}

		/// <summary>
		/// Splits the 100 progress units between the selected parts. With the desktop app, the
		/// controller and one Revit version, count is 3, so DesktopProgressStep is 33.33,
		/// ControllerProgressStep is 66.67/3 = 22.22 and PluginProgressStep is (100 - 33.33 -
		/// 22.22)/3 = 14.81.
		/// </summary>
		private static void ResetProgressSteps()
		{
			InstallState.CurrentProgress = 0.0;
			InstallState.MaxProgress = 100.0;
			int count = 0;
			if (Uninstaller.UninstallDesktop)
			{
				count++;
			}
			if (Uninstaller.UninstallController)
			{
				count++;
			}
			for (int i = 0; i < Uninstaller.RevitVersions.Count; i++)
			{
				count++;
			}
			InstallState.DesktopProgressStep = 100.0 / count;
			InstallState.ControllerProgressStep = (100.0 - InstallState.DesktopProgressStep) / count;
			InstallState.PluginProgressStep = (100.0 - InstallState.DesktopProgressStep - InstallState.ControllerProgressStep) / count;
		}

		private static void UninstallDesktopApp(string installDir)
		{
			InstallState.UpdateProgress("Uninstalling OBRINIA 5 Desktop...", 0.0);
			string exeName = "OBRINIA5.exe";
			// When the running process is itself named obrinia5.exe (case ignored), it neither
			// kills that process nor deletes that exe from the install folder.
			bool isDesktopExe = System.AppDomain.CurrentDomain.FriendlyName.Equals("obrinia5.exe", System.StringComparison.CurrentCultureIgnoreCase);
			if (!isDesktopExe)
			{
				InstallState.KillProcess(exeName);
				// The pause gives the killed process time to exit before its files are deleted.
				Thread.Sleep(1000);
			}
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			// AllUsers chooses the common desktop and Start menu over the current user's, matching
			// the scope of the install.
			string desktopLink = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory) + "\\OBRINIA56.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\OBRINIA56.lnk");
			if (InstallState.TryDeleteFile(desktopLink))
			{
				InstallState.UpdateProgress("Deleted " + desktopLink + "...", 0.0);
			}
			string startMenuLink = System.IO.Path.Combine(System.IO.Path.Combine(Uninstaller.AllUsers ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu) : System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu), "Programs", "OBRINIA 5"), "OBRINIA 5.lnk");
			if (InstallState.TryDeleteFile(startMenuLink))
			{
				InstallState.UpdateProgress("Deleted " + startMenuLink + "...", 0.0);
			}
			// Removes the now-empty "OBRINIA 5" Start menu folder that held the shortcut.
			InstallState.TryDeleteFolder(System.IO.Path.GetDirectoryName(startMenuLink), false);
			if (!isDesktopExe && InstallState.TryDeleteFile(installDir + exeName))
			{
				InstallState.UpdateProgress("Deleted " + installDir + exeName + "...", 0.0);
			}
			// Substring drops the four-character ".exe", so "OBRINIA5.exe" gives "OBRINIA5_bu.exe"
			// here and "OBRINIA5.ini" below.
			if (InstallState.TryDeleteFile(installDir + exeName.Substring(0, exeName.Length - 4) + "_bu.exe"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + exeName.Substring(0, exeName.Length - 4) + "_bu.exe...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + exeName.Substring(0, exeName.Length - 4) + ".ini"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + exeName.Substring(0, exeName.Length - 4) + ".ini...", 0.0);
			}
			if (InstallState.TryDeleteFolder(installDir + "DataStore", true))
			{
				InstallState.UpdateProgress("Deleted " + installDir + "DataStore...", 0.0);
			}
			if (InstallState.TryDeleteFolder(installDir + "OBRINIATemp", true))
			{
				InstallState.UpdateProgress("Deleted " + installDir + "OBRINIATemp...", 0.0);
			}
			// Only this final report passes a nonzero step; the messages above pass 0.
			InstallState.UpdateProgress("OBRINIA 5 Desktop is uninstalled!", InstallState.DesktopProgressStep);
		}

		private static void UninstallControllerApp(string installDir)
		{
			string exeName = "OBRINIA5.CADController.exe";
			InstallState.KillProcess(exeName);
			Thread.Sleep(1000);
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			wshShell.Exec("netsh http delete urlacl url=http://127.0.0.1:4529/");
			string startupLink = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartup) + "\\OBRINIA5Controller.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup) + "\\OBRINIA5Controller.lnk");
			if (InstallState.TryDeleteFile(startupLink))
			{
				InstallState.UpdateProgress("Deleted " + startupLink + "...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + exeName))
			{
				InstallState.UpdateProgress("Deleted " + installDir + exeName + "...", 0.0);
			}
			// "OBRINIA5.CADController.exe" gives "OBRINIA5.CADController_bu.exe".
			if (InstallState.TryDeleteFile(installDir + exeName.Substring(0, exeName.Length - 4) + "_bu.exe"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + exeName.Substring(0, exeName.Length - 4) + "_bu.exe...", 0.0);
			}
			InstallState.UpdateProgress("OBRINIA 5 Controller is uninstalled!", InstallState.ControllerProgressStep);
		}

		private static void UninstallRevitPlugins()
		{
			// Because of the && short-circuit, Revit is checked for only when versions were
			// requested. If it is running, every requested add-in is skipped and no plugin
			// progress step is added.
			if (Uninstaller.RevitVersions.Count > 0 && InstallState.IsRevitRunning())
			{
				InstallState.UpdateProgress("Open instances of Revit are preventing uninstallation of OBRINIA Add-Ins!", 0.0);
				return;
			}
			foreach (string version in Uninstaller.RevitVersions)
			{
				Uninstaller.UninstallRevitPlugin(version);
			}
		}

		/// <summary>
		/// A version that is not installed, or whose plugin folder is missing, adds no progress
		/// step and leaves its local app data folder in place.
		/// </summary>
		private static void UninstallRevitPlugin(string version)
		{
			InstallState.UpdateProgress("Checking OBRINIA Plugin for Revit " + version + "...", 0.0);
			if (!InstallState.IsRevitPluginInstalled(version, Uninstaller.AllUsers))
			{
				InstallState.UpdateProgress("OBRINIA Plugin for Revit " + version + " does not appear to be installed! Skipping...", 0.0);
				return;
			}
			string pluginFolder = InstallState.GetPluginFolder(version, Uninstaller.AllUsers);
			if (InstallState.HasFolder(pluginFolder))
			{
				InstallState.UpdateProgress("Uninstalling OBRINIA Revit " + version + " Plugin...", 0.0);
				List<string> files = new List<string>();
				// Every file in the plugin folder whose name starts with OBRINIA is removed, plus
				// three fixed helper files that do not match that pattern.
				foreach (string file in System.IO.Directory.GetFiles(pluginFolder, "OBRINIA*.*"))
				{
					files.Add(file);
				}
				files.Add(pluginFolder + "\\FSSharedParam2011.txt");
				files.Add(pluginFolder + "\\Interop.UIAutomationClient.dll");
				files.Add(pluginFolder + "\\ManagedWinapiNativeHelper.dll");
				using (List<string>.Enumerator enumerator = files.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string file = enumerator.Current;
						if (System.IO.File.Exists(file))
						{
							try
							{
								InstallState.TryDeleteFile(file);
							}
							catch
							{
							}
						}
						// The result of TryDeleteFile is not used; checking again whether the file
						// exists is what decides whether a failure is reported.
						if (System.IO.File.Exists(file))
						{
							InstallState.UpdateProgress("Unable to remove file " + file + "!", 0.0);
						}
					}
				}
				// For version "2020" this removes the local app data folder "OBRINIARevit2020".
				Uninstaller.RemoveLocalAppDataFolder("OBRINIARevit" + version);
				InstallState.UpdateProgress("OBRINIA Revit " + version + " Plugin uninstalled!", InstallState.PluginProgressStep);
			}
		}

		/// <summary>
		/// Moves the installer out of the install folder to LorlaDor.exe.old in temp, clearing any
		/// older copy first, and then tries to delete the whole folder. A failed File.Move is not
		/// caught here and ends the run through StartUninstall's catch.
		/// </summary>
		private static void CleanupInstallWizard(string installDir)
		{
			InstallState.UpdateProgress("Cleaning up install wizard...", 0.0);
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LorlaDor.exe.old");
			InstallState.TryDeleteFile(path);
			if (System.IO.File.Exists(System.IO.Path.Combine(installDir, "LorlaDor.exe")))
			{
				System.IO.File.Move(System.IO.Path.Combine(installDir, "LorlaDor.exe"), path);
			}
			// If the folder cannot be removed now, a batch file on the current user's desktop ends
			// LorlaDor.exe, removes the folder quietly, and then deletes itself using the "(goto)
			// 2>nul & del" idiom.
			if (!InstallState.TryDeleteFolder(installDir, true))
			{
				string desktopFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
				string batchFile = System.IO.Path.Combine(desktopFolder, "OBRINIACleanup.bat");
				System.IO.TextWriter textWriter = new System.IO.StreamWriter(batchFile);
				foreach (string line in new string[]
				{
					"taskkill /F /IM LorlaDor.exe",
					"@rd /s /q \"" + installDir + "\"",
					"(goto) 2>nul & del \"%~f0\""
				})
				{
					textWriter.WriteLine(line);
				}
				textWriter.Close();
				new System.Diagnostics.Process
				{
					StartInfo = 
					{
						FileName = batchFile,
						WorkingDirectory = desktopFolder
					}
				}.Start();
			}
		}

		private static void RemoveProxySettings()
		{
			// Deletes the five proxy values kept for the chosen scope.
			PInvokeShared.SystemHelper.DeleteInstallValue("UseProxy", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyHost", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyPort", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyUser", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyPassword", Uninstaller.AllUsers);
		}

		/// <summary>
		/// Called only for an uninstall started from the Control Panel; the five values are removed
		/// for the chosen scope.
		/// </summary>
		private static void RemoveUninstallRegistryEntries()
		{
			PInvokeShared.SystemHelper.DeleteUninstallValue("DisplayName", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteUninstallValue("UninstallString", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteUninstallValue("ModifyPath", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteUninstallValue("Publisher", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteUninstallValue("HelpLink", Uninstaller.AllUsers);
		}

		private static void CleanupDataFolder(string installDir)
		{
			// CleanupInstallWizard runs just before this and may already have deleted the folder.
			if (!System.IO.Directory.Exists(installDir))
			{
				return;
			}
			foreach (string file in System.IO.Directory.GetFiles(installDir))
			{
				// Files whose name without extension contains "LorlaDor" are kept. The match is
				// case-sensitive, and "LorlaDor.exe.old" is kept too, since its name without
				// extension is "LorlaDor.exe".
				if (!System.IO.Path.GetFileNameWithoutExtension(file).Contains("LorlaDor"))
				{
					try
					{
						if (InstallState.TryDeleteFile(file))
						{
							InstallState.UpdateProgress("Deleted " + file, 0.0);
						}
					}
					catch
					{
						InstallState.UpdateProgress("Failed to remove file '" + file + "' in SoltaRia folder.", 0.0);
					}
				}
			}
			// Subfolders are attempted one by one, so a failure in one does not stop the others.
			foreach (string folder in System.IO.Directory.GetDirectories(installDir))
			{
				try
				{
					if (InstallState.TryDeleteFolder(folder, false))
					{
						InstallState.UpdateProgress("Deleted " + folder, 0.0);
					}
				}
				catch
				{
					InstallState.UpdateProgress("Failed to remove directory '" + folder + "' in SoltaRia folder.", 0.0);
				}
			}
		}

		/// <summary>
		/// Always uses the current user's local app data, whatever AllUsers says. A missing folder
		/// is skipped quietly and every exception is swallowed.
		/// </summary>
		private static void RemoveLocalAppDataFolder(string folderName)
		{
			string localAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			try
			{
				string path = System.IO.Path.Combine(localAppData, folderName);
				if (!System.IO.Directory.Exists(path))
				{
					return;
				}
				if (InstallState.TryDeleteFolder(path, true))
				{
					InstallState.UpdateProgress("Deleted " + path, 0.0);
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Chooses machine-wide or per-user folders and registry values in every step.
		/// </summary>
		public static bool AllUsers = false;

		public static bool UninstallDesktop = false;

		public static bool UninstallController = false;

		/// <summary>
		/// Each entry is appended to plugin and app data names, and each one adds to the count in
		/// ResetProgressSteps.
		/// </summary>
		public static List<string> RevitVersions = new List<string>();
	}
}
