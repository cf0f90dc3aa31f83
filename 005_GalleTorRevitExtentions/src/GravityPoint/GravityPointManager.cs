using Ac.Gui.Forms;
using Ac.Mui;
using Tallenex.Revit.Extensions.Forms.GravityPointErrorReport;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.ElementUtils.PartUtilities;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Element = Autodesk.Revit.DB.Element;
using Group = Autodesk.Revit.DB.Group;
using View = Autodesk.Revit.DB.View;

namespace GalleTor.Revit.Extentions.GravityPoint
{
    /// <summary>
    /// Each instance carries one run's selection, loaded marker type, parent bookkeeping and
    /// results, and none of these are reset between runs. The static helpers below each construct a
    /// fresh manager rather than reuse one.
    /// </summary>
    public class GravityPointManager
    {
        /// <summary>
        /// Folder holding the marker family file;
        /// CheckIfAnyGenericFamilyIsAvailableForInsertionAsGravityPoint combines it with the metric
        /// or imperial file name.
        /// </summary>
        private string _libraryLocation;
        private string _menuItemName;
        /// <summary>
        /// When true, GetGravityPoints and InsertGravityPointsByMass merge the whole selection into
        /// a single point; when false they produce one point per selected element or per parent.
        /// </summary>
        private bool _onlyOnePoint;
        /// <summary>
        /// Elements to process. It must be filled, through RetrieveOrPromptToGetSelectedElements or
        /// the SelectedElements setter, before any method walks it, because those loops do not
        /// guard against null.
        /// </summary>
        private List<Element> _selectedElements;
        /// <summary>
        /// Linked documents plus the host document, filled by FillAllDocumentsInformation. While it
        /// is null, TransformPointIfNeeded returns centroids unchanged.
        /// </summary>
        private List<DocumentInfo> _allDocumentInformationData;
        /// <summary>
        /// Marker family type loaded by
        /// CheckIfAnyGenericFamilyIsAvailableForInsertionAsGravityPoint; every insertion method
        /// passes it to the instance creation call.
        /// </summary>
        private FamilySymbol _gravityPointSymbol;
        /// <summary>
        /// Markers created by the latest insert run. They are reselected when the user confirms the
        /// count message and again when the problem form closes.
        /// </summary>
        private List<Element> _insertedGravityPoints;
        /// <summary>
        /// Set by ShowForm and cleared by the first Idling tick, which shows the form; a later tick
        /// that finds the form hidden treats it as closed.
        /// </summary>
        private bool CanShowForm;
        private UIApplication revitApp;
        private FormShowData _formProblematicElements;
        /// <summary>
        /// Integer category ids that pre-selected elements must match; null or empty accepts every
        /// element that has a category. Elements picked at the prompt are not checked against it.
        /// </summary>
        public List<int> AllowedCategories;
        /// <summary>
        /// Categories passed to the pick prompt's selection filter; null or empty prompts without a
        /// filter.
        /// </summary>
        public BuiltInCategory[] AllowedSelectionCategories;
        /// <summary>
        /// Input of InsertGravityPointByMassMulti, which computes one point per entry.
        /// </summary>
        private List<Element> _elementsToInsertGP;

        public List<Element> SelectedElements
        {
            get { return _selectedElements; }
            set { _selectedElements = value; }
        }

        public List<Element> ElementsToInsertGP
        {
            get { return _elementsToInsertGP; }
            set { _elementsToInsertGP = value; }
        }

        /// <summary>
        /// Reference point the weighted average is measured from. At (0,0,0) the averaged
        /// coordinates are in the document's own coordinates.
        /// </summary>
        private XYZ _originLocation = new XYZ(0, 0, 0);

        /// <summary>
        /// Maps a member's integer id to the id of the parent it is reported under (curtain wall,
        /// assembly, truss, group, top family, or the element itself). It is filled by
        /// AddToParentElementDictionay and by direct adds for plain elements, read when recording
        /// problems and when counting parents, and reset only by CalculateMassForElement.
        /// </summary>
        private Dictionary<int, ElementId> _elementIdParentIdDictionary = new Dictionary<int, ElementId>();
        /// <summary>
        /// Parents already expanded by this manager. A GetAll method returns null for any parent
        /// listed here, so each parent gives at most one member list, and therefore one point, per
        /// manager.
        /// </summary>
        private List<ElementId> _parentsId = new List<ElementId>();

        /// <summary>
        /// Results of InsertGravityPointByMassMulti as (owning element, marker or null, point). It
        /// accumulates across calls and is what GetInsertedGravityPoints returns.
        /// </summary>
        public List<Tuple<Element, Element, XYZ>> ElementAndGravityElement = new List<Tuple<Element, Element, XYZ>>();

        public bool GravityPointCalculationRequired = true;

        /// <summary>
        /// Reason a solid or element could not be weighed: no face material, no density parameter,
        /// density below the threshold, or no solid with volume. None means that no reason was
        /// recorded.
        /// </summary>
        public enum GravityPointMissinCommponent
        {
            None,
            Material,
            UnitWeight,
            UnitWeightIsZero,
            NoSolids
        }

        /// <summary>
        /// Leaves revitApp and the library path unset, so members that read the active document
        /// need one of the other constructors.
        /// </summary>
        public GravityPointManager()
        {
        }

        /// <summary>
        /// Only stores the application and the options; no selection is read and no family is
        /// loaded here.
        /// </summary>
        public GravityPointManager(UIApplication uiApp, string menuItemName, bool onlyOnePoint, string libraryLocation)
        {
            revitApp = uiApp;
            _menuItemName = menuItemName;
            _onlyOnePoint = onlyOnePoint;
            _libraryLocation = libraryLocation;
        }

        /// <summary>
        /// Same as the constructor above, plus the element list that InsertGravityPointByMassMulti
        /// will process.
        /// </summary>
        public GravityPointManager(UIApplication uiApp, string menuItemName, bool onlyOnePoint, string libraryLocation, List<Element> elementsToInsertGP)
        {
            _elementsToInsertGP = elementsToInsertGP;
            revitApp = uiApp;
            _menuItemName = menuItemName;
            _onlyOnePoint = onlyOnePoint;
            _libraryLocation = libraryLocation;
        }

