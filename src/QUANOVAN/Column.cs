using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using GalriVan;

namespace QUANOVAN
{
    /// <summary>
    /// Columns are constrained to have names and ids that are unique within
    /// the containing table.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Case-Sensitive column name, must be unique within container.
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// Column name.  Comparison with this property is case insensitive.
        /// Must be unique within container.
        /// </summary>
        public string NormalizedName;
        public string Key
        {
            get { return NormalizedName; }
        }

        /// <summary>
        /// Column unique identifier.  Must be unique within container/
        /// </summary>
        public int Id;
        

        /// <summary>
        /// List of values.  Does not need to be the same length a the containing table.
        /// </summary>
        public List<string> Values = new List<string>();

        /// <summary>
        /// Returns the number of rows in this column, not taking into account any
        /// nested child tables.
        /// </summary>
        public int RowCount
        {
            get { return Values.Count; }
        }

        /// <summary>
        /// if the column has nested child tables, then this property contains a list
        /// of those tables.
        /// </summary>
        public List<TableData> Children;


        /// <summary>
        /// Used whe writing a table to a file
        /// </summary>
        public FieldMapping Metadata;

        /// <summary>
        /// Sets the column name, and automatically sets the lower case, no-space
        /// normalized name.
        /// </summary>
        public void SetName(string name)
        {
            DisplayName = name;
            // Names that differ only in case, spaces or leading and trailing blanks normalize to
            // the same key and so count as one column; for example "Unit Price" becomes
            // "unitprice".
            NormalizedName = SortHelper.Sanitize(name).Trim().ToLower().Replace(" ", "");
        }

        /// <summary>
        /// Returns true if this column holds values in rows and has no nested
        /// child tables.
        /// </summary>
        internal bool IsScalar
        {
            get
            {
                // A column with children, or with no values, is not scalar even if it has no
                // children.
                if (Children == null & RowCount > 0)
                    return true;
                return false;
            }
        }
        public override string ToString()
        {
            return Id + ". " + Key + " (" + Values.Count + ")";
        }

        /// <summary>
        /// Retrieves the ith object in the column, converted to the target type
        /// </summary>
        [DebuggerStepThrough]
        internal object ConvertValue(string fieldName, MessageLog log, int row, Type targetType)
        {
            // A row past the end of Values returns null rather than throwing, since columns may be
            // shorter than the table.
            if (row < Values.Count)
            {
                if (targetType.Name == "String")
                    return Values[row];
                // We need to figure out if the value being requested is enum,
                // and if so, determine the enum where the enum string value
                // matches that contained in the file (case insensitively).
                if (targetType.IsEnum)
                {
                    // Case and spaces are ignored on both sides, so "Dark Red" matches a member
                    // named darkred.
                    string findVal = Values[row].ToLower().Replace(" ", "");
                    IEnumerable<FieldInfo> literals = targetType.GetFields().Where(field => field.IsLiteral);
                    foreach (FieldInfo member in literals)
                    {
                        // An empty cell maps to the first literal field of the enum.
                        if (StringHelper.IsNullOrEmpty(findVal))
                            return member.GetValue(targetType);
                        if (member.GetValue(targetType).ToString().ToLower().Replace(" ", "") == findVal)
                        {
                            return member.GetValue(targetType);
                        }
                    }
                    // revert to default
                    log.WriteWarning(fieldName + " Could not convert value " + Values[row] + " to a type of " + targetType.Name + " (row " + row + ")");
                    // On no match the first declared member is returned after a warning; an enum
                    // with no members would make this throw.
                    return literals.FirstOrDefault().GetValue(targetType);
                }
                object result = null;
                try
                {
                    if (targetType.Name == "Guid")
                    {
                        // An empty GUID cell becomes Guid.Empty rather than a failed parse.
                        if (StringHelper.IsNullOrEmpty(Values[row]))
                            return System.Guid.Empty;
                        else
                            return new Guid(Values[row]);
                    }
                    // An empty cell gives the type's default from its parameterless constructor,
                    // for example 0 for int.
                    if (StringHelper.IsNullOrEmpty(Values[row]))
                        return Activator.CreateInstance(targetType);
                    result = Convert.ChangeType(Values[row], targetType);
                }
                catch (Exception)
                {
                    // revert to default
                    log.WriteWarning(fieldName + " Could not convert value " + Values[row] + " to a type of " + targetType.Name + " (row " + row + ") ");
                }
                // A failed conversion is logged and returns null instead of throwing.
                return result;
            }
            return null;
        }

        /// <summary>
        /// Compares the column names
        /// </summary>
        internal class ElementNameComparer : IComparer<Column>
        {
            int IComparer<Column>.Compare(Column x, Column y)
            {
                // Ordinal comparison on the normalized key, which is lower-cased and space-free.
                return x.Key.CompareTo(y.Key);
            }
        }

        /// <summary>
        /// Compares the column ids
        /// </summary>
        internal class ElementColIdComparer : IComparer<Column>
        {
            int IComparer<Column>.Compare(Column x, Column y)
            {
                return x.Id.CompareTo(y.Id);
            }
        }
    }
}
