using System.Collections.Generic;

namespace GalriVan
{
    /// <summary>
    /// Access flags of a package record and the index names registered under their numbers.
    /// </summary>
    public class AccessOptions
    {
        public bool CanEdit { get; }
        public bool CanDelete { get; }
        public int Level { get; }

        /// <summary>Registered names by index number.</summary>
        public Dictionary<ushort, string> Names { get; } = new Dictionary<ushort, string>();

        public AccessOptions(bool canEdit, bool canDelete, int level)
        {
            CanEdit = canEdit;
            CanDelete = canDelete;
            Level = level;
        }

        /// <summary>Registers name under number; a number already taken keeps its name unless replace is set.</summary>
        public void Add(ushort number, string name, bool replace)
        {
            if (replace || !Names.ContainsKey(number))
                Names[number] = name;
        }
    }
}
