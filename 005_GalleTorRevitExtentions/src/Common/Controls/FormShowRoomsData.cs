/*
 * Turns a table of room boundary segments into a read-only grid and can draw those segments back
 * into the model. The constructor converts the input once, through BuildData, into _data; the grid
 * binds to it and the Draw Curves handler reads it again, so both work on the same rows. Each row
 * carries its segment curves in a list column that is kept off screen. How the drawing is wrapped
 * in a transaction depends on initTransaction4Modless, which the caller sets before the button is
 * clicked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Shows the rooms' wall data of RoomWalls in the document's display units: a row per boundary segment, or in
    /// the view "MultipleSegmentDataCompact" a row per room and wall with the segments summed up. Draw Curves
    /// draws the curves of the selected rows (of all rows when none is selected) as model lines; in a transaction
    /// of its own when initTransaction4Modless is set, else in the caller's.
    /// </summary>
    public partial class FormShowRoomsData : Form
    {
        /// <summary>
        /// When true, the click handler starts, commits or rolls back a transaction of its own.
        /// When false it makes no transaction, so the caller must already have one open, since
        /// Revit accepts model changes only inside a transaction.
        /// </summary>
        public bool initTransaction4Modless;

        readonly UIApplication _uiApp;
        readonly DataTable _data;

        public FormShowRoomsData(DataTable roomCurves, DataTable elementIds, UIApplication uiApp, string view)
        {
            InitializeComponent();
            Localization.SetControlsText(this);
            _uiApp = uiApp;
            // Only this exact view name turns on grouping; any other value, null included, gives
            // one row per segment. Units are read from the active document once, here.
            _data = BuildData(roomCurves, view == "MultipleSegmentDataCompact", uiApp.ActiveUIDocument.Document.GetUnits());
            dataGrid.DataSource = _data;
            // The room count is the row count of elementIds, not of the grouped data, so it is the
            // same in both views.
            labelInfo.Text = string.Format(Localization.GetString("labelRoomsAndRows", "Rooms: {0}, rows: {1}"), elementIds.Rows.Count, _data.Rows.Count);
        }

        static DataTable BuildData(DataTable roomCurves, bool compact, Units units)
        {
            // Values in roomCurves are taken to be in internal units. Length display units are
            // used for both length and height, and area display units for the three area columns.
            DisplayUnitType length = units.GetFormatOptions(UnitType.UT_Length).DisplayUnits;
            DisplayUnitType area = units.GetFormatOptions(UnitType.UT_Area).DisplayUnits;
            var data = new DataTable();
            data.Columns.Add("Room", typeof(string));
            data.Columns.Add("Wall", typeof(string));
            data.Columns.Add("Length", typeof(double));
            data.Columns.Add("Height", typeof(double));
            data.Columns.Add("GrossArea", typeof(double));
            data.Columns.Add("OpeningsArea", typeof(double));
            data.Columns.Add("NetArea", typeof(double));
            data.Columns.Add("Curves", typeof(List<Curve>));
            // In compact mode, rows with the same RoomId and WallId share a key such as "12/34"
            // and form one group. Otherwise each row gets a fresh Guid key and forms a group of
            // its own.
            IEnumerable<IGrouping<string, DataRow>> groups = roomCurves.Rows.Cast<DataRow>()
                .GroupBy(r => compact ? r["RoomId"] + "/" + r["WallId"] : Guid.NewGuid().ToString());
            foreach (IGrouping<string, DataRow> group in groups)
            {
                DataRow first = group.First();
                // Each summed cell must hold a boxed double, or the cast throws.
                double Sum(string column) => group.Sum(r => (double)r[column]);
                // Room, wall and height come from the group's first row, and height is not summed.
                // Example: segments of lengths 2.0 and 3.0 give one length of 5.0, converted to
                // display units and then rounded to three decimals.
                data.Rows.Add(first["Room"], first["Wall"],
                    Math.Round(UnitUtils.ConvertFromInternalUnits(Sum("Length"), length), 3),
                    Math.Round(UnitUtils.ConvertFromInternalUnits((double)first["Height"], length), 3),
                    Math.Round(UnitUtils.ConvertFromInternalUnits(Sum("GrossArea"), area), 3),
                    Math.Round(UnitUtils.ConvertFromInternalUnits(Sum("OpeningsArea"), area), 3),
                    Math.Round(UnitUtils.ConvertFromInternalUnits(Sum("NetArea"), area), 3),
                    group.Select(r => (Curve)r["Curve"]).ToList());
            }
            return data;
        }

        // A list column gets no grid column (as in .NET's DataGridView); hidden where one is made.
        void dataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // The check covers the case where no grid column is generated for the list-typed
            // column.
            if (dataGrid.Columns.Contains("Curves"))
            {
                dataGrid.Columns["Curves"].Visible = false;
            }
        }

        void buttonDrawCurves_Click(object sender, EventArgs e)
        {
            // Each selected grid row is mapped back to its DataRow in _data through the
            // DataRowView it is bound to.
            List<DataRow> rows = dataGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => ((DataRowView)r.DataBoundItem).Row).ToList();
            if (rows.Count == 0)
            {
                rows = _data.Rows.Cast<DataRow>().ToList();
            }
            Document document = _uiApp.ActiveUIDocument.Document;
            Transaction transaction = null;
            if (initTransaction4Modless)
            {
                transaction = new Transaction(document, Localization.GetString("buttonDrawCurves", "Draw Curves"));
                transaction.Start();
            }
            try
            {
                // One sketch plane is made per start elevation, rounded to six decimals so that
                // nearly equal heights share a plane. The dictionary lives for one click only, so
                // every click creates new planes.
                var planes = new Dictionary<double, SketchPlane>();
                foreach (Curve curve in rows.SelectMany(r => (List<Curve>)r["Curves"]))
                {
                    double z = Math.Round(curve.GetEndPoint(0).Z, 6);
                    if (!planes.ContainsKey(z))
                    {
                        planes[z] = SketchPlane.Create(document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, z)));
                    }
                    document.Create.NewModelCurve(curve, planes[z]);
                }
                // Commits only when this handler started the transaction.
                transaction?.Commit();
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown. With the caller's transaction, curves created
                // before the error are not undone here.
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" FormShowRoomsData.buttonDrawCurves_Click ", ex);
                // Rolls back only a transaction that this handler started and that is still open.
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }
        }
    }
}
