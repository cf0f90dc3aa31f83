/*
 * Builds the clash tree for this browser control by regrouping the shared ElementsDictionary,
 * which maps a key element to the elements it hits, into a three-level map of spatial element id,
 * then category id, then element to its related elements, and then rendering that map under a
 * project root node. A checkbox chooses between two groupings. Checked, each hit element is listed
 * with the key elements that hit it. Unchecked, each key element is listed with its own hits. The
 * checkbox state is kept per component name in a static dictionary shared by every instance of the
 * control. CreateTree also fills _treeRows so each tree node can be traced back to its data rows.
 */
using GalleTor.Revit.Extentions.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    public partial class BidBrowserModify2 : UserControl
    {
        /// <summary>
        /// Created lazily on first read and static, so the stored state lasts as long as the type
        /// is loaded and is shared by every instance. Keys are component names from
        /// ConfigAppDomain.GetComponentName.
        /// </summary>
        public static Dictionary<string, bool> SelectedClashDepenedence
        {
            get
            {
                if (_selectedClashDepenedence == null)
                {
                    _selectedClashDepenedence = new Dictionary<string, bool>();
                }

                return _selectedClashDepenedence;
            }
        }

        /// <summary>
        /// Looks up the checkbox state saved for the current component. It returns true when there
        /// is no entry or when any exception is thrown, so the clash-element grouping is the
        /// default.
        /// </summary>
        public bool GetClashDepenedenceSessionValue()
        {
            try
            {
                string componentName = GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentName();

                if (SelectedClashDepenedence.ContainsKey(componentName))
                {
                    return SelectedClashDepenedence[componentName];
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Saves the checkbox's current state for the current component. It reads
        /// _checkBoxInverseTreeDependence, so it only stores something after
        /// CreateSwitchForInterferenceCheckTreeManagement has created the checkbox. Otherwise the
        /// exception is swallowed and nothing is saved.
        /// </summary>
        public void SetClashDepenedenceSessionValue()
        {
            try
            {
                string componentName = GalleTor.Revit.Extentions.Common.ConfigAppDomain.GetComponentName();

                // Updates an existing entry instead of calling Add, because Dictionary.Add throws
                // on a duplicate key.
                if (SelectedClashDepenedence.ContainsKey(componentName))
                {
                    SelectedClashDepenedence[componentName] = _checkBoxInverseTreeDependence.Checked;
                }
                else
                {
                    SelectedClashDepenedence.Add(componentName, _checkBoxInverseTreeDependence.Checked);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the grouping checkbox, sets it from the saved session value and appends it to
        /// tableLayoutPanelGrouping. Each call creates and adds another checkbox. Any failure is
        /// swallowed and leaves the panel without a switch.
        /// </summary>
        public void CreateSwitchForInterferenceCheckTreeManagement()
        {
            try
            {
                _checkBoxInverseTreeDependence = new CheckBox();
                _checkBoxInverseTreeDependence.Name = "checkBoxInverseTreeDependence";
                _checkBoxInverseTreeDependence.Text = Ac.Mui.Localization.GetString("checkBoxClashDepenedence");
                _checkBoxInverseTreeDependence.Checked = GetClashDepenedenceSessionValue();
                _checkBoxInverseTreeDependence.AutoSize = true;
                // The handler is attached after Checked is set, so setting the initial value does
                // not rebuild the tree.
                _checkBoxInverseTreeDependence.CheckedChanged += checkBoxInverseTreeDependence_CheckedChanged;
                // AutoSize lets the grouping panel grow to fit the added checkbox.
                tableLayoutPanelGrouping.AutoSize = true;
                tableLayoutPanelGrouping.Controls.Add(_checkBoxInverseTreeDependence);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the tree whenever the checkbox flips. Checked uses the clash-element grouping
        /// and unchecked uses the element grouping. The new state is not saved here.
        /// </summary>
        private void checkBoxInverseTreeDependence_CheckedChanged(object sender, EventArgs e)
        {
            if (_checkBoxInverseTreeDependence != null)
            {
                if (_checkBoxInverseTreeDependence.Checked)
                {
                    CreateTreeByDocumentCategoryClashElementElement();
                }
                else
                {
                    CreateTreeByDocumentCategoryElementDependence();
                }
            }
        }

        /// <summary>
        /// If the grouping comes back null or empty, CreateTree is not called and the tree keeps
        /// its previous contents.
        /// </summary>
        private void CreateTreeByDocumentCategoryClashElementElement()
        {
            Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> ElementsDictionaryCategory = FillElementsDictionaryWithSpatialeCategoryClashDependence();
            if (ElementsDictionaryCategory != null && ElementsDictionaryCategory.Count > 0)
            {
                CreateTree(ElementsDictionaryCategory);
            }
        }

        /// <summary>
        /// Makes several passes over ElementsDictionary and only uses keys with a non-empty hit
        /// list. The first pass builds an id-to-Element lookup covering those keys and all their
        /// hits, keeping the first instance seen for each id. The third pass finds the space of
        /// each key element and records, per space, each hit element id with the ids of the keys
        /// that hit it. Example: key 10 hits 20 and 30, and key 40 hits 20, all in space 5. That
        /// gives space 5 → {20: [10, 40], 30: [10]}.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> FillElementsDictionaryWithSpatialeCategoryClashDependence()
        {
            Dictionary<int, Autodesk.Revit.DB.Element> idElementDict = new Dictionary<int, Autodesk.Revit.DB.Element>();
            foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementHitElements in ElementsDictionary)
            {
                try
                {
                    // Each entry has its own try/catch, so one element that throws does not stop
                    // the rest of the pass.
                    if (elementHitElements.Key.Id != null && elementHitElements.Value != null && elementHitElements.Value.Count > 0)
                    {
                        if (!idElementDict.ContainsKey(elementHitElements.Key.Id.IntegerValue))
                            idElementDict.Add(elementHitElements.Key.Id.IntegerValue, elementHitElements.Key);

                        foreach (Autodesk.Revit.DB.Element cilisionedElement in elementHitElements.Value)
                        {
                            try
                            {
                                if (!idElementDict.ContainsKey(cilisionedElement.Id.IntegerValue))
                                    idElementDict.Add(cilisionedElement.Id.IntegerValue, cilisionedElement);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            Dictionary<int, List<int>> clashElementElements = new Dictionary<int, List<int>>(); // столкновение - элементы
            foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementHitElements in ElementsDictionary)
            {
                try
                {
                    if (elementHitElements.Key.Id != null && elementHitElements.Value != null && elementHitElements.Value.Count > 0)
                    {
                        foreach (Autodesk.Revit.DB.Element cilisionedElement in elementHitElements.Value)
                        {
                            try
                            {
                                if (!clashElementElements.ContainsKey(cilisionedElement.Id.IntegerValue))
                                    clashElementElements.Add(cilisionedElement.Id.IntegerValue, new List<int>() { elementHitElements.Key.Id.IntegerValue });
                                else
                                    clashElementElements[cilisionedElement.Id.IntegerValue].Add(elementHitElements.Key.Id.IntegerValue);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Shape is space id → hit element id → list of key element ids. It is filled only for
            // keys whose space can be found.
            Dictionary<int, Dictionary<int, List<int>>> spaceElementElements = new Dictionary<int, Dictionary<int, List<int>>>();
            foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementHitElements in ElementsDictionary)
            {
                try
                {
                    if (elementHitElements.Key.Id != null && elementHitElements.Value != null && elementHitElements.Value.Count > 0)
                    {
                        // The space found for the key element is replaced when
                        // elementSpaceDictionary has an entry for the key's id. The stored id is
                        // resolved in the key's document. If it does not resolve to a
                        // SpatialElement, the as-cast gives null and the key is dropped, even
                        // though a space was found first.
                        Autodesk.Revit.DB.SpatialElement se = GalleTor.ElementExtentions.ElementInfoCS.GetSpatialElement(elementHitElements.Key, false);
                        if (elementSpaceDictionary != null && elementSpaceDictionary.Count > 0)
                        {
                            if (elementSpaceDictionary.ContainsKey(elementHitElements.Key.Id.IntegerValue))
                            {
                                try
                                {
                                    se = GalleTor.ElementUtils.CollectorUtils.GetElement(elementHitElements.Key.Document, elementSpaceDictionary[elementHitElements.Key.Id.IntegerValue]) as Autodesk.Revit.DB.SpatialElement;
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (se != null)
                        {
                            // Only the key element's space is used. A hit element is filed under
                            // the space of each key that hits it, so it can appear under several
                            // spaces.
                            int spaceId = se.Id.IntegerValue;
                            foreach (Autodesk.Revit.DB.Element cilisionedElement in elementHitElements.Value)
                            {
                                try
                                {
                                    // The inner map for a space is created on first use. Later
                                    // keys in the same space then append to the list for each hit
                                    // id rather than replacing it.
                                    if (!spaceElementElements.ContainsKey(spaceId)) spaceElementElements.Add(spaceId, new Dictionary<int, List<int>>());
                                    if (!spaceElementElements[spaceId].ContainsKey(cilisionedElement.Id.IntegerValue))
                                        spaceElementElements[spaceId].Add(cilisionedElement.Id.IntegerValue, new List<int> { elementHitElements.Key.Id.IntegerValue });
                                    else
                                        spaceElementElements[spaceId][cilisionedElement.Id.IntegerValue].Add(elementHitElements.Key.Id.IntegerValue);
                                }
                                catch
                                {
                                }
                            }
                        }

                    }
                }
                catch
                {
                }
            }
            // The map is never null here. The method returns null only when no key had a space,
            // which makes the caller skip the rebuild.
            if (spaceElementElements != null && spaceElementElements.Count > 0)
            {
                Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> dictionaryCategory = FillElementsDictionaryWithSpatialeCategoryDependence(spaceElementElements, idElementDict);
                return dictionaryCategory;
            }
            return null;
        }

        /// <summary>
        /// Converts the id-based map into Elements. For each space and hit element id, it looks up
        /// the hit element's category through idElementDict and maps the hit Element to the list of
        /// key Elements that hit it. An id missing from idElementDict, or a hit element with no
        /// category, throws and is caught, so only that hit element is skipped. The result is empty
        /// when either input is null or empty.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> FillElementsDictionaryWithSpatialeCategoryDependence(Dictionary<int, Dictionary<int, List<int>>> spaceElementElements, Dictionary<int, Autodesk.Revit.DB.Element> idElementDict)
        {
            Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> dictionaryCategory = new Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>>();
            if (spaceElementElements != null && spaceElementElements.Count > 0 && idElementDict != null && idElementDict.Count > 0)
            {
                foreach (KeyValuePair<int, Dictionary<int, List<int>>> spaceElementsElementsPair in spaceElementElements)
                {
                    try
                    {
                        if (spaceElementsElementsPair.Value != null && spaceElementsElementsPair.Value.Count > 0)
                        {
                            int spacelement = spaceElementsElementsPair.Key;

                            if (!dictionaryCategory.ContainsKey(spacelement))
                                dictionaryCategory[spacelement] = new Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>();

                            foreach (KeyValuePair<int, List<int>> childNameChildrenPair in spaceElementsElementsPair.Value)
                            {
                                try
                                {
                                    if (childNameChildrenPair.Value != null && childNameChildrenPair.Value.Count > 0)
                                    {
                                        // The category level comes from the hit element, not from
                                        // the keys that hit it. Continuing the earlier example,
                                        // element 20 is filed under its own category with [element
                                        // 10, element 40].
                                        int category = idElementDict[childNameChildrenPair.Key].Category.Id.IntegerValue;

                                        if (!dictionaryCategory[spacelement].ContainsKey(category))
                                            dictionaryCategory[spacelement].Add(category, new Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>());

                                        // Ids are turned back into the Element instances kept in
                                        // idElementDict, so the tree shows the same instance for a
                                        // given id.
                                        List<Autodesk.Revit.DB.Element> cilisionedElements = new List<Autodesk.Revit.DB.Element>();
                                        foreach (int hitKey in childNameChildrenPair.Value)
                                        {
                                            cilisionedElements.Add(idElementDict[hitKey]);
                                        }

                                        if (!dictionaryCategory[spacelement][category].ContainsKey(idElementDict[childNameChildrenPair.Key]))
                                            dictionaryCategory[spacelement][category].Add(idElementDict[childNameChildrenPair.Key], cilisionedElements);
                                        else
                                            dictionaryCategory[spacelement][category][idElementDict[childNameChildrenPair.Key]].AddRange(cilisionedElements);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return dictionaryCategory;
        }

        /// <summary>
        /// The result goes straight to CreateTree. An empty map leaves the current tree unchanged.
        /// </summary>
        private void CreateTreeByDocumentCategoryElementDependence()
        {
            Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> ElementsDictionaryCategory = FillElementsDictionaryWithSpatialeCategoryDependence(ElementsDictionary);
            if (ElementsDictionaryCategory != null && ElementsDictionaryCategory.Count > 0)
            {
                CreateTree(ElementsDictionaryCategory);
            }
        }

        /// <summary>
        /// Files each key element under its space id and its own category, keeping the original hit
        /// list. It adds the same List instance, so later changes to that list in
        /// ElementsDictionary show up here. Keys with no category are skipped. Keys with no space
        /// go under emptySpatialElementId instead of being dropped. Keys with empty hit lists are
        /// still added, but CreateTree does not display them.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> FillElementsDictionaryWithSpatialeCategoryDependence(Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementsDictionary)
        {
            Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> ElementsDictionaryCategory = new Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>>();
            if (elementsDictionary != null && elementsDictionary.Count > 0)
            {
                foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementhitElementsPair in elementsDictionary)
                {
                    try
                    {
                        if (elementhitElementsPair.Key.Id != null && (elementhitElementsPair.Key.Category != null) && elementhitElementsPair.Key.Category.Id != null)
                        {
                            Autodesk.Revit.DB.SpatialElement se = GalleTor.ElementExtentions.ElementInfoCS.GetSpatialElement(elementhitElementsPair.Key, false);
                            // emptySpatialElementId is the default bucket. CreateTree recognises
                            // it to show elements that have no space.
                            int spaceId = emptySpatialElementId;
                            if (se != null)
                            {
                                spaceId = se.Id.IntegerValue;
                            }

                            if (elementSpaceDictionary != null && elementSpaceDictionary.Count > 0)
                            {
                                if (elementSpaceDictionary.ContainsKey(elementhitElementsPair.Key.Id.IntegerValue))
                                {
                                    try
                                    {
                                        // The stored value overrides the found space without being
                                        // checked here. CreateTree later drops any space id that
                                        // neither resolves to a SpatialElement nor equals
                                        // emptySpatialElementId.
                                        spaceId = elementSpaceDictionary[elementhitElementsPair.Key.Id.IntegerValue];
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            // The category used is the key element's own, unlike the clash
                            // grouping, which uses the hit element's category.
                            int category = elementhitElementsPair.Key.Category.Id.IntegerValue;

                            if (!ElementsDictionaryCategory.ContainsKey(spaceId))
                                ElementsDictionaryCategory.Add(spaceId, new Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>());

                            if (!ElementsDictionaryCategory[spaceId].ContainsKey(category))
                                ElementsDictionaryCategory[spaceId].Add(category, new Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>());

                            if (!ElementsDictionaryCategory[spaceId][category].ContainsKey(elementhitElementsPair.Key))
                                ElementsDictionaryCategory[spaceId][category].Add(elementhitElementsPair.Key, elementhitElementsPair.Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return ElementsDictionaryCategory;
        }

        /// <summary>
        /// Builds a flat tree with one top-level node per key element and its hit elements as
        /// children. There are no project, space or category levels. It does not clear treeView or
        /// _treeRows first, so nodes are added after whatever is already there.
        /// </summary>
        private void CreateTreeByElementDependence()
        {
            foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementsPair in ElementsDictionary)
            {
                if (elementsPair.Key != null && elementsPair.Key.Id != null)
                {
                    // A key with no data row is not shown, and neither are its hits.
                    System.Data.DataRow elementRow = GetDataRowByElementId(elementsPair.Key.Id.IntegerValue);

                    if (elementRow != null)
                    {
                        string category = string.Empty;
                        string family = string.Empty;
                        string type = string.Empty;
                        Autodesk.Revit.DB.Mechanical.Space space = null;
                        GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(elementsPair.Key, ref category, ref family, ref type, ref space, false);
                        // The label is the type name from GetFamilyAndTypeInfo followed by the id,
                        // for example "Wall 200;  ID : 12345".
                        System.Windows.Forms.TreeNode elementRow1 = treeView.Nodes.Add(type + ";  ID : " + elementsPair.Key.Id.IntegerValue);

                        if (!_treeRows.ContainsKey(elementRow1))
                        {
                            _treeRows.Add(elementRow1, new List<System.Data.DataRow>());
                        }

                        _treeRows[elementRow1].Add(elementRow);

                        if (elementsPair.Value != null && elementsPair.Value.Count > 0)
                        {
                            // Red marks a key element that hits at least one other element.
                            elementRow1.ForeColor = System.Drawing.Color.Red;

                            foreach (Autodesk.Revit.DB.Element elem in elementsPair.Value)
                            {
                                // The key itself is skipped if it appears in its own hit list, so
                                // an element is never shown as its own child.
                                if (elem != null && elem.Id != null && elem.Id.IntegerValue != elementsPair.Key.Id.IntegerValue)
                                {
                                    elementRow = GetDataRowByElementId(elem.Id.IntegerValue);

                                    if (elementRow != null)
                                    {
                                        string category1 = string.Empty;
                                        string family1 = string.Empty;
                                        string type1 = string.Empty;
                                        Autodesk.Revit.DB.Mechanical.Space space1 = null;
                                        GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(elem, ref category1, ref family1, ref type1, ref space1, false);
                                        System.Windows.Forms.TreeNode elementRow2 = new TreeNode(type1 + ";  ID : " + elem.Id.IntegerValue);
                                        elementRow1.Nodes.Add(elementRow2);

                                        if (!_treeRows.ContainsKey(elementRow2))
                                        {
                                            _treeRows.Add(elementRow2, new List<System.Data.DataRow>());
                                        }

                                        _treeRows[elementRow2].Add(elementRow);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from a space → category → element map. The root is the project name,
        /// or a localised caption when there is none. Under it come space nodes, then category
        /// nodes, then element nodes, each holding the elements related to that element. A space
        /// node is added only if at least one of its elements has a non-empty related list. Every
        /// element node gets an entry in _treeRows that links it to its data row.
        /// </summary>
        private void CreateTree(Dictionary<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> ElementsDictionaryCategory)
        {            
            // Both are cleared first so that no node-to-row mappings from the previous tree
            // survive the rebuild.
            _treeRows.Clear();
            treeView.Nodes.Clear();

            TreeNode projectNode = null;

            if (_uidoc != null && _uidoc.Document != null && _uidoc.Document.ProjectInformation != null && !String.IsNullOrEmpty(_uidoc.Document.ProjectInformation.Name))
            {
                projectNode = treeView.Nodes.Add(_uidoc.Document.ProjectInformation.Name);
            }
            else
            {
                projectNode = treeView.Nodes.Add(Ac.Mui.Localization.GetString("globalCaptionDocument"));
            }

            // _document is used to resolve spaces and categories, while the root caption is read
            // from _uidoc.Document.
            Autodesk.Revit.DB.Categories categories = _document.Settings.Categories;

            foreach (KeyValuePair<int, Dictionary<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>>> elementSpacePair in ElementsDictionaryCategory)
            {
                Autodesk.Revit.DB.Element spaceElement = GalleTor.ElementUtils.CollectorUtils.GetElement(_document, elementSpacePair.Key);
                // The && operators bind tighter than ||. A key is accepted when it resolves to a
                // SpatialElement, or when nothing resolves and the key equals
                // emptySpatialElementId. Any other id, including one that resolves to a
                // non-spatial element, is skipped together with all its categories.
                if (spaceElement != null && spaceElement is Autodesk.Revit.DB.SpatialElement || (spaceElement == null && elementSpacePair.Key == emptySpatialElementId))
                {
                    // This is set once per space, not per category, and it is set before the
                    // data-row lookup. A space whose displayable elements all lack data rows is
                    // still added to the root without category nodes.
                    Boolean haveCategories = false;
                    TreeNode spaceTreeNode = null;
                    if (spaceElement != null)
                    {
                        string spaceName = TranslationUtilities.GetMessageText("globalCaptionEmptyPlus");

                        Autodesk.Revit.DB.Parameter nameParameter = GalleTor.ElementUtils.ParameterUtils.GetParameter(spaceElement, Autodesk.Revit.DB.BuiltInParameter.ROOM_NAME);
                        if (nameParameter != null && nameParameter.HasValue)
                        {
                            string spaceNameByParameter = nameParameter.AsString();
                            if (!String.IsNullOrEmpty(spaceNameByParameter))
                            {
                                spaceName = spaceNameByParameter;
                            }
                        }

                        // The label joins the space's category name, the name parameter's
                        // definition name and the space name. For example, category "Rooms",
                        // parameter "Name" and value "Kitchen" give "Rooms Name : Kitchen". A
                        // missing or empty value falls back to the localised caption.
                        spaceTreeNode = new TreeNode(spaceElement.Category.Name + " " + (nameParameter != null ? nameParameter.Definition.Name : string.Empty) + " : " + spaceName);
                    }
                    else
                    {
                        spaceTreeNode = new TreeNode(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                    }

                    TreeNode categoryTreeNode = null;
                    foreach (KeyValuePair<int, Dictionary<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>>> spaceElementsPair in elementSpacePair.Value)
                    {
                        // The category id key is cast to BuiltInCategory for lookup. When no
                        // category is returned, that category and all its elements are left out of
                        // the tree.
                        Autodesk.Revit.DB.Category category = categories.get_Item((Autodesk.Revit.DB.BuiltInCategory)spaceElementsPair.Key);
                        if (category != null)
                        {
                            string categoryName = TranslationUtilities.GetMessageText("globalCaptionEmptyPlus");
                            if (!String.IsNullOrEmpty(category.Name))
                                categoryName = category.Name;
                            categoryTreeNode = new TreeNode(categoryName);


                            foreach (KeyValuePair<Autodesk.Revit.DB.Element, List<Autodesk.Revit.DB.Element>> elementsPair in spaceElementsPair.Value)
                            {
                                // Elements with no related elements are not shown. This is what
                                // hides the empty-hit keys that the element grouping lets through.
                                if (elementsPair.Key != null && elementsPair.Key.Id != null && elementsPair.Value != null && elementsPair.Value.Count > 0)
                                {
                                    haveCategories = true;

                                    System.Data.DataRow elementRow = GetDataRowByElementId(elementsPair.Key.Id.IntegerValue);
                                    if (elementRow != null)
                                    {
                                        string _category = string.Empty;
                                        string _family = string.Empty;
                                        string _type = string.Empty;
                                        Autodesk.Revit.DB.Mechanical.Space _space = null;
                                        GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(elementsPair.Key, ref _category, ref _family, ref _type, ref _space, false);
                                        System.Windows.Forms.TreeNode elementRow1 = new TreeNode(_type + ";  ID : " + elementsPair.Key.Id.IntegerValue);
                                        categoryTreeNode.Nodes.Add(elementRow1);

                                        if (!_treeRows.ContainsKey(elementRow1))
                                        {
                                            _treeRows.Add(elementRow1, new List<System.Data.DataRow>());
                                        }

                                        _treeRows[elementRow1].Add(elementRow);

                                        // This checks the space's category map, which cannot be
                                        // empty inside this loop. So every displayed element node
                                        // is coloured red and gets its related elements as
                                        // children.
                                        if (elementSpacePair.Value != null && elementSpacePair.Value.Count > 0)
                                        {
                                            elementRow1.ForeColor = System.Drawing.Color.Red;

                                            foreach (Autodesk.Revit.DB.Element elem in elementsPair.Value)
                                            {
                                                // A related element with the same id as the parent
                                                // is skipped, so a node never repeats itself as a
                                                // child.
                                                if (elem != null && elem.Id != null && elem.Id.IntegerValue != elementsPair.Key.Id.IntegerValue)
                                                {
                                                    // elementRow is reused for the child's row. A
                                                    // related element with no row is left out, but the
                                                    // parent stays.
                                                    elementRow = GetDataRowByElementId(elem.Id.IntegerValue);

                                                    if (elementRow != null)
                                                    {
                                                        string __category = string.Empty;
                                                        string __family = string.Empty;
                                                        string __type = string.Empty;
                                                        Autodesk.Revit.DB.Mechanical.Space __space = null;
                                                        GalleTor.ElementUtils.ElementInfoUtils.GetFamilyAndTypeInfo(elem, ref __category, ref __family, ref __type, ref __space, false);
                                                        System.Windows.Forms.TreeNode elementRow2 = new TreeNode(__type + ";  ID : " + elem.Id.IntegerValue);
                                                        elementRow1.Nodes.Add(elementRow2);

                                                        if (!_treeRows.ContainsKey(elementRow2))
                                                        {
                                                            _treeRows.Add(elementRow2, new List<System.Data.DataRow>());
                                                        }

                                                        _treeRows[elementRow2].Add(elementRow);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                            // A category node is attached only when it ended up with element
                            // nodes. Categories whose elements had no data rows disappear.
                            if (haveCategories && categoryTreeNode.Nodes.Count > 0)
                            {
                                spaceTreeNode.Nodes.Add(categoryTreeNode);
                            }
                        }
                    }

                    if (haveCategories)
                    {
                        projectNode.Nodes.Add(spaceTreeNode);
                    }
                }
            }

            // Expands the root, every space and every category, but leaves element nodes collapsed
            // so their related elements stay folded. The root is then selected.
            if (treeView.Nodes != null && treeView.Nodes.Count > 0)
            {
                treeView.Nodes[0].Expand();

                if (treeView.Nodes[0].Nodes != null && treeView.Nodes[0].Nodes.Count > 0)
                {
                    foreach (TreeNode spaceTreeNode in treeView.Nodes[0].Nodes)
                    {
                        spaceTreeNode.Expand();

                        if (spaceTreeNode.Nodes != null && spaceTreeNode.Nodes.Count > 0)
                        {
                            foreach (TreeNode categoryTreeNode in spaceTreeNode.Nodes)
                            {
                                categoryTreeNode.Expand();
                            }
                        }
                    }
                }

                treeView.SelectedNode = treeView.Nodes[0];
            }

        }

        public event EventHandler DataSourceChanged;

        public event EventHandler TreeAfterSelect;

        public event EventHandler DataUpdate;
    }
}
