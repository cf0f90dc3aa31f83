using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.ElementsFilter.Forms;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.ElementsFilter
{
    /// <summary>
    /// Chooses elements: the categories to take (left, above the grouping levels of ElementFilterControl) and a
    /// node of the tree that groups their elements by those levels (right). OK gives the elements that the
    /// node's filter matches, all of them at the root, and keeps the choice in the settings file.
    /// </summary>
    public partial class FormElementFiltering : Form
    {
        /// <summary>How the elements are described: FromExtentions reads them through ElementInfoCS.</summary>
        public enum ElementInfoTypeEnum { FromExtentions }

        /// <summary>What the form keeps between runs: the chosen categories (as filters) and grouping levels.</summary>
        public class ElementFilterFormSettings
        {
            public zaltezaChoosedCategories FilterSettings;
        }

        readonly List<ElementInfoCS> elements;
        readonly List<ElementFilterInfo> baseFilters;
        readonly List<string> fixedLevels;
        ElementFilterFormSettings settings;

        public FormElementFiltering(UIApplication uiApp, IEnumerable<ElementInfoCS> elements, List<ElementFilterInfo> baseFilters,
            List<string> fixedLevels, bool fixLevels, ElementInfoTypeEnum elementInfoType)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Document document = uiApp.ActiveUIDocument.Document;
            this.elements = (elements ?? new FilteredElementCollector(document).WhereElementIsNotElementType()
                .Where(e => e.Category != null && !(e is Family)).Select(e => new ElementInfoCS(e, true))).ToList();
            this.baseFilters = baseFilters;
            rootNode.Text = document.Title;
            checkedListBoxCategories.Items.AddRange(this.elements.Select(e => e.Category).Distinct().OrderBy(c => c).ToArray());
            this.fixedLevels = fixLevels ? fixedLevels : null;
            elementFilterControl.FixCategories(this.fixedLevels);
        }

        public ElementFilterFormSettings Settings
        {
            get => settings;
            set
            {
                settings = value;
                var categories = new HashSet<string>(value.FilterSettings.dataFilters.Select(f => f.Category));
                for (int i = 0; i < checkedListBoxCategories.Items.Count; i++)
                    checkedListBoxCategories.SetItemChecked(i, categories.Contains(checkedListBoxCategories.Items[i]));
                elementFilterControl.SetSelectedLevels(value.FilterSettings.FilteringFields.Select(f => f.FieldName).ToList());
                elementFilterControl.FixCategories(fixedLevels);
                BuildTree();
            }
        }

        /// <summary>The chosen categories and grouping levels; null until settings are given or loaded.</summary>
        public zaltezaChoosedCategories Filter => settings?.FilterSettings;

        /// <summary>The elements chosen when the form was closed with OK.</summary>
        public List<ElementInfoCS> SelectedElementsInfo { get; private set; } = new List<ElementInfoCS>();

        /// <summary>Reads the settings from the file; false when it is missing or unreadable.</summary>
        public bool LoadSettings(string fileName, bool showErrors)
        {
            var loaded = ApplicationData.DeserializeXmlFromPath(typeof(ElementFilterFormSettings), fileName) as ElementFilterFormSettings;
            if (loaded?.FilterSettings == null)
            {
                if (showErrors)
                    MessageBoxUtilities.ShowTextError(fileName);
                return false;
            }
            Settings = loaded;
            return true;
        }

        IEnumerable<ElementInfoCS> ChosenCategoryElements()
        {
            var categories = new HashSet<object>(checkedListBoxCategories.CheckedItems.Cast<object>());
            return elements.Where(e => categories.Contains(e.Category));
        }

        void BuildTree()
        {
            ElementFilter.FormFilterTree(rootNode, ElementFilter.FormFilterList(elementFilterControl.SelectedFilter), ChosenCategoryElements(), new HashSet<ElementFilterInfo>(baseFilters ?? new List<ElementFilterInfo>()));
            rootNode.ExpandAll();
            treeViewGroups.SelectedNode = rootNode;
        }

        void UpdateSettings()
        {
            var filterSettings = settings?.FilterSettings ?? zaltezaChoosedCategories.DefaultValue;
            filterSettings.dataFilters = checkedListBoxCategories.CheckedItems.Cast<string>().Select(c => new ElementFilterInfo { Category = c }).ToList();
            filterSettings.FilteringFields = elementFilterControl.SelectedFilter.Select(f => new zaltezaChoosedCategoryGroupingField(f)).ToList();
            settings = new ElementFilterFormSettings { FilterSettings = filterSettings };
        }

        void elementFilterControl_SelectionChanged(object sender, System.EventArgs e) => BuildTree();

        // The item is checked after this event; the tree is rebuilt once it is.
        void checkedListBoxCategories_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)BuildTree);
        }

        void elementFilterControl_OkClicked(object sender, System.EventArgs e)
        {
            var filter = (treeViewGroups.SelectedNode ?? rootNode).Tag as ElementFilterInfo;
            SelectedElementsInfo = ChosenCategoryElements().Where(el => filter == null || ElementFilter.MatchElement(el, filter)).ToList();
            UpdateSettings();
            ApplicationData.SerializeXml(settings, GlobalConstants.File_FilterFile);
            DialogResult = DialogResult.OK;
            Close();
        }

        void elementFilterControl_CancelClicked(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void buttonSaveFile_Click(object sender, System.EventArgs e)
        {
            string fileName = BrowseUtilities.BrowseForFilePath("", GlobalConstantsBid.Filter_XML, true, false);
            if (string.IsNullOrEmpty(fileName))
                return;
            UpdateSettings();
            ApplicationData.SerializeXmlWithPath(settings, fileName);
        }

        void buttonLoadFile_Click(object sender, System.EventArgs e)
        {
            string fileName = BrowseUtilities.BrowseForFilePath("", GlobalConstantsBid.Filter_XML, false, true);
            if (!string.IsNullOrEmpty(fileName))
                LoadSettings(fileName, true);
        }
    }
}
