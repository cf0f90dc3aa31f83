/*
 * Ties a WinForms check box, plus a tree and data grid, to the section box of the active Revit 3D
 * view. When the check box is ticked, selection events queue tasks through TaskExecutor. These
 * tasks crop the view vertically between the levels of the listed elements, or fit it around the
 * bounding boxes of the selected grid rows. When the check box is cleared or the form closes, the
 * section box and clip-box flag captured at construction are put back. Each edit runs in a
 * sub-transaction, wrapped in its own transaction when FormDialogType is ModelessType. The check
 * box state is kept per component in a static dictionary, so a later form can restore it through
 * CreateDynamicSectionBoxControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Ac;
using Ac.Mui;
using GalleTor;
using GalleTor.Global;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.Common;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.BIDGUI.ElementViewController
{
    /// <summary>
    /// An instance captures the active view once, and its flags and caches live as long as the
    /// instance. The check box state dictionary is static and shared by every instance.
    /// </summary>
    public class DynamicSectionBoxCreator
    {
        #region Properties



        #region DynamicSectionBoxStatus

        /// <summary>
        /// True while dynamic mode is on. CreateDynamicSectionBox sets it from the check box, and
        /// the tree, grid and element handlers read it to choose between boxing and resetting.
        /// </summary>
        protected bool _dynamicSectionBoxStatus;
        /// <summary>
        /// Column passed to GetGridViewRowsElements for DefinedDataGridView. It is read only when
        /// no UcBidData was given, as with the constructor that takes just the document holder.
        /// </summary>
        public string DefinedDataGridViewElementColumn { get; set; }

        public DataGridView DefinedDataGridView { get; set; }

        /// <summary>
        /// Setting this property queues no box change; only CreateDynamicSectionBox and the event
        /// handlers act on the flag.
        /// </summary>
        public bool DynamicSectionBoxStatus
        {
            get { return _dynamicSectionBoxStatus; }
            set { _dynamicSectionBoxStatus = value; }
        }


        /// <summary>
        /// Exposes the field that CreateDynamicSectionBoxControl fills. The session methods and
        /// grid handlers dereference it, so it has to be set before they run.
        /// </summary>
        public CheckBox CheckBoxDynamicSectionBox
        {
            get { return _checkBoxDynamicSectionBox; }
            set { _checkBoxDynamicSectionBox = value; }
        }

        /// <summary>
        /// Created on first read and static, so the saved state outlives the form. It holds one
        /// entry per component, keyed by ConfigAppDomain.GetComponentName().
        /// </summary>
        public static Dictionary<string, bool> DynCheckboxpersistance
        {
            get
            {
                if (_dynCheckboxpersistance == null)
                {
                    _dynCheckboxpersistance = new Dictionary<string, bool>();
                }
                return _dynCheckboxpersistance;
            }
        }

        /// <summary>
        /// Reads the saved state for the current component and applies it to the check box. Every
        /// failure, including a missing check box, is swallowed.
        /// </summary>
        public void GetDynamicSectionBoxSessionValue()
        {
            try
            {
                bool checkBoxStateSavingValue = false;
                string domainCode = ConfigAppDomain.GetComponentName();
                if (DynCheckboxpersistance.ContainsKey(domainCode))
                {
                    checkBoxStateSavingValue = DynCheckboxpersistance[domainCode];
                }
                // Only a saved true is applied; a saved false or a missing entry leaves the check
                // box as it is rather than clearing it. Setting Checked raises CheckedChanged,
                // which starts the dynamic box.
                if (checkBoxStateSavingValue)
                {
                    CheckBoxDynamicSectionBox.Checked = checkBoxStateSavingValue;
                }
            }
            catch { }
        }
        /// <summary>
        /// Reports only whether an entry exists for the current component, not its value. A failure
        /// in the lookup yields false.
        /// </summary>
        public bool IsDynamicSectionBoxSessionValueAvailable()
        {
            try
            {
                string domainCode = ConfigAppDomain.GetComponentName();
                if (DynCheckboxpersistance.ContainsKey(domainCode))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Stores the current check box state for the component, adding the key on the first save
        /// and overwriting it afterwards.
        /// </summary>
        public void SetDynamicSectionBoxSessionValue()
        {
            try
            {
                string domainCode = ConfigAppDomain.GetComponentName();
                if (DynCheckboxpersistance.ContainsKey(domainCode))
                {
                    DynCheckboxpersistance[domainCode] = CheckBoxDynamicSectionBox.Checked;
                }
                else
                {
                    DynCheckboxpersistance.Add(domainCode, CheckBoxDynamicSectionBox.Checked);
                }
            }
            catch { }
        }
        #endregion DynamicSectionBoxStatus
        #region OriginalBox

        /// <summary>
        /// Section box of the view captured at construction; ResetSectionBox puts it back.
        /// </summary>
        private BoundingBoxXYZ _originalBox;
        /// <summary>
        /// Whether the captured view had its section box active before any change. It is restored
        /// together with OriginalBox.
        /// </summary>
        private bool _originalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE;

        private static Dictionary<string, bool> _dynCheckboxpersistance;

        public BoundingBoxXYZ OriginalBox
        {
            get { return _originalBox; }
            set { _originalBox = value; }
        }

        public bool OriginalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE
        {
            get { return _originalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE; }
            set { _originalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE = value; }
        }
        #endregion
        #region Current3DView

        private View3D _view3d;
        /// <summary>
        /// Set when the view active at construction is not a 3D view. CreateDynamicSectionBox then
        /// clears the check box, and ResetSectionBox edits nothing.
        /// </summary>
        public bool cantCreate;

        /// <summary>
        /// Reads the document's active view on each call rather than the captured one, so boxes
        /// follow whichever 3D view is current. A non-3D view or any exception gives null, and the
        /// box methods then skip their work.
        /// </summary>
        public View3D Current3DView
        {
            get
            {
                try
                {
                    View3D active3DView = _docHolder.CurrentProjectDocument.ActiveView as View3D;

                    // Views other than the captured one are remembered once each, by Id, so
                    // ResetSectionBox can toggle their clip box later. The captured view is left
                    // out because its original box is restored directly.
                    if (active3DView != null && active3DView.Id != _view3d.Id && !_allModifiedViews.Any(x => x.Id == active3DView.Id))
                    {
                        _allModifiedViews.Add(active3DView);
                    }
                    return active3DView;
                }
                catch { }
                return null;
            }
        }
        #endregion
        #endregion Properties

        #region Members
        /// <summary>
        /// Passed to TaskExecutor.ExecuteTaskModalOrModless with every queued task. A non-blank
        /// constructor argument replaces this default.
        /// </summary>
        public string ModelessDomainName = "GalleTor.Revit.Extentions.Modeless_Task_Executor";
        /// <summary>
        /// With ModelessType, each box method opens and commits its own transaction around the
        /// sub-transaction. A closing form then also saves the check box state whatever its
        /// DialogResult.
        /// </summary>
        public FormDialogType FormDialogType = FormDialogType.ModelessType;

        /// <summary>
        /// Gate for grid-driven boxing. A press on the grid clears it and a grid selection change
        /// sets it, and _bidBrowser_ElementAfterSelect boxes only while it is true.
        /// </summary>
        public bool _isLoaded;

        protected DocumentContainer _docHolder;
        protected UcBidData _bidData;
        protected CheckBox _checkBoxDynamicSectionBox;

        private string checkStateSavingCode = "DynamicSectionBoxChecked";
        /// <summary>
        /// Ids of the last selection that was acted on. PerformSelection uses them to skip
        /// selections that share any element with it.
        /// </summary>
        private List<int> _selectedElementsIdCache;

        /// <summary>
        /// Other 3D views recorded by Current3DView, each listed once, whose clip box
        /// ResetSectionBox toggles.
        /// </summary>
        private List<View3D> _allModifiedViews = new List<View3D>();

        /// <summary>
        /// Setup without UcBidData: elements come from DefinedDataGridView and
        /// DefinedDataGridViewElementColumn, and no form, tree or grid events are attached.
        /// </summary>
        public DynamicSectionBoxCreator(DocumentContainer docHolder, string modellesDomainName = "")
        {
            if (!String.IsNullOrWhiteSpace(modellesDomainName))
            {
                ModelessDomainName = modellesDomainName;
            }
            _docHolder = docHolder;
            InitAndCheckFor3dView();
        }

        /// <summary>
        /// Hooks the form's closing event and the tree selection, and the grid events only when
        /// setSectionBoxOnRowSelection is true. The view is captured last.
        /// </summary>
        public DynamicSectionBoxCreator(UcBidData bidData, DocumentContainer docHolder, string modellesDomainName = "", bool setSectionBoxOnRowSelection = false)
        {
            if (!String.IsNullOrWhiteSpace(modellesDomainName))
            {
                ModelessDomainName = modellesDomainName;
            }
            _bidData = bidData;

            _docHolder = docHolder;

            try
            {
                // FindForm returns null when the control is not yet on a form. The resulting
                // exception is swallowed, and the closing handler is then not attached.
                _bidData.FindForm().FormClosing += BidDataForm_FormClosing;
            }
            catch { }

            try
            {
                _bidData.TreeAfterSelect += _bidBrowser_TreeAfterSelect;
                // Row selection drives BoxLevelsWithSelectedElement222 through
                // SelectionChangedInDataGridView, with MouseDown clearing _isLoaded first.
                if (setSectionBoxOnRowSelection)
                {
                    _bidData.dataGridView.MouseDown += dataGridView_MouseDown;
                    _bidData.dataGridView.SelectionChanged += dataGridView_SelectionChanged;

                }
                InitAndCheckFor3dView();

            }
            catch { }
        }

        /// <summary>
        /// Captures the active view as View3D and sets cantCreate. Any exception is swallowed and
        /// leaves the fields as they were.
        /// </summary>
        private void InitAndCheckFor3dView()
        {
            try
            {
                _view3d = _docHolder.CurrentProjectDocument.ActiveView as View3D;
                if (_view3d == null)
                {
                    cantCreate = true;
                    return;
                }
                cantCreate = false;
                // The original box and clip flag are taken only while _originalBox is still null,
                // so a later call cannot overwrite the state that ResetSectionBox restores.
                if (_originalBox == null)
                {
                    _originalBox = BoundingBoxUtils.GetSectionBox(_view3d);
                    _originalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE = ParameterUtils.GetParameterValueAsBooleanNotNullable(_view3d, BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the dynamic-box check box into cell (0,0) of the UcBidData panel and restores its
        /// saved state. Without UcBidData it does nothing.
        /// </summary>
        public virtual void CreateDynamicSectionBoxControl()
        {
            if (_bidData != null)
            {
                try
                {
                    // Layout is suspended while the control is added, then resumed and forced, so
                    // the panel is laid out once.
                    _bidData.tableLayoutPanelDynamic.SuspendLayout(); ;

                    _checkBoxDynamicSectionBox = new CheckBox();
                    _checkBoxDynamicSectionBox.Name = "checkBoxDynamicSectionBox";
                    _checkBoxDynamicSectionBox.Text = Localization.GetString("checkBoxDynamicSectionBox"); ;
                    _checkBoxDynamicSectionBox.AutoSize = true;
                    _checkBoxDynamicSectionBox.Anchor = AnchorStyles.Left;

                    _checkBoxDynamicSectionBox.BringToFront();

                    // The handler is attached before the saved state is read, so a restored true
                    // raises CheckedChanged and applies the box at once.
                    _checkBoxDynamicSectionBox.CheckedChanged += checkBoxDynamicSectionBox_CheckedChanged;
                    _bidData.tableLayoutPanelDynamic.Controls.Add(_checkBoxDynamicSectionBox, 0, 0);
                    _bidData.tableLayoutPanelDynamic.ResumeLayout();
                    _bidData.tableLayoutPanelDynamic.PerformLayout();

                    GetDynamicSectionBoxSessionValue();
                }
                catch { }
            }
        }


        /// <summary>
        /// Crops the current 3D view vertically while keeping the box's X and Y extents. The span
        /// runs from just below the lowest level of the listed elements to just below the next
        /// level above the highest one.
        /// </summary>
        public virtual void BoxLevelsWithSelectedElements()
        {
            // In modeless mode this method opens the outer transaction; otherwise only the
            // sub-transaction below is started here.
            if (FormDialogType == FormDialogType.ModelessType)
            {
                _docHolder.StartTransaction(Localization.GetString("checkBoxDynamicSectionBox"));
            }
            try
            {
                // All Level elements of the document are collected. Their elevations, together
                // with those of the selected levels, decide the box height.
                FilteredElementCollector col = new FilteredElementCollector(_docHolder.CurrentProjectDocument);

                IList<Element> levelElements = col.OfClass(typeof(Level)).ToElements();
                if (levelElements != null && levelElements.Count > 0)
                {
                    List<Level> allLevelsList = new List<Level>();
                    foreach (Element elem in levelElements)
                    {
                        Level level = elem as Level;
                        if (level != null)
                        {
                            allLevelsList.Add(level);
                        }
                    }
                    if (allLevelsList != null && levelElements.Count > 0)
                    {
                        IEnumerable<Level> allLevelListOrderedByElevation = allLevelsList.OrderBy(level => level.ProjectElevation);
                        List<Level> selectedLevelsList = new List<Level>();
                        List<Element> selectedElements = null;

                        // Elements come from the rows of the UcBidData grid, or from
                        // DefinedDataGridView when there is no UcBidData. With neither, or with no
                        // rows, the view is not changed.
                        if (_bidData != null)
                        {
                            selectedElements = _bidData.dataGridView.GetGridViewRowsElements("");
                        }
                        else if (DefinedDataGridView != null)
                        {
                            selectedElements = DefinedDataGridView.GetGridViewRowsElements(DefinedDataGridViewElementColumn);
                        }
                        if (selectedElements != null && selectedElements.Count > 0)
                        {
                            foreach (Element eleme in selectedElements)
                            {
                                if (eleme != null)
                                {
                                    // Elements whose GetLevel returns null do not count. A level
                                    // shared by several elements is added again, which changes
                                    // neither the minimum nor the maximum.
                                    Level level = eleme.GetLevel();
                                    if (level != null)
                                    {
                                        selectedLevelsList.Add(level);
                                    }
                                }
                            }
                        }

                        if (selectedLevelsList != null && selectedLevelsList.Count > 0)
                        {
                            View3D view3D = Current3DView;
                            if (view3D != null)
                            {
                                _docHolder.StartSubTransaction();
                                // The clip box is switched off, the document regenerated and the
                                // clip box switched on again before the new box is written.
                                view3D.SetParameterValue(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, false);
                                view3D.Document.RegenerateDocument();
                                view3D.SetParameterValue(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, true);
                                selectedLevelsList = selectedLevelsList.OrderBy(level => level.ProjectElevation).ToList();
                                if (selectedLevelsList.Count() == 0)
                                {
                                    selectedLevelsList = allLevelsList;
                                }
                                // After sorting by ProjectElevation, the first and last entries
                                // give the lowest and highest selected elevations.
                                double minSelected = selectedLevelsList.ElementAt(0).ProjectElevation;
                                double maxSelected = selectedLevelsList.ElementAt(selectedLevelsList.Count() - 1).ProjectElevation;

                                // The upper bound is the nearest level strictly above the highest
                                // selected one. Example: with levels at 0, 10 and 20 and selected
                                // elements on 0 and 10, minSelected is 0 and minToNextLevel is 20.
                                IEnumerable<Level> allUpLevelsList = allLevelsList.Where(level => level.ProjectElevation > maxSelected);
                                double minToNextLevel = 0;
                                if (allUpLevelsList.Count() > 0)
                                {
                                    minToNextLevel = allUpLevelsList.Min(level => level.ProjectElevation);
                                }
                                else
                                {
                                    // With no level above the highest selected one, the upper
                                    // bound is 100 above it (99 after the shift below).
                                    minToNextLevel = maxSelected + 100;
                                }

                                // Both bounds move down by one, so the box starts just below the
                                // lowest selected level and ends just below the next level up. In
                                // the example above the Z range becomes -1 to 19.
                                minSelected = minSelected - 1;
                                minToNextLevel = minToNextLevel - 1;

                                BoundingBoxXYZ currentBox = BoundingBoxUtils.GetSectionBox(view3D);
                                // Only Z is replaced; the current X and Y extents of the view's
                                // section box are kept.
                                SetSectionBox(currentBox, new XYZ(currentBox.Min.X, currentBox.Min.Y, minSelected), new XYZ(currentBox.Max.X, currentBox.Max.Y, minToNextLevel));
                                BoundingBoxUtils.SetSectionBox(ref view3D, currentBox);
                                // On success, the sub-transaction and, in modeless mode, the
                                // transaction are committed with false as the first argument.
                                _docHolder.CommitSubTransaction(false, false);
                                _docHolder.RegenerateWithRefreshActiveView();
                                if (FormDialogType == FormDialogType.ModelessType)
                                {
                                    _docHolder.CommitTransaction(false, false);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // This block runs on every path: after the commits above, after a swallowed
                // exception and after a skipped branch. It calls both commits again with true as
                // the first argument.
                _docHolder.CommitSubTransaction(true, false);
                if (FormDialogType == FormDialogType.ModelessType)
                {
                    _docHolder.CommitTransaction(true, false);
                }
            }
        }
        /// <summary>
        /// Writes min and max into currentBox and enables it. A null box is ignored, and any
        /// exception is swallowed.
        /// </summary>
        private void SetSectionBox(BoundingBoxXYZ currentBox, XYZ min, XYZ max)
        {
            try
            {
                if (currentBox != null)
                {
                    // With a transform, each corner keeps its X and Y from the argument. Its Z is
                    // the argument mapped through the inverse transform, which brings the height
                    // into the box's own coordinates.
                    if (currentBox.Transform != null)
                    {
                        currentBox.Min = min.GetXYZWithZ(currentBox.Transform.Inverse.OfPoint(min).Z);
                        currentBox.Max = max.GetXYZWithZ(currentBox.Transform.Inverse.OfPoint(max).Z);
                        currentBox.Enabled = true;
                    }
                    else
                    {
                        currentBox.Min = min;
                        currentBox.Max = max;
                        currentBox.Enabled = true;
                    }
                }
            }
            catch { }

        }
        /// <summary>
        /// Fits the section box of the current 3D view around the combined model bounding boxes of
        /// the given elements, then shows the elements from the host document.
        /// </summary>
        public void BoxLevelsWithSelectedElement222(List<Element> elements, Document document)
        {
            if (FormDialogType == FormDialogType.ModelessType)
            {
                _docHolder.StartTransaction(Localization.GetString("checkBoxDynamicSectionBox"));
            }
            try
            {
                View3D view3D = Current3DView;
                if (view3D != null)
                {
                    _docHolder.StartSubTransaction();
                    if (elements != null && elements.Count > 0)
                    {
                        Outline max = null;
                        foreach (Element item in elements)
                        {
                            if (item != null)
                            {
                                // A null view asks for the element's model-space bounding box.
                                // Elements without one are passed over.
                                BoundingBoxXYZ boundingBoxXYZ = item.GetBoundingBox(null);
                                if (boundingBoxXYZ != null)
                                {
                                    XYZ min = boundingBoxXYZ.Min;
                                    XYZ max2 = boundingBoxXYZ.Max;
                                    // For an element from a linked file, its corners are moved
                                    // through the link instance transform into host coordinates.
                                    // If the link info or the transform is missing, the raw
                                    // corners are used.
                                    if (_docHolder.IsElementLinked(item))
                                    {
                                        DocumentInfo linkedHostDocumentInfo = DocumentInfo.GetLinkedDocument(_docHolder.LinkedDocumentsInfo, item);

                                        if (linkedHostDocumentInfo != null && linkedHostDocumentInfo.instance != null)
                                        {
                                            Transform transform = linkedHostDocumentInfo.instance.GetTransform();

                                            if (transform != null)
                                            {
                                                min = transform.OfPoint(min);
                                                max2 = transform.OfPoint(max2);
                                            }
                                        }
                                    }
                                    // The first box starts the Outline and each later corner
                                    // widens it, so the result spans all elements.
                                    if (max == null)
                                    {
                                        max = new Outline(min, max2);
                                    }
                                    else
                                    {
                                        max.AddPoint(min);
                                        max.AddPoint(max2);
                                    }
                                }
                            }
                        }
                        if (max != null)
                        {
                            XYZ xYZ = max.MinimumPoint;
                            XYZ xYZ2 = max.MaximumPoint;
                            // Thin extents under 3 are padded by 1 below and above. Example: an
                            // outline from Z 10 to 11 becomes 9 to 12, height 3, which the next
                            // test leaves alone.
                            if (Math.Abs(xYZ.Z - xYZ2.Z) < 3.0)
                            {
                                xYZ = new XYZ(max.MinimumPoint.X, max.MinimumPoint.Y, max.MinimumPoint.Z - 1.0);
                                xYZ2 = new XYZ(max.MaximumPoint.X, max.MaximumPoint.Y, max.MaximumPoint.Z + 1.0);
                            }
                            // Tall extents, measured after any padding, restart from the raw
                            // outline with the top lowered by 0.5. Example: Z 0 to 10 becomes 0 to
                            // 9.5.
                            if (Math.Abs(xYZ.Z - xYZ2.Z) >= 4.0)
                            {
                                xYZ = new XYZ(max.MinimumPoint.X, max.MinimumPoint.Y, max.MinimumPoint.Z);
                                xYZ2 = new XYZ(max.MaximumPoint.X, max.MaximumPoint.Y, max.MaximumPoint.Z - 0.5);
                            }
                            // Corners closer than 0.1 apart leave the section box untouched.
                            if (xYZ.DistanceTo(xYZ2) > 0.1)
                            {
                                XYZ xYZ3 = xYZ;
                                XYZ xYZ4 = xYZ2;
                                XYZ vector = VectorUtils.GetVector(xYZ3, xYZ4);
                                vector.AngleTo(XYZ.BasisZ);
                                // xYZ5 differs from xYZ3 only in Y, and xYZ6 only in X. So vector2
                                // and vector3 run along the box's Y and X sides, and both are
                                // flattened to Z 0.
                                XYZ xYZ5 = new XYZ(xYZ3.X, xYZ4.Y, xYZ3.Z);
                                XYZ vector2 = VectorUtils.GetVector(xYZ3, xYZ5);
                                XYZ xYZ6 = new XYZ(xYZ4.X, xYZ3.Y, xYZ3.Z);
                                XYZ vector3 = VectorUtils.GetVector(xYZ3, xYZ6);
                                vector2 = PointUtils.GetXYZWithZ(vector2, 0.0);
                                vector3 = PointUtils.GetXYZWithZ(vector3, 0.0);
                                BoundingBoxXYZ boundingBoxXYZ2 = new BoundingBoxXYZ
                                {
                                    Min = xYZ3,
                                    Max = xYZ4,
                                    Enabled = true
                                };
                                // Expand3 receives the two side vectors and 5.0. The Z of its
                                // result is replaced right after, so only its X and Y reach the
                                // view.
                                boundingBoxXYZ2.Expand3(vector2, vector3, 5.0);
                                xYZ3 = boundingBoxXYZ2.Min;
                                xYZ4 = boundingBoxXYZ2.Max;
                                xYZ3 = PointUtils.GetXYZWithZ(xYZ3, xYZ.Z);
                                xYZ4 = PointUtils.GetXYZWithZ(xYZ4, xYZ2.Z);
                                BoundingBoxXYZ boundingBoxXYZ3 = new BoundingBoxXYZ
                                {
                                    Min = xYZ3,
                                    Max = xYZ4,
                                    Enabled = true
                                };
                                // SetSectionBox rewrites the corners through the new box's
                                // transform and enables it before the box goes to the view.
                                SetSectionBox(boundingBoxXYZ3, xYZ3, xYZ4);
                                BoundingBoxUtils.SetSectionBox(ref view3D, boundingBoxXYZ3);
                            }
                        }
                    }
                    // The sub-transaction is committed and the view refreshed before any element
                    // is shown.
                    _docHolder.CommitSubTransaction(false, false);
                    _docHolder.RegenerateWithRefreshActiveView();
                    if (!CollectionUtils.IsNullOrEmptyIList(elements))
                    {
                        // Linked elements are removed from the caller's own list, so the caller
                        // sees the shortened list after the call. Only host-document elements are
                        // passed to ShowElements.
                        elements.RemoveAll(x => _docHolder.IsElementLinked(x));
                        if (!CollectionUtils.IsNullOrEmptyIList(elements))
                        {
                            ViewUtils.ShowElements(elements);
                        }
                    }

                    if (FormDialogType == FormDialogType.ModelessType)
                    {
                        _docHolder.CommitTransaction(false, false);
                    }
                }
            }
            catch { }
            finally
            {
                // Unlike BoxLevelsWithSelectedElements, this block commits only the outer
                // transaction again.
                if (FormDialogType == FormDialogType.ModelessType)
                {
                    _docHolder.CommitTransaction(true, false);
                }
            }
        }

        /// <summary>
        /// Crops the current 3D view to a square centred on point in X and Y. Vertically it runs
        /// from just below the level found for point.Z to just below the next level up. It then
        /// shows and selects host.
        /// </summary>
        public void BoxLevelsAndPointWithSelectedElement(List<Element> elements, Element host, XYZ point, Document document)
        {
            if (FormDialogType == FormDialogType.ModelessType)
            {
                _docHolder.StartTransaction(Localization.GetString("checkBoxDynamicSectionBox"));
            }
            try
            {
                View3D view3D = Current3DView;
                if (view3D != null)
                {
                    _docHolder.StartSubTransaction();

                    // If no level comes back, reading ProjectElevation throws. The exception is
                    // swallowed and the view is left unchanged.
                    Level highestMatchedLevel = LevelUtils.GetLevelByElevation(point.Z, false, document, true);
                    double maxSelected = highestMatchedLevel.ProjectElevation;
                    double minSelected = highestMatchedLevel.ProjectElevation;
                    IEnumerable<Level> allUpLevelsList = ElementUtils.LevelUtils.GetAllLevels(document).Where(level => level.ProjectElevation > maxSelected);
                    double minToNextLevel = 0;
                    // With no higher level, the upper bound is the fixed elevation 100, not an
                    // offset from the found level. Example: level 10 with the next level at 20
                    // gives Z 9 to 19; with no level above, it gives 9 to 99.
                    if (allUpLevelsList.Count() > 0)
                    {
                        minToNextLevel = allUpLevelsList.Min(level => level.ProjectElevation);
                    }
                    else
                    {
                        minToNextLevel = 100;
                    }
                  
                    minSelected = minSelected - 1;
                    minToNextLevel = minToNextLevel - 1;

                    // Each corner lies 3 along X and 3 along Y from point, so the square is 6 wide
                    // on each side.
                    XYZ max = point + (XYZ.BasisX * 3) + (XYZ.BasisY * 3);
                    XYZ min = point + (XYZ.BasisX.Negate() * 3) + (XYZ.BasisY.Negate() * 3);

                    // The Z values are swapped on purpose: the max corner takes the lower value
                    // and the min corner the upper one. GetXYZMin and GetXYZMax sort out the
                    // corners before the box is used.
                    max = max.GetXYZWithZ(minSelected);
                    min = min.GetXYZWithZ(minToNextLevel);
                    var currentBox = new BoundingBoxXYZ()
                    {
                        Min = PointUtils.GetXYZMin(max, min),
                        Max = max.GetXYZMax(min),
                        Enabled = true,
                    };
                    BoundingBoxUtils.SetSectionBox(ref view3D, currentBox);
                    _docHolder.CommitSubTransaction(false, false);
                    _docHolder.RegenerateWithRefreshActiveView();
                    // Host is shown and selected only when given; a null host leaves the selection
                    // alone.
                    if (host != null)
                    {
                        List<Element> hosts = new List<Element>();
                        hosts.Add(host);
                        ViewUtils.ShowAndSelectElements(hosts);
                    }

                    if (FormDialogType == FormDialogType.ModelessType)
                    {
                        _docHolder.CommitTransaction(false, false);
                    }
                }
            }
            catch { }
            finally
            {
                if (FormDialogType == FormDialogType.ModelessType)
                {
                    _docHolder.CommitTransaction(true, false);
                }
            }
        }
        /// <summary>
        /// Restores the captured view's box and clip flag, and toggles the clip box on every other
        /// recorded view. It uses the same transaction pattern as the box methods. When cantCreate
        /// is set, nothing is edited.
        /// </summary>
        public virtual void ResetSectionBox()
        {
            try
            {
                if (!cantCreate)
                {
                    if (FormDialogType == FormDialogType.ModelessType)
                    {
                        _docHolder.StartTransaction(Localization.GetString("checkBoxDynamicSectionBox"));
                    }
                    _docHolder.StartSubTransaction();

                    if (_view3d != null && _originalBox != null)
                    {
                        BoundingBoxUtils.SetSectionBox(ref _view3d, _originalBox);
                        _view3d.SetParameterValue(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, _originalBox_VIEWER_MODEL_CLIP_BOX_ACTIVE);
                    }
                    // The other views are all switched off, the document regenerated once, then
                    // all switched back on; their boxes themselves are not restored. A failure
                    // here is swallowed, so the commits below still run.
                    if (_allModifiedViews != null && _allModifiedViews.Count > 0)
                    {
                        try
                        {
                            _allModifiedViews.ForEach(x =>
                            {
                                x.SetParameterValue(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, false);
                            });
                            _docHolder.RegenerateDocument();
                            _allModifiedViews.ForEach(x =>
                            {
                                x.SetParameterValue(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, true);
                            });
                        }
                        catch { }
                    }

                    _docHolder.CommitSubTransaction(false, false);
                    _docHolder.RegenerateWithRefreshActiveView();
                    if (FormDialogType == FormDialogType.ModelessType)
                    {
                        _docHolder.CommitTransaction(false, false);
                    }
                }
            }
            catch { }
            finally
            {
                // As in the box methods, the outer transaction is committed again on every path in
                // modeless mode.
                if (FormDialogType == FormDialogType.ModelessType)
                {
                    _docHolder.CommitTransaction(true, false);
                }
            }
        }

        /// <summary>
        /// Every check box toggle goes through CreateDynamicSectionBox.
        /// </summary>
        public virtual void checkBoxDynamicSectionBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CreateDynamicSectionBox();
        }
        /// <summary>
        /// Turns the dynamic mode on or off from the check box and queues the matching box or reset
        /// task through TaskExecutor.
        /// </summary>
        public virtual void CreateDynamicSectionBox()
        {
            try
            {
                if (_checkBoxDynamicSectionBox != null)
                {
                    if (_checkBoxDynamicSectionBox.Checked)
                    {
                        // Unchecking here raises CheckedChanged again. That re-enters this method
                        // in its else branch, which sets the status to false and queues a reset.
                        if (cantCreate)
                        {
                            _checkBoxDynamicSectionBox.Checked = false;
                            return;
                        }
                        _dynamicSectionBoxStatus = true;
                        try
                        {
                            // An empty tree leaves nothing to box, so the check box is cleared the
                            // same way. The status just set to true is turned back to false by
                            // that re-entry.
                            if (_bidData != null && _bidData.treeView != null && _bidData.treeView.Nodes != null && _bidData.treeView.Nodes.Count == 0)
                            {
                                _checkBoxDynamicSectionBox.Checked = false;
                                return;
                            }
                            Action task = () =>
                            {
                                BoxLevelsWithSelectedElements();
                            };
                            // The work runs through TaskExecutor with ModelessDomainName instead
                            // of directly inside the UI event.
                            TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                            return;
                        }
                        catch { }
                    }
                    else
                    {
                        _dynamicSectionBoxStatus = false;
                        Action task = () =>
                        {
                            ResetSectionBox();
                        };
                        TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Each tree selection change reapplies the level box while the mode is on, and resets the
        /// view otherwise.
        /// </summary>
        public virtual void _bidBrowser_TreeAfterSelect(object sender, System.EventArgs e)
        {
            try
            {
                if (_dynamicSectionBoxStatus)
                {
                    Action task = () =>
                    {
                        BoxLevelsWithSelectedElements();
                    };
                    TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                }
                else
                {
                    Action task = () =>
                    {
                        ResetSectionBox();
                    };
                    TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                }
            }
            catch { }
        }

        /// <summary>
        /// Clearing _isLoaded on a press while the mode is on blocks grid boxing until the
        /// following selection change sets it again.
        /// </summary>
        private void dataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            if (_checkBoxDynamicSectionBox.Checked && _dynamicSectionBoxStatus)
            {
                _isLoaded = false;
            }
        }
        private void dataGridView_MouseUp(object sender, MouseEventArgs e)
        {
            SelectionChangedInDataGridView();
        }
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            SelectionChangedInDataGridView();
        }

        /// <summary>
        /// Acts only when the check box is ticked and the status is on. The selected grid rows are
        /// then passed to PerformSelection.
        /// </summary>
        private void SelectionChangedInDataGridView()
        {
            if (_checkBoxDynamicSectionBox.Checked && _dynamicSectionBoxStatus)
            {
                _isLoaded = true;
                List<Element> selectedElements = _bidData.dataGridView.GetSelectedElements();
                if (selectedElements != null && selectedElements.Count > 0)
                {
                    PerformSelection(selectedElements);
                }
            }
        }
        /// <summary>
        /// Filters repeated selections before boxing. The first selection, or one sharing no
        /// element Id with the cache, replaces the cache and proceeds; any overlap returns without
        /// action. Example: with cache [1,2], a new [2,3] is skipped, while a new [4] proceeds and
        /// caches [4].
        /// </summary>
        public void PerformSelection(List<Element> elements)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                try
                {
                    List<int> selectionIds = elements.Select(x => x.Id.IntegerValue).ToList();
                    if (_selectedElementsIdCache == null)
                    {
                        _selectedElementsIdCache = selectionIds;
                    }
                    else if (!_selectedElementsIdCache.Any(x => selectionIds.Any(s => s == x)))
                    {
                        _selectedElementsIdCache = selectionIds;
                    }
                    else
                    {
                        return;
                    }

                    _bidBrowser_ElementAfterSelect(elements);
                }
                catch { }
            }
        }
        /// <summary>
        /// While the mode is on, the grid box is applied only if _isLoaded is true. While the mode
        /// is off, the view is reset.
        /// </summary>
        public virtual void _bidBrowser_ElementAfterSelect(List<Element> elements)
        {
            try
            {
                if (_dynamicSectionBoxStatus)
                {
                    if (_isLoaded)
                    {
                        Action task = () =>
                        {
                            BoxLevelsWithSelectedElement222(elements, _docHolder.CurrentProjectDocument);
                        };
                        TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                    }
                }
                else
                {
                    Action task = () =>
                    {
                        ResetSectionBox();
                    };
                    TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
                }
            }
            catch { }
        }
        /// <summary>
        /// Saves the check box state when the form closes with OK or in modeless mode, then queues
        /// a reset of the section box in either case.
        /// </summary>
        public void BidDataForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                // The sender is cast to Form. If it is not one, the exception is swallowed and the
                // state is not saved, but the reset below still runs.
                if ((sender as Form).DialogResult == DialogResult.OK ||
                    FormDialogType == FormDialogType.ModelessType)
                {
                    try
                    {
                        SetDynamicSectionBoxSessionValue();
                    }
                    catch { }
                }
            }
            catch { }
            try
            {
                Action task = () =>
                {
                    ResetSectionBox();
                };
                TaskExecutor.ExecuteTaskModalOrModless(task, ModelessDomainName);
            }
            catch { }
        }
        #endregion
    }
}
