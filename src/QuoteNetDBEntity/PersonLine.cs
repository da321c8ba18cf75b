using System;
using GalriVan;
using Newtonsoft.Json;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// A line of a person record; the first line's IsFeatured puts the person in the company's
    /// featured contact list.
    /// </summary>
    public class PersonLine : EntityBase
    {
        [Key]
        public Guid QuoteId { get; set; }

        [Key]
        public int LineNumber { get; set; }

        [Column]
        public bool IsFeatured { get; set; }

        [JsonIgnore]
        public virtual PersonEntity Person { get; set; }
    }
}
