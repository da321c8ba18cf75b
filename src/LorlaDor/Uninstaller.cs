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
				InstallState.UpdateProgress("Uninstallation is in progress...", InstallState.CurrentProgress * -1.0);
				if (Uninstaller.UninstallDesktop || Uninstaller.UninstallController)
				{
					InstallState.InstallFolder = InstallState.GetInstallFolderFromRegistry(Uninstaller.AllUsers);
					if (System.IO.Directory.Exists(InstallState.InstallFolder))
					{
						string text = InstallState.InstallFolder;
						if (!text.EndsWith("\\"))
						{
							text += "\\";
						}
						if (Uninstaller.UninstallController)
						{
							Uninstaller.UninstallControllerApp(text);
						}
						if (Uninstaller.UninstallDesktop)
						{
							InstallState.IsUninstallingDesktop = true;
							string text2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, System.AppDomain.CurrentDomain.FriendlyName);
							string text3 = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.AppDomain.CurrentDomain.FriendlyName);
							// showThanks is false only when InstallAsync removes the install of the other
							// scope: the running installer is then neither moved away nor ended.
							if (showThanks)
							try
							{
								if (System.IO.File.Exists(text3))
								{
									System.IO.File.Delete(text3);
								}
								System.IO.File.Move(text2, text3);
							}
							catch
							{
							}
							Uninstaller.UninstallDesktopApp(text);
							if (showThanks)
							{
								Uninstaller.CleanupInstallWizard(text);
							}
							Uninstaller.CleanupDataFolder(text);
						}
					}
					Uninstaller.RemoveLocalAppDataFolder("OBRINIA5");
					PInvokeShared.ObriniaUpdater.ClearInstallSettings(InstallState.InstallFolder, Uninstaller.AllUsers);
					Uninstaller.RemoveProxySettings();
					if (InstallState.IsUninstallFromControlPanel)
					{
						Uninstaller.RemoveUninstallRegistryEntries();
					}
				}
				Uninstaller.UninstallRevitPlugins();
				InstallState.UpdateProgress("Uninstallation is complete!", InstallState.MaxProgress);
				if (showThanks)
				{
					InstallState.UpdateProgress("Thank you for using OBRINIA!", 0.0);
				}
			}
			catch (System.Exception ex)
			{
				InstallState.UpdateProgress("Failed to uninstall: " + ex.Message, 0.0);
			}
		}

		private static void ResetProgressSteps()
		{
			InstallState.CurrentProgress = 0.0;
			InstallState.MaxProgress = 100.0;
			int num = 0;
			if (Uninstaller.UninstallDesktop)
			{
				num++;
			}
			if (Uninstaller.UninstallController)
			{
				num++;
			}
			for (int i = 0; i < Uninstaller.RevitVersions.Count; i++)
			{
				num++;
			}
			InstallState.DesktopProgressStep = 100.0 / (double)num;
			InstallState.ControllerProgressStep = (100.0 - InstallState.DesktopProgressStep) / (double)num;
			InstallState.PluginProgressStep = (100.0 - InstallState.DesktopProgressStep - InstallState.ControllerProgressStep) / (double)num;
		}

		private static void UninstallDesktopApp(string installDir)
		{
			InstallState.UpdateProgress("Uninstalling OBRINIA 5 Desktop...", 0.0);
			string text = "OBRINIA5.exe";
			bool flag = System.AppDomain.CurrentDomain.FriendlyName.Equals("obrinia5.exe", System.StringComparison.CurrentCultureIgnoreCase);
			if (!flag)
			{
				InstallState.KillProcess(text);
				Thread.Sleep(1000);
			}
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			string text2 = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory) + "\\OBRINIA56.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\OBRINIA56.lnk");
			if (InstallState.TryDeleteFile(text2))
			{
				InstallState.UpdateProgress("Deleted " + text2 + "...", 0.0);
			}
			string text3 = System.IO.Path.Combine(System.IO.Path.Combine(Uninstaller.AllUsers ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu) : System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu), "Programs", "OBRINIA 5"), "OBRINIA 5.lnk");
			if (InstallState.TryDeleteFile(text3))
			{
				InstallState.UpdateProgress("Deleted " + text3 + "...", 0.0);
			}
			InstallState.TryDeleteFolder(System.IO.Path.GetDirectoryName(text3), false);
			if (!flag && InstallState.TryDeleteFile(installDir + text))
			{
				InstallState.UpdateProgress("Deleted " + installDir + text + "...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + text.Substring(0, text.Length - 4) + "_bu.exe"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + text.Substring(0, text.Length - 4) + "_bu.exe...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + text.Substring(0, text.Length - 4) + ".ini"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + text.Substring(0, text.Length - 4) + ".ini...", 0.0);
			}
			if (InstallState.TryDeleteFolder(installDir + "DataStore", true))
			{
				InstallState.UpdateProgress("Deleted " + installDir + "DataStore...", 0.0);
			}
			if (InstallState.TryDeleteFolder(installDir + "OBRINIATemp", true))
			{
				InstallState.UpdateProgress("Deleted " + installDir + "OBRINIATemp...", 0.0);
			}
			InstallState.UpdateProgress("OBRINIA 5 Desktop is uninstalled!", InstallState.DesktopProgressStep);
		}

		private static void UninstallControllerApp(string installDir)
		{
			string text = "OBRINIA5.CADController.exe";
			InstallState.KillProcess(text);
			Thread.Sleep(1000);
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			wshShell.Exec("netsh http delete urlacl url=http://127.0.0.1:4529/");
			string text2 = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartup) + "\\OBRINIA5Controller.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup) + "\\OBRINIA5Controller.lnk");
			if (InstallState.TryDeleteFile(text2))
			{
				InstallState.UpdateProgress("Deleted " + text2 + "...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + text))
			{
				InstallState.UpdateProgress("Deleted " + installDir + text + "...", 0.0);
			}
			if (InstallState.TryDeleteFile(installDir + text.Substring(0, text.Length - 4) + "_bu.exe"))
			{
				InstallState.UpdateProgress("Deleted " + installDir + text.Substring(0, text.Length - 4) + "_bu.exe...", 0.0);
			}
			InstallState.UpdateProgress("OBRINIA 5 Controller is uninstalled!", InstallState.ControllerProgressStep);
		}

		private static void UninstallRevitPlugins()
		{
			if (Uninstaller.RevitVersions.Count > 0 && InstallState.IsRevitRunning())
			{
				InstallState.UpdateProgress("Open instances of Revit are preventing uninstallation of OBRINIA Add-Ins!", 0.0);
				return;
			}
			foreach (string text in Uninstaller.RevitVersions)
			{
				Uninstaller.UninstallRevitPlugin(text);
			}
		}

		private static void UninstallRevitPlugin(string version)
		{
			InstallState.UpdateProgress("Checking OBRINIA Plugin for Revit " + version + "...", 0.0);
			if (!InstallState.IsRevitPluginInstalled(version, Uninstaller.AllUsers))
			{
				InstallState.UpdateProgress("OBRINIA Plugin for Revit " + version + " does not appear to be installed! Skipping...", 0.0);
				return;
			}
			string text = InstallState.GetPluginFolder(version, Uninstaller.AllUsers);
			if (InstallState.HasFolder(text))
			{
				InstallState.UpdateProgress("Uninstalling OBRINIA Revit " + version + " Plugin...", 0.0);
				List<string> list = new List<string>();
				foreach (string text2 in System.IO.Directory.GetFiles(text, "OBRINIA*.*"))
				{
					list.Add(text2);
				}
				list.Add(text + "\\FSSharedParam2011.txt");
				list.Add(text + "\\Interop.UIAutomationClient.dll");
				list.Add(text + "\\ManagedWinapiNativeHelper.dll");
				using (List<string>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string text3 = enumerator.Current;
						if (System.IO.File.Exists(text3))
						{
							try
							{
								InstallState.TryDeleteFile(text3);
							}
							catch
							{
							}
						}
						if (System.IO.File.Exists(text3))
						{
							InstallState.UpdateProgress("Unable to remove file " + text3 + "!", 0.0);
						}
					}
				}
				Uninstaller.RemoveLocalAppDataFolder("OBRINIARevit" + version);
				InstallState.UpdateProgress("OBRINIA Revit " + version + " Plugin uninstalled!", InstallState.PluginProgressStep);
			}
		}

		private static void CleanupInstallWizard(string installDir)
		{
			InstallState.UpdateProgress("Cleaning up install wizard...", 0.0);
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LorlaDor.exe.old");
			InstallState.TryDeleteFile(path);
			bool flag = System.IO.File.Exists(System.IO.Path.Combine(installDir, "LorlaDor.exe"));
			if (flag)
			{
				System.IO.File.Move(System.IO.Path.Combine(installDir, "LorlaDor.exe"), path);
			}
			if (!InstallState.TryDeleteFolder(installDir, true))
			{
				string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
				string text = System.IO.Path.Combine(folderPath, "OBRINIACleanup.bat");
				System.IO.TextWriter textWriter = new System.IO.StreamWriter(text);
				foreach (string text2 in new string[]
				{
					"taskkill /F /IM LorlaDor.exe",
					"@rd /s /q \"" + installDir + "\"",
					"(goto) 2>nul & del \"%~f0\""
				})
				{
					textWriter.WriteLine(text2);
				}
				textWriter.Close();
				new System.Diagnostics.Process
				{
					StartInfo = 
					{
						FileName = text,
						WorkingDirectory = folderPath
					}
				}.Start();
			}
		}

		private static void RemoveProxySettings()
		{
			PInvokeShared.SystemHelper.DeleteInstallValue("UseProxy", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyHost", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyPort", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyUser", Uninstaller.AllUsers);
			PInvokeShared.SystemHelper.DeleteInstallValue("ProxyPassword", Uninstaller.AllUsers);
		}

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
			if (!System.IO.Directory.Exists(installDir))
			{
				return;
			}
			foreach (string text in System.IO.Directory.GetFiles(installDir))
			{
				string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(text);
				if (!fileNameWithoutExtension.Contains("LorlaDor"))
				{
					try
					{
						if (InstallState.TryDeleteFile(text))
						{
							InstallState.UpdateProgress("Deleted " + text, 0.0);
						}
					}
					catch
					{
						InstallState.UpdateProgress("Failed to remove file '" + text + "' in SoltaRia folder.", 0.0);
					}
				}
			}
			foreach (string text2 in System.IO.Directory.GetDirectories(installDir))
			{
				try
				{
					if (InstallState.TryDeleteFolder(text2, false))
					{
						InstallState.UpdateProgress("Deleted " + text2, 0.0);
					}
				}
				catch
				{
					InstallState.UpdateProgress("Failed to remove directory '" + text2 + "' in SoltaRia folder.", 0.0);
				}
			}
		}

		private static void RemoveLocalAppDataFolder(string folderName)
		{
			string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			try
			{
				string path = System.IO.Path.Combine(folderPath, folderName);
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

		public static bool AllUsers = false;

		public static bool UninstallDesktop = false;

		public static bool UninstallController = false;

		public static List<string> RevitVersions = new List<string>();
	}
}
