// Stand-in for the maker's XlsxUtility, written from its callers (008 GalleTor.Revit.ExcelReader): a worksheet,
// its cells, ranges, rows and columns. EPPlus 4.5.3.3 does the reading; its address, style, merge and view
// objects are handed on as they are.
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace XlsxUtility
{
    public class EReaderWsheet
    {
        readonly ExcelWorksheet ws;

        internal EReaderWsheet(ExcelWorksheet ws)
        {
            this.ws = ws;
            Cells = new EReaderCells(ws);
        }

        /// <summary>The used range (Start and End with Row and Column); null for an empty sheet.</summary>
        public ExcelAddressBase Dimension => ws.Dimension;

        /// <summary>The merged ranges as addresses such as "B2:D4".</summary>
        public ExcelWorksheet.MergeCellsCollection MergedCells => ws.MergedCells;

        public EReaderCells Cells { get; }

        public ExcelWorksheetView View => ws.View;

        public EReaderRow Row(int row) => new EReaderRow(ws.Row(row));

        public EReaderCol Column(int col) => new EReaderCol(ws.Column(col));

        public EReaderCell Cell(int row, int col) => new EReaderCell();
    }

    public class EReaderCells
    {
        readonly ExcelWorksheet ws;

        internal EReaderCells(ExcelWorksheet ws) { this.ws = ws; }

        public EReaderRange this[int row, int col] => new EReaderRange(ws, ws.Cells[row, col].Address);

        public EReaderRange this[string address] => new EReaderRange(ws, address);
    }

    /// <summary>A range keeps its own address: EPPlus hands out one shared ExcelRange per sheet and re-points it
    /// on every lookup, so each member asks for the range at this address again.</summary>
    public class EReaderRange
    {
        readonly ExcelWorksheet ws;

        internal EReaderRange(ExcelWorksheet ws, string address) { this.ws = ws; Address = address; }

        ExcelRange range => ws.Cells[Address];

        public string Address { get; }
        public string Text => range.Text;
        public object Value => range.Value;
        public string Formula => range.Formula;
        public bool Merge => range.Merge;
        public ExcelCellAddress Start => range.Start;
        public ExcelCellAddress End => range.End;

        /// <summary>Number format, font, fill, alignment, indent, rotation and borders.</summary>
        public ExcelStyle Style => range.Style;
    }

    public class EReaderRow
    {
        readonly ExcelRow row;

        internal EReaderRow(ExcelRow row) { this.row = row; }

        public double Height => row.Height;
        public bool Hidden => row.Hidden;
    }

    public class EReaderCol
    {
        readonly ExcelColumn col;

        internal EReaderCol(ExcelColumn col) { this.col = col; }

        public double Width => col.Width;
        public bool Hidden => col.Hidden;
    }

    /// <summary>A single cell; its callers use none of its members.</summary>
    public class EReaderCell
    {
        internal EReaderCell() { }
    }
}
