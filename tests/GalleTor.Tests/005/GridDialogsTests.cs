/*
 * Tests for two utilities behind the grid. The first is the Excel export, reached through
 * reflection because ExportToExcel is a non-public static method, and checked by reading the
 * written file back with EPPlus. The second is the natural-order comparer and the non-generic
 * wrapper that lets it sort tree nodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Export;
using GalleTor.Utilities;
using OfficeOpenXml;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class GridDialogsTests
    {
        [Fact]
        public void TheExcelExportWritesTheVisibleColumnsAndRowsUnderTheirCaptions()
        {
            // A grid not placed on any form, with the third column and the middle row hidden, so
            // the export has to skip both.
            var grid = new DataGridView();
            grid.Columns.Add("Name", "Type Name");
            grid.Columns.Add("Width", "Width");
            grid.Columns.Add("ZALTEZAElementHid", "Element");
            grid.Columns["ZALTEZAElementHid"].Visible = false;
            grid.Rows.Add("W1", 200.0, "x");
            grid.Rows.Add("W2", 300.0, "y");
            grid.Rows.Add("W3", 400.0, "z");
            grid.Rows[1].Visible = false;

            // A unique temp file name, deleted in the finally block whether or not the assertions
            // pass.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // The parameter type array picks the (DataGridView, string) overload exactly.
                typeof(Excel).GetMethod("ExportToExcel", BindingFlags.NonPublic | BindingFlags.Static, null,
                    new[] { typeof(DataGridView), typeof(string) }, null).Invoke(null, new object[] { grid, file });

                using (var package = new ExcelPackage(new FileInfo(file)))
                {
                    var sheet = package.Workbook.Worksheets[1];
                    // Two visible columns, and a header row plus two visible rows, give A1:B3; the
                    // hidden column and row W2 left no cells.
                    Assert.Equal("A1:B3", sheet.Dimension.Address);
                    // Headers are the column captions, not the names, and the widths come back as
                    // doubles rather than text.
                    Assert.Equal(new object[] { "Type Name", "Width", "W1", 200.0, "W3", 400.0 },
                        new[] { sheet.Cells["A1"].Value, sheet.Cells["B1"].Value, sheet.Cells["A2"].Value,
                            sheet.Cells["B2"].Value, sheet.Cells["A3"].Value, sheet.Cells["B3"].Value });
                    Assert.True(sheet.Cells["A1"].Style.Font.Bold);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheTreeSorterPutsNumbersInNaturalOrder()
        {
            var names = new List<string> { "Level 10", "Level 2b", "Level 02", "Level 2", "A", "Level 1" };
            // Runs of digits compare by number value, so Level 2 sorts before Level 10; the
            // expected order also puts Level 02 after Level 2 and Level 2b after both.
            names.Sort(new AlphanumComparatorIvariantCultureInfo<string>());
            Assert.Equal(new[] { "A", "Level 1", "Level 2", "Level 02", "Level 2b", "Level 10" }, names);

            // The wrapper turns the typed comparer into a non-generic one, the kind
            // TreeView.TreeViewNodeSorter takes.
            var sorter = new NonGenericComparer<TreeNode>(new AlphanumComparatorIvariantCultureInfo<TreeNode>());
            // Nodes compare by their text: Room 9 sorts before Room 10.
            Assert.True(sorter.Compare(new TreeNode("Room 9"), new TreeNode("Room 10")) < 0);
        }
    }
}
