using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Forms
{
    /// <summary>
    /// Picks a family type of a category from a tree of its families and their types. OK takes the selected type
    /// into SelectedElementId and hands it to the OK callback, when one is set; the dialog closes when the callback
    /// agrees. Edit Family Set loads another family file into the document.
    /// </summary>
    public partial class CategoryBrowserForm : Form
    {
        private const string TypeNamingFile = "NewTypeNaming.xml";

        private UIApplication _uiApp;
        private ElementId _categoryId;
        private List<Element> _elementsForTypeChange;
        private CategoryBrowserController _controller;
        private Func<ElementId, bool> _okCallBack;
        private Func<Family, bool> _familyFilter = family => true;

        /// <summary>The type picked, set on OK.</summary>
        public ElementId SelectedElementId { get; private set; }

        public CategoryBrowserForm()
        {
            InitializeComponent();
            Localization.SetControlsText(this);
        }

        public void buttonOkCallBack(Func<ElementId, bool> callBack)
        {
            _okCallBack = callBack;
        }

        public void cbKeepOldDimensionsCallBack(EventHandler handler)
        {
            checkBoxKeepOldDimensions.CheckedChanged += handler;
        }

        /// <summary>The types of the category's families; the type of the first element is selected. The owner owns the dialog when it is shown.</summary>
        public void Initialize(UIApplication uiApp, ElementId categoryId, List<int> elementIds, Form owner, CategoryBrowserController controller)
        {
            _uiApp = uiApp;
            _categoryId = categoryId;
            _controller = controller;
            if (owner != null && owner.Visible)
            {
                Owner = owner;
            }
            NewTypeNaming naming = ApplicationData.DeserializeXml(typeof(NewTypeNaming), TypeNamingFile) as NewTypeNaming;
            if (naming != null)
            {
                textBoxTypeName.Text = naming.Name;
                textBoxSeparator.Text = naming.Separator;
                textBoxSuffix.Text = naming.Suffix;
            }
            Element first = elementIds == null || elementIds.Count == 0 ? null : uiApp.ActiveUIDocument.Document.GetElement(new ElementId(elementIds[0]));
            FillTypes(first?.GetTypeId());
        }

        /// <summary>Only the types that every one of the elements can take; the type of the first is selected.</summary>
        public void InitializeForTypeChange(UIApplication uiApp, ElementId categoryId, List<Element> elements)
        {
            _uiApp = uiApp;
            _categoryId = categoryId;
            _elementsForTypeChange = elements;
            FillTypes(elements != null && elements.Count > 0 ? elements[0].GetTypeId() : null);
        }

        public void ExcludeCategoryFamilyHavingBuiltinParameter(ElementId categoryId, BuiltInParameter parameterId, StorageType storageType, int value)
        {
            _categoryId = categoryId;
            _familyFilter = family => !HasParameterValue(family, parameterId, storageType, value);
            FillTypes(SelectedTypeId());
        }

        public void IncludeOnlyCategoryFamilyHavingBuiltinParameter(ElementId categoryId, BuiltInParameter parameterId, StorageType storageType, int value)
        {
            _categoryId = categoryId;
            _familyFilter = family => HasParameterValue(family, parameterId, storageType, value);
            FillTypes(SelectedTypeId());
        }

        public void ShowKeepOldDimensionsCheckBox(bool visible)
        {
            checkBoxKeepOldDimensions.Visible = visible;
        }

        public void buttonTypeNameConfigurationVisible(bool visible)
        {
            buttonTypeNameConfiguration.Visible = visible;
        }

        public void buttonEditFamilySetVisible(bool visible)
        {
            buttonEditFamilySet.Visible = visible;
        }

        public void buttonCloseVisible(bool visible)
        {
            buttonClose.Visible = visible;
        }

        public void buttonOkVisible(bool visible)
        {
            buttonOK.Visible = visible;
        }

        public void SetFormCaption(string caption)
        {
            Text = caption;
        }

        // The family's own parameter, else that of one of its types.
        private static bool HasParameterValue(Family family, BuiltInParameter parameterId, StorageType storageType, int value)
        {
            foreach (Element element in new Element[] { family }.Concat(family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id))))
            {
                Parameter parameter = element?.get_Parameter(parameterId);
                if (parameter == null || parameter.StorageType != storageType)
                {
                    continue;
                }
                if ((storageType == StorageType.Integer && parameter.AsInteger() == value)
                    || (storageType == StorageType.Double && parameter.AsDouble() == value)
                    || (storageType == StorageType.String && parameter.AsString() == value.ToString())
                    || (storageType == StorageType.ElementId && parameter.AsElementId().IntegerValue == value))
                {
                    return true;
                }
            }
            return false;
        }

        private ElementId SelectedTypeId()
        {
            return treeViewTypes.SelectedNode?.Tag as ElementId;
        }

        private void FillTypes(ElementId selectedTypeId)
        {
            if (_uiApp == null || _categoryId == null)
            {
                return;
            }
            Document document = _uiApp.ActiveUIDocument.Document;
            treeViewTypes.BeginUpdate();
            treeViewTypes.Nodes.Clear();
            foreach (Family family in new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
                .Where(f => f.FamilyCategory != null && f.FamilyCategory.Id == _categoryId && _familyFilter(f)).OrderBy(f => f.Name))
            {
                TreeNode familyNode = new TreeNode(family.Name);
                foreach (FamilySymbol symbol in family.GetFamilySymbolIds().Select(id => document.GetElement(id)).OfType<FamilySymbol>().OrderBy(s => s.Name))
                {
                    if (_elementsForTypeChange != null && !_elementsForTypeChange.All(e => e.IsValidType(symbol.Id)))
                    {
                        continue;
                    }
                    TreeNode typeNode = familyNode.Nodes.Add(symbol.Name);
                    typeNode.Tag = symbol.Id;
                    if (symbol.Id == selectedTypeId)
                    {
                        treeViewTypes.SelectedNode = typeNode;
                    }
                }
                if (familyNode.Nodes.Count > 0)
                {
                    treeViewTypes.Nodes.Add(familyNode);
                }
            }
            treeViewTypes.ExpandAll();
            treeViewTypes.EndUpdate();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            ElementId typeId = SelectedTypeId();
            if (typeId == null)
            {
                return;
            }
            SelectedElementId = typeId;
            NewTypeNaming naming = new NewTypeNaming(textBoxTypeName.Text, textBoxSeparator.Text, textBoxSuffix.Text);
            if (_controller != null)
            {
                _controller.TypeNaming = naming;
            }
            if (_okCallBack != null && !_okCallBack(typeId))
            {
                return;
            }
            if (buttonTypeNameConfiguration.Visible)
            {
                ApplicationData.SerializeXml(naming, TypeNamingFile);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonTypeNameConfiguration_Click(object sender, EventArgs e)
        {
            groupBoxTypeNaming.Visible = !groupBoxTypeNaming.Visible;
        }

        // The family file is loaded in the caller's transaction, or in one of its own when none is open.
        private void buttonEditFamilySet_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Family (*.rfa)|*.rfa" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Document document = _uiApp.ActiveUIDocument.Document;
                Transaction transaction = document.IsModifiable ? null : new Transaction(document, buttonEditFamilySet.Text);
                transaction?.Start();
                Family family;
                document.LoadFamily(dialog.FileName, out family);
                transaction?.Commit();
                FillTypes(SelectedTypeId());
            }
        }
    }
}
