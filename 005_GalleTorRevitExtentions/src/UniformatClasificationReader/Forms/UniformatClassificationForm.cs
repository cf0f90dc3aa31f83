using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.UniformatClasificationReader.Forms
{
    /// <summary>
    /// Picks an entry of a classification table in the library, as a tree by level or as a flat list. Only the
    /// entries of SelectedElementCategoryName are offered where the table names that category, else all. On OK
    /// codeValue is the entry's code and SelectedRowCodes the values its parameters get: the code under
    /// Column_Code and, with a level title, the entry and those above it under "title 1", "title 2", ...
    /// </summary>
    public partial class UniformatClassificationForm : Form
    {
        readonly List<UniformatEntry> _entries;

        public string LevelTitleString = "";
        public bool isFlat = true;
        public string Column_Code = GlobalParameters.Column_Code;
        public string SelectedElementCategoryName = GlobalParameters.All_CategoryName;
        public string codeValue;
        /// <summary>The categories the table names, by category id.</summary>
        public Dictionary<int, Category> OpenedFileCategories = new Dictionary<int, Category>();
        public List<KeyValuePair<string, string>> SelectedRowCodes;

        public UniformatClassificationForm(UIApplication uiApp, string libraryLocation, string fileName)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _entries = UniformatEntry.Read(File.ReadAllText(Path.Combine(libraryLocation, fileName)));
            Document document = uiApp.ActiveUIDocument.Document;
            foreach (int categoryId in _entries.Where(e => e.CategoryId != 0).Select(e => e.CategoryId).Distinct())
            {
                Category category = document.Settings.Categories[(BuiltInCategory)categoryId];
                if (category != null)
                    OpenedFileCategories[categoryId] = category;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<UniformatEntry> shown = _entries.Where(entry => OpenedFileCategories.ContainsKey(entry.CategoryId)
                && OpenedFileCategories[entry.CategoryId].Name == SelectedElementCategoryName).ToList();
            if (shown.Count == 0)
                shown = _entries;

            treeView.Visible = !isFlat;
            dataGridView.Visible = isFlat;
            if (isFlat)
            {
                dataGridView.Columns.Add(Column_Code, Column_Code);
                dataGridView.Columns.Add(GlobalConstantsBid.ColumnName_Description, GlobalConstantsBid.ColumnName_Description);
                foreach (UniformatEntry entry in shown)
                    dataGridView.Rows[dataGridView.Rows.Add(entry.Code, entry.Description)].Tag = entry;
                return;
            }

            // The entries shown and those above them, each under its parent's node.
            var withParents = new HashSet<UniformatEntry>(shown.SelectMany(entry => entry.GetPath()));
            var nodes = new Dictionary<UniformatEntry, TreeNode>();
            treeView.BeginUpdate();
            foreach (UniformatEntry entry in _entries.Where(withParents.Contains))
            {
                var node = new TreeNode(entry.ToString()) { Tag = entry };
                if (entry.Parent != null && nodes.ContainsKey(entry.Parent))
                    nodes[entry.Parent].Nodes.Add(node);
                else
                    treeView.Nodes.Add(node);
                nodes[entry] = node;
            }
            if (shown.Count < _entries.Count)
                treeView.ExpandAll();
            treeView.EndUpdate();
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            UniformatEntry entry = isFlat ? dataGridView.CurrentRow?.Tag as UniformatEntry : treeView.SelectedNode?.Tag as UniformatEntry;
            if (entry == null)
            {
                MessageBoxUtilities.ShowMessage("messagePleaseSelectOneDataRow");
                return;
            }
            codeValue = entry.Code;
            SelectedRowCodes = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(Column_Code, entry.Code) };
            if (!string.IsNullOrWhiteSpace(LevelTitleString))
                foreach (UniformatEntry level in entry.GetPath())
                    SelectedRowCodes.Add(new KeyValuePair<string, string>(LevelTitleString + " " + level.Level, level.ToString()));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
