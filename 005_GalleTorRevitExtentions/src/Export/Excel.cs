using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Export
{
    public static class Excel
    {
        const string Filter_XLSX = "Excel files (*.xlsx)|*.xlsx";

        /// <summary>
        /// Asks for a file name and writes the grid there as an Excel workbook: the visible columns in their
        /// display order under a header row of their captions, and the visible rows. Nothing is written when
        /// the dialog is cancelled.
        /// </summary>
        public static void ExportToExcel(DataGridView dataGridView)
        {
            string fileName = BrowseUtilities.BrowseForFilePath("", Filter_XLSX, true, false);
            if (string.IsNullOrEmpty(fileName))
                return;

            try
            {
                ExportToExcel(dataGridView, fileName);
            }
            catch (Exception ex)
            {
                // Mostly a file that is open in Excel.
                MessageBoxUtilities.ShowTextError(ex.Message);
            }
        }

        static void ExportToExcel(DataGridView dataGridView, string fileName)
        {
            var columns = dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var rows = dataGridView.Rows.Cast<DataGridViewRow>().Where(r => r.Visible && !r.IsNewRow).ToList();

            using (var package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Sheet1");
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Cells[1, c + 1].Value = columns[c].HeaderText;
                    for (int r = 0; r < rows.Count; r++)
                        sheet.Cells[r + 2, c + 1].Value = CellValue(rows[r].Cells[columns[c].Index]);
                }
                if (columns.Count > 0)
                {
                    sheet.Cells[1, 1, 1, columns.Count].Style.Font.Bold = true;
                    sheet.Cells[1, 1, rows.Count + 1, columns.Count].AutoFitColumns();
                }
                package.SaveAs(new FileInfo(fileName));
            }
        }

        // Text, numbers, dates and yes/no go in as they are; any other object as the text the grid shows.
        static object CellValue(DataGridViewCell cell)
        {
            object value = cell.Value;
            if (value == null || value is DBNull)
                return null;
            if (value is string || value is bool || value is DateTime || value.GetType().IsPrimitive || value is decimal)
                return value;
            return cell.FormattedValue?.ToString();
        }
    }
}
