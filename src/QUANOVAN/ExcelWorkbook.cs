/*
 * Reads cell values out of a zipped spreadsheet package given as bytes. ExcelWorkbook parses
 * lazily: on first use it loads the shared string table and then the sheet list. Each ExcelSheet
 * loads its own cells on first use by calling back into ReadSheetCells, which turns every
 * non-empty cell into an ExcelCell. Those cells are also grouped by row number and by column
 * letter. The sheet then gives each cell a dense row and column position. ColumnLabel turns a
 * zero-based column position back into letters. Shared strings must be loaded before any cells,
 * because string cells store only an index into that table.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using SQZip;

namespace QUANOVAN
{
    public class ExcelWorkbook
    {
        /// <summary>
        /// Opened over the byte array passed to the constructor; every entry read below comes from
        /// this archive.
        /// </summary>
        private GalriVan.ZipArchive _zip;
        /// <summary>
        /// A list of the cell values in the shared string table, in order.
        /// </summary>
        private List<string> _sharedStrings = new List<string>();
        /// <summary>
        /// Set by Load so the package is parsed only once; the Sheets getter and ReadSheetCells
        /// both call Load.
        /// </summary>
        private bool _loaded = false;
        private List<ExcelSheet> _sheets = new List<ExcelSheet>();
        public List<ExcelSheet> Sheets
        {
            get 
            {
                if (!_loaded)
                {
                    Load();
                }
                return _sheets; 
            }
            // Assigning a list does not mark the workbook as loaded, so the next get still runs
            // Load, which appends the parsed sheets to the assigned list.
            set { _sheets = value; }
        }
        
        public ExcelWorkbook(byte[] data)
        {
            _zip = new GalriVan.ZipArchive(data, false);
        }

        private void Load()
        {
            // This guard stops repeated calls from appending the string table and the sheet list a
            // second time.
            if (_loaded) return;
			// A missing shared-strings entry leaves the table empty; a string-typed cell read
			// afterwards would then find no entry at its index.
			System.IO.Stream stream = _zip.GetEntry("xl\\sharedStrings.xml", GalriVan.ZIPUtilMatch.NoCase)?.DataStream;
            if (stream != null)
            {
                var root = XElement.Load(XmlReader.Create(stream));
                LoadSharedStrings(root);
            }

            // If the workbook entry is missing, no sheets are listed, but the workbook still
            // counts as loaded.
            stream = _zip.GetEntry("xl\\workbook.xml", GalriVan.ZIPUtilMatch.NoCase)?.DataStream;
            if (stream != null)
            {
                var root = XElement.Load(XmlReader.Create(stream));
                LoadSheets(root);
            }
            _loaded = true;
        }

        private void LoadSharedStrings(XElement sharedStringsElement)
        {
            // A string's position in the list is its shared index, so a cell value of n selects
            // the nth si element. Only the first t under each si is kept, so a string split across
            // several runs keeps only the text of its first run.
            foreach (XElement s in sharedStringsElement.Descendants(ExcelNamespaces.MainNamespace + "si"))
            {
                var si = s.Descendants(ExcelNamespaces.MainNamespace + "t").FirstOrDefault();
                _sharedStrings.Add(si.Value);
            }
        }

        /// <summary>
        /// Appends to the sheet list without clearing it; Load calls this method once, after the
        /// shared strings are read.
        /// </summary>
        public void LoadSheets(XElement workbookElement)
        {
            foreach (XElement s in workbookElement.Descendants(ExcelNamespaces.MainNamespace + "sheet"))
            {
                // finds the 'name' and 'id' attributes
                string name = "";
                string id = "";
                int iid = -1;

                // Attributes are matched by local name, so the relationship-namespaced id
                // attribute is found, while the sheetId attribute is not.
                foreach (var attr in s.Attributes())
                {
                    if (attr.Name.LocalName == "name")
                    {
                        name = attr.Value;
                    }
                    if (attr.Name.LocalName == "id")
                    {
                        id = attr.Value;
                    }
                }
                // The first three characters are dropped and the rest is parsed: an id of "rId3"
                // gives 3, which ReadSheetCells uses to build the worksheet entry name. An id of
                // three characters or fewer leaves -1, and a remainder that will not parse gives
                // 0; EnsureLoaded reads neither sheet.
                if ((id != null) & (id.Length > 3))
                {
                    id = id.Substring(3);
                    int.TryParse(id, out iid);
                }

                _sheets.Add(new ExcelSheet(this, name, iid));
            }
        }

        /// <summary>
        /// Rows and Columns, when supplied, are filled alongside the returned list; the method
        /// returns null when the worksheet entry is absent.
        /// </summary>
        public List<ExcelCell> ReadSheetCells(int sheetId, Dictionary<int, List<ExcelCell>> Rows = null, Dictionary<string, List<ExcelCell>> Columns = null)
        {
            // Load must run first so that string-typed cells can be resolved against the shared
            // table.
            Load();
			System.IO.Stream worksheetStream = _zip.GetEntry("xl\\worksheets\\sheet" + sheetId + ".xml", GalriVan.ZIPUtilMatch.NoCase)?.DataStream;
            if (worksheetStream == null) return null;
            // The entry's stream is left at its end by an earlier read of the same sheet.
            worksheetStream.Position = 0;
            var worksheet = XElement.Load(XmlReader.Create(worksheetStream));
            return ParseCells(worksheet, Rows, Columns);
        }

        internal List<ExcelCell> ParseCells(XElement worksheetElement, Dictionary<int, List<ExcelCell>> Rows, Dictionary<string, List<ExcelCell>> Columns)
        {
            List<ExcelCell> cells = new List<ExcelCell>();
            foreach (var cell in worksheetElement.Descendants(ExcelNamespaces.MainNamespace + "c"))
            {
                // loop through each cell cell
                string reference = cell.Attribute("r").Value;
                // A reference such as "AB12" splits at index 2 into the column letters "AB" and
                // row 12.
                int digitIndex = IndexOfFirstDigit(reference);
                string columnLetter = reference.Substring(0, digitIndex);
                int row = Convert.ToInt32(reference.Substring(digitIndex, reference.Length - digitIndex));
                var typeAttribute = cell.Attribute("t");
                string cellType = "";
                if (typeAttribute != null)
                {
                    cellType = typeAttribute.Value;
                }
                string value = "";
                // Type "s" cells hold a shared-string index in their single v element; Single
                // throws if there is none or more than one.
                if (cellType == "s")
                {
                    var csBlock = cell.Descendants(ExcelNamespaces.MainNamespace + "v");
                    var si = csBlock.Single();
                    int sharedIndex = Convert.ToInt32(si.Value);
                    value = _sharedStrings[sharedIndex];
                }
                else
                {
                    // All other types keep the raw v text, and a cell without a v element gets an
                    // empty value.
                    var csBlock = cell.Descendants(ExcelNamespaces.MainNamespace + "v").FirstOrDefault();
                    if (csBlock != null)
                    {
                        value = csBlock.Value;
                    }
                }

                // Cells with empty values are dropped completely, so they appear in no list and
                // add no row or column key.
                if (!string.IsNullOrEmpty(value))
                {
                    var excelCell = new ExcelCell(columnLetter, cellType, row, value);
                    cells.Add(excelCell);

                    // Each row number and each column letter maps to its cells in document order.
                    if (Rows != null)
                    {
                        if (Rows.ContainsKey(row)) Rows[row].Add(excelCell);
                        else
                        {
                            List<ExcelCell> list = new List<ExcelCell>();
                            list.Add(excelCell);
                            Rows.Add(row, list);
                        }
                    }
                    if (Columns != null)
                    {
                        if (Columns.ContainsKey(columnLetter)) Columns[columnLetter].Add(excelCell);
                        else
                        {
                            List<ExcelCell> list = new List<ExcelCell>();
                            list.Add(excelCell);
                            Columns.Add(columnLetter, list);
                        }
                    }
                }
            }
            return cells;
        }
        /// <summary>
        /// Returns 0 when the text has no digit, so the column part is empty and the whole
        /// reference is parsed as the row number.
        /// </summary>
        private static int IndexOfFirstDigit(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsNumber(value[i])) return i;
            }
            return 0;
        }

        internal static class ExcelNamespaces
        {
            internal static XNamespace MainNamespace = XNamespace.Get("http://schemas.openxmlformats.org/spreadsheetml/2006/main"); 
            internal static XNamespace RelationshipsNamespace = XNamespace.Get("http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        }
    }

    #region Sheet Object

    /// <summary>
    /// Holds one sheet's name and id, and reads its cells the first time Cells or any row or column
    /// bound is used.
    /// </summary>
    public class ExcelSheet
    {
        /// <summary>
        /// Leaves SheetId at 0 and no workbook, so EnsureLoaded reads nothing for a sheet built
        /// this way.
        /// </summary>
        public ExcelSheet()
        {

        }

        public ExcelSheet(ExcelWorkbook workbook, string sheetName, int sheetId)
        { 
            _workbook = workbook;
            SheetName = sheetName;
            SheetId = sheetId;
        }
        public string SheetName;
        public int SheetId;
        public bool IsLoaded = false;
        private ExcelWorkbook _workbook;
        public int FirstRow
        {
            get
            {
                EnsureLoaded();
                // A result of -1 means the sheet has no non-empty cells or was never read.
                if ((RowIndexes == null) || (RowIndexes.Count == 0)) return -1;
                return RowIndexes[0];
            }
        }

        public int LastRow
        {
            get
            {
                EnsureLoaded();
                if ((RowIndexes == null) || (RowIndexes.Count == 0)) return -1;
                return RowIndexes[RowIndexes.Count - 1];
            }
        }

        public string FirstColumn
        {
            get
            {
                EnsureLoaded();
                // The first and last columns follow ColumnNameComparer order, not plain string
                // order.
                if ((ColumnNames == null) || (ColumnNames.Count == 0)) return null;
                return ColumnNames[0];
            }
        }

        public string LastColumn
        {
            get
            {
                EnsureLoaded();
                if ((ColumnNames == null) || (ColumnNames.Count == 0)) return null;
                return ColumnNames[ColumnNames.Count - 1];
            }
        }
        public Dictionary<int, List<ExcelCell>> Rows;
        public Dictionary<string, List<ExcelCell>> Columns;
        public List<int> RowIndexes;
        public List<string> ColumnNames;
        public void EnsureLoaded()
        {
            if (IsLoaded == false)
            {
                // IsLoaded becomes true even when this block is skipped. A sheet with an id below
                // 1, or whose Cells were assigned beforehand, is therefore never read and keeps
                // Rows null.
                if ((SheetId >= 1) & (_cells == null))
                {
                    Rows = new Dictionary<int, List<ExcelCell>>();
                    Columns = new Dictionary<string, List<ExcelCell>>();
                    _cells = _workbook.ReadSheetCells(SheetId, Rows, Columns);
                    // Each cell's RowIndex is its row's position among the non-empty rows, not its
                    // sheet row number: rows 2, 5 and 9 give RowIndex 0, 1 and 2.
                    RowIndexes = Rows.Keys.ToList();
                    RowIndexes.Sort();
                    ColumnNames = Columns.Keys.ToList();
                    // Column letters are ordered by length first and then alphabetically, so "Z"
                    // comes before "AA"; each cell's ColumnIndex is its letter's position in this
                    // order.
                    ColumnNames.Sort(new ColumnNameComparer());
                    for (int i = 0; i < RowIndexes.Count; i++)
                    {
                        foreach (var cel in Rows[RowIndexes[i]])
                        {
                            cel.RowIndex = i;
                        }
                    }
                    for (int j = 0; j < ColumnNames.Count; j++)
                    {
                        foreach (var cel in Columns[ColumnNames[j]])
                        {
                            cel.ColumnIndex = j;
                        }
                    }
                }
                IsLoaded = true;
            }
        }
        private List<ExcelCell> _cells;

        public List<ExcelCell> Cells
        {
            get
            {
                EnsureLoaded();
                return _cells; 
            }
            set { _cells = value; }
        }
        public override string ToString()
        {
            string text = SheetName + " Id " + SheetId;
            // The row and column counts appear only once the sheet has been loaded.
            if (Rows != null) text += " " + Rows.Keys.Count + " rows ";
            if (Columns != null) text += " " + Columns.Keys.Count + " cols ";
            return text;
        }
    }

    /// <summary>
    /// Shorter names sort first, and names of equal length compare case-insensitively: "B" comes
    /// before "AA", and "AB" comes before "ac".
    /// </summary>
    public class ColumnNameComparer : IComparer<string>
    {
        int IComparer<string>.Compare(string x, string y)
        {
            int result = x.Length.CompareTo(y.Length);
            if (result == 0)
            {
                result = x.ToLower().CompareTo(y.ToLower());
            }
            return result;
        }
    }

    #endregion

    #region Cell Object

    public class ExcelCell
    {
        public ExcelCell(string columnLetter, string cellType, int row, string value)
        {
            ColumnLetter = columnLetter;
            CellType = cellType;
            Row = row;
            Value = value;
        }

        /// <summary>
        /// The zero-based position of the cell's row among the sheet's non-empty rows, set by
        /// EnsureLoaded; Row holds the number taken from the reference.
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// The zero-based position of the cell's column letter in the sorted list of non-empty
        /// columns, set by EnsureLoaded.
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// The cell's t attribute, or an empty string when the cell has none.
        /// </summary>
        public string CellType { get; set; }

        public string ColumnLetter { get; set; }

        public int Row { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            string text = Value;
            text += " " + ColumnLetter + Row;
            text += " type " + CellType;
            return text;
        }
    }
    #endregion

    #region Range Objects
    public class ColumnLabel
    {
        public int RowIndex { get; private set; }

        public int ColumnIndex { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// The row is taken from the cell's parent row, and the label is built from the column
        /// position.
        /// </summary>
        internal ColumnLabel(RangeCell cell)
        {
            ColumnIndex = cell.ColumnIndex;
            RowIndex = cell.ParentRow.RowIndex;
            SetLabel();
        }

        private void SetLabel()
        {
            // put the letter value together
            Label = "";
            // Column 0 gives "A", 25 gives "Z", 26 gives "AA" (first 0, second 0) and 27 gives
            // "AB". At most two letters are produced, ending at "ZZ" for 701.
            int first = (ColumnIndex) / 26 - 1;
            int second = (ColumnIndex) % 26;
            if (first >= 0)
            {
                char firstLetter = (char)(65 + first);
                Label += firstLetter;
            }
            char secondLetter = (char)(65 + second);
            Label += secondLetter;
        }
    }
    #endregion
}
