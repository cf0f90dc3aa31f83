using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.UniformatClasificationReader.Forms
{
    /// <summary>
    /// Picks a CCS space function class for the rooms and spaces selected in the model. The classification is
    /// the library's table, or with FromWeb the one at the address in the settings (by default the library's
    /// table too). On OK selectedRow pairs each selected room or space with the chosen class's row.
    /// </summary>
    public partial class FormCCSSpaceFunctionClassification : Form
    {
        /// <summary>The form's settings: the address the classification is read from.</summary>
        public class ClassificationSettings
        {
            public string Address;
        }

        static readonly string SettingsFile = GlobalConstantsBid.Prefix_CCSSpace + "Settings.xml";

        readonly UIDocument _uiDocument;
        readonly string _file;
        readonly string _address;

        public bool FromWeb;
        /// <summary>Whether the grid shows the classification once it is read.</summary>
        public bool InitBidBrowser = true;
        public List<UniformatEntry> UniformatEntries;
        public List<ElementDataRow> selectedRow;

        public FormCCSSpaceFunctionClassification(UIApplication uiApp, string libraryLocation, string fileName)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _uiDocument = uiApp.ActiveUIDocument;
            _file = Path.GetFullPath(Path.Combine(libraryLocation, fileName));
            var settings = ApplicationData.DeserializeXml(typeof(ClassificationSettings), SettingsFile) as ClassificationSettings;
            _address = settings != null && !string.IsNullOrWhiteSpace(settings.Address) ? settings.Address : new Uri(_file).AbsoluteUri;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (FromWeb)
                RetrieveDataFromWeb();
            else
                ReadEntries(() => File.ReadAllText(_file));
        }

        /// <summary>Reads the classification from the address in the settings.</summary>
        public void RetrieveDataFromWeb()
        {
            ReadEntries(() =>
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    return client.DownloadString(_address);
            });
        }

        void ReadEntries(Func<string> read)
        {
            try
            {
                UniformatEntries = UniformatEntry.Read(read());
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("CCSS Classification - reading error", ex);
                UniformatEntries = null;
                MessageBoxUtilities.ShowMessage("messageClassificationNotRead");
                return;
            }
            if (InitBidBrowser)
            {
                dataGridView.DataSource = FormDataTableFromEntries(UniformatEntries);
                dataGridView.Columns[GlobalParameters.column_ID].Visible = false;
                dataGridView.Columns[GlobalParameters.column_GUID].Visible = false;
            }
        }

        /// <summary>
        /// One row an entry: its id, GUID, code and description, the description of its main class and the
        /// code and description of its class and subclass.
        /// </summary>
        public DataTable FormDataTableFromEntries(List<UniformatEntry> entries)
        {
            var table = new DataTable();
            foreach (string column in new[] { GlobalParameters.column_ID, GlobalParameters.column_GUID, GlobalParameters.column_CCSSpaceClassCode,
                GlobalParameters.column_CCSSpaceClassDescription, GlobalParameters.column_CCSSpaceMainClassDescription,
                GlobalParameters.column_CCSClassCodeAndDescription, GlobalParameters.column_CCSSubClassCodeAndDescription })
                table.Columns.Add(column);
            foreach (UniformatEntry entry in entries)
            {
                List<UniformatEntry> path = entry.GetPath();
                table.Rows.Add(entry.ID.ToString(), entry.GUID, entry.Code, entry.Description, path[0].Description,
                    path.Count > 1 ? path[1].ToString() : "", path.Count > 2 ? path[2].ToString() : "");
            }
            return table;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            DataRow row = (dataGridView.CurrentRow?.DataBoundItem as DataRowView)?.Row;
            if (row == null)
            {
                MessageBoxUtilities.ShowMessage("messagePleaseSelectOneDataRow");
                return;
            }
            selectedRow = _uiDocument.Selection.GetElementIds().Select(id => _uiDocument.Document.GetElement(id))
                .OfType<SpatialElement>().Select(element => new ElementDataRow(element, row)).ToList();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
