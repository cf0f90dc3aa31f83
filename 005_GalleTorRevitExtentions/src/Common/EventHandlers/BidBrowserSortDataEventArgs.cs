using System;
using System.Collections.Generic;
using System.Data;

namespace GalleTor.Revit.Extentions.Common.EventHandlers
{
    /// <summary>
    /// A sort of the browser's grid handed to a handler: the shown table, the empty table to fill in the new
    /// order, the fields to sort by, and the map of shown rows to their source rows, to be kept for the new rows.
    /// </summary>
    public class BidBrowserSortDataEventArgs : EventArgs
    {
        public BidBrowserSortDataEventArgs(DataTable dataTable, DataTable temporary, List<string> fields, Dictionary<DataRow, DataRow> newOldRows)
        {
            DataTable = dataTable;
            Temporary = temporary;
            Fields = fields;
            NewOldRows = newOldRows;
        }

        public DataTable DataTable { get; }
        public DataTable Temporary { get; set; }
        public List<string> Fields { get; }
        public Dictionary<DataRow, DataRow> NewOldRows { get; }
    }
}
