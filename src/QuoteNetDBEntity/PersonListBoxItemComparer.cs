/*
 * Orders WPF list box items that hold a PersonEntity so that entries whose last name is exactly
 * "NewPerson" (a case-sensitive match) sink to the end. Other entries sort by last name, then by
 * first name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace QuoteNetDBEntity
{
    /// <summary>
    /// 人员列表排序, 新建人员排在最后
    /// </summary>
    internal class PersonListBoxItemComparer : IComparer<ListBoxItem>
    {
        public PersonListBoxItemComparer()
        {
        }

        int IComparer<ListBoxItem>.Compare(ListBoxItem x, ListBoxItem y)
        {
            // Both items must hold a PersonEntity; otherwise the as cast yields null and reading
            // LastName throws.
            PersonEntity first = x.Content as PersonEntity;
            PersonEntity second = y.Content as PersonEntity;
            if (first.LastName == "NewPerson")
            {
                if (second.LastName == "NewPerson")
                {
                    return 0;
                }
                return 1;
            }
            if (second.LastName == "NewPerson")
            {
                return -1;
            }
            // Example: "smith" and "Smith" tie under OrdinalIgnoreCase, so the first names "Anna"
            // and "Bob" decide and Anna sorts first.
            int compareVal = string.Compare(first.LastName, second.LastName, StringComparison.OrdinalIgnoreCase);
            if (compareVal == 0)
            {
                compareVal = string.Compare(first.FirstName, second.FirstName, StringComparison.OrdinalIgnoreCase);
            }
            return compareVal;
        }
    }
}
