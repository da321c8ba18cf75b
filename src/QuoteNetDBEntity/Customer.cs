/*
 * Customer record keyed by CustomerId alone. It carries status flags, codes, audit values, a link
 * to an account record and child lists of contacts and accounts. String and date setters hand each
 * assigned value to a GalriVan helper and store what it returns.
 */
namespace QuoteNetDBEntity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class Customer : GalriVan.EntityBase
    {
        /// <summary>
        /// Both lists start empty, so children can be added at once. The public setters can still
        /// replace either list, even with null.
        /// </summary>
        public Customer()
        {
            Contacts = new List<CustomerContact>();
            CustomerAccounts = new List<CustomerAccount>();
        }

        [GalriVan.Key]
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Public and writable, and the setter reads it on each assignment. Changing it affects
        /// later sets on all instances but not values already stored.
        /// </summary>
        public static int ReferenceMaxLength = 16;
        [GalriVan.Column]
        public Guid AccountId { get; set; }

        private string _reference;
        [GalriVan.Column]
        public string Reference
        {
            get { return _reference; }
            set { _reference = GalriVan.StringHelper.Truncate(value, ReferenceMaxLength); }
        }

        [GalriVan.Column]
        public int Sequence { get; set; }

        [GalriVan.Column]
        public bool IsActive { get; set; }

        [GalriVan.Column]
        public bool IsBlocked { get; set; }

        [GalriVan.Column]
        public byte CategoryCode { get; set; }

        /// <summary>
        /// Nullable, so an unset sales rep or unset payment terms stay distinct from Guid.Empty and
        /// zero days.
        /// </summary>
        [GalriVan.Column]
        public Guid? SalesRepId { get; set; }
        [GalriVan.Column]
        public short? PaymentTermDays { get; set; }

        public static int DescriptionMaxLength = 4096;
        private string _description;
        [GalriVan.Column]
        public string Description
        {
            get { return _description; }
            set { _description = GalriVan.StringHelper.Truncate(value, DescriptionMaxLength); }
        }

        /// <summary>
        /// The initializer bypasses NormalizeDate, so a fresh instance holds Defaults.DefaultDate
        /// as is until ModifiedDate is assigned.
        /// </summary>
        private DateTime _modifiedDate = GalriVan.Defaults.DefaultDate;
        [GalriVan.Column]
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = GalriVan.EntityBase.NormalizeDate(value); }
        }

        public byte[] RowVersion { get; set; }

        public static int RowVersionLength = 8;
        [GalriVan.Column]
        public Guid ModifiedBy { get; set; }

        /// <summary>
        /// Kept out of JSON. Children point back through their own ignored Customer links, so
        /// serializing a Customer walks down into the lists without looping back up.
        /// </summary>
        [JsonIgnore]
        public virtual CaseRecord Account { get; set; }

        [GalriVan.Collection]
        public virtual IList<CustomerContact> Contacts { get; set; }

        [GalriVan.Collection]
        public virtual IList<CustomerAccount> CustomerAccounts { get; set; }
    }

}
