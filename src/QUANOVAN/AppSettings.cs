/*
 * Resolves path and connection settings by preferring a configured value and otherwise falling
 * back to defaults built once into the static PathDefaults and ConnectionDefaults tables.
 */
using System.Configuration;
using System.Windows.Forms;
using System.Drawing.Imaging;

using Newtonsoft.Json;
using System.Security.Cryptography;
using GalriVan;

namespace QUANOVAN
{
    public class AppSettings
    {
        /// <summary>
        /// A non-empty configured value wins; otherwise the default for the key is used, and an
        /// unknown key gives "". For example, key "OBRINIAFiles" with configured "" returns
        /// @"D:\OBRINIAFiles\".
        /// </summary>
        public static string GetPathSetting(string key, string configured)
        {
            if (!configured.IsNullOrEmpty())
            {
                return configured;
            }
            if (PathDefaults.ContainsKey(key)) return PathDefaults[key];
            return "";
        }
        static GalriVan.KeyedFlags<string> BuildPathSettings()
        {
            GalriVan.KeyedFlags<string> settings = new GalriVan.KeyedFlags<string>();

            settings["OBRINIAFiles"] = @"D:\OBRINIAFiles\";
            settings["OBRINIACompat"] = @"D:\OBRINIA";

            return settings;
        }

        static GalriVan.KeyedFlags<ConnectionStringSettings> BuildConnectionSettings()
        {
            GalriVan.KeyedFlags<ConnectionStringSettings> settings = new GalriVan.KeyedFlags<ConnectionStringSettings>();

            settings["Storage"] = new ConnectionStringSettings("Storage", "UseDevelopmentStorage=true");
            settings["Storage"].ProviderName = "";

            return settings;
        }

        /// <summary>
        /// Builds a new setting named by name rather than returning the configured or default
        /// object. The connection string and provider come from configured when it is present,
        /// otherwise from the default under key; with neither, the result is null.
        /// </summary>
        internal static ConnectionStringSettings ResolveConnectionSetting(string name, string key, ConnectionStringSettings configured)
        {
            ConnectionStringSettings setting = new ConnectionStringSettings();
            setting.Name = name;
            if (configured != null)
            {
                setting.ConnectionString = configured.ConnectionString;
                setting.ProviderName = configured.ProviderName;
            }
            else if (ConnectionDefaults.ContainsKey(key))
            {
                setting.ConnectionString = ConnectionDefaults[key].ConnectionString;
                setting.ProviderName = ConnectionDefaults[key].ProviderName;
            }
            else return null;
            return setting;
        }

        /// <summary>
        /// Filled by the builder methods when the class is first used, so the two lookup methods
        /// always see populated tables.
        /// </summary>
        static GalriVan.KeyedFlags<string> PathDefaults = BuildPathSettings();
        static GalriVan.KeyedFlags<ConnectionStringSettings> ConnectionDefaults = BuildConnectionSettings();
    }
}
