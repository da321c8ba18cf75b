/*
 * Resolves named settings from the application's appSettings and caches each result per instance.
 * It looks first under a key prefixed with the lowercased machine name, then under each configured
 * section, then under the bare name. Section lists are comma-separated and searched in order,
 * stopping at the first non-empty value. Resolved root paths are passed on to storage handler
 * creation. Machine name and section values sit in static fields, so all instances share them once
 * computed.
 */
using System;

using System.Configuration;
using System.Linq;

using GalriVan;

namespace QUANOVAN
{
    public class SettingsResolver
    {
        

        /// <summary>
        /// Per-instance cache of resolved values keyed by setting name; empty results are stored
        /// too, so a miss is looked up only once.
        /// </summary>
        KeyedFlags<string> _cache = new KeyedFlags<string>();

        public string Sections
        {
            get
            {
                

                // The section list is read once from the key "section:<machine name>" through the
                // two-argument overload, which bypasses the cache; an absent value leaves an empty
                // string, so the read is not repeated.
                if (_section == null)
                {
                    _section = "";
                    string section = GetSetting("section", MachineName);
                    if (!string.IsNullOrEmpty(section))
                    {
                        _section = section;
                    }
                }

                if (string.IsNullOrEmpty(_extraSections))
                {
                    return _section;
                }

                // Extra sections come first and are searched before the machine's own section; for
                // example, extra "a,b" and section "c" give "a,b,c".
                string ret = _extraSections;

                if (ret.Length > 0)
                {
                    ret += ",";
                }

                ret += _section;

                return ret;
            }
        }

        /// <summary>The machine's name, shown before a storage handler's own name.</summary>
        public string Prefix => MachineName;

        public string MachineName
        {
            get
            {
                // Filled on first access from the environment, lowercased and trimmed to match the
                // prefixes used in setting keys.
                if (_machineName == null &&  string.IsNullOrEmpty(_machineName))
                {
                    _machineName = System.Environment.MachineName.ToLower().Trim();
                }
                return _machineName;
            }
        }

        public string GetRootPath(StorageRoot root)
        {
            // The setting name is the enum member's name.
            string rootPath = GetSetting(root.ToString());


            // An empty Web root falls back to the web main folder, which throws when that static
            // field is unset.
            if (StringHelper.IsEmptyString(rootPath) && root == StorageRoot.Web)
            {
                return GetWebMainFolder();                    
            }

            // A bare drive letter becomes a drive root: "D" becomes "D:" and then "D:\".
            if (rootPath.Length == 1)
            {
                rootPath += ":";
            }

            if (rootPath.EndsWith(":"))
            {
                rootPath += "\\";
            }

            return rootPath;
        }

        private static string GetWebMainFolder()
        {
            if (_webMainFolder == null)
            {
                throw new NotSupportedException("No WebMainFolder av. for Client Side...");
            }

            return _webMainFolder;
        }

        public string GetSetting(string name)
        {
            // Cached values win, including values set through the indexer and cached empty
            // strings.
            if (_cache.ContainsKey(name))
            {
                return _cache[name];
            }

            string ret = "";

            if (!string.IsNullOrEmpty(MachineName))
            {
                ret = GetSetting(MachineName, name);
            }

            // The first non-empty result is kept, so a machine-prefixed key overrides any section
            // key, and a section key overrides the unprefixed name.
            if (string.IsNullOrEmpty(ret) && !string.IsNullOrEmpty(Sections))
            {
                ret = GetSetting(Sections, name);
            }

            if (string.IsNullOrEmpty(ret))
            {
                ret = GetSetting(null, name);
            }

            // Callers never get null from this method.
            if (ret == null)
            {
                ret = "";
            }

            _cache[name] = ret;

            return ret;
        }

        private static string _machineName = null;

        
        private static string _section = null;
        private static string _extraSections = "";

        

        

        

        public string GetSetting(string section, string name)
        {
            // A comma-separated list is tried section by section; empty entries are skipped, and
            // "" is returned when no section yields a value.
            if (section != null && section.Contains(","))
            {
                foreach (string s in section.Split(new char[] {',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string ret = GetSetting(s, name);
                    

                    if (!string.IsNullOrEmpty(ret))
                    {
                        return ret;
                    }
                }

                return "";
            }

            string key;

            if (string.IsNullOrEmpty(section))
            {
                key  = name;
            }
            else
            {
                // Sectioned keys take the form "section:name".
                key = section + ":" + name;
            }

            string value = "" ;

            if (string.IsNullOrEmpty(value))
            {
                value = ConfigurationManager.AppSettings[key];
            }
                        
            // Both the key and the raw appSettings value go to AppSettings.GetPathSetting, and its
            // result is returned as is.
            return AppSettings.GetPathSetting(key, value);
        }


        

        

        public string this[string name]
        {
            get
            {
                return GetSetting(name);
            }
            set
            {
                // Writes only to this instance's cache, overriding the configured value for later
                // reads; the configuration itself is unchanged.
                _cache[name] = value;
            }
        }


        public StorageHandler OpenStorage(StorageRoot root, string folderName, string subFolder = "")
        {
            return StorageHandler.CreateHandler(root, folderName, GetRootPath(root), subFolder);            
        }

        public StorageHandler OpenStorage(StorageRoot root, StorageFolder folder)
        {
            // The folder's name serves both as the handler's folder name and as its subfolder.
            return StorageHandler.CreateHandler(root, folder.ToString(), GetRootPath(root), folder.ToString());
        }

        private static string _webMainFolder = null;
    }
}
