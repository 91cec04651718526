// Stand-in for DevExpress Spreadsheet (see README), which is not served here: the workbook members the report engine
// calls, handing on to ClosedXML. A new workbook holds one default sheet; cells take text, numbers and dates.
using ClosedXML.Excel;

namespace DevExpress.Spreadsheet
{
    public class Workbook : IDisposable
    {
        private readonly XLWorkbook _workbook = new XLWorkbook();

        public Workbook()
        {
            Worksheets = new WorksheetCollection(_workbook);
            Worksheets.Add("Sheet1");
        }

        public WorksheetCollection Worksheets { get; }

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        public Task SaveDocumentAsync(string fileName)
        {
            return Task.Run(() => _workbook.SaveAs(fileName));
        }

        public void Dispose()
        {
            _workbook.Dispose();
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly XLWorkbook _workbook;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        private Worksheet _active;

        internal WorksheetCollection(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// Adds a sheet at the end; a name that is taken or not allowed throws.
        /// </summary>
        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(_workbook.Worksheets.Add(name));
            _sheets.Add(sheet);
            return sheet;
        }

        public void Remove(Worksheet sheet)
        {
            sheet.Sheet.Delete();
            _sheets.Remove(sheet);
        }

        /// <summary>
        /// The sheet the file opens on.
        /// </summary>
        public Worksheet ActiveWorksheet
        {
            get => _active;
            set
            {
                _active = value;
                foreach (Worksheet sheet in _sheets)
                    sheet.Sheet.TabSelected = sheet.Sheet.TabActive = sheet == value;
            }
        }

        public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        private Cell _selectedCell;

        internal Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
            Rows = new RowCollection(sheet);
        }

        internal IXLWorksheet Sheet { get; }

        /// <summary>
        /// Rows by their index from 0.
        /// </summary>
        public RowCollection Rows { get; }

        public Cell SelectedCell
        {
            get => _selectedCell;
            set
            {
                _selectedCell = value;
                Sheet.SelectedRanges.RemoveAll();
                value.XLCell.AsRange().Select();
                value.XLCell.SetActive();
            }
        }
    }

    public class RowCollection
    {
        private readonly IXLWorksheet _sheet;

        internal RowCollection(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public Row this[int index] => new Row(_sheet.Row(index + 1));
    }

    public class Row
    {
        private readonly IXLRow _row;

        internal Row(IXLRow row)
        {
            _row = row;
        }

        /// <summary>
        /// Cells by their column index from 0.
        /// </summary>
        public Cell this[int column] => new Cell(_row.Cell(column + 1));
    }

    public class Cell
    {
        internal Cell(IXLCell cell)
        {
            XLCell = cell;
        }

        internal IXLCell XLCell { get; }

        public object Value
        {
            get => XLCell.Value.ToString();
            set => XLCell.Value = XLCellValue.FromObject(value);
        }
    }
}
