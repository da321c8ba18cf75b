/*
 * Holds process-wide static state for contact handling: the current quote bundle, company and
 * person lists with their caches and current selections, an initialization flag and a filter
 * value. It also holds the name lists that the contact item classes fill and empty from their
 * IsIndexed setters. The two nested comparers order persons and companies by their numeric ids.
 */
using GalriVan;
using QuoteNetDBEntity;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SoltaRia
{
    public class ContactRegistry
    {
        internal static QuoteBundle CurrentQuote = null;

        internal static List<ArchiveRecord> Companies = null;

        public static List<PersonRecord> Persons = null;

        internal static List<ArchiveRecord> CompanyCache = null;

        internal static List<PersonRecord> PersonCache = null;

        internal static ArchiveRecord SelectedCompany = null;

        internal static PersonRecord SelectedPerson = null;

        internal static bool IsInitialized = false;

        internal class PersonIdComparer : IComparer<PersonRecord>
        {
            int IComparer<PersonRecord>.Compare(PersonRecord x, PersonRecord y) => x.PersonId.CompareTo(y.PersonId);
        }

        internal class CompanyIdComparer : IComparer<ArchiveRecord>
        {
            int IComparer<ArchiveRecord>.Compare(ArchiveRecord x, ArchiveRecord y) => x.CompanyId.CompareTo(y.CompanyId);
        }

        /// <summary>
        /// Filled with lower-cased names by the LowerKey item classes; List.Add does not check for
        /// duplicates, so equal names pile up.
        /// </summary>
        public static List<string> LowerNames = new List<string>();

        public static List<string> SecondaryNames = new List<string>();

        public static List<string> SecondaryLowerNames = new List<string>();

        /// <summary>
        /// Filled with names as given by the ExactKey item classes; List.Remove takes out only the
        /// first equal entry.
        /// </summary>
        public static List<string> ExactNames = new List<string>();

        public static List<string> ExactSecondaryNames = new List<string>();

        public static ContactFilters ContactFilter = ContactFilters.None;
    }
}
