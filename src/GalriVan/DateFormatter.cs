using System;
using System.Globalization;

namespace GalriVan
{
    public static class DateFormatter
    {
        /// <summary>A date below the database's range becomes Defaults.MinDate.</summary>
        public static DateTime Normalize(DateTime value) => EntityBase.NormalizeDate(value);

        /// <summary>Date and time to the second, e.g. ("", "", "_") gives 20240115_103000.</summary>
        public static string Format(DateTime value, string dateSep, string timeSep, string between) =>
            string.Format(CultureInfo.InvariantCulture, "{0:yyyy}{1}{0:MM}{1}{0:dd}{2}{0:HH}{3}{0:mm}{3}{0:ss}", value, dateSep, between, timeSep);

        /// <summary>Time with milliseconds, e.g. (":", "-") gives 10:30:00-123.</summary>
        public static string FormatTime(DateTime value, string timeSep, string msSep) =>
            string.Format(CultureInfo.InvariantCulture, "{0:HH}{1}{0:mm}{1}{0:ss}{2}{0:fff}", value, timeSep, msSep);

        /// <summary>Format plus milliseconds after the time separator.</summary>
        public static string FormatTimestamp(DateTime value, string dateSep, string timeSep, string between) =>
            Format(value, dateSep, timeSep, between) + timeSep + value.ToString("fff", CultureInfo.InvariantCulture);

        /// <summary>yyyyMMdd, separator, HHmmss; the first 8 characters are always the date.</summary>
        public static string ToTimestamp(DateTime value, string between) => Format(value, "", "", between);
    }
}
