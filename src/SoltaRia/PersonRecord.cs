using System;

namespace SoltaRia
{
    /// <summary>
    /// A person of the contact wizard's lists, ordered by PersonId.
    /// </summary>
    public class PersonRecord
    {
        public Guid PersonId { get; set; }
    }
}
