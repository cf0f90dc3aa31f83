/*
 * Keeps one opening element (oElement) paired with the window or door it is cut for
 * (CuttingElement) and the wall or beam that holds it (HostElement), and keeps the opening in step
 * with that element. For walls, FindStructuralChanges calls DefineStructuralChange to compare the
 * opening with its cutting element and store a verdict in PairStateType.
 * InsertUpdateStructuralOpening then acts on that verdict: it places a new opening, or it deletes,
 * moves, resizes or re-hosts the existing one through UpdateStructuralPair and the Fix methods.
 * For beams, AddOpeningInStructuralFraming intersects the cutting element's location line with the
 * beam, derives sizes from the two hit points and places a face-based opening. Most steps catch
 * their own exceptions and report failure only through a null element, a false return or an
 * unchanged state.
 */
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.HelperClasses;
using GalleTor.Revit.Extentions.CutOpening.Interfaces;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Private fields are not written by XmlSerializer, so this selection flag stays in memory
        /// only.
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// The live Revit opening instance. It is excluded from XML, so after loading it must be
        /// resolved again from GUID or Id before the change methods can work.
        /// </summary>
        [XmlIgnore]
        public Element oElement;
        [XmlIgnore]
        public bool changedInSession = false;

        /// <summary>
        /// Backing store for OpeningStatus. AddOpeningInStructuralFraming compares it with
        /// OpeningType.Exported to choose the insertion point.
        /// </summary>
        private OpeningType _openingStatus;

        private List<ElementChangeType> _changeTypes = new List<ElementChangeType>();

        /// <summary>
        /// Public fields without XmlIgnore, like this one and those below, are written by
        /// XmlSerializer together with the pair.
        /// </summary>
        public bool LockOpeningShape = false;

        public ParameterInfoBase MarkingParameter;
        public ParameterInfoBase ElevationParameter;
        public ParameterInfoBase ShapeParameter;

        public double CutOffset = 0;
        public double AdditionalTopCutOffset = 0;
        public double AdditionalBottomCutOffset = 0;

        /// <summary>
        /// Backing store for InsertedPoint. When the status is Exported, this point replaces the
        /// computed beam intersection point.
        /// </summary>
        private XYZPoint _insertedPoint = null;
        /// <summary>
        /// Backing store for CalculatedInsertPoint. The framing path sets it on every pass,
        /// including dummy passes.
        /// </summary>
        private XYZPoint _calculatedInsertPoint = null;

        /// <summary>
        /// Dim1 is treated as the height and Dim2 as the width. PrecalculateInitialDimmensionsData
        /// halves both to get half-sizes.
        /// </summary>
        public DimensionsInfo Dimentions;
        public DimensionsInfo InsertedDimentions;

        public XYZPoint WidthVector;
        public XYZPoint HeightVector;

        public string LevelName;
        public double LevelElementElevetion;
        public string PairGuid;
        public HostElement HostElement;
        private List<CuttingElement> _cuttingElements = new List<CuttingElement>();

        private List<ElementPair> _subPairs = new List<ElementPair>();

        /// <summary>
        /// Runtime-only join settings and outline. XmlIgnore keeps them out of the persisted data.
        /// </summary>
        [XmlIgnore]
        public JoineryData JoinerySettings;
        
        [XmlIgnore]
        public Outline OpeningOutlineForJoin;

        private ExcludeCategory _excludeCategory = ExcludeCategory.Other;
        private ExcludeReason _excludeReason = ExcludeReason.Unknown;

        /// <summary>
        /// Overload for an ElementInfoCS wrapper. A null wrapper, a null inner element or any
        /// exception gives false.
        /// </summary>
        public static bool IsWindowDoor(ElementInfoCS elementInfo)
        {
            try
            {
                if (elementInfo != null && elementInfo.Element != null)
                {
                    return IsWindowDoor(elementInfo.Element);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the element's category id is listed in
        /// GlobalParametersOpenings.StructuralOpeningCategories. A null element, a null category or
        /// a thrown exception gives false.
        /// </summary>
        public static bool IsWindowDoor(Element element)
        {
            try
            {
                if (element != null && element.Category != null)
                {
                    if (GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                        return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public void FindStructuralChanges(CutDocumentManager docManager)
        {
            // Pairs in the Add state are skipped, so an insertion that is still pending is not
            // overwritten by a change verdict.
            if (docManager != null && this.PairStateType != ElementChangeType.Add)
                this.PairStateType = DefineStructuralChange(docManager);
        }

        /// <summary>
        /// Builds the verdict step by step. A missing link instance or a missing cutting element
        /// returns at once. A failed opening check sets ChangeDimension. A host mismatch overrides
        /// it with ChangeHost. A wrong position turns ChangeDimension into ChangePositionSize, or
        /// otherwise gives ChangePosition. Example: wrong size and wrong place gives
        /// ChangePositionSize. Any exception returns whatever result held at that moment.
        /// </summary>
        public ElementChangeType DefineStructuralChange(CutDocumentManager docManager)
        {
            ElementChangeType result = ElementChangeType.None;

            try
            {
                if (oElement != null)
                {
                    Instance instance = null;
                    // A non-blank LinkedDocInstancesGUID means the cutting element lives in a
                    // linked file, so its link instance is needed both to detect deletion and for
                    // the transform used further down.
                    if (!String.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                    {
                        instance = docManager.GetRVTInstanceForCuttingElement(this) as Instance;
                        if (instance == null)
                            return ElementChangeType.DeletedLinkedFileInstance;
                    }

                    if (CuttingElement.oElement == null)
                        return ElementChangeType.DeletedLinkedWindow;

                    Element win = CuttingElement.oElement;

                    // CheckIfExistsGoodOpening expects a list of candidates, so the single opening
                    // is wrapped in a one-item list.
                    List<Element> temp = new List<Element>();
                    temp.Add(oElement);
                    bool allRight = CommonOpening.CheckIfExistsGoodOpening(win, temp);

                    if (!allRight)
                        result = ElementChangeType.ChangeDimension;

                    if (HostElement.oElement != null)
                    {
                        ElementInfoCS openingHostData = ElementInfoCS.GetHostData(oElement);

                        // UniqueIds are compared after lower-casing, so two ids that differ only
                        // by letter case count as the same host.
                        if (openingHostData != null && openingHostData.HostElement != null &&
                            HostElement.oElement != null &&
                            openingHostData.HostElement.UniqueId.ToLower() != HostElement.oElement.UniqueId.ToLower())
                        {
                            result = ElementChangeType.ChangeHost;
                        }
                        else
                        {
                            XYZ locationPoint = LocationUtils.GetLocationPointPoint(CuttingElement.oElement);
                            // The cutting element's location comes from the linked file's
                            // coordinates. The link instance transform maps it into the host
                            // document before it is compared with the opening.
                            XYZ transformedLocationPoint = instance != null ? instance.GetTransform().OfPoint(locationPoint) : locationPoint;

                            XYZ moveVector;
                            bool valid = IsValidPosition(oElement, transformedLocationPoint, HostElement.oElement as Wall, out moveVector);
                            if (!valid)
                            {
                                if (result == ElementChangeType.ChangeDimension)
                                    result = ElementChangeType.ChangePositionSize;
                                else
                                    result = ElementChangeType.ChangePosition;
                            }
                        }
                    }
                    else
                    {
                        // When the stored host no longer resolves, the verdict depends on whether
                        // any wall still fits the cutting element. If one does, the result is
                        // ChangeHost; if none does, it is Delete. This replaces any earlier
                        // ChangeDimension result.
                        var possibleHosts = ModelDataAnalyzer.FindValidWallsForCuttingWindow(docManager.CurrentProjectDocument, CuttingElement.oElement, instance);
                        if (!CollectionUtils.IsNullOrEmptyIList(possibleHosts))
                            result = ElementChangeType.ChangeHost;
                        else
                            result = ElementChangeType.Delete;
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Dispatches on PairStateType. Add tries to insert a new opening and, on success, resets
        /// the state to None and copies the new element's UniqueId and Id into GUID and Id. None
        /// and INVALID do nothing. Every other state goes to UpdateStructuralPair and is reported
        /// as Updated with a true return, whatever that update achieved.
        /// </summary>
        public bool InsertUpdateStructuralOpening(CutDocumentManager cutDocumentManager, FamilySymbol openingFs, ref ElementChangeTypeResult changeResult)
        {
            if (cutDocumentManager != null && this.PairStateType != ElementChangeType.None)
            {
                switch (this.PairStateType)
                {
                    case ElementChangeType.Add:
                        try
                        {
                            // If the category check fails, the break skips insertion, so the
                            // method returns false and the state stays Add.
                            if (openingFs != null && openingFs.Category.Id.IntegerValue != this.CuttingElement.Category.Id)
                                break;
                        }
                        catch (Exception)
                        {
                        }

                        this.AddStructuralOpening(cutDocumentManager, openingFs);
                        // A null oElement here means insertion failed. The state stays Add and the
                        // method returns false, so a later call can try again.
                        if (oElement != null)
                        {
                            this.PairStateType = ElementChangeType.None;
                            changeResult = ElementChangeTypeResult.Inserted;
                            this.GUID = oElement.UniqueId;
                            this.Id = oElement.Id.IntegerValue;

                            return true;
                        }
                        break;
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                        return false;
                    default:
                        this.UpdateStructuralPair(cutDocumentManager);
                        changeResult = ElementChangeTypeResult.Updated;
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Thin wrapper that throws away the symbol name produced while choosing the type. A null
        /// symbol or an exception leaves oElement unchanged.
        /// </summary>
        public void AddStructuralOpening(CutDocumentManager cutDocumentManager, FamilySymbol openingFs)
        {
            try
            {
                if (openingFs != null)
                {
                    string s = "";
                    this.oElement = InsertStructuralOpening(cutDocumentManager, openingFs, ref s);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Places an opening in each wall that ModelDataAnalyzer finds valid for the cutting
        /// element. For each wall it picks a matching type and creates the instance inside a
        /// SubTransaction, then sets the width and height. The method returns whatever result holds
        /// after the loop, or null when there is no link instance, no host or no success.
        /// lastSymbol is passed on to CreateNewType when a new type has to be made.
        /// </summary>
        public FamilyInstance InsertStructuralOpening(CutDocumentManager cutDocumentManager, FamilySymbol openingFs, ref String lastSymbol)
        {
            FamilyInstance result = null;

            if (openingFs != null)
            {
                try
                {
                    Instance instance = null;
                    if (!String.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                    {
                        instance = cutDocumentManager.GetRVTInstanceForCuttingElement(this) as Instance;
                        if (instance == null)
                            return null;
                    }

                    var possibleHosts = ModelDataAnalyzer.FindValidWallsForCuttingWindow(cutDocumentManager.CurrentProjectDocument, CuttingElement.oElement, instance);
                    if (!CollectionUtils.IsNullOrEmptyIList(possibleHosts))
                    {
                        // Start values of 1. GetDimensions then reads the cutting element's width
                        // and height into these.
                        double width = 1;
                        double height = 1;
                        CommonOpening.GetDimensions(CuttingElement.oElement, ref width, ref height, CuttingElement.oElement.Document);
                        foreach (var host in possibleHosts)
                        {
                            try
                            {
                                FamilySymbol newFs = null;

                                // If the symbol's size parameters are instance parameters, any
                                // type will do, because the size is written onto the instance
                                // later. If they are type parameters, the type must already have
                                // the right size. It is found in the family or, failing that,
                                // created.
                                if (!CommonOpening.IsDimensionsTypeParam(openingFs))
                                {
                                    newFs = openingFs;
                                }
                                else
                                {
                                    if (CommonOpening.IsDimensionsEqual(openingFs, CuttingElement.oElement))
                                    {
                                        newFs = openingFs;
                                    }
                                    else
                                    {
                                        newFs = CommonOpening.FindFamilySymbolInFamily(openingFs.Family, width, height, cutDocumentManager.CurrentProjectDocument);
                                    }
                                }

                                if (newFs == null)
                                {
                                    CommonOpening.CreateNewType(cutDocumentManager.CurrentProjectDocument, openingFs, null, ref lastSymbol, CuttingElement.oElement, width, height, ref newFs);
                                }

                                if (newFs != null)
                                {
                                    // X and Y come from the host candidate's point. Z comes from
                                    // its AdditionalData, which is cast to XYZ here.
                                    XYZ pointToCreate = new XYZ(host.Point.X, host.Point.Y, ((XYZ)host.AdditionalData).Z);

                                    try
                                    {
                                        // The creation and the placement run in their own
                                        // sub-transaction. If either one throws, the
                                        // sub-transaction is rolled back so no half-placed
                                        // instance is left behind.
                                        SubTransaction s = new SubTransaction(cutDocumentManager.CurrentProjectDocument);
                                        s.Start();
                                        try
                                        {
                                            result = CreateFamilyInstanceUtils.NewFamilyInstance(cutDocumentManager.CurrentProjectDocument, pointToCreate, newFs, host.Element, LevelUtils.Level(host.Element), StructuralType.NonStructural); 
                                            
                                            try
                                            {
                                                // Moving by XYZ.Zero leaves the position unchanged.
                                                // The location point is then set explicitly to the
                                                // computed insertion point.
                                                ElementUtils.TransformationUtils.MoveElement(result, XYZ.Zero, true);
                                                ((LocationPoint)result.Location).Point = pointToCreate;

                                                s.Commit();
                                            }
                                            catch (Exception)
                                            {
                                                s.RollBack();
                                                // After a rollback the instance no longer exists, so
                                                // result is cleared to keep the size steps below
                                                // from running on it.
                                                result = null;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            s.RollBack();
                                        }
                                        s.Dispose();
                                        
                                        if (result != null)
                                        {
                                            try
                                            {
                                                TransformationUtils.MoveElement(result, XYZ.Zero, true);

                                                // The document is regenerated before the flips.
                                                // Calling flipFacing twice returns the instance to
                                                // its starting facing. FlipFacingIfNeeded then sets
                                                // the final facing against the host wall.
                                                cutDocumentManager.RegenerateDocument();
                                                result.flipFacing();
                                                result.flipFacing();
                                                CommonOpening.FlipFacingIfNeeded(result, host.Element as Wall);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            // The width and height read from the cutting element
                                            // are converted as lengths with MyUnit.CovertToAPI.
                                            // They are then written to the instance's
                                            // CASEWORK_HEIGHT and CASEWORK_WIDTH parameters.
                                            double currentHeightCoordinate = MyUnit.CovertToAPI(height, cutDocumentManager.CurrentProjectDocument, UnitType.UT_Length);
                                            double currentWidthCoordinate = MyUnit.CovertToAPI(width, cutDocumentManager.CurrentProjectDocument, UnitType.UT_Length);
                                            ParameterUtils.SetParameterValue(result, BuiltInParameter.CASEWORK_HEIGHT, currentHeightCoordinate);
                                            ParameterUtils.SetParameterValue(result, BuiltInParameter.CASEWORK_WIDTH, currentWidthCoordinate);
                                            try
                                            {
                                                TransformationUtils.MoveElement(result, XYZ.Zero, true);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugUtilities.DebugUtils.WriteLine(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// If the cutting element is gone, or the verdict is one of the deletion states, the
        /// opening is deleted and the state becomes Delete. Otherwise the specific repair runs.
        /// </summary>
        private void UpdateStructuralPair(CutDocumentManager cutDocumentManager)
        {
            if (this.CuttingElement.oElement == null || PairStateType == ElementChangeType.Delete || PairStateType == ElementChangeType.DeletedLinkedWindow || PairStateType == ElementChangeType.DeletedLinkedFileInstance)
            {
                DocumentUtils.DeleteElement(oElement);
                PairStateType = ElementChangeType.Delete;
            }
            else
            {
                UpdateStructuralOpening(cutDocumentManager);
            }
        }

        /// <summary>
        /// Applies the repair that matches the verdict. ChangeHostPosition, INVALID and Add fall
        /// through with no action. For ChangePositionSize the size is fixed before the position.
        /// Exceptions thrown by the Fix methods, such as a non-family opening, are swallowed here.
        /// </summary>
        private void UpdateStructuralOpening(CutDocumentManager cutDocumentManager)
        {
            try
            {
                FamilySymbol familySymbol;
                switch (PairStateType)
                {
                    case ElementChangeType.ChangePosition:
                        FixPosition(cutDocumentManager);
                        break;
                    case ElementChangeType.ChangeDimension:
                        FixDimension(oElement, CuttingElement.oElement);
                        break;
                    case ElementChangeType.ChangeHostPosition:
                    case ElementChangeType.INVALID:
                    case ElementChangeType.Add:
                        break;
                    case ElementChangeType.ChangeHost:
                        // Re-hosting keeps the opening's current type. It deletes the old instance
                        // and inserts a new one through InsertStructuralOpening, so the pair's
                        // GUID, Id and HostElement must be refreshed from the new instance.
                        familySymbol = (oElement as FamilyInstance).Symbol;
                        if (familySymbol == null)
                            break;

                        DocumentUtils.DeleteElement(oElement);
                        oElement = null;
                        try
                        {
                            string s = "";
                            oElement = InsertStructuralOpening(cutDocumentManager, familySymbol, ref s);
                            // If reinsertion fails, oElement stays null while GUID and Id still
                            // hold the values of the deleted instance.
                            if (oElement != null)
                            {
                                this.GUID = oElement.UniqueId;
                                this.Id = oElement.Id.IntegerValue;

                                ElementInfoCS openingHostData = ElementInfoCS.GetHostData(oElement);
                                if (openingHostData != null && openingHostData.HostElement != null)
                                {
                                    this.HostElement = new HostElement(openingHostData.HostElement);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case ElementChangeType.ChangePositionSize:
                        FixDimension(oElement, CuttingElement.oElement);
                        FixPosition(cutDocumentManager);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Compares the opening with the cutting element's location, mapped through the link
        /// transform when the element is linked. The opening is moved by the vector that
        /// IsValidPosition returns. The method returns true only when a move was needed and
        /// MoveElement reported success. A missing link instance marks the state
        /// DeletedLinkedFileInstance.
        /// </summary>
        private bool FixPosition(CutDocumentManager cutDocumentManager)
        {
            bool result = false;
            try
            {
                Instance instance = null;
                if (!String.IsNullOrWhiteSpace(CuttingElement.LinkedDocInstancesGUID))
                {
                    instance = cutDocumentManager.GetRVTInstanceForCuttingElement(this) as Instance;
                    if (instance == null)
                        PairStateType = ElementChangeType.DeletedLinkedFileInstance;
                }

                XYZ locationPoint = LocationUtils.GetLocationPointPoint(CuttingElement.oElement);
                XYZ transformedLocationPoint = instance != null ? instance.GetTransform().OfPoint(locationPoint) : locationPoint;

                XYZ moveVector;
                bool valid = IsValidPosition(oElement, transformedLocationPoint, HostElement.oElement as Wall, out moveVector);
                if (!valid)
                {
                    if (TransformationUtils.MoveElement(oElement, moveVector, true))
                        result = true;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Reads the target size from the window and the current size from the opening. With
        /// instance size parameters it writes both values and always returns true. With type size
        /// parameters it returns true when both sizes already match within DoubleUtilities
        /// tolerance. Otherwise it switches the instance to a family type of the right size, found
        /// or newly created. It returns false when no type is available or the switch throws.
        /// </summary>
        private bool FixDimension(Element opening, Element window)
        {
            double width = 0;
            double height = 0;
            CommonOpening.GetDimensions(window, ref width, ref height, opening.Document);

            double currentWidth = 0;
            double currentHeight = 0;
            CommonOpening.GetDimensions(opening, ref currentWidth, ref currentHeight, opening.Document);

            FamilySymbol existingFS = null;
            if (!CommonOpening.IsDimensionsTypeParam((opening as FamilyInstance).Symbol))
            {
                existingFS = (opening as FamilyInstance).Symbol;

                double currentHeightCoordinate = MyUnit.CovertToAPI(height, opening.Document, UnitType.UT_Length);
                double currentWidthCoordinate = MyUnit.CovertToAPI(width, opening.Document, UnitType.UT_Length);

                ParameterUtils.SetParameterValue(opening, BuiltInParameter.CASEWORK_HEIGHT, currentHeightCoordinate);
                ParameterUtils.SetParameterValue(opening, BuiltInParameter.CASEWORK_WIDTH, currentWidthCoordinate);

                return true;
            }
            else
            {
                if (DoubleUtilities.IsDoublesEqual(width, currentWidth) && DoubleUtilities.IsDoublesEqual(height, currentHeight))
                    return true;

                existingFS = CommonOpening.FindFamilySymbolInFamily((opening as FamilyInstance).Symbol.Family, width, height, opening.Document);
                if (existingFS == null)
                {
                    string realFsName = "";
                    CommonOpening.CreateNewType(opening.Document, (opening as FamilyInstance).Symbol, null, ref realFsName, window, width, height, ref existingFS);
                }
                
                if (existingFS != null)
                {
                    try
                    {
                        // The document is regenerated before ChangeTypeId, so a type created just
                        // before this is usable.
                        opening.Document.Regenerate();
                        opening.ChangeTypeId(existingFS.Id);
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return false;
        }

        #region InFraming
        /// <summary>
        /// Works only when the cutting element's line is not colinear with the beam's location
        /// line. The opening is placed only when exactly two outer intersection points and two
        /// faces are found, one entry and one exit.
        /// </summary>
        public void AddOpeningInStructuralFraming(UIApplication uiApp)
        {
            try
            {
                Line locationLine = this.CuttingElement.LocationLine.GetGeometryLine(uiApp);
                if (!BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(locationLine, this.HostElement.oElement))
                {
                    List<XYZ> intersectingPoints = new List<XYZ>();
                    List<Tuple<Face, Transform>> intersectingFaces = new List<Tuple<Face, Transform>>();
                    BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, this.HostElement.oElement, locationLine, ref intersectingPoints, ref intersectingFaces);
                    // With no hits at all, or with only one point and one face, the line is
                    // lengthened at both ends and the intersection is recomputed, so a line that
                    // stops inside the beam can still reach both faces.
                    if ((CollectionUtils.IsNullOrEmptyIList(intersectingPoints) && CollectionUtils.IsNullOrEmptyIList(intersectingFaces)) ||
                        (intersectingPoints.Count == 1 && intersectingFaces.Count == 1))
                    {
                        locationLine = LineUtils.LengthenLine(locationLine, 33, 33);

                        BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, this.HostElement.oElement, locationLine, ref intersectingPoints, ref intersectingFaces);
                    }

                    if (intersectingPoints != null && intersectingPoints.Count == 2 && intersectingFaces != null && intersectingFaces.Count == 2)
                    {
                        AddOpeningInStructuralFraming(uiApp, intersectingPoints, intersectingFaces);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared by real placement and by dummy passes. When dummyCalulate is true no new instance
        /// is created, but an existing oElement is still resized and repositioned. The insertion
        /// point defaults to the first intersection. For Exported openings the stored InsertedPoint
        /// is used instead, and the chosen point is always recorded in CalculatedInsertPoint.
        /// </summary>
        void AddOpeningInStructuralFraming(UIApplication uiApp, List<XYZ> intersectingPoints, List<Tuple<Face, Transform>> intersectingFaces, bool dummyCalulate = false)
        {
            try
            {
                XYZ transitionVector = null;

                double object_width = 0;
                double object_height = 0;
                double hostThickness = 0;
                double horizontal_d = 0;
                double vertical_d = 0;
                double horizontal_delta = 0;
                PrecalculateInitialDimmensionsData(uiApp, intersectingPoints, intersectingFaces, ref transitionVector, ref object_width, ref object_height, ref hostThickness, ref horizontal_d, ref vertical_d, ref horizontal_delta);

                // May change object_width, based on the horizontal offset and the vertical span,
                // before the symbol for CurrentElementForm is chosen.
                DefineIfRoundOpeningShouldBeReplacedByRectangular(horizontal_delta, vertical_d, ref object_width);

                FamilySymbol workingOpeningFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);
                if (workingOpeningFamilySymbol != null)
                {
                    XYZ insertionPoint = intersectingPoints[0];
                    if (this.OpeningStatus == OpeningType.Exported)
                        insertionPoint = InsertedPoint.GetXYZ();

                    CalculatedInsertPoint = new XYZPoint(insertionPoint);

                    if (!dummyCalulate)
                    {
                        this.oElement = InsertOpeningFaceBasedOpening(uiApp, intersectingFaces[0].Item1, workingOpeningFamilySymbol, insertionPoint, transitionVector);
                    }

                    if (this.oElement != null)
                    {
                        SetOpeningDimmensionsInFraming(object_width, object_height, vertical_d, horizontal_delta, hostThickness);

                        CorrectOpeningsPossition(uiApp, transitionVector);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the face's Reference when one exists, and otherwise the Face overload. The facing
        /// orientation is the zero vector. Regenerating afterwards keeps the new instance's
        /// geometry current for the size and position steps that follow.
        /// </summary>
        private FamilyInstance InsertOpeningFaceBasedOpening(UIApplication uiApp, Face face, FamilySymbol oFamilySymbol, XYZ insertionPoint, XYZ transitionVector)
        {
            FamilyInstance operatingFamilyInstance = null;

            XYZ facingOrientation = new XYZ(0, 0, 0);
            Reference faceReference = face.Reference;
            if (faceReference != null)
            {
                operatingFamilyInstance = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, faceReference, insertionPoint, facingOrientation, oFamilySymbol);
            }
            else
            {
                operatingFamilyInstance = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, face, insertionPoint, facingOrientation, oFamilySymbol);
            }

            uiApp.ActiveUIDocument.Document.Regenerate();

            return operatingFamilyInstance;
        }

        /// <summary>
        /// Fills the ref outputs from the two beam hits. hostThickness is the distance from the
        /// first hit to the bottom-face plane. The half-height and half-width come from Dimentions.
        /// horizontal_d is the distance in plan and vertical_d is the Z difference.
        /// transitionVector points from the first hit to the midpoint of both hits, projected onto
        /// the top-face plane. If bottomOrientation or foundOrientation is missing, every output
        /// keeps its incoming value.
        /// </summary>
        private void PrecalculateInitialDimmensionsData(UIApplication uiApp, List<XYZ> intersectingPoints, List<Tuple<Face, Transform>> intersectingFaces, ref XYZ transitionVector, ref double object_width, ref double object_height, ref double hostThickness, ref double horizontal_d, ref double vertical_d, ref double horizontal_delta)
        {
            XYZ insertionPoint1 = intersectingPoints[0];
            XYZ insertionPoint2 = intersectingPoints[1];

            XYZ topOrientation = null;
            XYZ bottomOrientation = null;
            XYZ foundOrientation = null;
            CommonForPROandSimple.ExtractTopBottomFacesForPlaneCreation(intersectingFaces, ref topOrientation, ref bottomOrientation, ref foundOrientation);

            if (bottomOrientation != null && foundOrientation != null)
            {
                try
                {
                    // Both planes use foundOrientation as the normal. One passes through the
                    // top-face point and the other through the bottom-face point.
                    Plane planeToMoveCreation = uiApp.ActiveUIDocument.Document.Application.Create.NewPlane(foundOrientation, topOrientation);
                    Plane planeFromeWichExecuteLength = uiApp.ActiveUIDocument.Document.Application.Create.NewPlane(foundOrientation, bottomOrientation);
                    if (planeFromeWichExecuteLength != null)
                    {
                        XYZ whallPoint1Projection = ProjectionUtils.PointProjectionOnPlane(planeFromeWichExecuteLength, intersectingPoints[0]);
                        if (whallPoint1Projection != null)
                        {
                            XYZ proj1 = ProjectionUtils.PointProjectionOnPlane(planeToMoveCreation, PointUtils.GetMiddlePoint(insertionPoint1, insertionPoint2));
                            if (proj1 != null)
                            {
                                // transitionVector is set only when the projected midpoint lies
                                // more than 0.001 from the first hit. Otherwise it keeps its
                                // incoming value, which is null from the caller.
                                if (proj1.DistanceTo(insertionPoint1) > 0.001)
                                {
                                    transitionVector = (proj1 - insertionPoint1);
                                }
                            }

                            hostThickness = whallPoint1Projection.DistanceTo(insertionPoint1);

                            // Half-sizes. For example, Dim1 = 2 and Dim2 = 1 give object_height =
                            // 1 and object_width = 0.5.
                            object_height = this.Dimentions.Dim1 / 2;
                            object_width = this.Dimentions.Dim2 / 2;

                            // The hit points are adjusted against the host's orientation before
                            // distances are measured, so the plan and vertical spans follow the
                            // rotated face normal.
                            RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(this.HostElement.oElement, ref insertionPoint1, ref insertionPoint2, foundOrientation);

                            XYZ horizontalVectorForDistance = new XYZ(insertionPoint1.X, insertionPoint1.Y, 0);
                            XYZ horizontalVectorForDistance2 = new XYZ(insertionPoint2.X, insertionPoint2.Y, 0);
                            horizontal_d = horizontalVectorForDistance.DistanceTo(horizontalVectorForDistance2);

                            XYZ verticalVectorForDistance = new XYZ(0, 0, insertionPoint1.Z);
                            XYZ verticalVectorForDistance2 = new XYZ(0, 0, insertionPoint2.Z);
                            vertical_d = verticalVectorForDistance.DistanceTo(verticalVectorForDistance2);

                            horizontal_delta = 0;
                            // The plan offset beyond the host thickness follows from a right
                            // triangle. For example, horizontal_d = 5 and hostThickness = 3 give
                            // sqrt(25 − 9) = 4. When horizontal_d exceeds the thickness by no more
                            // than 0.001, the delta stays 0, which also avoids taking the root of
                            // a negative number.
                            if (horizontal_d - hostThickness > 0.001)
                            {
                                horizontal_delta = Math.Sqrt(Math.Pow(horizontal_d, 2) - Math.Pow(hostThickness, 2));
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
    }
}
