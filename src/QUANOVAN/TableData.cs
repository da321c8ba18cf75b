using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GalriVan;

namespace QUANOVAN
{
    /// <summary>
    /// Represents a table with arbitrary columns and an arbitrary number of rows.
    /// </summary>
    public class TableData
    {
        internal string TableName = "";

        /// <summary>
        /// For a table stored hierarchically, row is equivalent to a row of the table
        /// within which this object is nested
        /// </summary>
        internal int Row = -1;

        /// <summary>
        /// A list of columns, sorted alphabetically, that can be be assigned to the rows
        /// of the table.
        /// </summary>
        private List<Column> _columnsByName = new List<Column>();

        /// <summary>
        /// A list of columns, sorted by column id, that can be be assigned to the rows
        /// of the table.
        /// </summary>
        private List<Column> _columnsById = new List<Column>();

        /// <summary>
        /// Used to sort columns in the column index by column name
        /// </summary>
        private Column.ElementNameComparer _nameComparer = new Column.ElementNameComparer();

        /// <summary>
        /// Used to sort columns in the column index by column id
        /// </summary>
        private Column.ElementColIdComparer _idComparer = new Column.ElementColIdComparer();

        /// <summary>
        /// Adds a new column to the table and returns it;
        /// </summary>
        public Column AddColumn(int columnId, string name)
        {
            // An existing column with the same id is returned unchanged, and the name passed in is
            // ignored, so a second call with a known id never renames or duplicates it.
            if (this[columnId] != null) return this[columnId];
            Column newColumn = new Column();
            // if col id is -1, then make it the next id, a number that is one greater
            // than the count of all columns in the table, or the first free id above it.
            if (columnId == -1)
            {
                // With ids 1, 2 and 5 present the count is 3 and the new id is 4; with ids 3 and 4
                // it would be 3, which is taken, so the id moves on to the next free one (5).
                newColumn.Id = _columnsById.Count + 1;
                while (this[newColumn.Id] != null) newColumn.Id++;
            }
            else
            {
                newColumn.Id = columnId;
            }
            newColumn.SetName(name);
            // Both lists hold the same Column instances and must stay sorted by their own
            // comparer, because the indexers search them with those comparers.
            CollectionHelper.InsertSorted<Column>(_columnsByName, newColumn, _nameComparer);
            CollectionHelper.InsertSorted<Column>(_columnsById, newColumn, _idComparer);
            return newColumn;
        }

        /// <summary>
        /// returns a list of all columns in the table sorted alphabetically
        /// </summary>
        public List<Column> GetScalarColumns()
        {
            if (CollectionHelper.IsNullOrEmpty<Column>(_columnsByName))
                return new List<Column>();
            return _columnsByName.Where(d => d.IsScalar == true).ToList();
        }

        /// <summary>
        /// returns the column with the specified column id, or null if one is not found.
        /// </summary>
        public Column this[int colId]
        {
            get
            {
                // A throwaway column carries only the id so the id comparer can be used as the
                // search key.
                Column probe = new Column();
                probe.Id = colId;
                return CollectionHelper.Find<Column>(_columnsById, probe, _idComparer);
            }
        }

        /// <summary>
        /// Returns the column with the specified case-insensitive name, or null if one
        /// if one is not found.  
        /// </summary>
        public Column this[string name]
        {
            get
            {
                Column probe = new Column();
                // SetName normalizes the probe the same way stored names were normalized, which is
                // what makes the lookup ignore case and spaces.
                probe.SetName(name);
                return CollectionHelper.Find<Column>(_columnsByName, probe, _nameComparer);
            }
        }

        /// <summary>
        /// Loads a table from a byte array
        /// </summary>
        public void Deserialize(byte[] data)
        {
            // Null or empty input leaves the table exactly as it was, including its existing
            // columns.
            if (Arrays.IsNullOrEmpty<byte>(data)) return;
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);
            TableName = reader.ReadString();
            Row = reader.ReadInt32();
            int columnCount = reader.ReadInt32();
            // A zero column count returns before the lists are replaced, so columns already in the
            // object survive.
            if (columnCount == 0) return;
            _columnsByName = new List<Column>();
            _columnsById = new List<Column>();
            for (int i = 0; i < columnCount; i++)
            {
                Column col = new Column();
                col.NormalizedName = reader.ReadString();
                col.DisplayName = reader.ReadString();
                col.Id = reader.ReadInt32();
                col.Values = new List<string>();
                // read values
                int valueCount = reader.ReadInt32();
                for (int j = 0; j < valueCount; j++)
                {
                    col.Values.Add(reader.ReadString());
                }
                // Children stays null when the count is zero, matching what IsScalar treats as a
                // scalar column.
                col.Children = null;
                // read child tables
                int childCount = reader.ReadInt32();
                if (childCount > 0)
                {
                    col.Children = new List<TableData>();
                    for (int k = 0; k < childCount; k++)
                    {
                        // Each child is stored as a length prefix followed by that many bytes, as
                        // written by Serialize.
                        int length = reader.ReadInt32();
                        // A zero length marks an empty child and adds nothing, so the rebuilt
                        // Children list can be shorter than childCount.
                        if (length > 0)
                        {
                            long remaining = stream.Length - stream.Position;
                            // Clamping to the bytes left keeps a truncated stream from requesting
                            // more than exists; the child then parses only what is present.
                            byte[] bytes = reader.ReadBytes((int)Math.Min(length, remaining));
                            TableData child = new TableData();
                            child.Deserialize(bytes);
                            col.Children.Add(child);
                        }
                    }
                }
                _columnsByName.Add(col);
                _columnsById.Add(col);
            }
            // make sure the collections are sorted
            _columnsById.Sort(_idComparer);
            _columnsByName.Sort(_nameComparer);
        }

