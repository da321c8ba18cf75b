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
				InstallState.UĎᕡעᙴᖧᖝඹ("Uninstallation is in progress...", InstallState.CᖭÎᔦᗎᵬÎᕫ * -1.0);
				if (Uninstaller.UninstallDesktop || Uninstaller.UninstallController)
				{
					InstallState.IᕦǊᠠᕡᙩգᕡබ = InstallState.GᕝᛠᔫᡝǂᦤᛀǬᴩᗄផõᦟᔫᏦ(Uninstaller.AllUsers);
					if (System.IO.Directory.Exists(InstallState.IᕦǊᠠᕡᙩգᕡබ))
					{
						string text = InstallState.IᕦǊᠠᕡᙩգᕡබ;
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
							InstallState.UᦞᕦǊᠠĻçᡧᙬශ = true;
							string text2 = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, System.AppDomain.CurrentDomain.FriendlyName);
							string text3 = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.AppDomain.CurrentDomain.FriendlyName);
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
							Uninstaller.CleanupInstallWizard(text);
							Uninstaller.CleanupDataFolder(text);
						}
					}
					Uninstaller.RemoveLocalAppDataFolder(string.Empty);
					PInvokeShared.ObriniaUpdater.ClearInstallSettings(InstallState.IᕦǊᠠᕡᙩգᕡබ, Uninstaller.AllUsers);
					Uninstaller.RemoveProxySettings();
					if (InstallState.IϼᦞᕦǊᠠᚺણᙴషᛀᖬᠫǬÂන)
					{
						Uninstaller.RemoveUninstallRegistryEntries();
					}
				}
				Uninstaller.UninstallRevitPlugins();
				InstallState.UĎᕡעᙴᖧᖝඹ("Uninstallation is complete!", InstallState.R᠓ᴞᦞᵣᗎᵬÎᕫ);
				if (showThanks)
				{
					InstallState.UĎᕡעᙴᖧᖝඹ("Thank you for using OBRINIA!", 0.0);
				}
			}
			catch (System.Exception ex)
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Failed to uninstall: " + ex.Message, 0.0);
			}
		}

		private static void ResetProgressSteps()
		{
			InstallState.CᖭÎᔦᗎᵬÎᕫ = 0.0;
			InstallState.R᠓ᴞᦞᵣᗎᵬÎᕫ = 100.0;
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
			InstallState.Kݢçᡧᙬխᙴᖧᖝඹ = 100.0 / (double)num;
			InstallState.KݢᚕᔦᙴᠠᗝᗎᵬÎᕫ = (100.0 - InstallState.Kݢçᡧᙬխᙴᖧᖝඹ) / (double)num;
			InstallState.Kݢõᦦթᓤᦟգᙴᖧᖝඹ = (100.0 - InstallState.Kݢçᡧᙬխᙴᖧᖝඹ - InstallState.KݢᚕᔦᙴᠠᗝᗎᵬÎᕫ) / (double)num;
		}

		private static void UninstallDesktopApp(string installDir)
		{
			InstallState.UĎᕡעᙴᖧᖝඹ("Uninstalling OBRINIA 5 Desktop...", 0.0);
			string text = "OBRINIA5.exe";
			bool flag = System.AppDomain.CurrentDomain.FriendlyName.Equals("obrinia5.exe", System.StringComparison.CurrentCultureIgnoreCase);
			if (!flag)
			{
				InstallState.Kᠥաᙴùᕫ(text);
				Thread.Sleep(1000);
			}
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			string text2 = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDesktopDirectory) + "\\OBRINIA56.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\OBRINIA56.lnk");
			if (InstallState.TᏦçÀÈᴁÀ(text2))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + text2 + "...", 0.0);
			}
			string text3 = System.IO.Path.Combine(System.IO.Path.Combine(Uninstaller.AllUsers ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu) : System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu), "Programs", "OBRINIA56"), "OBRINIA56.lnk");
			if (InstallState.TᏦçÀÈᴁÀ(text3))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + text3 + "...", 0.0);
			}
			if (!flag && InstallState.TᏦçÀÈᴁÀ(installDir + text))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + text + "...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴁÀ(installDir + text.Substring(0, text.Length - 4) + "_bu.exe"))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + text.Substring(0, text.Length - 4) + "_bu.exe...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴁÀ(installDir + text.Substring(0, text.Length - 4) + ".ini"))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + text.Substring(0, text.Length - 4) + ".ini...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴇÎᕛᖯค(installDir + "DataStore", true))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + "DataStore...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴇÎᕛᖯค(installDir + "OBRINIATemp", true))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + "OBRINIATemp...", 0.0);
			}
			InstallState.UĎᕡעᙴᖧᖝඹ("OBRINIA 5 Desktop is uninstalled!", InstallState.Kݢçᡧᙬխᙴᖧᖝඹ);
		}

		private static void UninstallControllerApp(string installDir)
		{
			string text = "OBRINIA5.CADController.exe";
			InstallState.Kᠥաᙴùᕫ(text);
			Thread.Sleep(1000);
			IWshRuntimeLibrary.WshShell wshShell = (IWshRuntimeLibrary.WshShell)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
			wshShell.Exec("netsh http delete urlacl url=http://127.0.0.1:4529/");
			string text2 = Uninstaller.AllUsers ? (System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartup) + "\\OBRINIA5Controller.lnk") : (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup) + "\\OBRINIA5Controller.lnk");
			if (InstallState.TᏦçÀÈᴁÀ(text2))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + text2 + "...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴁÀ(installDir + text))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + text + "...", 0.0);
			}
			if (InstallState.TᏦçÀÈᴁÀ(installDir + text.Substring(0, text.Length - 4) + "_bu.exe"))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + installDir + text.Substring(0, text.Length - 4) + "_bu.exe...", 0.0);
			}
			InstallState.UĎᕡעᙴᖧᖝඹ("OBRINIA 5 Controller is uninstalled!", InstallState.KݢᚕᔦᙴᠠᗝᗎᵬÎᕫ);
		}

		private static void UninstallRevitPlugins()
		{
			if (Uninstaller.RevitVersions.Count > 0 && InstallState.TᏦᡅᕯӶᓝᔩᗎផᔰ())
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Open instances of Revit are preventing uninstallation of OBRINIA Add-Ins!", 0.0);
				return;
			}
			foreach (string text in Uninstaller.RevitVersions)
			{
				Uninstaller.UninstallRevitPlugin(text);
			}
		}

		private static void UninstallRevitPlugin(string version)
		{
			InstallState.UĎᕡעᙴᖧᖝඹ("Checking OBRINIA Plugin for Revit " + version + "...", 0.0);
			if (!InstallState.DËӄᓝᔩᡊᵪᚺᑃᕩය(version, Uninstaller.AllUsers))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("OBRINIA Plugin for Revit " + version + " does not appear to be installed! Skipping...", 0.0);
				return;
			}
			string text = InstallState.Gᕝõᦦթᓤᦟգᕡබ(version, Uninstaller.AllUsers);
			if (InstallState.Hᖡಡඟĺᚺ(text))
			{
				InstallState.UĎᕡעᙴᖧᖝඹ("Uninstalling OBRINIA Revit " + version + " Plugin...", 0.0);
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
								InstallState.TᏦçÀÈᴁÀ(text3);
							}
							catch
							{
							}
						}
						if (System.IO.File.Exists(text3))
						{
							InstallState.UĎᕡעᙴᖧᖝඹ("Unable to remove file " + text3 + "!", 0.0);
						}
					}
				}
				Uninstaller.RemoveLocalAppDataFolder("OBRINIARevit" + version);
				InstallState.UĎᕡעᙴᖧᖝඹ("OBRINIA Revit " + version + " Plugin uninstalled!", InstallState.Kݢõᦦթᓤᦟգᙴᖧᖝඹ);
			}
		}

		private static void CleanupInstallWizard(string installDir)
		{
			InstallState.UĎᕡעᙴᖧᖝඹ("Cleaning up install wizard...", 0.0);
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LorlaDor.exe.old");
			InstallState.TᏦçÀÈᴁÀ(path);
			bool flag = System.IO.File.Exists(System.IO.Path.Combine(installDir, "LorlaDor.exe"));
			if (flag)
			{
				System.IO.File.Move(System.IO.Path.Combine(installDir, "LorlaDor.exe"), path);
			}
			if (!InstallState.TᏦçÀÈᴇÎᕛᖯค(installDir, true))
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
			PInvokeShared.K_70ufdbRSUL.DeleteInstallValue("UseProxy", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteInstallValue("ProxyHost", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteInstallValue("ProxyPort", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteInstallValue("ProxyUser", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteInstallValue("ProxyPassword", Uninstaller.AllUsers);
		}

		private static void RemoveUninstallRegistryEntries()
		{
			PInvokeShared.K_70ufdbRSUL.DeleteUninstallValue("DisplayName", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteUninstallValue("UninstallString", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteUninstallValue("ModifyPath", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteUninstallValue("Publisher", Uninstaller.AllUsers);
			PInvokeShared.K_70ufdbRSUL.DeleteUninstallValue("HelpLink", Uninstaller.AllUsers);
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
						if (InstallState.TᏦçÀÈᴁÀ(text))
						{
							InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + text, 0.0);
						}
					}
					catch
					{
						InstallState.UĎᕡעᙴᖧᖝඹ("Failed to remove file '" + text + "' in SoltaRia folder.", 0.0);
					}
				}
			}
			foreach (string text2 in System.IO.Directory.GetDirectories(installDir))
			{
				try
				{
					if (InstallState.TᏦçÀÈᴇÎᕛᖯค(text2, false))
					{
						InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + text2, 0.0);
					}
				}
				catch
				{
					InstallState.UĎᕡעᙴᖧᖝඹ("Failed to remove directory '" + text2 + "' in SoltaRia folder.", 0.0);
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
				if (InstallState.TᏦçÀÈᴇÎᕛᖯค(path, true))
				{
					InstallState.UĎᕡעᙴᖧᖝඹ("Deleted " + path, 0.0);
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
