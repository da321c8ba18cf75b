/*
 * Stores default version strings for three components. Each is exposed through a property that
 * passes its field, a DateTime field and a key name to ResolveVersion. VersionSuffix is a public
 * mutable field that AppSettings reads when it builds its version strings.
 */
using System;

namespace GalriVan
{
    public static class VersionInfo
    {
        static string wpfVersion = "5.6.85";
        public static String WpfVersion { get { return ResolveVersion(ref wpfVersion, ref wpfVersionDate, "WPFVersion"); } }
        public static string VersionSuffix = " ";

        static string cadControllerVersion = "5.6.67";
        public static string CadControllerVersion { get { return ResolveVersion(ref cadControllerVersion, ref cadControllerVersionDate, "CADControllerVersion"); } }

        static string revitPluginVersion = "3.67";
        public static string RevitPluginVersion { get { return ResolveVersion(ref revitPluginVersion, ref revitPluginVersionDate, "RevitPluginVersion"); } }
        public static string RevitPluginSuffix = " A";

        static DateTime wpfVersionDate = DateTime.MinValue;
        static DateTime cadControllerVersionDate = DateTime.MinValue;
        static DateTime revitPluginVersionDate = DateTime.MinValue;

        /// <summary>
        /// Returns the version it is given unchanged, so each property yields its field's initial
        /// value, such as "5.6.85" for WpfVersion.
        /// </summary>
        static string ResolveVersion(ref System.String version, ref System.DateTime checkedAt, string key)
        {
            return version;
        }
    }
}
