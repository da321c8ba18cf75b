/*
 * Contact item whose IsIndexed flag adds the lower-cased name to ContactRegistry.LowerNames when
 * it turns on and removes one equal lower-cased entry when it turns off. Equality still compares
 * the original name, case-sensitive, along with the id, so "Ann" and "ANN" with the same id are
 * unequal items that share one list key.
 */
using GalriVan;
using System;
using System.Collections.Generic;

namespace SoltaRia
{
    public class LowerKeyContactItem : IContactItem
    {
        private bool isIndexed = false;
        public bool IsReadOnly => false;

        public int Id { get; }

        public string Name { get; }

        public bool IsIndexed
        {
            get => isIndexed;
            // Only a change of state adds or removes the entry. ToLower follows the current culture.
            set
            {
                // Setting the same value again leaves the list untouched, which keeps one item
                // from adding its key twice.
                if (isIndexed == value)
                {
                    return;
                }
                isIndexed = value;
                if (isIndexed)
                {
                    // "Ann" and "ANN" both add "ann"; removing either item takes out just one of
                    // those two entries.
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
        /// Name stays null and the flag off, so the list is not touched.
        /// </summary>
        public LowerKeyContactItem()
        {
        }

        public LowerKeyContactItem(string name, int id,
            bool isIndexed, bool isPrimary)
        {
            Name = name;
            Id = id;
            // Uses the setter, so true here adds the lower-cased name right away.
            IsIndexed = isIndexed;
            IsPrimary = isPrimary;
        }

        public override bool Equals(object obj)
        {
            LowerKeyContactItem other
                = obj as LowerKeyContactItem;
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
