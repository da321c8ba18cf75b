/*
 * Loads DLLs embedded as manifest resources of the executing assembly, keeps them in a static
 * dictionary keyed by "Name.dll", and hooks AppDomain.AssemblyResolve so later resolve requests
 * are answered from that dictionary. Preload must run first: it creates the dictionary and
 * subscribes the handler, and each call replaces the dictionary and subscribes again. A list entry
 * may be "resource|alias" to load one resource under another key. Aliases starting with "wwgl" are
 * stored under a dotted "ww.gl" key, or written beside the executing assembly as WW.GL.DLL if that
 * load fails.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GalriVan
{
    /// <summary>
    /// Loads assemblies embedded as resources and resolves them on demand.
    /// </summary>
    public class AssemblyPreloader
    {
        /// <summary>
        /// Keys are compared case-sensitively (default string comparer) against the simple name
        /// plus ".dll" built in OnAssemblyResolve.
        /// </summary>
        private static Dictionary<String, System.Reflection.Assembly> loadedAssemblies;
        public static String Preload(String ProgDir, List<String> dllNames)
        {
            loadedAssemblies = new Dictionary<string, System.Reflection.Assembly>();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
            // With a null or empty list only the handler is registered, and every resolve then
            // returns null.
            if (dllNames != null && dllNames.Count > 0)
            {
                PreloadAssemblies(ProgDir, dllNames, null);
            }
            return "ok";
        }
        private static void PreloadAssemblies(String ProgDir, List<string> DLLs, StreamWriter log)
        {
            System.Reflection.Assembly ThisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string thisdir = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Keeps the directory with its trailing backslash, e.g. "C:\app\x.dll" becomes
            // "C:\app\"; with no backslash past index 0 the full Location is kept.
            int indl = thisdir.LastIndexOf("\\");
            if (indl > 0)
            {
                thisdir = thisdir.Substring(0, indl + 1);
            }
            foreach (String DLLName in DLLs)
            {
                // Without an alias, "Foo" gives resource name and key "Foo.dll".
                var nameExt = DLLName + ".dll";
                var asmbName = nameExt;

                if (DLLName.IndexOf("|") >= 0)
                {
                    // we are providing an alias name for this DLL load
                    nameExt = DLLName.Substring(0, DLLName.IndexOf("|")) + ".dll";
                    // Splits at the first bar: "Foo|Bar" reads resource "Foo.dll" and stores it
                    // under "Bar.dll".
                    asmbName = DLLName.Substring(DLLName.IndexOf("|") + 1) + ".dll";
                }

                if (log != null)
                {
                    log.WriteLine("Preloading " + nameExt + " as " + asmbName);
                }

                Stream catStrm = null;
                try
                {
                    catStrm = ThisAssembly.GetManifestResourceStream(nameExt);

                    if (catStrm == null)
                    {
                        // The plain name is tried first, then the same name prefixed with ProgDir.
                        catStrm = ThisAssembly.GetManifestResourceStream(ProgDir + nameExt);
                    }
                    if (catStrm == null)
                    {
                        // A resource found under neither name is skipped without any message; the
                        // finally block still runs.
                        continue;
                    }
                    byte[] buffer = new byte[catStrm.Length];
                    catStrm.Read(buffer, 0, buffer.Length);

                    if (log != null)
                    {
                        log.WriteLine("Preloading " + nameExt + " size: " + buffer.Length);
                    }

                    if (asmbName.ToLower().StartsWith("wwgl"))
                    {
                        try
                        {
                            try
                            {
                                // Replace is case-sensitive, so "WWGL.dll" becomes "WW.GL.dll" and
                                // "wwgl.dll" becomes "ww.gl.dll", while mixed case such as "WwGl"
                                // stays as it is.
                                loadedAssemblies.Add(asmbName.Replace("WWGL", "WW.GL").Replace("wwgl", "ww.gl"), System.Reflection.Assembly.Load(buffer));
                            }
                            catch (Exception)
                            {
                                // Reached when the load fails or the key is already present, since
                                // Add throws on a duplicate.
                                File.WriteAllBytes(thisdir + "WW.GL.DLL", buffer);
                            }
                            // Entries with the wwgl prefix never reach the general load below, and
                            // any failure while writing the file is also swallowed.
                            continue;
                        }
                        catch (Exception)
                        {
                            // ignore errors and continue
                            continue;
                        }
                    }

                    try
                    {
                        // A duplicate key makes Add throw and is reported below as a failed load.
                        loadedAssemblies.Add(asmbName, System.Reflection.Assembly.Load(buffer));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Failed to load: " + nameExt + " Exception: " + ex.Message);
                        if (log != null)
                        {
                            log.WriteLine("Failed to load: " + nameExt + " Exception: " + ex.ToString());
                        }
                    }
                }
                finally
                {
                    if (catStrm != null)
                    {
                        catStrm.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// The requested display name is reduced to its simple name, e.g. "WW.GL, Version=...,
        /// Culture=neutral" looks up "WW.GL.dll"; returning null leaves resolution to other
        /// handlers or the runtime.
        /// </summary>
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var snippet = new System.Reflection.AssemblyName(args.Name);
            var assemblyName = snippet.Name + ".dll";

            if (loadedAssemblies.ContainsKey(assemblyName))
            {
                return loadedAssemblies[assemblyName];
            }

            return null;
        }
    }
}
