using System;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Threading;
using GalriVan;

#pragma warning disable CS4014

namespace LorlaDor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class App : System.Windows.Application
    {

        static Dictionary<string, Assembly> assemblyDictionary = new Dictionary<string, Assembly>();
        static string resourcePrefix = "LorlaDor.Resources.";



        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processId);
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern bool FreeConsole();

        public void App_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            var args = e.Args;

            // ADD ASSEMBLY RESOLVERS //
            List<string> resourceNames = new List<string>() { "Newtonsoft.Json", "Interop.IWshRuntimeLibrary", "Xceed.Wpf.Toolkit" };
            // This must stay the first step, before any code that references Newtonsoft.Json, the
            // WSH interop or the Xceed toolkit, so those assemblies can be found when first
            // needed.
            AssemblyPreloader.Preload(resourcePrefix, resourceNames);

            InstallState.IsUninstallFromControlPanel = args != null && args.Length > 0 && args[0].Contains("cp");
            InstallState.IsFromControlPanel = args != null && args.Length > 0 && args[0].Contains("md");

            InstallState.DetectRevitAddinPaths();

            /* Dictionary of commands to argument(s)
             * if params are
                 * /echo=on
                    * console log
                 * /q or /quiet
                    * run in quiet mode
                 * /allusers
                    * AllUsers = true //Install OBRINIA for all Windows users instead of just the current one, requires running as admin
                 * /skipkcl
                    * InstallDesktop = false //skip installation of OBRINIA Desktop
                 * /skipacad
                    * InstallController = false //skip installation of OBRINIA CAD Controller
                 * /skipstartup
                    * CreateStartMenuIcon = false //skip creating a startup menu icon
                 * /skipshortcut
                    * CreateDesktopShortcut = false //skip creating a desktop shortcut
                 * path=
                    * InstallPath //install to a specific folder
                 * /revit
                    * installs OBRINIA plugin for all available versions of Revit; otherwise, does not install the OBRINIA revit plugin
            */

            // Convert parms into KeyValue format
            Dictionary<string, string> argsDictionary = new Dictionary<string, string>();
            // Leading slashes are trimmed and keys are lower-cased, so "/Path=x" and "path=x" give
            // the same key. A switch without "=" gets an empty value. A repeated switch keeps its
            // last value, and values keep their case.
            foreach(var arg in args)
            {
                string key = arg.TrimStart('/');
                string value = "";
                if(key.Contains("="))
                {
                    var keyValue = key.Split('=');
                    key = keyValue[0];
                    value = keyValue[1];
                }

                argsDictionary[key.ToLower()] = value;
            }

            if(argsDictionary.ContainsKey("quiet") || argsDictionary.ContainsKey("q"))
            {
                InstallState.IsQuietMode = true;
            }

            if (argsDictionary.ContainsKey("echo"))
            {
                InstallState.IsEchoOn = argsDictionary["echo"].ToLower() == "on";
            }

            if(InstallState.IsQuietMode)
            {
                // If Echo mode is on, attach the console
                if (InstallState.IsEchoOn == true)
                {
                    AttachConsole(-1);
                }

                // Display "Quiet Mode" if echo is on
                Console.WriteLine("Running in quiet mode!");

                // Set the defaults; the arguments below may change them.
                ObriniaInstaller.AllUsers = false;
                // Components default to on, so the switches below can only turn them off.
                ObriniaInstaller.InstallDesktop = true;
                ObriniaInstaller.InstallController = true;
                ObriniaInstaller.CreateStartMenuIcon = true;
                ObriniaInstaller.CreateDesktopShortcut = true;

                // The Revit plugin stays off unless /revit is given.
                bool install_revit = false;

                // Each case sets its own flag, so dictionary order does not change the result.
                foreach (var param in argsDictionary)
                {
                    switch (param.Key)
                    {
                        case "allusers":
                        {
                            ObriniaInstaller.AllUsers = true;
                            Console.WriteLine("Installing for all users...");
                            break;
                        }
                        case "skipkcl":
                        {
                            ObriniaInstaller.InstallDesktop = false;
                            Console.WriteLine("Skipping installation of OBRINIA Desktop...");
                            break;
                        }
                        case "skipacad":
                        {
                            ObriniaInstaller.InstallController = false;
                            Console.WriteLine("Skipping installation of OBRINIA CAD Controller...");
                            break;
                        }
                        case "skipstartup":
                        {
                            ObriniaInstaller.CreateStartMenuIcon = false;
                            Console.WriteLine("Skipping creation of startup menu icon...");
                            break;
                        }
                        case "skipshortcut":
                        {
                            ObriniaInstaller.CreateDesktopShortcut = false;
                            Console.WriteLine("Skipping creation of desktop shortcut...");
                            break;
                        }
                        case "path":
                        {
                            InstallState.InstallPath = param.Value;
                            Console.WriteLine("OBRINIA will be installed to the path: " + param.Value);
                            break;
                        }
                        case "revit":
                        {
                            install_revit = true;
                            Console.WriteLine("Installing Revit for all available Revit versions...");
                        break;
                        }
                    }
                }

                // This runs after the loop because GetAddinProducts takes AllUsers, which is only
                // final once every switch has been read.
                if (install_revit)
                {
                    // If the install revit parameter was set, we will populate
                    // all the available revit versions
                    ObriniaInstaller.RevitVersions = InstallState.GetAddinProducts(ObriniaInstaller.AllUsers);
                }

                // The exit code is 0 here too, the same as after a finished install.
                if(ObriniaInstaller.AllUsers && !InstallState.IsAdministrator)
                {
                    Console.WriteLine("To install for all users, please run as Administrator! OBRINIA Install Wizard will now exit.");
                    Environment.Exit(0);
                    return;
                }

                // Subscribe before the install starts so no progress message is lost.
                InstallState.UpdateProgress += UpdateProgress;

                // This is deliberately not awaited (CS4014 is disabled above). No window is opened
                // in quiet mode, so WPF never shuts down on its own, and the process ends only
                // through the Environment.Exit call below, which an escaping exception must not skip.
                Task.Run(async () => {
                    try
                    {
                        //do commandline mode
                        await ObriniaInstaller.InstallAsync();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Failed to install: " + ex.Message);
                    }

                    // Detach from the parent console before the process exits.
                    FreeConsole();
                    Environment.Exit(0);
                });
            }
            else
            {
                //This is normal execution of window mode setup - create a new Main Window
                MainWindow mainWindow = new MainWindow();
                mainWindow.Show();
            }
        }

        /// <summary>
        /// This handler is only subscribed in quiet mode, and it writes each progress message to
        /// the console.
        /// </summary>
        void UpdateProgress(string msg, double addProgressPercentage)
        {
            if (InstallState.IsQuietMode)
            {
                Console.WriteLine(msg);
            }
        }

        
    }
}