        /// <summary>
        /// Returns tables as a byte array.
        /// </summary>
        public byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(TableName);
            writer.Write(this.Row);
            // A null or empty column list is written as a count of zero, which Deserialize reads
            // back as no columns.
            if (CollectionHelper.IsNullOrEmpty<Column>(_columnsById)) writer.Write(0);
            else
            {
                // Columns are written in id order; the reader re-sorts both lists, so the order
                // here is not relied on.
                writer.Write(_columnsById.Count);
                foreach (Column col in _columnsById)
                {
                    writer.Write(col.NormalizedName);
                    writer.Write(col.DisplayName);
                    writer.Write(col.Id);
                    // Null and empty value lists are both written as zero, so after a round trip
                    // Values is always a non-null list.
                    if (CollectionHelper.IsNullOrEmpty<string>(col.Values)) writer.Write(0);
                    else
                    {
                        writer.Write(col.Values.Count);
                        foreach (string value in col.Values)
                        {
                            writer.Write(value);
                        }
                    }
                    if (CollectionHelper.IsNullOrEmpty<TableData>(col.Children)) writer.Write(0);
                    else
                    {
                        writer.Write(col.Children.Count);
                        foreach (TableData child in col.Children)
                        {
                            // Children are serialized recursively and embedded with a length
                            // prefix, letting the reader hand each one a separate byte array.
                            byte[] bytes = child.Serialize();
                            if (Arrays.IsNullOrEmpty<byte>(bytes))
                                writer.Write(0);
                            else
                            {
                                writer.Write(bytes.Length);
                                writer.Write(bytes);
                            }
                        }
                    }
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a structure of xml elements into a table.  Such a structure might
        /// resemble the following:
        ///        &lt;size&gt;55&lt/size&gt;
        ///        &lt;color&gt;red&lt/color&gt;
        ///        &lt;color&gt;green&lt/color&gt;
        ///        &lt;color&gt;blue&lt/color&gt;
        ///        &lt;weight&gt;
        ///            &lt;unit&gt;pounds&lt;/unit&gt;
        ///            &lt;numeric&gt;85&lt;/numeric&gt;
        ///        &lt;/weight&gt;
        ///        &lt;weight&gt;
        ///            &lt;unit&gt;kilos&lt;/unit&gt;
        ///            &lt;numeric&gt;38.5&lt;/numeric&gt;
        ///        &lt;/weight&gt;        
        /// </summary>
        public void ReadXmlRow(XElement element, int row)
        {
            // Each child element becomes a column; repeated element names on one row add more
            // values to the same column.
            foreach (XElement c in element.Elements())
            {
                // Check to see if the names exists in our table (we need to crate it if
                // it's the first row).
                if (row == 0 && this[c.Name.ToString()] == null) AddColumn(-1, c.Name.ToString());
                Column col = this[c.Name.ToString()];
                if (c.HasElements == false)
                {
                    // regular element
                    if (col == null)
                    {
                        // A name first seen after row 0 is created on the spot; on row 0 a missing
                        // column is treated as an error.
                        if (row > 0)
                        {
                            // if a value was added in a previous instance
                            AddColumn(-1, c.Name.ToString());
                            col = this[c.Name.ToString()];
                            if (col == null) throw new Exception("Row " + row + ", could not find column " + c.Name.ToString());
                        }
                        // col value should have been initialized while reading the headers.
                        else throw new Exception("Row " + row + ", could not find column " + c.Name.ToString());
                    }
                    // pad list as nescesssary to ensure that the current row index is at the
                    // end of the value list.
                    if (col.Values.Count < row)
                    {
                        // Fills skipped rows with empty strings so that the value added next lands
                        // at index row, for example Count 1 and row 3 adds two blanks before the
                        // value.
                        for (int j = col.Values.Count; j < row; j++)
                        {
                            col.Values.Add("");
                        }
                    }
                    string v = "";
                    if (c != null) v = c.Value;
                    col.Values.Add(v);
                }
                else
                {
                    // complex element.
                    if (col == null)
                    {
                        AddColumn(-1, c.Name.ToString());
                        col = this[c.Name.ToString()];
                    }
                    if (col.Children == null)
                        col.Children = new List<TableData>();
                    TableData childTable = new TableData();
                    // The nested table records which outer row it belongs to, since one column can
                    // hold a child table for each row.
                    childTable.Row = row;
                    col.Children.Add(childTable);
                    int k = -1;
                    foreach (XElement xn in c.Elements())
                    {
                        k++;
                        if (xn.HasElements)
                        {
                            // Grandchildren recurse with their position among siblings used as the
                            // row index.
                            childTable.ReadXmlRow(xn, k);
                        }
                        else
                        {
                            // Simple nested values are sanitized here, unlike top-level values,
                            // which are stored as read.
                            (childTable[xn.Name.ToString()] ?? childTable.AddColumn(-1, xn.Name.ToString())).Values.Add(SortHelper.Sanitize(xn.Value));
                        }
                    }

                }
            }
        }
    }
}
