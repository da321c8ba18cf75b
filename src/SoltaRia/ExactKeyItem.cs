/*
 * Contact item whose IsIndexed flag keeps ContactRegistry.ExactNames in step. Turning the flag on
 * appends the name exactly as given, and turning it off removes one matching entry. Two items are
 * equal when the other is an ExactKeyItem with an ordinal-equal name and the same id.
 */
using GalriVan;
using System;
using System.Collections.Generic;

namespace SoltaRia
{
    public class ExactKeyItem : IContactItem
    {
        private bool isIndexed = false;
        public bool IsReadOnly => false;

        public int Id { get; }

        public string Name { get; }

        public bool IsIndexed
        {
            get => isIndexed;
            // Only a change of state adds or removes the name. Entries differing only in case stay
            // separate.
            set
            {
                // The early return stops a repeated true from adding the name twice; two distinct
                // items with the same name still add two entries.
                if (isIndexed == value)
                {
                    return;
                }
                isIndexed = value;
                if (isIndexed)
                {
                    ContactRegistry.ExactNames.Add(Name);
                }
                else
                {
                    ContactRegistry.ExactNames.Remove(Name);
                }
            }
        }

        public bool IsPrimary { get; set; }
        /// <summary>
        /// Always reads None; writes are ignored.
        /// </summary>
        public TplIconEnum Icon { get => TplIconEnum.None; set { } }

        /// <summary>
        /// Leaves Name null and the flag off, so nothing is added to the shared list.
        /// </summary>
        public ExactKeyItem()
        {
        }

        public ExactKeyItem(string name, int id,
            bool isIndexed, bool isPrimary)
        {
            Name = name;
            Id = id;
            // Goes through the property setter, so constructing with isIndexed true puts the name
            // into the shared list at once.
            IsIndexed = isIndexed;
            IsPrimary = isPrimary;
        }

        public override bool Equals(object obj)
        {
            ExactKeyItem other
                = obj as ExactKeyItem;
            if (other != null && other.Name.Equals(Name))
            {
                return other.Id.Equals(Id);
            }
            return false;
        }
    }
}
