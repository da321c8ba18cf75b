using System;

namespace GalriVan
{
    /// <summary>Default dates of the entity fields, inside the database's date range.</summary>
    public static class Defaults
    {
        /// <summary>The lowest date the database's datetime column holds.</summary>
        public static readonly DateTime MinDate = new DateTime(1753, 1, 1);
        public static readonly DateTime MinDateTime = MinDate;
        public static readonly DateTime DefaultDate = MinDate;
        /// <summary>The database's base date (day 0).</summary>
        public static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
    }
}
