using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// The sort of the grid: its visible columns are the fields, and the chosen fields are kept
    /// in BidDataSort.xml.
    /// </summary>
    public class BidDataSortControler
    {
        public const string SerializationName = "BidDataSort.xml";

        private readonly DataGridView _dataGridView;

        public BidDataSortControler(DataGridView dataGridView)
        {
            _dataGridView = dataGridView;
        }

        public void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected)
        {
            filter = new ElementFilter { SerializationName = SerializationName };
            filter.Fields = _dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible)
                .Select(c => new Field { Name = c.Name }).ToList();
            filterSelected = filter.DeserializeSelected() ?? new ElementFilterSelected { Fields = new List<string>() };
        }
    }
}