        /// <summary>
        /// Loads the marker family, choosing the metric or imperial file from the document's
        /// display units, out of _libraryLocation and keeps its std type in _gravityPointSymbol;
        /// every insertion needs this call first. Returns false when no type is obtained, or when
        /// an exception occurs, which is first reported in a message box.
        /// </summary>
        public bool CheckIfAnyGenericFamilyIsAvailableForInsertionAsGravityPoint()
        {
            try
            {
                string filename = "M_Gravity_Center.rfa";
                // The metric file is the default; only an imperial display unit system switches to
                // the imperial file.
                if (revitApp.ActiveUIDocument.Document.DisplayUnitSystem == DisplayUnit.IMPERIAL) filename = "I_Gravity_Center.rfa";
                string fullPath = Path.Combine(_libraryLocation, filename);
                LoadFamilyResult loadFamilyResult = default(LoadFamilyResult);
                _gravityPointSymbol = FamilyLoaderUtilities.LoadFamilySymbol(revitApp.ActiveUIDocument.Document, fullPath, "std", true, ref loadFamilyResult, ConfigAppDomain.GetComponentDisplayName());

                if (_gravityPointSymbol == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Fills _selectedElements from the current selection or, if that yields nothing usable,
        /// from an interactive pick, and returns whether any element is now available.
        /// </summary>
        public bool RetrieveOrPromptToGetSelectedElements()
        {
            // A fresh list is needed on each call because FillSelectedElementsCollection only
            // appends to it.
            _selectedElements = new List<Element>();
            FillSelectedElementsCollection();

            if (_selectedElements == null || (_selectedElements != null && _selectedElements.Count == 0))
            {
                // The pick result replaces the list and is filtered only by
                // AllowedSelectionCategories, not by AllowedCategories.
                PromptUserToSelectElementsInProject();
            }

            if (_selectedElements != null && _selectedElements.Count > 0)
            {
                return true;
            }

            return false;
        }

        private void PromptUserToSelectElementsInProject()
        {
            ISelectionFilter sel = null;
            // The category filter is built only when categories are configured; otherwise the
            // prompt accepts any element.
            if (AllowedSelectionCategories != null && AllowedSelectionCategories.Count() > 0)
                sel = new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(AllowedSelectionCategories, false, null);

            _selectedElements = SelectionUtils.PromptUserToSelectInModelMultiEscape(revitApp.ActiveUIDocument, ObjectType.Element, sel, Localization.GetString("messagePleaseSelectElements"));
        }

        /// <summary>
        /// Copies the pre-selected elements that have a valid category into _selectedElements,
        /// honouring AllowedCategories. An element that throws while being checked is skipped, and
        /// the others are still processed.
        /// </summary>
        private void FillSelectedElementsCollection()
        {
            List<Element> selectedElements = SelectionUtils.GetElementsSelected(revitApp.ActiveUIDocument.Document);

            if (!CollectionUtils.IsNullOrEmptyIList(selectedElements))
            {
                try
                {
                    foreach (Element e in selectedElements)
                    {
                        try
                        {
                            if (e != null && e.Id != null && e.Category != null && e.Category.Id != ElementId.InvalidElementId)
                            {
                                if (AllowedCategories != null && AllowedCategories.Count > 0)
                                {
                                    // Membership is tested on the integer category id, so
                                    // AllowedCategories holds BuiltInCategory values cast to int.
                                    if (!AllowedCategories.Contains(e.Category.Id.IntegerValue)) continue;
                                }
                                _selectedElements.Add(e);
                            }
                        }
                        catch
                        { }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Computes points without inserting anything. Without subComponents it gives one point per
        /// selected element or parent, as ComputeGravityPointsForAll does; with them it gives one
        /// point for the whole given list. Problems other than missing solids turn the result into
        /// null, but when every problem is NoSolids the points found are kept, for example two
        /// weighed beams plus one element with no solids still return the two beams' points in
        /// per-element mode.
        /// </summary>
        public List<ElementsPointDouble> GetMultiGravityPoints(List<Element> subComponents = null)
        {
            List<ElementsPointDouble> gravity = new List<ElementsPointDouble>();
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

            if (subComponents == null)
            {
                gravity = ComputeGravityPointsForAll(ref elementsWhichDoNotHaveUnitWeightOrMaterial);
            }
            else
            {
                gravity = ComputeOneGravityPointForEachElement(ref elementsWhichDoNotHaveUnitWeightOrMaterial, subComponents);
            }

            if (elementsWhichDoNotHaveUnitWeightOrMaterial != null && elementsWhichDoNotHaveUnitWeightOrMaterial.Count > 0)
            {
                List<Tuple<ElementId, Element, GravityPointMissinCommponent>> notSolids = new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();
                foreach (Tuple<ElementId, Element, GravityPointMissinCommponent> t in elementsWhichDoNotHaveUnitWeightOrMaterial)
                {
                    if (t.Item3 == GravityPointMissinCommponent.NoSolids) notSolids.Add(t);
                }

                // Missing solids alone are tolerated; any missing material or density discards
                // every point.
                if (notSolids.Count == elementsWhichDoNotHaveUnitWeightOrMaterial.Count)
                {
                    return gravity;
                }
                else
                {
                    gravity = null;
                }
            }

            return gravity;
        }

        /// <summary>
        /// Like GetMultiGravityPoints, but it follows _onlyOnePoint and returns null on any problem
        /// at all, missing solids included.
        /// </summary>
        public List<ElementsPointDouble> GetGravityPoints()
        {
            List<ElementsPointDouble> gravity = new List<ElementsPointDouble>();
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

            if (_onlyOnePoint)
            {
                gravity = ComputeOneGravityPointForAll(ref elementsWhichDoNotHaveUnitWeightOrMaterial);
            }
            else
            {
                gravity = ComputeGravityPointsForAll(ref elementsWhichDoNotHaveUnitWeightOrMaterial);
            }

            if (elementsWhichDoNotHaveUnitWeightOrMaterial != null && elementsWhichDoNotHaveUnitWeightOrMaterial.Count > 0)
            {
                gravity = null;
            }

            return gravity;
        }

        /// <summary>
        /// For each element in ElementsToInsertGP, weighs the element together with what it hosts
        /// (a wall through its parts), optionally places a marker at each point, and writes Element
        /// Mass and Assembly Mass parameters. Failed elements are logged once per distinct instance
        /// through GravityPointErrorLoger, and results are appended to ElementAndGravityElement.
        /// The caller's transaction must already be started, because creating wall parts commits
        /// and restarts it. When the method completes it returns Succeeded; failures show only in
        /// the log and as missing entries.
        /// </summary>
        public Result InsertGravityPointByMassMulti(UIApplication uiApp, Transaction transaction, bool insertGP, bool showProgress = false)
        {
            List<ElementsPointDouble> gravity = new List<ElementsPointDouble>();
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

            List<Tuple<Element, ElementsPointDouble>> gravityElem = new List<Tuple<Element, ElementsPointDouble>>();

            if (ElementsToInsertGP != null && ElementsToInsertGP.Count > 0)
            {
                foreach (Element el in ElementsToInsertGP)
                {
                    List<Part> listParts = new List<Part>();
                    // Walls are weighed through their parts, and a wall that has no parts gets
                    // parts created first.
                    if (el is Wall)
                    {
                        listParts = PartUtilities.GetAllParts(el);
                        if (listParts.Count == 0)
                        {
                            try
                            {
                                PartUtils.CreateParts(el.Document, new List<ElementId>()
                                {
                                    el.Id
                                });
                                // Commits and restarts the caller's transaction so the new parts
                                // are in the document before they are collected again. If part
                                // creation throws, the wall keeps no parts and contributes only
                                // what it hosts.
                                transaction.Commit();
                                transaction.Start();
                                listParts = PartUtilities.GetAllParts(el);
                            }
                            catch { }
                        }
                    }

                    List<Element> parentElements = null;
                    parentElements = HostUtils.FindElementsHostetByElement(el, uiApp);

                    // Starts from the elements el hosts; a null result is replaced by an empty
                    // list on the else branch.
                    if (parentElements != null)
                    {
                        // The hosted part elements are dropped here, because the wall's own parts
                        // are added below instead.
                        parentElements.RemoveAll(x => x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Parts);
                    }
                    else parentElements = new List<Element>();
                    // A non-wall element is weighed together with the elements it hosts; for a
                    // wall, its parts stand in for the wall itself.
                    if (el.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls) parentElements.Add(el);
                    else parentElements.AddRange(listParts);

                    // Elements with zero or unreadable volume are dropped before weighing, so they
                    // neither block the point nor appear as problems.
                    List<Element> elementsWithVolume = GetElementsWithVolume(parentElements);

                    // All these elements give one point for el. The problem list grows across
                    // every element and is reported after the loop.
                    ElementsPointDouble calculatedGravityPoint = ComputeGravityPointElement(ref elementsWhichDoNotHaveUnitWeightOrMaterial, elementsWithVolume);

                    if (calculatedGravityPoint != null)
                    {
                        // The log receives one success entry for each element that got a point.
                        GravityPointErrorLoger.Log(ReportItemType.AssemblyCreated);
                        gravity.Add(calculatedGravityPoint);
                        gravityElem.Add(new Tuple<Element, ElementsPointDouble>(el, calculatedGravityPoint));
                    }
                }

                if (elementsWhichDoNotHaveUnitWeightOrMaterial != null && elementsWhichDoNotHaveUnitWeightOrMaterial.Count > 0)
                {
                    // The problem list can hold one entry per failing solid and many instances of
                    // the same type, so it is reduced before logging.
                    List<Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>> nonreapets =
                         GetNonReapetedElementsWithInvalidGeometry(elementsWhichDoNotHaveUnitWeightOrMaterial);

                    foreach (Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent> t in nonreapets)
                    {
                        Element parentElement = null;
                        // The report parent is the instance's host unless that host is a Level, in
                        // which case the instance itself is used; an instance without a host is
                        // logged with a null parent.
                        if (t.Item2 != null)
                        {
                            FamilyInstance subelement = t.Item2;
                            if (subelement.Host != null)
                            {
                                if (!(subelement.Host is Level))
                                {
                                    parentElement = subelement.Host;
                                }
                                else
                                {
                                    parentElement = subelement;
                                }
                            }
                        }

                        GravityPointErrorLoger.Log(ReportItemType.CalculateAssemblyWeightFailed, t, parentElement);
                    }
                }
            }

            // The result is set to Succeeded up front and never changed below.
            Result result = Result.Succeeded;

            // Clears the user's selection even when nothing is going to be inserted.
            SelectionUtils.ClearSelection(revitApp.ActiveUIDocument);

            if (gravity != null && gravity.Count > 0)
            {
                // _insertedGravityPoints is only replaced when there are points, so an empty run
                // leaves the previous list in place.
                _insertedGravityPoints = new List<Element>();

                int count = 0;
                if (showProgress)
                {
                    Progress.Show(true);
                    Progress.SetTitle("Inserting Gravity Points(s)...");
                }

                int num1 = 0;
                foreach (ElementsPointDouble calculatedGravity in gravity)
                {
                    // gravity and gravityElem are filled together in the loop above, so this finds
                    // the element each point was computed for.
                    Tuple<Element, ElementsPointDouble> t = gravityElem.Find(x => x.Item2 == calculatedGravity);

                    try
                    {
                        FamilyInstance gravityPointInstance = null;
                        XYZ MyPoint = calculatedGravity.Point;

                        // With insertGP false no marker is placed; masses are still written and
                        // the entry is recorded with a null instance.
                        if (insertGP)
                        {
                            if (showProgress)
                            {
                                num1++;
                                Progress.SetStatus(string.Format("Inserting {0} of {1} Gravity Point(s).", num1.ToString(), gravity.Count.ToString()));
                            }

                            gravityPointInstance = CreateFamilyInstanceUtils.NewFamilyInstance(revitApp.ActiveUIDocument.Document, MyPoint, _gravityPointSymbol, StructuralType.NonStructural);

                            if (gravityPointInstance != null)
                            {
                                _insertedGravityPoints.Add(gravityPointInstance);
                                count = count + 1;

                                revitApp.ActiveUIDocument.Document.Regenerate();
                            }
                        }

                        string ElementMass = "Element Mass";
                        double partsMass = 0.0;

                        // Each weighed element gets its own Element Mass, and the masses of parts
                        // are read back and summed for the owning wall.
                        foreach (Element gPointElement in calculatedGravity.Elements)
                        {
                            // Writes the element's own mass through a throwaway manager; an
                            // element whose mass cannot be computed is written as 0.0.
                            CalculateAndSetElementMass(uiApp, false, ElementMass, gPointElement);

                            if (gPointElement is Part)
                            {
                                try
                                {
                                    Parameter partMassParameter = ParameterUtils.GetParameter(gPointElement, ElementMass);
                                    double? partMass = ParameterUtils.GetParameterValueAsDoubleNullable(partMassParameter);
                                    if (partMass.HasValue)
                                    {
                                        partsMass = partsMass + partMass.Value;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        string AssemblyMass = "Assembly Mass";
                        if (t != null)
                        {
                            // The owning element gets the total as Assembly Mass. The weight
                            // parameter name is empty, so only the mass is written.
                            SetWeightParameter(t.Item1, calculatedGravity.GetWeight(), calculatedGravity.Value, "", AssemblyMass);

                            if (t.Item1 is Wall)
                            {
                                try
                                {
                                    Parameter wallMassParameter = ParameterUtils.GetParameter(t.Item1, ElementMass);
                                    if (wallMassParameter != null)
                                    {
                                        // The wall's Element Mass becomes the sum of its parts'
                                        // masses, converted from kilograms to internal units; for
                                        // example, parts of 120 kg and 80 kg give the wall 200 kg.
                                        ParameterUtils.SetParameterValue(wallMassParameter, MyUnit.CovertToAPI(partsMass, DisplayUnitType.DUT_KILOGRAMS_MASS));
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // The listed element defaults to the first weighed element; the branch
                        // below only runs when no owning element was found.
                        Element elementListed = calculatedGravity.Elements[0];
                        if (t != null)
                        {
                            ElementAndGravityElement.Add(new Tuple<Element, Element, XYZ>(t.Item1, gravityPointInstance, MyPoint));
                        }
                        else
                        {
                            // For a family instance the host is listed instead, unless the host is
                            // a Level, in which case the instance itself is listed.
                            if (calculatedGravity.Elements[0] is FamilyInstance)
                            {
                                FamilyInstance familyInstance = calculatedGravity.Elements[0] as FamilyInstance;
                                if (familyInstance.Host != null)
                                {
                                    if (familyInstance.Host is Level)
                                    {
                                        elementListed = familyInstance;
                                    }
                                    else
                                    {
                                        elementListed = familyInstance.Host;
                                    }
                                }
                            }

                            ElementAndGravityElement.Add(new Tuple<Element, Element, XYZ>(elementListed, gravityPointInstance, MyPoint));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (showProgress && Progress.IsShown) Progress.Hide(true);
            }

            return result;
        }

        /// <summary>
        /// Keeps the elements whose computed host volume, else geometric volume, else parameter
        /// named Volume is a positive double. The first parameter found decides, so a zero computed
        /// host volume is not followed by the other lookups. An element that throws is dropped.
        /// </summary>
        private static List<Element> GetElementsWithVolume(List<Element> subComponents)
        {
            List<Element> result = new List<Element>();
            foreach (Element element in subComponents)
            {
                try
                {
                    Parameter parameter = ParameterUtils.GetParameter(element, BuiltInParameter.HOST_VOLUME_COMPUTED);
                    if (parameter == null)
                    {
                        parameter = ParameterUtils.GetParameter(element, BuiltInParameter.GEOM_VOLUME_PARAM);
                        if (parameter == null)
                        {
                            parameter = ParameterUtils.GetParameter(element, "Volume");
                        }
                    }

                    if (parameter != null && parameter.StorageType == StorageType.Double && parameter.AsDouble() > 0)
                    {
                        result.Add(element);
                    }
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Reduces the problem list to family instances for logging, keeping one entry per type
        /// unless instances differ in host or name. Entries for elements that are not family
        /// instances are left out, and an entry whose comparison throws is skipped.
        /// </summary>
        private List<Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>> GetNonReapetedElementsWithInvalidGeometry(
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            List<Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>> result = new List<Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>>();

            foreach (Tuple<ElementId, Element, GravityPointMissinCommponent> t in elementsWhichDoNotHaveUnitWeightOrMaterial)
            {
                if (t.Item2 != null)
                {
                    try
                    {
                        Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent> p;

                        Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent> p11;

                        FamilyInstance familyinstance = (t.Item2 as FamilyInstance);

                        if (familyinstance != null)
                        {
                            // The first failing instance of a type is always kept.
                            p = result.Find(x => x.Item2.Symbol.Id == familyinstance.Symbol.Id);
                            if (p == null)
                            {
                                result.Add(new Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>(t.Item1, familyinstance, t.Item3));
                            }
                            else
                            {
                                // A later instance of a known type is kept if no kept entry shares
                                // its host and name, or if the first kept entry of that type is on
                                // a Level. Example: A and B of one type on wall W1 with the same
                                // name, and C on wall W2: A is kept, B is dropped and C is kept.
                                p11 = result.Find(x => x.Item2.Host.Id == familyinstance.Host.Id && x.Item2.Name == familyinstance.Name);
                                if (p11 == null)
                                {
                                    result.Add(new Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>(t.Item1, familyinstance, t.Item3));
                                }
                                else if (p.Item2.Host is Level)
                                {
                                    result.Add(new Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent>(t.Item1, familyinstance, t.Item3));
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            return result;
        }

        /// <summary>
        /// Interactive insert: computes points for _selectedElements (a single one when
        /// _onlyOnePoint is set), places a marker at each, and writes weight and mass to the source
        /// element when a point came from exactly one element, then shows a count message. Returns
        /// Succeeded only when the user confirms; it returns Cancelled when nothing was computed or
        /// the user cancels, and it does not remove markers it already created.
        /// </summary>
        public Result InsertGravityPointsByMass()
        {
            List<ElementsPointDouble> gravity = new List<ElementsPointDouble>();
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

            int calcCount = 1;

            if (_onlyOnePoint)
            {
                gravity = ComputeOneGravityPointForAll(ref elementsWhichDoNotHaveUnitWeightOrMaterial);
            }
            else
            {
                gravity = ComputeGravityPointsForAll(ref elementsWhichDoNotHaveUnitWeightOrMaterial);
                // The expected count is the number of distinct parents mapped during the
                // calculation; for example, three panels of one curtain wall plus one beam give 2.
                // In single-point mode it stays 1.
                if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0) calcCount = _elementIdParentIdDictionary.Values.Distinct().Count();
                else if (gravity != null) calcCount = gravity.Count;
                else calcCount = 0;
            }

            // Starts as Cancelled, so a run that computes no point returns Cancelled.
            Result result = Result.Cancelled;
            SelectionUtils.ClearSelection(revitApp.ActiveUIDocument);

            if (gravity != null && gravity.Count > 0)
            {
                _insertedGravityPoints = new List<Element>();

                int count = 0;
                foreach (ElementsPointDouble calculatedGravity in gravity)
                {
                    try
                    {
                        XYZ MyPoint = calculatedGravity.Point;

                        FamilyInstance gravityPointInstance = CreateFamilyInstanceUtils.NewFamilyInstance(revitApp.ActiveUIDocument.Document, MyPoint, _gravityPointSymbol, StructuralType.NonStructural);

                        if (gravityPointInstance != null)
                        {
                            // Weight and mass are written only for points whose Elements list
                            // holds a single entry: plain elements, or composites, whose list
                            // holds just the parent.
                            if (calculatedGravity.Elements != null && calculatedGravity.Elements.Count == 1 && calculatedGravity.Elements[0] != null)
                            {
                                SetWeightParameter(calculatedGravity.Elements[0], calculatedGravity.GetWeight(), calculatedGravity.Value);
                            }

                            _insertedGravityPoints.Add(gravityPointInstance);
                            count = count + 1;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Shows the inserted count against calcCount; OK selects the new markers and makes
                // the result Succeeded.
                if (MessageBox.Show(string.Format(Localization.GetString("messageInsertedGravityPoints"), count, calcCount), Localization.GetString("menuItemInsertGravityPoint"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    if (_insertedGravityPoints != null && _insertedGravityPoints.Count > 0)
                    {
                        SelectionUtils.SelectElements(revitApp.ActiveUIDocument, _insertedGravityPoints, true);
                    }
                    result = Result.Succeeded;
                }
                else
                {
                    result = Result.Cancelled;
                }
            }

            // The problem dialog is offered when nothing was computed, or when points were placed
            // and the user confirmed.
            if (gravity == null || (gravity != null && result != Result.Cancelled))
            {
                if (elementsWhichDoNotHaveUnitWeightOrMaterial != null && elementsWhichDoNotHaveUnitWeightOrMaterial.Count > 0)
                {
                    if (MessageBox.Show(Localization.GetString("messageProblematicElementsFound"), Localization.GetString("menuItemInsertGravityPoint"), MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        ShowFormWithProblematicElements(elementsWhichDoNotHaveUnitWeightOrMaterial);
                    }
                }
            }

            // The no-point message appears only when nothing was computed and no recorded problem
            // explains why.
            if (gravity == null)
            {
                if ((elementsWhichDoNotHaveUnitWeightOrMaterial == null) || (elementsWhichDoNotHaveUnitWeightOrMaterial != null && elementsWhichDoNotHaveUnitWeightOrMaterial.Count == 0))
                {
                    MessageBox.Show(Localization.GetString("messageNoGravityPoint"), Localization.GetString("menuItemInsertGravityPoint"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            return result;
        }

        /// <summary>
        /// Places one marker at the given point using _gravityPointSymbol; returns null if anything
        /// throws.
        /// </summary>
        public FamilyInstance InsertGravityPointFromPointAndDouble(ElementsPointDouble calculatedGravityPoint)
        {
            FamilyInstance result = null;
            try
            {
                try
                {
                    XYZ MyPoint = calculatedGravityPoint.Point;

                    result = CreateFamilyInstanceUtils.NewFamilyInstance(revitApp.ActiveUIDocument.Document, MyPoint, _gravityPointSymbol, StructuralType.NonStructural);
                }
                catch { }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Writes every writable Weight and Mass parameter of the element: the weight as given and
        /// the mass converted from kilograms. The loop stops once the latest weight write and the
        /// latest mass write have both succeeded; until then every matching parameter is written.
        /// </summary>
        private void SetWeightParameter(Element element, double weight, double mass)
        {
            try
            {
                bool wres = false;
                bool mres = false;

                foreach (Parameter parameter in ParameterUtils.ParametersSet(element))
                {
                    if (parameter != null && (parameter.Definition.ParameterType == ParameterType.Weight || parameter.Definition.ParameterType == ParameterType.Mass))
                    {
                        if (!parameter.IsReadOnly)
                        {
                            if (parameter.Definition.ParameterType == ParameterType.Weight)
                            {
                                wres = ParameterUtils.SetParameterValue(parameter, weight);
                            }
                            else
                            {
                                mres = ParameterUtils.SetParameterValue(parameter, MyUnit.CovertToAPI(mass, DisplayUnitType.DUT_KILOGRAMS_MASS));
                            }
                            if (wres && mres) break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes one named weight parameter and one named mass parameter, each only if found,
        /// writable and of the matching type, with the mass converted from kilograms. Callers pass
        /// an empty weight name when only the mass is wanted.
        /// </summary>
        private void SetWeightParameter(Element element, double weight, double mass, string parameterNameWeight, string parameterNameMass)
        {
            try
            {
                Parameter par = ParameterUtils.GetParameter(element, parameterNameWeight);

                if (par != null && par.Definition.ParameterType == ParameterType.Weight && !par.IsReadOnly)
                {
                    ParameterUtils.SetParameterValue(par, weight);
                }

                par = ParameterUtils.GetParameter(element, parameterNameMass);

                if (par != null && par.Definition.ParameterType == ParameterType.Mass && !par.IsReadOnly)
                {
                    ParameterUtils.SetParameterValue(par, MyUnit.CovertToAPI(mass, DisplayUnitType.DUT_KILOGRAMS_MASS));
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the same five-column table as CreateDataTable (name, parent id, element id,
        /// reason, hidden element) and passes it to ShowForm.
        /// </summary>
        private void ShowFormWithProblematicElements(List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM), typeof(string));
            dt.Columns.Add(Localization.GetString("columnNameSuperComponentId"), typeof(int));
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ID_PARAM), typeof(int));
            dt.Columns.Add(Localization.GetString("columnNameMissingComponent"), typeof(string));
            dt.Columns.Add("Element", typeof(Element));

            foreach (Tuple<ElementId, Element, GravityPointMissinCommponent> data in elementsWhichDoNotHaveUnitWeightOrMaterial)
            {
                try
                {
                    DataRow r = dt.NewRow();
                    string familyAndType = ElementInfoUtils.GetFamilyAndTypeName(data.Item2);

                    // Falls back to Category:Name when the family-and-type name is blank; for
                    // example "Walls" and "Generic" give "Walls:Generic", and when either part is
                    // blank the other stands alone.
                    if (string.IsNullOrWhiteSpace(familyAndType))
                    {
                        string categoryName = string.Empty;
                        if (data.Item2.Category != null && !string.IsNullOrWhiteSpace(data.Item2.Category.Name))
                        {
                            categoryName = data.Item2.Category.Name;
                        }

                        string familyName = string.Empty;
                        if (!string.IsNullOrWhiteSpace(data.Item2.Name))
                        {
                            familyName = data.Item2.Name;
                        }

                        if (!string.IsNullOrWhiteSpace(categoryName) && !string.IsNullOrWhiteSpace(familyName))
                        {
                            familyAndType = categoryName + ":" + familyName;
                        }
                        else
                        {
                            familyAndType = categoryName + familyName;
                        }
                    }
                    // Column 2 is always filled; column 1, the parent id, stays empty when the
                    // element has no mapped parent.
                    r[0] = familyAndType;
                    r[2] = data.Item2.Id.IntegerValue;

                    if (data.Item1 != null)
                    {
                        r[1] = data.Item1.IntegerValue;
                    }

                    // Reason None has no text, so column 3 stays empty for it.
                    if (data.Item3 == GravityPointMissinCommponent.Material)
                    {
                        r[3] = Localization.GetString("messageMaterialNotFound");
                    }
                    else if (data.Item3 == GravityPointMissinCommponent.UnitWeight)
                    {
                        r[3] = Localization.GetString("messageUnitWeightParameterNotFound");
                    }
                    else if (data.Item3 == GravityPointMissinCommponent.UnitWeightIsZero)
                    {
                        r[3] = Localization.GetString("messageUnitWeightParameterEqaulsZero");
                    }
                    else if (data.Item3 == GravityPointMissinCommponent.NoSolids)
                    {
                        r[3] = Localization.GetString("messageElementDoesNotContainSolids");
                    }

                    // The element itself is stored in the hidden fifth column, so the form's
                    // buttons can select it later.
                    r[4] = data.Item2;
                    dt.Rows.Add(r);
                }
                catch
                { }
            }
            ShowForm(dt);
        }

        /// <summary>
        /// Assembly problem lists reuse the shared static table builder instead of the inline row
        /// code.
        /// </summary>
        private void ShowFormWithProblematicAssemblyElements(
            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            DataTable dt = CreateDataTable(elementsWhichDoNotHaveUnitWeightOrMaterial);
            ShowForm(dt);
        }

        /// <summary>
        /// Static table builder shared with the assembly reports; a row that throws while being
        /// filled is skipped and the rest are still added.
        /// </summary>
        public static DataTable CreateDataTable(List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM), typeof(string));
            dt.Columns.Add(Localization.GetString("columnNameSuperComponentId"), typeof(int));
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ID_PARAM), typeof(int));
            dt.Columns.Add(Localization.GetString("columnNameMissingComponent"), typeof(string));
            dt.Columns.Add("Element", typeof(Element));

            foreach (Tuple<ElementId, Element, GravityPointMissinCommponent> data in elementsWhichDoNotHaveUnitWeightOrMaterial)
            {
                try
                {
                    DataRow r = dt.NewRow();
                    FillRowData(data, r);
                    dt.Rows.Add(r);
                }
                catch
                { }
            }
            return dt;
        }

        /// <summary>
        /// One table for many assemblies: every problem row gets a sixth column with its assembly's
        /// type name, and message becomes the header of the reason column.
        /// </summary>
        public static DataTable CreateDataTableAssmblies(List<Tuple<AssemblyInstance, List<Tuple<ElementId, Element, GravityPointMissinCommponent>>>> elementsWhichDoNotHaveUnitWeightOrMaterial, string message)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM), typeof(string));
            dt.Columns.Add(Localization.GetString("columnNameSuperComponentId"), typeof(int));
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ID_PARAM), typeof(int));
            dt.Columns.Add(message, typeof(string));
            dt.Columns.Add("Element", typeof(Element));
            dt.Columns.Add("Assembly", typeof(string));

            foreach (Tuple<AssemblyInstance, List<Tuple<ElementId, Element, GravityPointMissinCommponent>>> domain in elementsWhichDoNotHaveUnitWeightOrMaterial)
            {
                foreach (Tuple<ElementId, Element, GravityPointMissinCommponent> data in domain.Item2)
                {
                    try
                    {
                        DataRow r = dt.NewRow();
                        FillRowData(data, r);
                        r[5] = domain.Item1.AssemblyTypeName;
                        dt.Rows.Add(r);
                    }
                    catch
                    { }
                }
            }
            return dt;
        }

        /// <summary>
        /// Single-row table for one failed instance, with the parent id and the Mark both taken
        /// from parentElement; when filling throws, the table is returned with no rows.
        /// </summary>
        public static DataTable CreateDataTableGravityPoints(Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent> elementWhichDoNotHaveUnitWeightOrMaterial,
            string message, Element parentElement)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM), typeof(string));
            dt.Columns.Add(Localization.GetString("columnNameSuperComponentId"), typeof(int));
            dt.Columns.Add(LabelUtils.GetLabelFor(BuiltInParameter.ID_PARAM), typeof(int));
            dt.Columns.Add(message, typeof(string));
            dt.Columns.Add("Element", typeof(Element));
            dt.Columns.Add("Mark", typeof(string));

            if (elementWhichDoNotHaveUnitWeightOrMaterial != null)
            {
                try
                {
                    DataRow r = dt.NewRow();
                    FillRowDataForGravityPoint(elementWhichDoNotHaveUnitWeightOrMaterial, r, parentElement);

                    // The Mark comes from parentElement, not from the failed instance.
                    r[5] = ParameterUtils.GetParameterValueString(parentElement, BuiltInParameter.ALL_MODEL_MARK);
                    dt.Rows.Add(r);
                }
                catch
                { }
            }
            return dt;
        }

        /// <summary>
        /// Same as FillRowData, except that column 1 comes from parentElement's id instead of the
        /// tuple's first item.
        /// </summary>
        public static void FillRowDataForGravityPoint(Tuple<ElementId, FamilyInstance, GravityPointMissinCommponent> data, DataRow r, Element parentElement)
        {
            string familyAndType = ElementInfoUtils.GetFamilyAndTypeName(data.Item2);

            if (string.IsNullOrWhiteSpace(familyAndType))
            {
                string categoryName = string.Empty;
                if (data.Item2.Category != null && !string.IsNullOrWhiteSpace(data.Item2.Category.Name))
                {
                    categoryName = data.Item2.Category.Name;
                }

                string familyName = string.Empty;
                if (!string.IsNullOrWhiteSpace(data.Item2.Name))
                {
                    familyName = data.Item2.Name;
                }

                if (!string.IsNullOrWhiteSpace(categoryName) && !string.IsNullOrWhiteSpace(familyName))
                {
                    familyAndType = categoryName + ":" + familyName;
                }
                else
                {
                    familyAndType = categoryName + familyName;
                }
            }
            r[0] = familyAndType;
            r[2] = data.Item2.Id.IntegerValue;

            if (parentElement != null)
            {
                r[1] = parentElement.Id.IntegerValue;
            }

            if (data.Item3 == GravityPointMissinCommponent.Material)
            {
                r[3] = Localization.GetString("messageMaterialNotFound");
            }
            else if (data.Item3 == GravityPointMissinCommponent.UnitWeight)
            {
                r[3] = Localization.GetString("messageUnitWeightParameterNotFound");
            }
            else if (data.Item3 == GravityPointMissinCommponent.UnitWeightIsZero)
            {
                r[3] = Localization.GetString("messageUnitWeightParameterEqaulsZero");
            }
            else if (data.Item3 == GravityPointMissinCommponent.NoSolids)
            {
                r[3] = Localization.GetString("messageElementDoesNotContainSolids");
            }

            r[4] = data.Item2;
        }

        /// <summary>
        /// Fills the first five columns of a problem row; callers add any further columns
        /// themselves.
        /// </summary>
        public static void FillRowData(Tuple<ElementId, Element, GravityPointMissinCommponent> data, DataRow r)
        {
            string familyAndType = ElementInfoUtils.GetFamilyAndTypeName(data.Item2);

            if (string.IsNullOrWhiteSpace(familyAndType))
            {
                string categoryName = string.Empty;
                if (data.Item2.Category != null && !string.IsNullOrWhiteSpace(data.Item2.Category.Name))
                {
                    categoryName = data.Item2.Category.Name;
                }

                string familyName = string.Empty;
                if (!string.IsNullOrWhiteSpace(data.Item2.Name))
                {
                    familyName = data.Item2.Name;
                }

                if (!string.IsNullOrWhiteSpace(categoryName) && !string.IsNullOrWhiteSpace(familyName))
                {
                    familyAndType = categoryName + ":" + familyName;
                }
                else
                {
                    familyAndType = categoryName + familyName;
                }
            }
            r[0] = familyAndType;
            r[2] = data.Item2.Id.IntegerValue;

            if (data.Item1 != null)
            {
                r[1] = data.Item1.IntegerValue;
            }

            if (data.Item3 == GravityPointMissinCommponent.Material)
            {
                r[3] = Localization.GetString("messageMaterialNotFound");
            }
            else if (data.Item3 == GravityPointMissinCommponent.UnitWeight)
            {
                r[3] = Localization.GetString("messageUnitWeightParameterNotFound");
            }
            else if (data.Item3 == GravityPointMissinCommponent.UnitWeightIsZero)
            {
                r[3] = Localization.GetString("messageUnitWeightParameterEqaulsZero");
            }
            else if (data.Item3 == GravityPointMissinCommponent.NoSolids)
            {
                r[3] = Localization.GetString("messageElementDoesNotContainSolids");
            }

            r[4] = data.Item2;
        }

        #region FORM PROBLEMATIC

        /// <summary>
        /// Builds the problem form but does not show it: showing is done by revitApp_Idling, and
        /// the form is modeless.
        /// </summary>
        private void ShowForm(DataTable dt)
        {
            // The visibility flags and widths line up with the five table columns, and the element
            // column is hidden.
            _formProblematicElements = new FormShowData(dt.DefaultView, Localization.GetString("FormInsertGravityPointsProblematicElements"), DataGridViewSelectionMode.FullRowSelect,
                new bool[] { true, true, true, true, false }, new int[] { 200, 75, 75, 200, 10 }, null);

            _formProblematicElements.Width = 750;
            _formProblematicElements.dataGrid.MultiSelect = false;
            _formProblematicElements.buttonCancel.Text = Localization.GetString("buttonClose");
            // OK is removed and a Show Element button takes cell (0,0) of the button panel; Cancel
            // stays, relabelled Close.
            _formProblematicElements.TableLayoutPanel1.Controls.Remove(_formProblematicElements.buttonOK);
            System.Windows.Forms.Button buttonShowElement = new System.Windows.Forms.Button();
            buttonShowElement.AutoSize = true;
            buttonShowElement.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonShowElement.Location = new System.Drawing.Point(3, 3);
            buttonShowElement.MinimumSize = new System.Drawing.Size(80, 23);
            buttonShowElement.Name = "buttonShowElement";
            buttonShowElement.Size = new System.Drawing.Size(80, 23);
            buttonShowElement.TabIndex = 1;
            buttonShowElement.Text = Localization.GetString("buttonShowElement");
            buttonShowElement.UseVisualStyleBackColor = true;
            buttonShowElement.Click += new System.EventHandler(buttonShowElement_Click);

            _formProblematicElements.TableLayoutPanel1.Controls.Add(buttonShowElement, 0, 0);

            _formProblematicElements.dataGrid.CellDoubleClick += this.dataGrid_CellDoubleClick;
            // Subscribing to Idling is what makes the form appear; CanShowForm tells the first
            // tick to show it.
            revitApp.Idling += revitApp_Idling;
            CanShowForm = true;
        }

        private void dataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            SelectAndShowProblematicElement();
        }

        private void buttonShowElement_Click(object sender, EventArgs e)
        {
            SelectAndShowProblematicElement();
        }

        /// <summary>
        /// Selects the elements of the selected rows and zooms the view to them, skipping rows
        /// without an element. MultiSelect is off, so in practice this is one row.
        /// </summary>
        private void SelectAndShowProblematicElement()
        {
            if (_formProblematicElements != null && _formProblematicElements.dataGrid != null && _formProblematicElements.dataGrid.SelectedRows != null && _formProblematicElements.dataGrid.SelectedRows.Count > 0)
            {
                List<ElementId> ids = new List<ElementId>();
                List<Element> elements = new List<Element>();
                foreach (DataGridViewRow row in _formProblematicElements.dataGrid.SelectedRows)
                {
                    Element el = row.Cells["Element"].Value as Element;
                    if (el != null)
                    {
                        ids.Add(el.Id);
                        elements.Add(el);
                    }
                }
                SelectionUtils.SelectElements(revitApp.ActiveUIDocument, elements, true);
                revitApp.ActiveUIDocument.ShowElements(ids);
            }
        }

        /// <summary>
        /// Two-stage lifecycle: the first tick that finds the form hidden shows it with Revit as
        /// owner; a later tick that finds it hidden treats it as closed, reselects the inserted
        /// markers, releases the form and removes this handler.
        /// </summary>
        private void revitApp_Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            if (_formProblematicElements != null && !_formProblematicElements.Visible)
            {
                if (CanShowForm)
                {
                    CanShowForm = false;
                    _formProblematicElements.Show(new RevitOwnerWindowHandler());
                }
                else
                {
                    if (_insertedGravityPoints != null && _insertedGravityPoints.Count > 0)
                    {
                        SelectionUtils.SelectElements(revitApp.ActiveUIDocument, _insertedGravityPoints, true);
                    }
                    _formProblematicElements = null;
                    revitApp.Idling -= revitApp_Idling;
                }
            }
        }

        /// <summary>
        /// Same selection and zoom as SelectAndShowProblematicElement, but it takes the grid from
        /// sender.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGridView;
            if (dataGrid != null)
            {
                if (dataGrid.SelectedRows != null && dataGrid.SelectedRows.Count > 0)
                {
                    List<ElementId> ids = new List<ElementId>();
                    List<Element> elements = new List<Element>();
                    foreach (DataGridViewRow row in dataGrid.SelectedRows)
                    {
                        Element el = row.Cells["Element"].Value as Element;
                        if (el != null)
                        {
                            ids.Add(el.Id);
                            elements.Add(el);
                        }
                    }
                    SelectionUtils.SelectElements(revitApp.ActiveUIDocument, elements, true);
                    revitApp.ActiveUIDocument.ShowElements(ids);
                }
            }
        }

        #endregion

        /// <summary>
        /// Single-point mode: flattens the selection into members and computes one point over all
        /// of them. Returns null when nothing was collected or when any problem prevents the point.
        /// </summary>
        private List<ElementsPointDouble> ComputeOneGravityPointForAll(ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>>
            elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            List<ElementsPointDouble> gravity = null;

            List<Element> allElementsAndSubElements = new List<Element>();
            CollectAllElementsForSelectedElements(ref allElementsAndSubElements);

            if (allElementsAndSubElements != null && allElementsAndSubElements.Count > 0)
            {
                XYZ gravityPoint = null;
                double totalMassKg = 0.0;
                ComputeOneGravityPointForAllElements(allElementsAndSubElements, ref gravityPoint, _originLocation,
                    ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                if (gravityPoint != null)
                {
                    gravity = new List<ElementsPointDouble>();
                    gravity.Add(new ElementsPointDouble(gravityPoint, allElementsAndSubElements, totalMassKg));
                }
            }
            return gravity;
        }

        /// <summary>
        /// Computes one point over all of ParentElements together and returns it as a one-item
        /// list; returns null for empty input or when the point cannot be made.
        /// </summary>
        private List<ElementsPointDouble> ComputeOneGravityPointForEachElement(
              ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, List<Element> ParentElements)
        {
            List<ElementsPointDouble> gravity = null;

            if (ParentElements != null && ParentElements.Count > 0)
            {
                XYZ gravityPoint = null;
                double totalMassKg = 0.0;
                ComputeOneGravityPointForAllElements(ParentElements, ref gravityPoint, _originLocation,
                    ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                if (gravityPoint != null)
                {
                    gravity = new List<ElementsPointDouble>();
                    gravity.Add(new ElementsPointDouble(gravityPoint, ParentElements, totalMassKg));
                }
            }
            return gravity;
        }

        /// <summary>
        /// Same calculation, but returns the ElementsPointDouble itself. The problem list is
        /// appended to and never cleared, so callers can accumulate problems across calls.
        /// </summary>
        public ElementsPointDouble ComputeGravityPointElement(
              ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, List<Element> ParentElements)
        {
            ElementsPointDouble elementGravityPoint = null;
            if (ParentElements != null && ParentElements.Count > 0)
            {
                XYZ gravityPoint = null;
                double totalMassKg = 0.0;
                ComputeOneGravityPointForAllElements(ParentElements, ref gravityPoint, _originLocation,
                    ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                if (gravityPoint != null)
                {
                    elementGravityPoint = new ElementsPointDouble(gravityPoint, ParentElements, totalMassKg);
                }
            }
            return elementGravityPoint;
        }

        /// <summary>
        /// Per-element mode: one point per selected element, or per parent for members of curtain
        /// walls, assemblies, groups, nested families and trusses. Returns null when no point was
        /// produced.
        /// </summary>
        private List<ElementsPointDouble> ComputeGravityPointsForAll(ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>>
            elementsWhichDoNotHaveUnitWeightOrMaterial)
        {
            try
            {
                List<ElementsPointDouble> elementGravityPoints = new List<ElementsPointDouble>();
                foreach (Element e in _selectedElements)
                {
                    // The branches are tried in the order curtain wall, assembly, group, nested
                    // family, truss, plain element, and the first match wins; an element that is
                    // in both an assembly and a group is computed as an assembly.
                    // CalculateMassForElement and CollectAllElementsForSelectedElements test
                    // trusses before groups and nested families.
                    if ((e is Wall) && ((e as Wall).CurtainGrid != null) || ((e is FamilyInstance) && ((FamilyInstance)e).Host != null &&
                       ((FamilyInstance)e).Host is Wall && (((FamilyInstance)e).Host as Wall).CurtainGrid != null))
                    {
                        CalculateGravityPointForCurtainWallElement(_originLocation, ref elementGravityPoints, ref elementsWhichDoNotHaveUnitWeightOrMaterial, e);
                    }
                    else if (e is AssemblyInstance || ((e.AssemblyInstanceId != null) && (e.AssemblyInstanceId.IntegerValue != -1)))
                    {
                        CalculateGravityPointForAssemblyElement(_originLocation, ref elementGravityPoints, ref elementsWhichDoNotHaveUnitWeightOrMaterial, e);
                    }
                    else if (e is Group || GroupUtils.GetGroup(e) != null)
                    {
                        CalculateGravityPointForGroupElement(_originLocation, ref elementGravityPoints, ref elementsWhichDoNotHaveUnitWeightOrMaterial, e);
                    }
                    else if ((e is FamilyInstance) && ((SubComponentsUtils.GetSubComponents(e as FamilyInstance) != null) || ((e as FamilyInstance).SuperComponent != null)))
                    {
                        CalculateGravityPointForNestedElement(_originLocation, ref elementGravityPoints, ref elementsWhichDoNotHaveUnitWeightOrMaterial, e);
                    }
                    else if ((e.Category != null) && e.Category.Id != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss ||
                         ((e is FamilyInstance) && ((FamilyInstance)e).Host != null && ((FamilyInstance)e).Host.Category != null &&
                          ((FamilyInstance)e).Host.Category.Id != null && ((FamilyInstance)e).Host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss))
                    {
                        CalculateGravityPointForStructuralTrussElement(_originLocation, ref elementGravityPoints, ref elementsWhichDoNotHaveUnitWeightOrMaterial, e);
                    }
                    else
                    {
                        XYZ gravityPoint = null;
                        // A plain element is mapped as its own parent, so its problem rows and the
                        // distinct-parent count in InsertGravityPointsByMass include it.
                        if (!_elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                        {
                            _elementIdParentIdDictionary.Add(e.Id.IntegerValue, e.Id);
                        }
                        double totalMassKg = 0.0;
                        ComputeElementGravityPoint(_originLocation, ref gravityPoint, e, ref
                            elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                        if (gravityPoint != null)
                        {
                            elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { e }, totalMassKg));
                        }
                    }
                }

                // An empty result becomes null, which GetGravityPoints and
                // InsertGravityPointsByMass treat as no point.
                if ((elementGravityPoints != null) && elementGravityPoints.Count > 0) return elementGravityPoints;
                else return null;
            }
            catch (Exception exc)
            {
                // An exception from a branch without its own catch (nested or truss) ends here: a
                // message box is shown and the points gathered so far are discarded.
                MessageBox.Show(exc.Message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return null;
        }

        /// <summary>
        /// Returns the mass in kilograms of an element or, when lookForSuperElement is true, of the
        /// whole parent it belongs to, via CalculateMassForElements. A result of 0.0 means the mass
        /// could not be fully computed or an exception occurred.
        /// </summary>
        public double CalculateMassForElement(Element e, bool lookForSuperElement)
        {
            try
            {
                // Only the parent map is reset. _parentsId keeps the parents this manager already
                // expanded; for such a parent the GetAll method returns null, and
                // CalculateMassForElements then returns 0.0.
                _elementIdParentIdDictionary = new Dictionary<int, ElementId>();

                List<Element> allElementsAndSubElements = new List<Element>();

                if (lookForSuperElement && ((e is Wall) && ((e as Wall).CurtainGrid != null) || ((e is FamilyInstance) && ((FamilyInstance)e).Host != null &&
                   ((FamilyInstance)e).Host is Wall && (((FamilyInstance)e).Host as Wall).CurtainGrid != null)))
                {
                    ElementId parentId = null;
                    Element parentElement = null;
                    allElementsAndSubElements = GetAllCurtainGridElements(e, ref parentId, ref parentElement);
                    AddToParentElementDictionay(allElementsAndSubElements, parentId);
                }
                else if (lookForSuperElement && (e is AssemblyInstance || ((e.AssemblyInstanceId != null) &&
                    (e.AssemblyInstanceId.IntegerValue != -1))))
                {
                    ElementId parentId = null;
                    Element parentElement = null;
                    allElementsAndSubElements = GetAllAssemblyElements(e, ref parentId, ref parentElement);
                    AddToParentElementDictionay(allElementsAndSubElements, parentId);
                }
                else if (lookForSuperElement && ((e.Category != null) && e.Category.Id != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss ||
                         ((e is FamilyInstance) && ((FamilyInstance)e).Host != null && ((FamilyInstance)e).Host.Category != null &&
                          ((FamilyInstance)e).Host.Category.Id != null && ((FamilyInstance)e).Host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss)))
                {
                    ElementId parentId = null;
                    Element parentElement = null;
                    allElementsAndSubElements = GetAllTrussElements(e, ref parentId, ref parentElement);
                    AddToParentElementDictionay(allElementsAndSubElements, parentId);
                }
                else if (lookForSuperElement && (e is Group || GroupUtils.GetGroup(e) != null))
                {
                    ElementId parentId = null;
                    Element parentElement = null;
                    allElementsAndSubElements = GetAllGroupElements(e, ref parentId, ref parentElement);
                    AddToParentElementDictionay(allElementsAndSubElements, parentId);
                }
                else if (lookForSuperElement && (e is FamilyInstance) && ((SubComponentsUtils.GetSubComponents(e as FamilyInstance) != null) || ((e as FamilyInstance).SuperComponent != null)))
                {
                    ElementId parentId = null;
                    Element parentElement = null;
                    allElementsAndSubElements = GetAllNestedElements(e, ref parentId, ref parentElement);
                    AddToParentElementDictionay(allElementsAndSubElements, parentId);
                }
                else
                {
                    // Without lookForSuperElement, or for a plain element, only the element's own
                    // solids are weighed.
                    allElementsAndSubElements.Add(e);
                }

                double result = CalculateMassForElements(allElementsAndSubElements);
                return result;
            }
            catch
            {
                // there was a problem - return 0.0
            }

            return 0.0;
        }

        public List<Tuple<Element, Element, XYZ>> GetInsertedGravityPoints()
        {
            return ElementAndGravityElement;
        }

        /// <summary>
        /// Sums density times volume over every positive-volume solid of every element, all or
        /// nothing: an element with no solids or no positive-volume solid, or any solid that
        /// reports a missing material or density, returns 0.0 at once instead of a partial sum.
        /// </summary>
        private double CalculateMassForElements(List<Element> elementsForCalculation)
        {
            try
            {
                double entireElementMassKG = 0.0;
                int solidsFound = 0;
                int solidsFoundUniformat = 0;

                foreach (Element element in elementsForCalculation)
                {
                    List<Solid> solidList = SolidUtilities.GetSolids(element);

                    if (solidList != null && solidList.Count > 0)
                    {
                        int solidsFoundForThisElement = 0;

                        foreach (Solid solid in solidList)
                        {
                            bool solidMassUniformatCalculated = false;

                            double massKGUniformat = 0.0;
                            GravityPointMissinCommponent solidMissingComponentUniformat = GravityPointMissinCommponent.None;

                            if (solid != null && solid.Volume > 0)
                            {
                                solidsFound = solidsFound + 1;
                                solidsFoundForThisElement = solidsFoundForThisElement + 1;

                                try
                                {
                                    CalculateMassForSolidFromFirstFaceAndItsMass(ref entireElementMassKG, solid,
                                        ref solidMassUniformatCalculated, ref massKGUniformat, ref solidMissingComponentUniformat, element);
                                }
                                catch
                                {
                                }
                            }

                            if (solidMassUniformatCalculated == true)
                            {
                                solidsFoundUniformat = solidsFoundUniformat + 1;
                            }
                            else
                            {
                                // A solid whose mass failed with a reason aborts the whole sum; a
                                // zero-volume solid has reason None and is simply not counted.
                                if (solidMissingComponentUniformat != GravityPointMissinCommponent.None)
                                {
                                    return 0.0;
                                }
                            }
                        }

                        if (solidsFoundForThisElement == 0)
                        {
                            return 0.0;
                        }
                    }
                    else
                    {
                        return 0.0;
                    }
                }

                // Every counted solid must have a mass: with 4 solids found and 4 weighed the sum
                // is returned, while 4 found and 3 weighed returns 0.0.
                if ((solidsFound > 0) && solidsFound == solidsFoundUniformat)
                {
                    return entireElementMassKG;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(ex);
            }

            return 0.0;
        }

        /// <summary>
        /// Builds the list TransformPointIfNeeded uses to map centroids of linked-document elements
        /// into host coordinates. A lookup failure leaves an empty list, and the active document is
        /// appended last without a link instance, so the list is not null after this call.
        /// </summary>
        public void FillAllDocumentsInformation()
        {
            _allDocumentInformationData = new List<DocumentInfo>();
            try
            {
                List<RevitLinkInstance> linkedDocsInst = DocumentUtils.GetLinkedDocumentsInstances(revitApp.ActiveUIDocument.Document);

                _allDocumentInformationData = DocumentInfo.GetLinkedDocumentsInformation(revitApp.ActiveUIDocument.Document,
                    DocumentUtils.GetLinkedDocumentsFromLinkElements(linkedDocsInst, revitApp.ActiveUIDocument.Document));
            }
            catch
            {
            }

            if (_allDocumentInformationData == null)
            {
                _allDocumentInformationData = new List<DocumentInfo>();
            }
            _allDocumentInformationData.Add(new DocumentInfo(revitApp.ActiveUIDocument.Document, null));
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Flattens the selection for single-point mode: each composite is replaced by its members
        /// (each parent at most once, via _parentsId), every member is mapped to its parent for the
        /// report, and plain elements are added as themselves. Members of several selected parents
        /// end up in one list and are weighed in one average.
        /// </summary>
        private void CollectAllElementsForSelectedElements(ref List<Element> allElementsAndSubElements)
        {
            foreach (Element e in _selectedElements)
            {
                if (e != null)
                {
                    // Tests run in the order curtain wall, assembly, truss, group, nested family,
                    // and an element matching several is expanded by the first.
                    if ((e is Wall) && ((e as Wall).CurtainGrid != null) || ((e is FamilyInstance) && ((FamilyInstance)e).Host != null &&
                       ((FamilyInstance)e).Host is Wall && (((FamilyInstance)e).Host as Wall).CurtainGrid != null))
                    {
                        ElementId parentId = null;
                        Element parentElement = null;
                        List<Element> allCurtainGridElements = GetAllCurtainGridElements(e, ref parentId, ref parentElement);
                        AddToParentElementDictionay(allCurtainGridElements, parentId);
                        if (allCurtainGridElements != null && allCurtainGridElements.Count > 0)
                        {
                            allElementsAndSubElements.AddRange(allCurtainGridElements);
                        }
                    }
                    else if (e is AssemblyInstance || ((e.AssemblyInstanceId != null) &&
                        (e.AssemblyInstanceId.IntegerValue != -1)))
                    {
                        ElementId parentId = null;
                        Element parentElement = null;
                        List<Element> allAssemblyElements = GetAllAssemblyElements(e, ref parentId, ref parentElement);
                        AddToParentElementDictionay(allAssemblyElements, parentId);
                        if (allAssemblyElements != null && allAssemblyElements.Count > 0)
                        {
                            allElementsAndSubElements.AddRange(allAssemblyElements);
                        }
                    }
                    else if ((e.Category != null) && e.Category.Id != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss ||
                        ((e is FamilyInstance) && ((FamilyInstance)e).Host != null && ((FamilyInstance)e).Host.Category != null &&
                         ((FamilyInstance)e).Host.Category.Id != null && ((FamilyInstance)e).Host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralTruss))
                    {
                        ElementId parentId = null;
                        Element parentElement = null;
                        List<Element> allTrussElements = GetAllTrussElements(e, ref parentId, ref parentElement);
                        AddToParentElementDictionay(allTrussElements, parentId);
                        if (allTrussElements != null && allTrussElements.Count > 0)
                        {
                            allElementsAndSubElements.AddRange(allTrussElements);
                        }
                    }
                    else if (e is Group || GroupUtils.GetGroup(e) != null)
                    {
                        ElementId parentId = null;
                        Element parentElement = null;
                        List<Element> allGroupElements = GetAllGroupElements(e, ref parentId, ref parentElement);
                        AddToParentElementDictionay(allGroupElements, parentId);
                        if (allGroupElements != null && allGroupElements.Count > 0)
                        {
                            allElementsAndSubElements.AddRange(allGroupElements);
                        }
                    }
                    else if ((e is FamilyInstance) && ((SubComponentsUtils.GetSubComponents(e as FamilyInstance) != null) || ((e as FamilyInstance).SuperComponent != null)))
                    {
                        ElementId parentId = null;
                        Element parentElement = null;
                        List<Element> allNestedElements = GetAllNestedElements(e, ref parentId, ref parentElement);
                        AddToParentElementDictionay(allNestedElements, parentId);
                        if (allNestedElements != null && allNestedElements.Count > 0)
                        {
                            allElementsAndSubElements.AddRange(allNestedElements);
                        }
                    }
                    else
                    {
                        if (!_elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                        {
                            _elementIdParentIdDictionary.Add(e.Id.IntegerValue, e.Id);
                        }
                        allElementsAndSubElements.Add(e);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each element's integer id to parentId. An id already present keeps its first
        /// parent, so an element reached through two parents reports under the first; a null list
        /// or parentId adds nothing.
        /// </summary>
        private void AddToParentElementDictionay(List<Element> elements, ElementId parentId)
        {
            if (elements != null && parentId != null)
            {
                foreach (Element e in elements)
                {
                    try
                    {
                        if (e != null && e.Id != null && !_elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                        {
                            _elementIdParentIdDictionary.Add(e.Id.IntegerValue, parentId);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns the lowest-level subcomponents of the element's top supercomponent, minus those
        /// without solid volume, and reports that supercomponent through the ref arguments. Returns
        /// null when there is no supercomponent, when it was already expanded by this manager
        /// (parentId and parentElement are still set then), or on exception.
        /// </summary>
        private List<Element> GetAllNestedElements(Element e, ref ElementId parentId, ref Element parentElement)
        {
            try
            {
                FamilyInstance superComponent = SubComponentsUtils.GetSuperComponentFromElement(e as FamilyInstance);

                if (superComponent != null)
                {
                    parentId = superComponent.Id;
                    parentElement = superComponent;

                    // Because of _parentsId, selecting two children of the same family yields one
                    // member list and therefore one point.
                    if (_parentsId != null && !_parentsId.Contains(parentId))
                    {
                        _parentsId.Add(parentId);

                        List<Element> allSubComponents = new List<Element>();
                        SubComponentsUtils.GetAllLowestLevelSubcomonents(superComponent, ref allSubComponents, false);
                        CleanCollectionFromElementsWithNoSolids(ref allSubComponents);
                        return allSubComponents;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Builds the weighable set for a group of top-level elements: their lowest-level nested
        /// subcomponents, everything hosted by those, path and area reinforcement expanded into
        /// their bars, and finally no element that belongs to an assembly.
        /// </summary>
        public static List<Element> GetAllElementsForGravityPointFromElements(List<Element> superComponents)
        {
            List<Element> allLowestLevelNestedSubcomonents = SubComponentsUtils.GetAllLowestLevelSubcomonents(superComponents);
            List<Element> allSubComponents = new List<Element>(allLowestLevelNestedSubcomonents);
            foreach (Element subComponent in allLowestLevelNestedSubcomonents)
            {
                // The loop walks the original subcomponent list while adding to the copy, so
                // hosted elements found here are not searched again for their own hosted elements.
                allSubComponents.AddRange(HostUtils.GetHostedElements(subComponent, ElementInfoCS.GetHostElement, false));
            }

            GetRebarsFromPathAndArea(allSubComponents);

            // Anything in an assembly is dropped last, including bars that came out of
            // reinforcement systems.
            allSubComponents.RemoveAll(x => x.AssemblyInstanceId != ElementId.InvalidElementId);

            return allSubComponents;
        }

        /// <summary>
        /// Replaces, in place, each path or area reinforcement in the list with the bars it
        /// contains; for example [beam, path reinforcement with 3 bars] becomes [beam, bar1, bar2,
        /// bar3]. Removal and addition happen after the scan, so an exception during the scan
        /// leaves the list unchanged.
        /// </summary>
        private static void GetRebarsFromPathAndArea(List<Element> elements)
        {
            try
            {
                List<Element> rebarsInPath = new List<Element>();
                List<Element> elementsToRemove = new List<Element>();

                foreach (Element e in elements)
                {
                    if (e is PathReinforcement)
                    {
                        elementsToRemove.Add(e);

                        PathReinforcement pathReinforcement = e as PathReinforcement;
                        IList<ElementId> rebarIds = pathReinforcement.GetRebarInSystemIds();
                        for (int i = 0; i < rebarIds.Count; i++)
                        {
                            RebarInSystem rebar = e.Document.GetElement(rebarIds[i]) as RebarInSystem;
                            rebarsInPath.Add(rebar);
                        }
                    }
                    else if (e is AreaReinforcement)
                    {
                        elementsToRemove.Add(e);

                        AreaReinforcement areaReinforcement = e as AreaReinforcement;
                        IList<ElementId> rebarIds = areaReinforcement.GetRebarInSystemIds();
                        for (int i = 0; i < rebarIds.Count; i++)
                        {
                            RebarInSystem rebar = e.Document.GetElement(rebarIds[i]) as RebarInSystem;
                            rebarsInPath.Add(rebar);
                        }
                    }
                }

                // Removal matches by id, so every entry sharing a reinforcement's id is removed.
                elements.RemoveAll(x => elementsToRemove.Any(y => x.Id == y.Id));
                elements.AddRange(rebarsInPath);
            }
            catch
            { }
        }

        /// <summary>
        /// Finds the truss itself, or the truss hosting a family instance, returns its members
        /// minus those without solid volume, and reports the truss as parent. Returns null for
        /// elements of neither kind, for a truss this manager already expanded, or on exception.
        /// </summary>
        private List<Element> GetAllTrussElements(Element e, ref ElementId parentId, ref Element parentElement)
        {
            try
            {
                Truss truss = e as Truss;

                if (truss == null)
                {
                    truss = (e as FamilyInstance).Host as Truss;
                }

                if (truss != null)
                {
                    parentId = truss.Id;
                    parentElement = truss;

                    if (_parentsId != null && !_parentsId.Contains(parentId))
                    {
                        _parentsId.Add(parentId);

                        List<Element> trussMembers = new List<Element>();
                        TrussUtils.GetAllTrussMembers(truss, ref trussMembers);
                        CleanCollectionFromElementsWithNoSolids(ref trussMembers);
                        return trussMembers;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Removes, in place, elements with no solids or with only zero-volume solids. Rebars are
        /// kept without testing; ComputeOneGravityPointForAllElements reads their geometry through
        /// the active view instead.
        /// </summary>
        private static void CleanCollectionFromElementsWithNoSolids(ref List<Element> elements)
        {
            try
            {
                List<Element> elementsWithNoSolids = new List<Element>();

                for (int i = 0; i < elements.Count; i++)
                {
                    if (elements[i].Category.Id.IntegerValue != (int)BuiltInCategory.OST_Rebar)
                    {
                        List<Solid> solids = SolidUtilities.GetSolids(elements[i]);
                        if (solids == null || (solids != null && solids.Count == 0))
                        {
                            elementsWithNoSolids.Add(elements[i]);
                        }
                        else
                        {
                            bool anyValidSolidFound = false;
                            foreach (Solid solid in solids)
                            {
                                if (solid != null && solid.Volume > 0)
                                {
                                    anyValidSolidFound = true;
                                }
                            }
                            if (!anyValidSolidFound)
                            {
                                elementsWithNoSolids.Add(elements[i]);
                            }
                        }
                    }
                }

                // Removal waits until the scan ends, so an exception during the scan, such as an
                // element with no category, leaves the list as it was.
                foreach (Element element in elementsWithNoSolids)
                {
                    elements.Remove(element);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(ex);
            }
        }

        /// <summary>
        /// Resolves the group, either the element itself or the group containing it, and returns
        /// all its elements minus those without solid volume. Returns null for a group with no
        /// direct members, for one already expanded, or on exception.
        /// </summary>
        private List<Element> GetAllGroupElements(Element e, ref ElementId parentId, ref Element parentElement)
        {
            try
            {
                Group group = e as Group;

                if (group == null)
                {
                    if (!(e is Group))
                    {
                        group = GroupUtils.GetGroup(e);
                    }
                }

                // The non-empty test uses the direct member list, while the list returned below
                // comes from GetAllGroupElements.
                List<Element> groupMembers = GroupUtils.GetGroupElements(group);
                if (group != null && groupMembers != null && groupMembers.Count > 0)
                {
                    parentId = group.Id;
                    parentElement = group;

                    if (_parentsId != null && !_parentsId.Contains(parentId))
                    {
                        _parentsId.Add(parentId);

                        List<Element> allGroupElements = GroupUtils.GetAllGroupElements(group);
                        CleanCollectionFromElementsWithNoSolids(ref allGroupElements);
                        return allGroupElements;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Resolves the curtain wall from the element or from a family instance hosted on it and
        /// returns its panels and mullions that have solid volume, with the wall as parent. An
        /// element that is neither a wall nor a family instance throws on the host lookup and the
        /// method returns null.
        /// </summary>
        private List<Element> GetAllCurtainGridElements(Element e, ref ElementId parentId, ref Element parentElement)
        {
            try
            {
                Wall wh = e as Wall;

                if (wh == null)
                {
                    wh = (e as FamilyInstance).Host as Wall;
                }

                if (wh != null && wh.CurtainGrid != null)
                {
                    parentId = wh.Id;
                    parentElement = wh;

                    if (_parentsId != null && !_parentsId.Contains(parentId))
                    {
                        _parentsId.Add(parentId);

                        List<Element> curtainGridElements = SubComponentsUtils.GetAllCurtainGridPanelsAndMullions(wh.Document, wh.CurtainGrid);
                        CleanCollectionFromElementsWithNoSolids(ref curtainGridElements);
                        return curtainGridElements;
                    }
                }
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// Resolves the assembly from the element itself or from its AssemblyInstanceId, where -1
        /// is the invalid id, and returns its members that have solid volume. Returns null when the
        /// element belongs to no assembly, when the assembly was already expanded by this manager,
        /// or on exception.
        /// </summary>
        private List<Element> GetAllAssemblyElements(Element e, ref ElementId parentId, ref Element parentElement)
        {
            try
            {
                AssemblyInstance ai = e as AssemblyInstance;

                if (ai == null && e.AssemblyInstanceId != null && e.AssemblyInstanceId.IntegerValue != -1)
                {
                    ai = CollectorUtils.GetElement(e.Document, e.AssemblyInstanceId) as AssemblyInstance;
                }

                if (ai != null)
                {
                    parentId = ai.Id;
                    parentElement = ai;

                    if (_parentsId != null && !_parentsId.Contains(parentId))
                    {
                        _parentsId.Add(parentId);

                        List<Element> allAssemblyElements = AssemblyUtils.GetAllAssemblyElements(ai);
                        CleanCollectionFromElementsWithNoSolids(ref allAssemblyElements);
                        return allAssemblyElements;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Computes one point over a curtain wall's panels and mullions and attributes it to the
        /// wall rather than to the selected panel. Nothing is added when the wall was already
        /// expanded or the point cannot be made, and exceptions are swallowed.
        /// </summary>
        private void CalculateGravityPointForCurtainWallElement(XYZ originLocation, ref List<ElementsPointDouble> elementGravityPoints, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, Element e)
        {
            try
            {
                ElementId parentId = null;
                Element parentElement = null;
                List<Element> allCurtainGridElements = GetAllCurtainGridElements(e, ref parentId, ref parentElement);
                AddToParentElementDictionay(allCurtainGridElements, parentId);
                if (allCurtainGridElements != null && allCurtainGridElements.Count > 0)
                {
                    XYZ gravityPoint = null;
                    double totalMassKg = 0.0;
                    ComputeOneGravityPointForAllElements(allCurtainGridElements, ref gravityPoint, originLocation, ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                    if (gravityPoint != null)
                    {
                        elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { parentElement }, totalMassKg));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same pattern as the curtain wall case, for an assembly; the point is attributed to the
        /// AssemblyInstance.
        /// </summary>
        private void CalculateGravityPointForAssemblyElement(XYZ originLocation, ref List<ElementsPointDouble> elementGravityPoints, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, Element e)
        {
            try
            {
                ElementId parentId = null;
                Element parentElement = null;
                List<Element> allAssemblyElements = GetAllAssemblyElements(e, ref parentId, ref parentElement);
                AddToParentElementDictionay(allAssemblyElements, parentId);
                if (allAssemblyElements != null && allAssemblyElements.Count > 0)
                {
                    XYZ gravityPoint = null;
                    double totalMassKg = 0.0;
                    ComputeOneGravityPointForAllElements(allAssemblyElements, ref gravityPoint, originLocation, ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                    if (gravityPoint != null)
                    {
                        elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { parentElement }, totalMassKg));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same pattern for a model group; the point is attributed to the group.
        /// </summary>
        private void CalculateGravityPointForGroupElement(XYZ originLocation, ref List<ElementsPointDouble> elementGravityPoints, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, Element e)
        {
            try
            {
                ElementId parentId = null;
                Element parentElement = null;
                List<Element> allGroupElements = GetAllGroupElements(e, ref parentId, ref parentElement);
                AddToParentElementDictionay(allGroupElements, parentId);
                if (allGroupElements != null && allGroupElements.Count > 0)
                {
                    XYZ gravityPoint = null;
                    double totalMassKg = 0.0;
                    ComputeOneGravityPointForAllElements(allGroupElements, ref gravityPoint, originLocation, ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                    if (gravityPoint != null)
                    {
                        elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { parentElement }, totalMassKg));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern for nested families, attributed to the top supercomponent. Unlike the cases
        /// above it has no try, so an exception reaches the catch in ComputeGravityPointsForAll.
        /// </summary>
        private void CalculateGravityPointForNestedElement(XYZ originLocation, ref List<ElementsPointDouble> elementGravityPoints, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, Element e)
        {
            ElementId parentId = null;
            Element parentElement = null;
            List<Element> allNestedElements = GetAllNestedElements(e, ref parentId, ref parentElement);
            AddToParentElementDictionay(allNestedElements, parentId);
            if (allNestedElements != null && allNestedElements.Count > 0)
            {
                XYZ gravityPoint = null;
                double totalMassKg = 0.0;
                ComputeOneGravityPointForAllElements(allNestedElements, ref gravityPoint, originLocation, ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                if (gravityPoint != null)
                {
                    elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { parentElement }, totalMassKg));
                }
            }
        }

        /// <summary>
        /// Same pattern for trusses, also without a try of its own.
        /// </summary>
        private void CalculateGravityPointForStructuralTrussElement(XYZ originLocation, ref List<ElementsPointDouble> elementGravityPoints, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, Element e)
        {
            ElementId parentId = null;
            Element parentElement = null;
            List<Element> allTrussElements = GetAllTrussElements(e, ref parentId, ref parentElement);
            AddToParentElementDictionay(allTrussElements, parentId);
            if (allTrussElements != null && allTrussElements.Count > 0)
            {
                XYZ gravityPoint = null;
                double totalMassKg = 0.0;
                ComputeOneGravityPointForAllElements(allTrussElements, ref gravityPoint, originLocation, ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);
                if (gravityPoint != null)
                {
                    // The point is attributed to the selected element e, not to the truss, unlike
                    // the other composite cases.
                    elementGravityPoints.Add(new ElementsPointDouble(gravityPoint, new List<Element>() { e }, totalMassKg));
                }
            }
        }

        /// <summary>
        /// Core calculation: weighs every solid of every element and returns, through
        /// nestedGravityPoint and computetWeight, the mass-weighted centroid and the total mass in
        /// kilograms. Each failing solid or element is appended to the problem list with its parent
        /// id from _elementIdParentIdDictionary, or null when unmapped, so one element can appear
        /// once per failing solid. A point is produced only when nothing failed; otherwise
        /// nestedGravityPoint stays null and computetWeight keeps its incoming value.
        /// </summary>
        private void ComputeOneGravityPointForAllElements(List<Element> subComponents, ref XYZ nestedGravityPoint, XYZ originLocation, ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, ref double computetWeight)
        {
            nestedGravityPoint = null;

            try
            {
                double totalMassUniformatKG = 0.0;

                List<Tuple<double, XYZ>> solidsMassAndCenter = new List<Tuple<double, XYZ>>();

                int entireElementSolidsFound = 0;
                int entireElementsCannotConvert = 0;

                foreach (Element subComponent in subComponents)
                {
                    List<Solid> solidList = new List<Solid>();

                    bool testAreas = false;

                    // Ordinary elements use their default geometry. Rebars are read through
                    // revitApp's active view at fine detail, falling back to the default geometry
                    // if that throws.
                    if (subComponent.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Rebar)
                    {
                        solidList = SolidUtilities.GetSolids(subComponent);
                    }
                    else
                    {
                        testAreas = true;

                        try
                        {
                            Options vo = new Options();
                            vo.ComputeReferences = true;
                            vo.View = revitApp.ActiveUIDocument.ActiveView;

                            GeometryElement geometryElement = GeometryObjectUtils.GetGeometryElement(subComponent, vo, true, false, ViewDetailLevel.Fine);
                            solidList = SolidUtilities.GetSolids(geometryElement);
                        }
                        catch
                        {
                            solidList = SolidUtilities.GetSolids(subComponent);
                        }
                    }

                    if (solidList != null && solidList.Count > 0)
                    {
                        int solidsFoundForThisElement = 0;

                        foreach (Solid solid in solidList)
                        {
                            bool solidMassUniformatCalculated = false;
                            double massKGUniformat = 0.0;

                            // For rebars, solids lacking volume, surface area or faces are skipped
                            // outright and count neither as found nor as failed.
                            if (testAreas && !(solid.Volume > 0 && solid.SurfaceArea > 0 && solid.Faces.Size > 0))
                            {
                                continue;
                            }

                            var solidMissingComponentUniformat = GravityPointMissinCommponent.None;

                            // Only positive-volume solids count, and every counted solid must
                            // later give both a mass and a centroid, or the whole result is
                            // dropped.
                            if (solid != null && solid.Volume > 0)
                            {
                                entireElementSolidsFound = entireElementSolidsFound + 1;
                                solidsFoundForThisElement++;

                                try
                                {
                                    CalculateMassForSolidFromFirstFaceAndItsMass(ref totalMassUniformatKG, solid,
                                        ref solidMassUniformatCalculated, ref massKGUniformat, ref solidMissingComponentUniformat, subComponent);
                                }
                                catch
                                {
                                }
                            }

                            if (solidMassUniformatCalculated == true)
                            {
                                XYZ solidGravityCenter = solid.ComputeCentroid();

                                // The centroid is the solid's own, moved into host coordinates
                                // when the element comes from a linked document.
                                solidGravityCenter = TransformPointIfNeeded(subComponent, solid, solidGravityCenter);

                                if (solidGravityCenter != null)
                                {
                                    solidsMassAndCenter.Add(new Tuple<double, XYZ>(massKGUniformat, solidGravityCenter));
                                }
                            }
                            else
                            {
                                // A zero-volume solid leaves the reason None and is ignored; only
                                // solids that recorded a reason are reported.
                                if (solidMissingComponentUniformat != GravityPointMissinCommponent.None)
                                {
                                    if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 && _elementIdParentIdDictionary.ContainsKey(subComponent.Id.IntegerValue))
                                    {
                                        elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                            _elementIdParentIdDictionary[subComponent.Id.IntegerValue], subComponent, solidMissingComponentUniformat));
                                    }
                                    else
                                    {
                                        elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                            null, subComponent, solidMissingComponentUniformat));
                                    }
                                }
                            }
                        }

                        // An ordinary element whose solids all had zero volume counts as having no
                        // solids and blocks the result; a rebar in the same state is silently left
                        // out.
                        if (solidsFoundForThisElement == 0 && !testAreas)
                        {
                            entireElementsCannotConvert++;

                            if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 &&
                                _elementIdParentIdDictionary.ContainsKey(subComponent.Id.IntegerValue))
                            {
                                elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                    _elementIdParentIdDictionary[subComponent.Id.IntegerValue],
                                    subComponent, GravityPointMissinCommponent.NoSolids));
                            }
                            else
                            {
                                elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                    null,
                                    subComponent, GravityPointMissinCommponent.NoSolids));
                            }
                        }
                    }
                    else if (!testAreas)
                    {
                        // An element with no solid list at all is reported as NoSolids, again only
                        // when it is not a rebar.
                        entireElementsCannotConvert = entireElementsCannotConvert + 1;

                        if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 && _elementIdParentIdDictionary.ContainsKey(subComponent.Id.IntegerValue))
                        {
                            elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                _elementIdParentIdDictionary[subComponent.Id.IntegerValue],
                                subComponent, GravityPointMissinCommponent.NoSolids));
                        }
                        else
                        {
                            elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                null,
                                subComponent, GravityPointMissinCommponent.NoSolids));
                        }
                    }
                }

                // Three conditions: no element lacked solids, at least one solid was found, and
                // every found solid gave a mass and a centroid. For example, 5 solids found and 5
                // weighed gives a point, while 5 found and 4 weighed gives none, with the fifth
                // solid's reason already in the problem list.
                if (entireElementsCannotConvert == 0 && entireElementSolidsFound > 0 && entireElementSolidsFound == solidsMassAndCenter.Count)
                {
                    if (solidsMassAndCenter != null && solidsMassAndCenter.Count > 0 && totalMassUniformatKG > 0.0)
                    {
                        double xUniformat, yUniformat, zUniformat;

                        // totalMassUniformatKG is exactly the sum of the masses in
                        // solidsMassAndCenter here, since a solid's mass is added to the total
                        // only when it is also weighed into the list.
                        CalculateXYZForSolidFromLocationPoint(originLocation, totalMassUniformatKG, solidsMassAndCenter,
                            out xUniformat, out yUniformat, out zUniformat);

                        nestedGravityPoint = new XYZ(xUniformat, yUniformat, zUniformat);
                        // The total mass is written out only on success, so callers see their
                        // initial value (0.0 in every caller) when no point was made.
                        computetWeight = totalMassUniformatKG;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a centroid from a linked document into the host document by applying the transform
        /// of each link instance that DocumentInfo.GetLinkedDocumentEPP returns for the element.
        /// Entries without an instance, such as the host document's own entry, are skipped; if a
        /// transform throws, the centroid is reset to the solid's untransformed centroid.
        /// </summary>
        private XYZ TransformPointIfNeeded(Element e, Solid s, XYZ centroid)
        {
            if (_allDocumentInformationData != null)
            {
                List<DocumentInfo> epp = DocumentInfo.GetLinkedDocumentEPP(_allDocumentInformationData, e);

                if (epp != null && epp.Count > 0)
                {
                    foreach (DocumentInfo di in epp)
                    {
                        if (di != null && di.instance != null)
                        {
                            try
                            {
                                centroid = di.instance.GetTransform().OfPoint(centroid);
                            }
                            catch
                            {
                                centroid = s.ComputeCentroid();
                            }
                        }
                    }
                }
            }
            return centroid;
        }

        /// <summary>
        /// Single-element version of the core calculation, used for plain elements in per-element
        /// mode: weighs each positive-volume solid, averages the centroids by mass, and on success
        /// sets gravityPoint and computedMassKG. Failures are appended to the problem list and
        /// gravityPoint stays null.
        /// </summary>
        private void ComputeElementGravityPoint(XYZ originLocation, ref XYZ gravityPoint, Element e,
            ref List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial, ref double computedMassKG)
        {
            gravityPoint = null;

            List<Solid> solidList = SolidUtilities.GetSolids(e);
            if (solidList != null && solidList.Count > 0)
            {
                double entireElementMassKG = 0.0;

                List<Tuple<double, XYZ>> solidMassAndCenter = new List<Tuple<double, XYZ>>();

                int elementSolidsFound = 0;

                //get centroids and solid mass
                try
                {
                    foreach (Solid solid in solidList)
                    {
                        GravityPointMissinCommponent solidMissingComponent = GravityPointMissinCommponent.None;

                        bool solidMassCalculated = false;
                        double massKG = 0.0;

                        if (solid != null && solid.Volume > 0)
                        {
                            elementSolidsFound = elementSolidsFound + 1;

                            try
                            {
                                CalculateMassForSolidFromFirstFaceAndItsMass(ref entireElementMassKG, solid,
                                    ref solidMassCalculated, ref massKG, ref solidMissingComponent, e);
                            }
                            catch
                            {
                            }
                        }

                        if (solidMassCalculated == true)
                        {
                            XYZ solidGravityCenter = solid.ComputeCentroid();

                            solidGravityCenter = TransformPointIfNeeded(e, solid, solidGravityCenter);

                            if (solidGravityCenter != null)
                            {
                                solidMassAndCenter.Add(new Tuple<double, XYZ>(massKG, solidGravityCenter));
                            }
                        }
                        else
                        {
                            if (solidMissingComponent != GravityPointMissinCommponent.None)
                            {
                                if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 &&
                                    _elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                                {
                                    elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                        _elementIdParentIdDictionary[e.Id.IntegerValue], e, solidMissingComponent));
                                }
                                else
                                {
                                    elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                        null, e, solidMissingComponent));
                                }
                            }
                        }
                    }

                    // Every positive-volume solid must have been weighed and located; for example,
                    // 3 found and 2 weighed leaves gravityPoint null, with the third solid's
                    // reason already recorded.
                    if (elementSolidsFound > 0 && elementSolidsFound == solidMassAndCenter.Count)
                    {
                        if (solidMassAndCenter != null && solidMassAndCenter.Count > 0 && entireElementMassKG > 0.0)
                        {
                            double x, y, z;

                            CalculateXYZForSolidFromLocationPoint(originLocation, entireElementMassKG, solidMassAndCenter, out x, out y, out z);

                            computedMassKG = entireElementMassKG;
                            gravityPoint = new XYZ(x, y, z);
                        }
                    }
                    else if (elementSolidsFound == 0)
                    {
                        // Solids that all have zero volume are reported as NoSolids, the same as
                        // an element with no solid list at all, handled below.
                        if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 && _elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                        {
                            elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                _elementIdParentIdDictionary[e.Id.IntegerValue],
                                e, GravityPointMissinCommponent.NoSolids));
                        }
                        else
                        {
                            elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                                null, e, GravityPointMissinCommponent.NoSolids));
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                if (_elementIdParentIdDictionary != null && _elementIdParentIdDictionary.Count > 0 && _elementIdParentIdDictionary.ContainsKey(e.Id.IntegerValue))
                {
                    elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                        _elementIdParentIdDictionary[e.Id.IntegerValue],
                        e, GravityPointMissinCommponent.NoSolids));
                }
                else
                {
                    elementsWhichDoNotHaveUnitWeightOrMaterial.Add(new Tuple<ElementId, Element, GravityPointMissinCommponent>(
                        null, e, GravityPointMissinCommponent.NoSolids));
                }
            }
        }

        /// <summary>
        /// Mass-weighted mean of the centroids; each axis is Σ(mass × (centre − origin)) / total
        /// mass. Example on X: 10 kg at x = 0 and 30 kg at x = 4 with origin 0 gives (0 + 120) / 40
        /// = 3. The result is relative to the origin, and all callers pass (0,0,0). Callers only
        /// call this with a total mass above zero, so there is no division by zero.
        /// </summary>
        private void CalculateXYZForSolidFromLocationPoint(XYZ origintLocation, double entireElementMassKG,
               List<Tuple<double, XYZ>> solidsMassAndCenter,
               out double x, out double y, out double z)
        {
            double innerX = 0.0;
            foreach (Tuple<double, XYZ> solidMassAndCenter in solidsMassAndCenter)
            {
                innerX = innerX + (solidMassAndCenter.Item1 * (solidMassAndCenter.Item2.X - origintLocation.X));
            }

            x = innerX / entireElementMassKG;
            double innerY = 0.0;
            foreach (Tuple<double, XYZ> solidMassAndCenter in solidsMassAndCenter)
            {
                innerY = innerY + (solidMassAndCenter.Item1 * (solidMassAndCenter.Item2.Y - origintLocation.Y));
            }

            y = innerY / entireElementMassKG;
            double innerZ = 0.0;
            foreach (Tuple<double, XYZ> solidMassAndCenter in solidsMassAndCenter)
            {
                innerZ = innerZ + (solidMassAndCenter.Item1 * (solidMassAndCenter.Item2.Z - origintLocation.Z));
            }

            z = innerZ / entireElementMassKG;
        }

        /// <summary>
        /// Takes the density from the first face whose material yields a usable density and applies
        /// it to the whole solid: massKG is density in kg/m³ times the volume in m³, which is also
        /// added to entireElementMassKG, and massCalculated is set. Example: 2400 kg/m³ and 0.5 m³
        /// give 1200 kg. When no face succeeds, solidMissingComponent holds the reason and the
        /// other outputs are left untouched.
        /// </summary>
        private void CalculateMassForSolidFromFirstFaceAndItsMass(ref double entireElementMassKG, Solid s,
            ref bool massCalculated, ref double massKG, ref GravityPointMissinCommponent solidMissingComponent, Element e)
        {
            List<Face> faceList = FaceUtils.GetFacesAll(s);
            if (faceList != null && faceList.Count > 0)
            {
                foreach (Face face in faceList)
                {
                    try
                    {
                        if (face.MaterialElementId != null)
                        {
                            Element m = CollectorUtils.GetElement(e.Document, face.MaterialElementId);
                            if (m != null)
                            {
                                bool structuralDensity = false;
                                bool unitWeightDensity = false;

                                // The flags record which density source was found, so the value
                                // can be converted correctly in the next step.
                                Parameter density = GetMaterialDensityParameter(e, m, ref structuralDensity, ref unitWeightDensity);

                                if (density != null)
                                {
                                    double densityValue = GetMaterialDensityValue(density, structuralDensity, unitWeightDensity);

                                    // A density below 0.00001 counts as zero and the next face is
                                    // tried; a later face without material does not overwrite this
                                    // reason, since Material is only set over None.
                                    if (densityValue < 0.00001)
                                    {
                                        solidMissingComponent = GravityPointMissinCommponent.UnitWeightIsZero;
                                        continue;
                                    }

                                    // The volume is converted from internal units to cubic metres
                                    // before it is multiplied by the density.
                                    massKG = (densityValue) * MyUnit.CovertFromAPI(DisplayUnitType.DUT_CUBIC_METERS, s.Volume);

                                    entireElementMassKG = entireElementMassKG + massKG;
                                    massCalculated = true;
                                    solidMissingComponent = GravityPointMissinCommponent.None;

                                    // One density per solid, even when its faces carry several
                                    // materials.
                                    break;
                                }
                                else
                                {
                                    solidMissingComponent = GravityPointMissinCommponent.UnitWeight;
                                }
                            }
                            else
                            {
                                // Material is set only when no other reason was found yet, so
                                // UnitWeight or UnitWeightIsZero from an earlier face wins.
                                if (solidMissingComponent == GravityPointMissinCommponent.None)
                                {
                                    solidMissingComponent = GravityPointMissinCommponent.Material;
                                }
                            }
                        }
                        else
                        {
                            if (solidMissingComponent == GravityPointMissinCommponent.None)
                            {
                                solidMissingComponent = GravityPointMissinCommponent.Material;
                            }
                        }
                    }
                    catch
                    { }
                }

                return;
            }
            else
            {
                // A solid without faces is reported as missing its material.
                solidMissingComponent = GravityPointMissinCommponent.Material;
            }
        }

        /// <summary>
        /// Converts the chosen density parameter to kilograms per cubic metre. Structural density
        /// is converted directly. Unit weight is converted to kN/m³ and then divided by 0.01, so 24
        /// kN/m³ becomes 2400. With neither flag set, the raw internal value is returned.
        /// </summary>
        public static double GetMaterialDensityValue(Parameter materialDensityParameter, bool structuralDensity, bool unitWeightDensity)
        {
            double materialDensity = materialDensityParameter.AsDouble();

            if (structuralDensity)
            {
                materialDensity = MyUnit.CovertFromAPI(DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, materialDensity);
            }
            else if (unitWeightDensity)
            {
                materialDensity = MyUnit.CovertFromAPI(DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER, materialDensity);
                materialDensity = materialDensity / 0.01;
            }

            return materialDensity;
        }

        /// <summary>
        /// Prefers the structural asset's density. A value below 0.0001 is treated as absent, and
        /// then the material's unit weight parameter is used, with unitWeightDensity set even when
        /// that lookup returns null. A material that is not a Material yields no structural
        /// parameter and falls through to the unit weight branch.
        /// </summary>
        public static Parameter GetMaterialDensityParameter(Element e, Element material, ref bool structuralDensity, ref bool unitWeightDensity)
        {
            Parameter densityParameter = GetDensityParameterForMaterial(e.Document, material as Material);

            if (densityParameter != null && densityParameter.AsDouble() < 0.0001)
            {
                densityParameter = null;
            }
            else if (densityParameter != null && densityParameter.AsDouble() > 0.0001)
            {
                structuralDensity = true;
            }

            if (densityParameter == null)
            {
                // A null return here is what the caller reports as UnitWeight.
                densityParameter = ParameterUtils.GetParameter(material, BuiltInParameter.PHY_MATERIAL_PARAM_UNIT_WEIGHTDENSITY);
                unitWeightDensity = true;
            }

            return densityParameter;
        }

        /// <summary>
        /// Reads the density parameter of the material's structural asset. Returns null when the
        /// asset id, the asset element or the parameter is missing, or when anything throws, for
        /// example a null material.
        /// </summary>
        public static Parameter GetDensityParameterForMaterial(Document document, Autodesk.Revit.DB.Material layerMaterial)
        {
            Parameter p = null;
            try
            {
                ElementId structuralAssetId = layerMaterial.StructuralAssetId;

                if (structuralAssetId != null)
                {
                    Element materialElement = CollectorUtils.GetElement(document, structuralAssetId);
                    if (materialElement != null)
                    {
                        PropertySetElement psElement = materialElement as PropertySetElement;

                        if (psElement != null)
                        {
                            p = ParameterUtils.GetParameter(psElement, BuiltInParameter.PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY);
                        }
                    }
                }
            }
            catch { }

            return p;
        }
        #endregion

        /// <summary>
        /// Weighs one assembly: expands its members, removes old markers, computes one
        /// mass-weighted point over the members (parts rather than their hosts), writes element and
        /// assembly masses, and can create or move a marker and align it with the assembly. Returns
        /// the weight from GetWeight, or 0.0 when no point was made. The out tuple pairs the
        /// assembly with its problem list.
        /// </summary>
        public static double CalculateAssemblyMass(AssemblyInstance assembly, Element mainElement, ref List<Element> assemblyMembers, UIApplication uiApp, out Tuple<AssemblyInstance, List<Tuple<ElementId, Element, GravityPointMissinCommponent>>> result,
            List<View> allNotFrontViews, bool createGravityPoint, string elementMassParameterName = "Element Mass", string assemblyMassParameterName = "Assembly Mass",
            bool hide = true, bool deleteGravityPoint = true, bool moveGravityPoint = false, Func<Element, FamilyInstance> addGravityPointFromSmartDetails = null,
            Predicate<Element> allowMassCalculation = null)
        {
            // A missing predicate admits every member.
            if (allowMassCalculation == null)
            {
                allowMassCalculation = x => true;
            }
            // Moving takes precedence: with moveGravityPoint set, no new marker is created.
            if (moveGravityPoint)
            {
                createGravityPoint = false;
            }

            var calculateGravityCenter = createGravityPoint || moveGravityPoint;

            result = null;

            try
            {
                string libraryLocation = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem,
                           ConfigAppDomain.GetComponentLibaryPathToMetricOrImperial(), true);

                // A fresh manager, so _parentsId is empty and the assembly expands. It is never
                // given document information, so centroids here are used without any link
                // transform.
                GravityPointManager gravityManager = new GravityPointManager(uiApp, "", true, libraryLocation);
                gravityManager.GravityPointCalculationRequired = calculateGravityCenter;

                ElementId assemblyInstanceParentId = null;
                Element assemblyInstanceParentElement = null;

                List<Element> assemblyElements = gravityManager.GetAllAssemblyElements(assembly,
                    ref assemblyInstanceParentId, ref assemblyInstanceParentElement);
                // The predicate filter runs before old markers are deleted and before any
                // weighing.
                assemblyElements.RemoveAll(x => !allowMassCalculation(x));

                // Old markers are removed from assemblyElements before weighing, so they add no
                // mass.
                DeleteGravityPoint(assemblyMembers, uiApp, deleteGravityPoint, assemblyElements);

                // Parent mapping uses the same part-filtered list as the weighing, so every
                // problem row points at the assembly.
                gravityManager.AddToParentElementDictionay(FilterOutHostObjectIfHasParts(assemblyElements), assemblyInstanceParentId);

                if (assemblyElements != null && assemblyElements.Count > 0)
                {
                    XYZ gravityPoint = null;
                    double totalMassKg = 0.0;
                    XYZ originLocation = XYZ.Zero;

                    List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                        new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

                    // The out tuple wraps the same list object the computation below appends to,
                    // so the caller sees every recorded problem; it stays null when the assembly
                    // has no weighable members.
                    result = new Tuple<AssemblyInstance, List<Tuple<ElementId, Element, GravityPointMissinCommponent>>>(assembly, elementsWhichDoNotHaveUnitWeightOrMaterial);

                    // Hosts whose parts are also members are left out here, so their volume is not
                    // weighed again alongside the parts.
                    gravityManager.ComputeOneGravityPointForAllElements(FilterOutHostObjectIfHasParts(assemblyElements), ref gravityPoint, originLocation,
                        ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg);

                    // Every member, hosts included, gets its own mass in elementMassParameterName,
                    // each computed by a separate manager.
                    foreach (Element element in assemblyElements)
                    {
                        CalculateAndSetElementMass(uiApp, calculateGravityCenter, elementMassParameterName, element);
                    }

                    if (gravityPoint != null)
                    {
                        ElementsPointDouble calcPoint = new ElementsPointDouble(gravityPoint, new List<Element>() { assemblyInstanceParentElement }
                        , totalMassKg);

                        // A second manager, pointed at the configured library path, loads the
                        // marker type and places the marker.
                        if (createGravityPoint)
                        {
                            GravityPointManager gravityPointManager = new GravityPointManager(uiApp, "", true, ConfigAppDomain.GetComponentLibaryPathToMetricOrImperial()) { SelectedElements = new List<Element>() { assembly } };
                            if (gravityPointManager.CheckIfAnyGenericFamilyIsAvailableForInsertionAsGravityPoint())
                            {
                                gravityPointManager.FillAllDocumentsInformation();
                                FamilyInstance gravityPoint1 = null;
                                // A callback may supply an existing marker for mainElement, which
                                // is then moved to the new point; only when it returns null is a
                                // new marker inserted.
                                if (addGravityPointFromSmartDetails != null)
                                {
                                    gravityPoint1 = addGravityPointFromSmartDetails(mainElement);
                                    if (gravityPoint1 == null)
                                    {
                                        gravityPoint1 = gravityPointManager.InsertGravityPointFromPointAndDouble(calcPoint);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            LocationUtils.GetLocationPoint(gravityPoint1).Point = gravityPoint;
                                        }
                                        catch { }
                                    }
                                }
                                else
                                {
                                    gravityPoint1 = gravityPointManager.InsertGravityPointFromPointAndDouble(calcPoint);
                                }

                                if (gravityPoint1 != null)
                                {
                                    // The marker joins the assembly, so later runs find it among
                                    // the members and DeleteGravityPoint can remove it.
                                    AssemblyUtils.AddMember(ref assembly, gravityPoint1);

                                    if (hide)
                                    {
                                        try
                                        {
                                            // The marker is hidden in each given view; an
                                            // exception in one view stops the views after it.
                                            allNotFrontViews.ForEach(x => ViewUtils.HideElement(x, gravityPoint1));
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }

                        // Moves the first marker in assemblyMembers. When deleteGravityPoint is
                        // also true, DeleteGravityPoint has already taken the markers out of that
                        // list, so nothing moves.
                        if (moveGravityPoint)
                        {
                            MoveGravityPoint(assemblyMembers, gravityPoint);
                        }

                        // Runs even without create or move, aligning any marker already among the
                        // members with the assembly's axes.
                        RotateGravityPoint(assembly);

                        // The weight parameter name is empty, so only the mass parameter named
                        // assemblyMassParameterName is written.
                        gravityManager.SetWeightParameter(assembly, calcPoint.GetWeight(), calcPoint.Value, String.Empty, assemblyMassParameterName);

                        // Only with the default name do the assembly's element-mass parameter,
                        // mainElement and every member also receive the assembly mass.
                        if (assemblyMassParameterName == "Assembly Mass")
                        {
                            gravityManager.SetWeightParameter(assembly, calcPoint.GetWeight(),
                            calcPoint.Value, string.Empty, elementMassParameterName);
                            gravityManager.SetWeightParameter(mainElement, calcPoint.GetWeight(), calcPoint.Value, string.Empty,
                            assemblyMassParameterName);

                            foreach (Element el in assemblyElements)
                            {
                                gravityManager.SetWeightParameter(el, calcPoint.GetWeight(), calcPoint.Value, string.Empty,
                                    assemblyMassParameterName);
                            }
                        }
                        return calcPoint.GetWeight();
                    }
                }
            }
            catch
            {
            }

            // 0.0 means no members, no point, or an exception; the out tuple may still hold
            // problems in that case.
            return 0.0;
        }

        /// <summary>
        /// Aligns the first marker among the assembly's members with the assembly's coordinate
        /// system, rotating about the marker's location point from its current hand, facing and
        /// cross-product axes to the basis of the assembly transform. Does nothing when there is no
        /// marker or on exception.
        /// </summary>
        private static void RotateGravityPoint(AssemblyInstance assembly)
        {
            try
            {
                if (assembly != null)
                {
                    var gps = FindGravityPoints(AssemblyUtils.GetMembers(assembly));
                    if (gps.Any())
                    {
                        FamilyInstance gp = gps.First() as FamilyInstance;

                        if (gp != null)
                        {
                            DocumentRefreshUtils.RegenerateDocument(assembly.Document);
                            DocumentRefreshUtils.RegenerateDocument(assembly.Document);

                            XYZ VectorX = gp.HandOrientation;

                            XYZ VectorY = gp.FacingOrientation;

                            // Z is taken as X × Y, giving a right-handed frame from the marker's
                            // two orientations.
                            XYZ VectorZ = VectorX.CrossProduct(VectorY);

                            var xx = assembly.GetTransform();
                            TransformUtils.RotateToXYZPlane(gp, VectorX, VectorY, VectorZ,
                                xx.BasisX, xx.BasisY, xx.BasisZ, LocationUtils.GetLocationPointPoint(gp));
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Places the first marker found in assemblyMembers at the new point; without a marker, or
        /// on exception, nothing changes.
        /// </summary>
        private static void MoveGravityPoint(List<Element> assemblyMembers, XYZ assemblyGravityPoint)
        {
            try
            {
                var gps = FindGravityPoints(assemblyMembers);
                if (gps.Any())
                {
                    Element gp = gps.First();

                    LocationUtils.GetLocationPoint(gp).Point = assemblyGravityPoint;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes marker instances from both lists and deletes those found among the assembly
        /// elements, so that old markers are neither weighed nor left behind. Members whose
        /// Document cannot be read are removed as stale.
        /// </summary>
        private static void DeleteGravityPoint(List<Element> assemblyMembers, UIApplication uiApp, bool deleteGravityPoint, List<Element> assemblyElements)
        {
            // With the flag off, old markers stay in the lists and are weighed like any member.
            if (deleteGravityPoint)
            {
                try
                {
                    try
                    {
                        List<Element> gravityPoints2 = new List<Element>();
                        List<int> del = new List<int>();

                        int i = -1;
                        foreach (Element g in assemblyMembers)
                        {
                            i++;
                            try
                            {
                                // The index is recorded instead of the element, so removal can
                                // happen after the loop.
                                Document document = g.Document;
                            }
                            catch { del.Add(i); }
                            try
                            {
                                if (g is FamilyInstance)
                                {
                                    // A marker is recognised only by its family name, one of the
                                    // two marker family names that
                                    // CheckIfAnyGenericFamilyIsAvailableForInsertionAsGravityPoint
                                    // loads.
                                    if (((FamilyInstance)g).Symbol.Family.Name == "I_Gravity_Center" || ((FamilyInstance)g).Symbol.Family.Name == "M_Gravity_Center")
                                    {
                                        gravityPoints2.Add(g);
                                    }
                                }
                            }
                            catch { }
                        }

                        // Removing from the highest index down keeps the lower indices valid: with
                        // del = [1, 3], index 3 goes first, then index 1.
                        for (int k = del.Count - 1; k >= 0; k--)
                        {
                            assemblyMembers.RemoveAt(del[k]);
                        }

                        assemblyMembers.RemoveAll(x => gravityPoints2.Any(y => y.Id == x.Id));
                    }
                    catch { }

                    // Markers are found again in assemblyElements, which is a separate list from
                    // assemblyMembers.
                    var gravityPoints = FindGravityPoints(assemblyElements);

                    assemblyElements.RemoveAll(x => gravityPoints.Any(y => y.Id == x.Id));
                    // Only markers found in assemblyElements are deleted from the document; those
                    // found only in assemblyMembers just leave that list.
                    DocumentUtils.DeleteElements(gravityPoints, uiApp.ActiveUIDocument.Document);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the family instances of the metric or imperial marker family, matched by family
        /// name, in list order.
        /// </summary>
        private static List<Element> FindGravityPoints(List<Element> assemblyElements)
        {
            var gravityPoints = assemblyElements.FindAll(x =>
            {
                if (x is FamilyInstance)
                {
                    return ((FamilyInstance)x).Symbol.Family.Name == "I_Gravity_Center" || ((FamilyInstance)x).Symbol.Family.Name == "M_Gravity_Center";
                }

                return false;
            });
            return gravityPoints;
        }

        /// <summary>
        /// When the list holds parts and at least one host object, returns a copy without the hosts
        /// of those parts. Example: [wall W, part P1, part P2 of W, beam B] gives [P1, P2, B],
        /// while a host object without parts stays. Otherwise, or on exception, the original list
        /// is returned.
        /// </summary>
        private static List<Element> FilterOutHostObjectIfHasParts(List<Element> assemblyElements)
        {
            try
            {
                if (assemblyElements.Any(x => x is Part))
                {
                    var assemblyElementsWallsOnly = assemblyElements.FindAll(x => x is HostObject);

                    if (assemblyElementsWallsOnly.Any())
                    {
                        List<Element> newAssemblyElementsWithoutHostObjects = new List<Element>();
                        newAssemblyElementsWithoutHostObjects.AddRange(assemblyElements);

                        foreach (var ele in assemblyElements.FindAll(x => x is Part))
                        {
                            // Removal is by the parent's id, so a host is removed once per part
                            // but only the first removal changes the list.
                            var partHost = PartUtilities.GetPartParent(ele as Part);
                            if (partHost != null)
                            {
                                newAssemblyElementsWithoutHostObjects.RemoveAll(x => x.Id == partHost.Id);
                            }
                        }

                        return newAssemblyElementsWithoutHostObjects;
                    }
                }
            }
            catch
            { }

            return assemblyElements;
        }

        /// <summary>
        /// Weighs a single element with a throwaway manager and writes its mass to
        /// elementMassParameterName; the weight name is empty. When the element cannot be weighed,
        /// totalMassKg2 stays 0.0 and that mass is written.
        /// </summary>
        private static void CalculateAndSetElementMass(UIApplication uiApp, bool createGravityPoint, string elementMassParameterName, Element assemblyElement)
        {
            XYZ gravityPoint2 = null;
            XYZ originLocation = XYZ.Zero;
            double totalMassKg2 = 0.0;

            // The empty library path is enough, since this manager only computes and places
            // nothing.
            GravityPointManager functionalityInstance = new GravityPointManager(uiApp, "", true, "");
            functionalityInstance.GravityPointCalculationRequired = createGravityPoint;

            List<Tuple<ElementId, Element, GravityPointMissinCommponent>> elementsWhichDoNotHaveUnitWeightOrMaterial =
                new List<Tuple<ElementId, Element, GravityPointMissinCommponent>>();

            // Problems are collected into a local list and dropped; with a fresh manager they
            // would carry no parent id.
            functionalityInstance.ComputeOneGravityPointForAllElements(new List<Element>() { assemblyElement }, ref gravityPoint2, originLocation,
                ref elementsWhichDoNotHaveUnitWeightOrMaterial, ref totalMassKg2);

            ElementsPointDouble calcPoint = new ElementsPointDouble(gravityPoint2, new List<Element>() { assemblyElement }, totalMassKg2);

            functionalityInstance.SetWeightParameter(assemblyElement, calcPoint.GetWeight(), calcPoint.Value, String.Empty, elementMassParameterName);
        }

        /// <summary>
        /// Returns a purely geometric centre per element: the centroid of its single solid that has
        /// volume, surface area and edges, with no density weighting or link transform. Elements
        /// with any other count of such solids, or whose centroid fails, get a line in logMessage
        /// instead. An exception outside the per-element handling shows a message box and returns
        /// null.
        /// </summary>
        public static Dictionary<Element, XYZ> GetLocationPointForGravityCenter(List<Element> elements, ref string logMessage)
        {
            try
            {
                Dictionary<Element, XYZ> locationPointForElements = new Dictionary<Element, XYZ>();

                foreach (Element e in elements)
                {
                    List<Solid> solids = SolidUtilities.GetSolids(e);

                    List<Solid> solidsWithFaceAndEdges = new List<Solid>();

                    if (solids != null)
                    {
                        foreach (Solid s in solids)
                        {
                            try
                            {
                                // A solid that throws during this check is skipped rather than
                                // failing the element.
                                if (s != null && s.SurfaceArea > 0 && s.Volume > 0 && s.Edges != null && s.Edges.Size > 0)
                                {
                                    solidsWithFaceAndEdges.Add(s);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    if (solidsWithFaceAndEdges != null && solidsWithFaceAndEdges.Count == 1)
                    {
                        try
                        {
                            XYZ centroid = solidsWithFaceAndEdges[0].ComputeCentroid();
                            if (centroid != null)
                            {
                                // A repeated element keeps its first centroid.
                                if (!locationPointForElements.ContainsKey(e))
                                {
                                    locationPointForElements.Add(e, centroid);
                                }
                            }
                            else
                            {
                                logMessage += " - " + String.Format(Localization.GetString("messageGravityCenterNotCalculated"), e.Id.IntegerValue.ToString(), e.Name) + ";\n";
                            }
                        }
                        catch (Exception exc)
                        {
                            logMessage += " - " + String.Format(Localization.GetString("messageErrorWhileCalculatingGravityCenter"), e.Id.IntegerValue.ToString(), e.Name, exc.Message) + ";\n";
                        }
                    }
                    else
                    {
                        // A null solid list gets the without-solids message; any other count of
                        // qualifying solids gets the solid-count message.
                        if (solids == null)
                        {
                            logMessage += " - " + String.Format(Localization.GetString("messageElementWithoutSolids"), e.Id.IntegerValue.ToString(), e.Name) + ";\n";
                        }
                        else
                        {
                            logMessage += " - " + String.Format(Localization.GetString("messageElementSolidCountToBig"), e.Id.IntegerValue.ToString(), e.Name) + ";\n";
                        }
                    }
                }

                return locationPointForElements;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return null;
        }
    }
}
