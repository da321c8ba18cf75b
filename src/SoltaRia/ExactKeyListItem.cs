/*
 * Contact item that adds its name, unchanged, to ContactRegistry.ExactNames when IsIndexed turns
 * on and removes one equal entry when it turns off. Equality needs another ExactKeyListItem with
 * an ordinal-equal name and the same id.
 */
using GalriVan;
using System;
using System.Collections.Generic;

namespace SoltaRia
{
    public class ExactKeyListItem : IContactItem
    {
        private bool isIndexed = false;
        public bool IsReadOnly => false;

        public int Id { get; }

        public string Name { get; }

        public bool IsIndexed
        {
            get => isIndexed;
            // Only a change of state adds or removes the entry.
            set
            {
                // Repeating the current value returns here, so one item never contributes the same
                // name twice.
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
        /// Icon is fixed at None and setting it has no effect.
        /// </summary>
        public TplIconEnum Icon { get => TplIconEnum.None; set { } }

        /// <summary>
        /// Name stays null and nothing enters the shared list.
        /// </summary>
        public ExactKeyListItem()
        {
        }

        public ExactKeyListItem(string name, int id,
            bool isIndexed, bool isPrimary)
        {
            Name = name;
            Id = id;
            // Assigned through the setter, so passing true registers the name during construction.
            IsIndexed = isIndexed;
            IsPrimary = isPrimary;
        }

        public override bool Equals(object obj)
        {
            ExactKeyListItem other
                = obj as ExactKeyListItem;
            if (other != null && other.Name.Equals(Name))
            {
                return other.Id.Equals(Id);
            }
            return false;
        }
    }
}
