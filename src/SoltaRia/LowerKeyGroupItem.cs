/*
 * Group item that mirrors its IsIndexed flag into ContactRegistry.LowerNames, using the
 * lower-cased name as the key in the current culture. Items are equal when the other is a
 * LowerKeyGroupItem with the same case-sensitive name and the same id.
 */
using GalriVan;
using System;
using System.Collections.Generic;

namespace SoltaRia
{
    public class LowerKeyGroupItem : IContactItem
    {
        private bool isIndexed = false;
        public bool IsReadOnly => false;

        public int Id { get; }

        public string Name { get; }

        public bool IsIndexed
        {
            get => isIndexed;
            // Only a change of state adds or removes the lower-cased name.
            set
            {
                // Only a real change reaches the list, so toggling true twice adds one entry.
                if (isIndexed == value)
                {
                    return;
                }
                isIndexed = value;
                if (isIndexed)
                {
                    // Case-only differences collapse here: "Sales" and "SALES" both add "sales",
                    // and each removal takes out one copy.
                    ContactRegistry.LowerNames.Add(Name.ToLower());
                }
                else
                {
                    ContactRegistry.LowerNames.Remove(Name.ToLower());
                }
            }
        }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// Nothing is registered, since Name is null and the flag stays off.
        /// </summary>
        public LowerKeyGroupItem()
        {
        }

        public LowerKeyGroupItem(string name, int id,
            bool isIndexed, bool isPrimary)
        {
            Name = name;
            Id = id;
            // Set via the property, so passing true registers the lower-cased name immediately.
            IsIndexed = isIndexed;
            IsPrimary = isPrimary;
        }

        public override bool Equals(object obj)
        {
            LowerKeyGroupItem other
                = obj as LowerKeyGroupItem;
            if (other == null)
            {
                return false;
            }

            if (!other.Name.Equals(Name))
            {
                return false;
            }

            return other.Id.Equals(Id);
        }

        public TplIconEnum Icon { get => TplIconEnum.None; set { } }
    }
}
