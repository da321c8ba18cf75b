using System;
using QuoteNetDBEntity;

namespace SoltaRia
{
    /// <summary>
    /// The running program's user, company and defaults. The starting values are those of a user
    /// who has not signed in: a limited demo user with no company.
    /// </summary>
    public static class AppInfo
    {
        public static string AppName { get; set; } = "QuoteNet";
        public static string Version { get; set; } = GalriVan.AppSettings.FullVersion;
        public static string Phone { get; set; } = "";
        public static string Email { get; set; } = "";
        public static string DefaultDomain { get; set; } = "";
        public static int ProtocolVersion { get; set; } = 1;

        public static Guid UserId { get; set; } = Guid.Empty;
        public static Guid CompanyId { get; set; } = Guid.Empty;
        public static Guid CurrentOwnerId { get; set; } = Guid.Empty;
        public static object MyCompany { get; set; }

        public static EnumAuthorization UserAuthorization { get; set; } = EnumAuthorization.Demo;
        public static bool IsLimitedUser { get; set; } = true;
        public static bool IsSupervisor { get; set; }
        public static bool IsAdministrator { get; set; }
        public static bool RestrictPublicEdits { get; set; }
        public static bool IsBasicMode { get; set; }
        public static bool ShowCompanyName { get; set; }
        public static bool IgnoreSequence { get; set; }

        public static int DefaultSecurityLevel { get; set; }
        public static int DefaultSequence { get; set; }
        public static int CurrentSequence { get; set; }

        /// <summary>True when the id is the signed-in user's or the user's company's.</summary>
        public static bool IsCurrentUser(Guid id) => id != Guid.Empty && (id == UserId || id == CompanyId);
    }
}
