/*
 * Report describes a scheduled report for a company: key, version, frequency, status and priority
 * columns, truncated Title and Description, and three DateTime columns that each store what
 * NormalizeDate returns. IsPublished and IsDeleted are plain public fields without a column
 * attribute.
 */
using System;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    public class Report : GalriVan.EntityBase
    {
        /// <summary>
        /// These fields carry no Column attribute, but Newtonsoft.Json still writes them because
        /// they are public.
        /// </summary>
        public bool IsPublished = false;
        public bool IsDeleted = false;

        public static int ChecksumLength = 8;

        [GalriVan.Key]
        public System.Guid ReportId { get; set; }

        [GalriVan.Column]
        public System.Guid CompanyId { get; set; }

        [GalriVan.Column]
        public int Version { get; set; }

        [GalriVan.Column]
        public byte Frequency { get; set; }

        [GalriVan.Column]
        public byte Status { get; set; }

        [GalriVan.Column]
        public byte Priority { get; set; }

        /// <summary>
        /// Title and Description have separate limits that are both 128; changing one leaves the
        /// other unchanged.
        /// </summary>
        public static int TitleMaxLength = 128;
        private string _title;
        [GalriVan.Column]
        public string Title
        {
            get { return _title; }
            set { _title=GalriVan.StringHelper.Truncate(value, TitleMaxLength); }
        }

        public static int DescriptionMaxLength = 128;
        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description=GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        /// <summary>
        /// StartDate, ModifiedAt and NextRunAt all default to Defaults.MinDateTime and store what
        /// NormalizeDate returns on each set.
        /// </summary>
        private DateTime _startDate = GalriVan.Defaults.MinDateTime;
        [GalriVan.Column]
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate=GalriVan.EntityBase.NormalizeDate(value); }
        }

        private DateTime _modifiedAt = GalriVan.Defaults.MinDateTime;
        [GalriVan.Column]
        public DateTime ModifiedAt
        {
            get { return _modifiedAt; }
            set { _modifiedAt=GalriVan.EntityBase.NormalizeDate(value); }
        }

        /// <summary>
        /// RetryCount is a plain int; nothing here bounds it or changes it.
        /// </summary>
        [GalriVan.Column]
        public int RetryCount { get; set; }

        [GalriVan.Column]
        public bool IsActive { get; set; }

        private DateTime _nextRunAt = GalriVan.Defaults.MinDateTime;
        [GalriVan.Column]
        public DateTime NextRunAt
        {
            get { return _nextRunAt; }
            set { _nextRunAt=GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] Checksum { get; set; }

        /// <summary>
        /// Company is JSON-ignored, so serializing a report does not include the related record.
        /// </summary>
        [JsonIgnore]
        public virtual CaseRecord Company { get; set; }
    }
}
