/*
 * Holds version strings, server addresses and server folder paths as public static members. Most
 * are plain fields that are not readonly, so other code can reassign them at run time. The version
 * properties are recomputed on every read by joining the optional VersionPrefix with values from
 * VersionInfo. Changing VersionPrefix or VersionInfo.VersionSuffix therefore changes what those
 * properties return.
 */
using System;

namespace GalriVan
{
    public class AppSettings
    {
        public static String ReleaseVersion = "5.820";
        public static String ShortVersion = "5.82";
        public static String PatchVersion = "5.83A";

        public static String BuildCodeFirst = "0334";
        public static String BuildCodeSecond = "0335";

        public static String ReleaseDate = "31-August-2018";
        public static String BetaLabel = "";

        /// <summary>
        /// Trims the suffix but not the prefix. For example, with VersionPrefix null, WpfVersion
        /// "5.6.85" and suffix " ", this returns "5.6.85" with no trailing space.
        /// </summary>
        public static String FullVersion {
            get {
                string suffix = VersionInfo.VersionSuffix.Trim();
                if (!string.IsNullOrEmpty(VersionPrefix))
                {
                    return VersionPrefix + VersionInfo.WpfVersion + suffix;
                }
                else
                {
                    return VersionInfo.WpfVersion + suffix;
                }
            }
        }
        public static String WpfVersion {
            get
            {
                // IsNullOrEmpty treats an empty prefix like null, so "" also falls through to the
                // bare VersionInfo value.
                if (!string.IsNullOrEmpty(VersionPrefix))
                {
                    return VersionPrefix + VersionInfo.WpfVersion;
                }
                else
                {
                    return VersionInfo.WpfVersion;
                }
            }
        }
         public static String RevitPluginVersion { get { return VersionInfo.RevitPluginVersion; } }
	    public static String CadControllerVersion { get { return VersionInfo.CadControllerVersion; } }
         /// <summary>
         /// Unlike FullVersion, this appends the suffix untrimmed, so the default " " leaves a
         /// trailing space after the version number.
         /// </summary>
         public static String ProductTitle { get { return "OBRINIA 5 V" + VersionInfo.WpfVersion + VersionInfo.VersionSuffix; } }
         public static String BuildConfiguration = "RELEASE";
	    public static String LocalServerUrl = "http://localhost:6988";
	    public static String SpecbookUrl = "http://specbook.example";
 	    public static String InstallServerUrl = "http://install.example";
       public static String InstallMirrorUrl = "http://install.example";
        public static String MainServerUrl = "http://main.example";
        public static String OfflineServerUrl = "http://offline.example";
        public static String ListenPrefix = "http://+:6989";
        public static String ChatServiceUrl = "http://chat.example/api/messaging";
        public static String AlternateServerUrl = "http://alternate.example";
        /// <summary>
        /// Null by default, so FullVersion and WpfVersion start out returning the VersionInfo value
        /// with no prefix.
        /// </summary>
        public static String VersionPrefix = null;
        /// <summary>
        /// As consts, these paths are copied into any compiled code that reads them, unlike the
        /// static fields.
        /// </summary>
        public const string ServerPath = @"D:\WebSites\OBRINIASelfHost\OBRINIAServer\";
        public const string ServerPathAlt = @"D:\WebSites\OBRINIASelfHostAlt\OBRINIAServer\";
        public const string ServerPathChat = @"D:\WebSites\OBRINIASelfHostChat\OBRINIAServer\";
        public static String LocalChatUrl = "http://localhost:13400";
        public static String LoopbackUrl = "http://127.0.0.1:4529";
        public static String MajorVersion = "5";
        public static String MinorVersion = "3";
        public static String VersionMarker = "_V1_";
    }
}
