/*
 * Exposes entries of a zip drive as virtual files, and fills object graphs by reflection from
 * imported table rows. ZipArchiveFile wraps one entry: reads return the whole entry stream, while
 * length and time come from the entry. Writes go through the drive, and the entry is then looked
 * up again. ObjectMapping forms a tree of mappings. LinkRows must run before Build, because it
 * binds each FieldMapping to a column and a property and sets the RowCount and ChildRows that
 * Build loops over. FieldMapping holds one property-to-source link with a normalized lookup key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GalriVan;

namespace QUANOVAN
{
    /// <summary>
    /// A file whose content is one entry of a zip drive. A null entry means the file does not
    /// exist, and reads then return null, zero or MinValue.
    /// </summary>
    public class ZipArchiveFile : VirtualFile
    {
        ZipDrive Drive;
        ZipEntry entry;
        /// <summary>
        /// Timestamp used by writes that pass DateTime.MinValue. It starts at creation time and is
        /// changed by SetLastWriteTime, while GetLastWriteTime reports the entry's own time
        /// instead.
        /// </summary>
        public DateTime LastModified = DateTime.UtcNow;

        public ZipArchiveFile(ZipDrive drive, string path, ZipEntry entry)
        {
            Drive = drive;
            FullPath = path;
            this.entry = entry;
        }

        public override StorageHandler Directory { get { return Drive; } }

        public override bool Exists()
        {
            return entry != null;
        }

        public bool IsSupportedFile
        {
            get { return IsSupportedExtension(FullPath); }
        }

        /// <summary>
        /// Accepts a path ending in .fbx or .xml, ignoring case, or a bare extension when the
        /// string has no dot; e.g. "a/b.FBX" and "xml" pass, but "a.fbx.bak" fails.
        /// </summary>
        public static bool IsSupportedExtension(string path)
        {
            if (path.Contains("."))
            {
                if (path.EndsWith(".fbx", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                else if (path.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
                    return true;
                // Any other dotted name is rejected; the bare-extension check applies only to
                // strings without a dot.
                return false;
            }
            else
                return (path.ToLower() == "fbx" || path.ToLower() == "xml");
        }

        public override string GetLocalPath()
        {
            // Joins the archive's local path and the entry path with a bar, so error messages name
            // both the archive and the entry.
            return Drive.LocalPath + "|" + base.GetLocalPath();
        }

        public override byte[] ReadBytes(int maxBytes = 0, long offset = 0)
        {
            if (entry == null)
                return null;
            // Only whole-entry reads are handled; any partial request throws instead of returning
            // a slice.
            if (maxBytes > 0 || offset > 0)
                throw new NotSupportedException("ZipIOFile offset or maxsize not supported...");
            try
            {
                // Rewound because an earlier read may have left the position at the end, which
                // would make the read below return fewer bytes.
                entry.DataStream.Position = 0;
                return new BinaryReader(entry.DataStream).ReadBytes((int)entry.DataStream.Length);
            }
            catch (Exception e)
            {
                // Any failure is rethrown with the local path added, keeping the original as inner
                // exception.
                throw new Exception("Issue reading: " + GetLocalPath(), e);
            }
        }

        public override void Delete()
        {
            throw new NotSupportedException("ZipIOFile RemoveFile...");
        }

        public override void WriteBytes(byte[] bytes, DateTime utc, bool setTime = true, long offset = 0)
        {
            // Writing is refused when there is no drive or when it has CreateIfMissing set. The
            // stored timestamp is utc, or LastModified when no time (MinValue) is given.
            if (Drive == null || Drive.CreateIfMissing)
                throw new NotSupportedException("ZipIOFile SaveFile...");
            // After adding, the entry is fetched again by case-insensitive name, so Exists,
            // ReadBytes, GetLength and GetLastWriteTime reflect the written data; a file that had
            // a null entry exists from here on.
            Drive.Add(FullPath, bytes, utc == DateTime.MinValue ? LastModified : utc, true);
            entry = Drive.Zip.GetEntry(FullPath, ZIPUtilMatch.NoCase);
        }

        public override void WriteBytesWithProgress(byte[] bytes, DateTime utc, bool setTime = true, long offset = 0, Action<int> progressReportingCallback = null)
        {
            throw new NotSupportedException("ZipIOFile SaveFile with progress...");
        }

        public override void SetLastWriteTime(DateTime utc, bool setTime = true)
        {
            // Only the in-memory LastModified changes. GetLastWriteTime is unaffected, and the
            // value is used at the next write that passes MinValue.
            LastModified = utc;
        }

        public override long GetLength()
        {
            if (entry == null)
                return 0;
            return entry.DataStream.Length;
        }


        public override DateTime GetLastWriteTime()
        {
            if (entry == null)
                return DateTime.MinValue;
            return entry.LastModified;
        }

        public override bool HasSizeAndTime(long length, DateTime utc)
        {
            // Both must match exactly; a missing entry matches only length 0 with
            // DateTime.MinValue.
            if (GetLength() == length && GetLastWriteTime() == utc)
                return true;
            return false;
        }
    }

    /// <summary>
    /// One node of a tree that maps imported rows to objects of TargetType. A node with a TableName
    /// reads rows from a sub-table, a node without one shares its parent's row, and a node without
    /// a TargetType writes into its parent's instance.
    /// </summary>
    public class ObjectMapping
    {
        public object ParentInstance;
        /// <summary>
        /// Collects each object built when Build runs over all rows; it stays null until the first
        /// is added.
        /// </summary>
        public List<object> Instances;
        public object CurrentInstance;
        public ObjectMapping Parent;
        /// <summary>
        /// When set, a child that counted rows passes its RowCount up if this node counted none
        /// itself.
        /// </summary>
        public bool PropagatesCount;
        public Type TargetType;
        public string Name;
        public List<ObjectMapping> Children;
        public List<FieldMapping> Fields;
        public string TableName;
        public string Tag;
        /// <summary>
        /// Sub-table rows indexed by their Row number, with nulls in the gaps, so Build can index
        /// them by row.
        /// </summary>
        public List<TableData> ChildRows;
        public TableData ParentRow;
        public TableData CurrentRow;
        /// <summary>
        /// Largest row count of any bound column or sub-table; zero with a ParentRow makes Build
        /// create a single object.
        /// </summary>
        public int RowCount;

        public ObjectMapping()
        {
        }

        public ObjectMapping(Type type, string name)
        {
            this.TargetType = type;
            this.Name = name;
        }

        /// <summary>
        /// Pre-order list of this node and all its descendants, parent first.
        /// </summary>
        public List<ObjectMapping> Flatten()
        {
            List<ObjectMapping> all = new List<ObjectMapping>();
            all.Add(this);
            if (Children != null)
            {
                foreach (ObjectMapping child in Children)
                {
                    all.AddRange(child.Flatten());
                }
            }
            return all;
        }

        /// <summary>
        /// Binds each field to a column of row and to a property, recurses into children, and
        /// leaves RowCount at the largest count found.
        /// </summary>
        public void LinkRows(ImportLog log, TableData row, Dictionary<string, List<string>> columnnameAlternates)
        {
            this.CurrentRow = row;
            RowCount = 0;
            if (Fields != null)
            {
                foreach (FieldMapping field in Fields)
                {
                    // Lookup first uses the normalized SourceKey; alternates are keyed by the raw
                    // SourceName and tried in order until a column is found.
                    field.Column = row[field.SourceKey];
                    if (field.Column == null && columnnameAlternates.ContainsKey(field.SourceName))
                    {
                        foreach (string alt in columnnameAlternates[field.SourceName])
                        {
                            field.Column = row[alt];
                            if (field.Column != null)
                                break;
                        }
                    }
                    // A column whose Metadata is already set belongs to an earlier field, so it is
                    // not counted again and a warning is logged; otherwise the field claims it
                    // through Metadata.
                    if (field.Column != null && field.Column.Metadata == null)
                    {
                        // E.g. bound columns with 3 and 5 rows give RowCount 5.
                        if (field.Column.RowCount > RowCount)
                        {
                            RowCount = field.Column.RowCount;
                        }
                        field.Column.Metadata = field;
                    }
                    else if (field.Column == null)
                    {
                        // Shows both names only when they differ, e.g. "Height (H)".
                        string label = field.DisplayName == field.SourceName ? field.DisplayName : field.DisplayName + " (" + field.SourceName + ")";


                        if (field.IsRequired)
                        {
                            log.Warn(Name + " could not find REQUIRED field for " + label);
                        }
                        else
                        {
                            log.Warn(Name + " could not find OPTIONAL field for " + label);
                        }
                    }
                    else
                    {
                        log.Warn(Name + " field " + field.DisplayName + " already assigned!");
                    }

                    // Fields of a node without a TargetType resolve against the parent's type,
                    // matching Build, which sets them on the parent's instance.
                    if (TargetType != null)
                    {
                        field.Property = TargetType.GetProperty(field.PropertyName);
                    }
                    else if (Parent != null)
                    {
                        field.Property = Parent.TargetType.GetProperty(field.PropertyName);
                    }
                    if (field.Property == null)
                    {
                        log.Warn(Name + " field " + field.DisplayName + " COULD NOT BE FOUND IN DATABASE!");
                    }
                }
            }

            // Children link only after the parent's fields, so this fires only when the parent's
            // own columns gave no rows.
            if (RowCount > 0 && Parent != null && Parent.RowCount == 0 && Parent.PropagatesCount)
            {
                Parent.RowCount = RowCount;
            }
            int subSheetMaxRowCount = 0;
            if (Children != null)
            {
                foreach (ObjectMapping child in Children)
                {
                    child.Parent = this;
                    if (StringHelper.IsEmpty(child.TableName))
                    {
                        // Recording the shared row lets Build pass it down to children that have
                        // no table of their own.
                        ParentRow = row;
                        child.LinkRows(log, row, columnnameAlternates);
                    }
                    else
                    {
                        child.ChildRows = new List<TableData>();
                        Column sub = row[child.TableName];
                        if (sub != null)
                        {
                            foreach (TableData childRow in sub.Children)
                            {
                                // Pads with nulls so a sub-row lands at its Row index; e.g. rows 0
                                // and 3 give [r0, null, null, r3].
                                while (child.ChildRows.Count <= childRow.Row)
                                {
                                    child.ChildRows.Add(null);
                                }
                                child.ChildRows[childRow.Row] = childRow;
                                // The same child node is linked once per sub-row, so the state it
                                // stores, such as CurrentRow and RowCount, ends up from the last
                                // sub-row linked.
                                child.LinkRows(log, childRow, columnnameAlternates);
                                // Row is zero-based, so a row numbered 3 means at least 4 rows.
                                if (childRow.Row > subSheetMaxRowCount - 1)
                                {
                                    subSheetMaxRowCount = childRow.Row + 1;//so +1 to get the real count
                                }
                            }
                        }
                    }
                }
            }
            if (subSheetMaxRowCount > RowCount)
                RowCount = subSheetMaxRowCount;
        }
        /// <summary>
        /// Creates objects from row and returns the last one created. A non-negative index builds
        /// only that row position; -1 builds every row up to RowCount.
        /// </summary>
        public object Build(ImportLog log, TableData row, ImportType importType, int index)
        {
            // A node without rows of its own but with a shared parent row builds one object; no
            // fields are assigned in this branch, only children.
            if (RowCount == 0 && ParentRow != null)
            {
                if (TargetType == null)
                {
                    // Without a TargetType, the parent's instance is reused, so this node's
                    // children fill it.
                    CurrentInstance = ParentInstance;
                }
                else
                {
                    CurrentInstance = Activator.CreateInstance(TargetType);
                }
                if (CurrentInstance is IBuildHook)
                {
                    ((IBuildHook)CurrentInstance).OnBuild(this, importType);
                }
                //Do child properties.
                foreach (ObjectMapping child in Children)
                {
                    if (this.ParentRow != null)
                    {
                        child.ParentInstance = CurrentInstance;
                        child.Build(log, this.ParentRow, importType, index);//Results Ignored
                    }
                }
                if (CurrentInstance is IImportable)
                {
                    ((IImportable)CurrentInstance).AfterImport(this, importType);
                }
                if (CurrentInstance is IImportable2)
                {
                    ((IImportable2)CurrentInstance).AfterImport(this, importType);
                }
                return CurrentInstance;
            }

            for (int i = 0; i < RowCount; i++)
            {
                if (TargetType == null)
                {
                    CurrentInstance = ParentInstance;
                }
                else
                {
                    CurrentInstance = Activator.CreateInstance(TargetType);
                }
                if (index >= 0)
                {
                    // A non-negative index pins the loop to that row, and the early return below
                    // ends after one pass; e.g. index 2 builds only row 2 even when RowCount is 5.
                    i = index;
                }
                if (Fields != null)
                {
                    foreach (FieldMapping columnmap in Fields)
                    {
                        if (columnmap.Property != null && columnmap.Column != null)
                        {
                            // The bound column is looked up by Id in the row passed in, so values
                            // come from this row rather than from the row seen during linking.
                            Column column = row[columnmap.Column.Id];
                            // Value i of the column is converted to the property's type; a null
                            // result leaves the property at its default.
                            object value = column.ConvertValue(column.NormalizedName, log, i, columnmap.Property.PropertyType);
                            if (value != null)
                            {
                                columnmap.Property.SetValue(CurrentInstance, value, null);
                            }
                        }
                    }
                }

                if (CurrentInstance is IBuildHook)
                {
                    ((IBuildHook)CurrentInstance).OnBuild(this, importType);
                }

                if (Children != null)
                {
                    foreach (ObjectMapping child in Children)
                    {
                        if (child.ChildRows != null)
                        {
                            // A sub-table child builds every row of the sub-row whose Row equals
                            // i; padding nulls and short lists skip it.
                            if (child.ChildRows.Count > i && child.ChildRows[i] != null)//if there were missing empty rows, make sure there are no nulls.
                            {
                                child.ParentInstance = CurrentInstance;
                                child.Build(log, child.ChildRows[i], importType, -1);//Results Ignored
                            }
                        }
                        else if (ParentRow != null)
                        {
                            child.ParentInstance = CurrentInstance;
                            // A child that shares the row reads position i of it and builds only
                            // that one object.
                            child.Build(log, ParentRow, importType, i);//Results Ignored
                        }
                    }
                }

                // AfterImport runs after fields and children are set, whereas OnBuild ran before
                // the children were built.
                if (CurrentInstance is IImportable)
                {
                    ((IImportable)CurrentInstance).AfterImport(this, importType);
                }
                if (CurrentInstance is IImportable2)
                {
                    ((IImportable2)CurrentInstance).AfterImport(this, importType);
                }

                // With a pinned index, the object is returned without being added to Instances.
                if (index >= 0)//Only once
                {
                    return CurrentInstance;
                }
                if (Instances == null)
                {
                    Instances = new List<object>();
                }
                Instances.Add(CurrentInstance);
            }
            // If no row was built, this is whatever CurrentInstance held before the call.
            return CurrentInstance;
        }
    }

    /// <summary>
    /// Links one target property to a source column; Column and Property are filled in by
    /// ObjectMapping.LinkRows.
    /// </summary>
    public class FieldMapping
    {
        private string propertyName;
        public bool IsRequired;
        public string DisplayName;

        public Column Column;
        public System.Reflection.PropertyInfo Property;

        private string sourceKey;
        public string SourceName;
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public FieldMapping(string propertyName, bool isRequired, string displayName, string sourceName)
        {
            PropertyName = propertyName;
            this.IsRequired = isRequired;
            // DisplayName falls back to the source name, then the property name; e.g. ("Width",
            // false, null, "W") displays "W".
            if (StringHelper.IsEmpty(displayName))
            {
                if (!StringHelper.IsEmpty(sourceName))
                {
                    this.DisplayName = sourceName;
                }
                else
                {
                    this.DisplayName = propertyName;
                }
            }
            else
            {
                this.DisplayName = displayName;
            }
            this.SourceName = sourceName;
            // The key is stored normalized, while SourceName keeps the raw text used for
            // alternates and labels.
            SourceKey = sourceName;
        }

        public string SourceKey
        {
            get
            {
                return sourceKey;
            }
            set
            {
                // After SortHelper.Normalize, the key is trimmed, lower-cased and stripped of
                // spaces, so "Part Name" and "part name" give the same key.
                this.sourceKey = SortHelper.Normalize(value).Trim().ToLower().Replace(" ", "");
            }
        }
    }
}
