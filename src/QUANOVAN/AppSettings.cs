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
        public static string GetPathSetting(string kei, string szHD)
        {
            if (!szHD.IsNullOrEmpty())
            {
                return szHD;
            }
            if (Lib.ContainsKey(kei)) return Lib[kei];
            return "";
        }
        static GalriVan.KeyedFlags<string> BuildPathSettings()
        {
            GalriVan.KeyedFlags<string> tabLib = new GalriVan.KeyedFlags<string>();

            string RootFolder = @"D:\OBRINIAFiles\";
            tabLib["OBRINIAFiles"] = RootFolder;
            tabLib["OBRINIACompat"] = @"D:\OBRINIA";

            return tabLib;
        }

        static GalriVan.KeyedFlags<ConnectionStringSettings> BuildConnectionSettings()
        {
            GalriVan.KeyedFlags<ConnectionStringSettings> tabLib = new GalriVan.KeyedFlags<ConnectionStringSettings>();

            string s = "UseDevelopmentStorage=true";
            tabLib["Storage"] = new ConnectionStringSettings("Storage", s);
            tabLib["Storage"].ProviderName = "";

            return tabLib;
        }

        internal static ConnectionStringSettings ResolveConnectionSetting(string name, string szHD, ConnectionStringSettings css)
        {
            ConnectionStringSettings tabCss = new ConnectionStringSettings();
            tabCss.Name = name;
            if (css != null)
            {
                tabCss.ConnectionString = css.ConnectionString;
                tabCss.ProviderName = css.ProviderName;
            }
            else if (ConnectLib.ContainsKey(szHD))
            {
                tabCss.ConnectionString = ConnectLib[szHD].ConnectionString;
                tabCss.ProviderName = ConnectLib[szHD].ProviderName;
            }
            else return null;
            return tabCss;
        }

        static GalriVan.KeyedFlags<string> Lib = BuildPathSettings();
        static GalriVan.KeyedFlags<ConnectionStringSettings> ConnectLib = BuildConnectionSettings();
    }
}
