/*
 * List item that keeps ContactRegistry.LowerNames in step with its IsIndexed flag, adding or
 * removing its name lower-cased in the current culture. Equality needs another LowerKeyListItem
 * with the same case-sensitive name and the same id.
 */
using GalriVan;
using System;
using System.Collections.Generic;

namespace SoltaRia
{
    public class LowerKeyListItem : IContactItem
    {
        private bool isIndexed = false;
        public bool IsReadOnly => false;

        public int Id { get; }

        public string Name { get; }

        public bool IsIndexed
        {
            get => isIndexed;
            // The list changes only when the value changes.
            set
            {
                if (isIndexed == value)
                {
                    return;
                }
                isIndexed = value;
                if (isIndexed)
                {
                    // Entries are lower-cased, so "Bolt" and "BOLT" both add "bolt" and share one
                    // key in the list.
                    ContactRegistry.LowerNames.Add(Name.ToLower());
                }
                else
                {
                    // Lower-cases again before removing; List.Remove drops only the first matching
                    // entry.
                    ContactRegistry.LowerNames.Remove(Name.ToLower());
                }
            }
        }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// With Name null and the flag off, the shared list is unchanged.
        /// </summary>
        public LowerKeyListItem()
        {
        }

        public LowerKeyListItem(string name, int id,
            bool isIndexed, bool isPrimary)
        {
            Name = name;
            Id = id;
            // The setter runs here, so true registers the key during construction.
            IsIndexed = isIndexed;
            IsPrimary = isPrimary;
        }

        public override bool Equals(object obj)
        {
            LowerKeyListItem other
                = obj as LowerKeyListItem;
            if (other != null && other.Name.Equals(Name))
            {
                return other.Id.Equals(Id);
            }
            return false;
        }

        public TplIconEnum Icon { get => TplIconEnum.None; set { } }
    }
}
