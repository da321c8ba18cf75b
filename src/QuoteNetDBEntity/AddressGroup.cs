using System;
using System.Collections.Generic;
using GalriVan;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// Parent of the address records that point back to it through ParentRecord.
    /// </summary>
    public class AddressGroup : EntityBase
    {
        public AddressGroup()
        {
            Records = new List<AddressRecord>();
        }

        [Key]
        public Guid ReferenceId { get; set; }

        [Collection]
        public virtual IList<AddressRecord> Records { get; set; }
    }
}
