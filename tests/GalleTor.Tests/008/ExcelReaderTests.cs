/*
 * Checks the ExcelReader Commands on workbooks built in memory with EPPlus and wrapped in
 * EReaderPack. The tests cover zoom, row and column counts, fonts and text size, the DataTable
 * built from a sheet (diagonal borders, merged ranges), and two private methods, WrapText and
 * PrepareFileName, called through reflection.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using GalleTor.Revit.ExcelReader;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using XlsxUtility;
using Xunit;

namespace GalleTor.Tests.ExcelReader
{
    public class ExcelReaderTests
    {
        // The sheet as OpenExcel hands it on once Excel has saved its copy: XlsxUtility over the file's bytes.
        static EReaderPack Sheet(Action<ExcelWorksheet> fill)
        {
            // Only the package's bytes are passed on, so the EReaderPack reads its own
            // MemoryStream after the package is disposed.
            using (var package = new ExcelPackage())
            {
                fill(package.Workbook.Worksheets.Add("Sheet1"));
                return new EReaderPack(new MemoryStream(package.GetAsByteArray()));
            }
        }

        /// <summary>
        /// The private static method is found by the runtime types of the arguments, so each
        /// argument must match its parameter type exactly; this is why the width is passed as 5.0
        /// and the lambda is cast to Func&lt;string, double&gt;.
        /// </summary>
        static T Call<T>(string name, params object[] args) =>
            (T)typeof(Commands).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(null, args);

        [Fact]
        public void SheetLayoutGivesZoomCountsAndFonts()
        {
            var ep = Sheet(ws =>
            {
                ws.View.ZoomScale = 85;
                ws.Cells["B2"].Value = "Title";
                ws.Cells["B2"].Style.Font.Name = "DejaVu Sans";
                ws.Cells["B2"].Style.Font.Size = 14;
                ws.Cells["B2"].Style.Font.Bold = true;
                ws.Cells["D5"].Value = "Title";
                ws.Cells["D5"].Style.Font.Name = "DejaVu Sans";
                ws.Cells["D5"].Style.Font.Size = 8;
                ws.Cells["D5"].Style.Font.Italic = true;
            });

            Assert.Equal(85, Commands.GetZoomFromExcelSheet(ep, "Sheet1"));
            // A sheet name that is not in the workbook gives the default zoom of 100.
            Assert.Equal(100, Commands.GetZoomFromExcelSheet(ep, "Other"));
            // The used range runs from B2 to D5, which gives rows 2 to 5 (4 rows) and columns B to
            // D (3 columns).
            Assert.Equal(4, Commands.GetRowCountFromExcelSheet(ep, "Sheet1"));
            Assert.Equal(3, Commands.GetColumnCountFromExcelSheet(ep, "Sheet1"));

            var sizes = new[] { "B2", "D5" }.Select(address =>
            {
                var f = ep.Workbook.Worksheets["Sheet1"].Cells[address].Style.Font;
                // The font style is built from the "True"/"False" strings of the Bold, Italic and
                // UnderLine flags.
                var style = Commands.GetFontStyle(f.Bold.ToString(), f.Italic.ToString(), f.UnderLine.ToString());
                var font = Commands.GetFont(f.Name, f.Size, style);
                Assert.Equal(f.Size, font.Size);
                Assert.Equal(address == "B2" ? FontStyle.Bold : FontStyle.Italic, font.Style);
                return Commands.GetFontSize(f.Name, style, f.Size, "Title");
            }).ToList();
            // The same text at 14 pt bold must measure larger in both width and height than at 8
            // pt italic.
            Assert.True(sizes[0].Width > sizes[1].Width && sizes[0].Height > sizes[1].Height);
        }

        // One pixel per character, lines trimmed as the table does: "abc defghijk" at 5 used to give a third, blank line.
        [Theory]
        [InlineData("abc defghijk", "abc|defghijk")]
        [InlineData("aa bb cc", "aa bb|cc")]
        [InlineData("aa bbbbbbbbb cc", "aa|bbbbbbbbb|cc")]
        [InlineData("one\ntwo", "one|two")]
        public void WrapCarriesWordsOverWithoutBlankLines(string text, string lines)
        {
            // With width 5 and a measure of one pixel per character, "aa bb" fits exactly on one
            // line, while a word longer than 5, such as "bbbbbbbbb", stands alone on its line.
            var wrapped = Call<System.Collections.Generic.List<string>>("WrapText", text, 5.0, (Func<string, double>)(s => s.Length));
            Assert.Equal(lines.Split('|'), wrapped.Select(line => line.Trim()));
        }

        // Cells without text: the table is built without measuring text, which needs WPF.
        [Fact]
        public void DiagonalBordersFillOnlyTheirOwnColumns()
        {
            var ep = Sheet(ws =>
            {
                foreach (var address in new[] { "A1", "B1", "C1" })
                {
                    // All three cells get a thin red diagonal border, but only A1 sets the up
                    // direction and only B1 sets the down direction.
                    ws.Cells[address].Style.Border.Diagonal.Style = ExcelBorderStyle.Thin;
                    ws.Cells[address].Style.Border.Diagonal.Color.SetColor(Color.Red);
                }
                ws.Cells["A1"].Style.Border.DiagonalUp = true;
                ws.Cells["B1"].Style.Border.DiagonalDown = true;
            });

            DataTable dt = Commands.GetAllFromExcelSheet(ep, "Sheet1");

            // There is one row per cell; the style shows only for the direction that is set, and
            // its colour is empty wherever the style is None.
            Assert.Equal(new[] { "Thin|FFFF0000|None|", "None||Thin|FFFF0000", "None||None|" },
                dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r[Constants.ColumnName_BStyleDU], r[Constants.ColumnName_BColorDU],
                    r[Constants.ColumnName_BStyleDD], r[Constants.ColumnName_BColorDD])));
        }

        // Looking up the merged range must not re-point the cell being read (its text became "System.Object[,]").
        [Fact]
        public void MergedRangeIsMeasuredFromItsFirstCell()
        {
            // Making A1:D4 bold widens the used range around the merged block B2:C3, which spans 2
            // columns and 2 rows.
            var ep = Sheet(ws => { ws.Cells["B2:C3"].Merge = true; ws.Cells["A1:D4"].Style.Font.Bold = true; });

            DataTable dt = Commands.GetAllFromExcelSheet(ep, "Sheet1");

            // Only one row, the one for B2, may be flagged as the first cell of the merge.
            var first = dt.Rows.Cast<DataRow>().Single(r => (string)r[Constants.ColumnName_MergedFirst] == Constants.Logic_Yes);
            Assert.Equal("B2|2|2", string.Join("|", first[Constants.ColumnName_MergedFirstAddress],
                first[Constants.ColumnName_MergedColumns], first[Constants.ColumnName_MergedRows]));
        }

        [Theory]
        [InlineData("Plan.XLSX", "Plan.XLSm")]
        [InlineData("Plan.xlsm", "Plan.xlsm")]
        [InlineData("Plan.xls", "Plan.xlsm")]
        public void CopyGoesToTheProductFolderAsXlsm(string source, string copy)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalleTor", "ExcelReader");

            // Only the file name is kept from the temp folder path. ".xls" gets an "m" appended,
            // ".xlsm" stays as it is, and ".XLSX" becomes ".XLSm".
            Assert.Equal(Path.Combine(folder, copy), Call<string>("PrepareFileName", Path.Combine(Path.GetTempPath(), source)));
            // Preparing the name also creates the folder.
            Assert.True(Directory.Exists(folder));
        }
    }
}
