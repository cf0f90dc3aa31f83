/*
 * Detects and applies changes to a damper, an element with two connectors, that is paired with a
 * structural host and stored with a recorded insertion point, cutting-element GUIDs and a profile
 * shape. DefineDamperChange runs four checks in a fixed order: connected curves, mapped type,
 * position and size. It either sets a final PairStateType and stops, or collects entries in
 * ChangeTypes. UpdateType, UpdateDamperSize and UpdatePosition each apply one kind of change
 * inside a SubTransaction, so an outer Transaction must already be open on the document. On
 * success they remove their entry from ChangeTypes and reset PairStateType to None once the list
 * is empty; on failure they roll back and mark the pair invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using GalleTor.Utilities;
using GalleTor.MepUtils;
using GalleTor.Geometry;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.Revit.Extentions.MEP.Common;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair:Interfaces.IPair
    {
        /// <summary>
        /// Sets PairStateType and returns at the first check that fails outright. Otherwise it adds
        /// each non-None result to ChangeTypes, so the update methods can later work through the
        /// list. The checks run in a fixed order: connected curves, type, position, then size.
        /// Because of this, a pair that has lost its connection never reaches the type lookup, and
        /// a type that cannot be mapped stops the run before the position and size checks.
        /// </summary>
        public void DefineDamperChange(CutDocumentManager docManager,GalleTor.Revit.Extentions.MappingUtilities.Persistance.MappingInfo mappingConfig)
        {
            try
            {
                // A pair whose live element is gone takes the else branch below and is marked
                // Delete.
                if (this.oElement !=null)
                {
                    // A damper counts as connected only when exactly two MEP curves are found at
                    // its connectors. Zero, one or three curves give NotConnected.
                    List<MEPCurve> connectedMEPCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(this.oElement);
                    if (CollectionUtils.IsNullOrEmptyIList(connectedMEPCurves) || connectedMEPCurves.Count != 2)
                    {
                        this.PairStateType = Common.Openings.ElementChangeType.NotConnected;
                        return;
                    }
                    // Every later check reads HostElement.oElement, for the type lookup and for
                    // the plane intersection, so a missing host stops the run here.
                    if (this.HostElement ==null || this.HostElement.oElement ==null)
                    {
                        this.PairStateType = Common.Openings.ElementChangeType.NotFoundStructuralHost;
                        return;
                    }
                    //check for new connections
                    Common.Openings.ElementChangeType checkCuttingElementResult = CheckIfDamperIsConnectedToSameMEPCurves(connectedMEPCurves);
                    // The curve count is already known to be two at this point, so the check in
                    // practice returns either None or ChangedConnectedElements.
                    // ChangedConnectedElements falls to the default branch and is added to the
                    // list.
                    switch (checkCuttingElementResult)
                    {
                        case Common.Openings.ElementChangeType.None:
                            {
                                break;
                            }
                        case Common.Openings.ElementChangeType.INVALID:
                        case Common.Openings.ElementChangeType.NotConnected:
                            {
                                this.PairStateType = checkCuttingElementResult;
                                return;
                            }
                        default:
                            {
                                this.ChangeTypes.Add(checkCuttingElementResult);
                                break;
                            }
                    }
                    //Check for type
                    FamilySymbol newDamperFamilySymbol=null;
                    // CheckType may fill newDamperFamilySymbol through ref. UpdateType repeats the
                    // lookup itself before it retypes anything.
                    Common.Openings.ElementChangeType checkTypeResult= this.CheckType(docManager.CurrentProjectDocument, mappingConfig, connectedMEPCurves, ref newDamperFamilySymbol);
                    if (checkTypeResult !=Common.Openings.ElementChangeType.None)
                    {
                        // An InvalidChangeType or Delete from the type check becomes the final
                        // pair state.
                        if ( checkTypeResult ==Common.Openings.ElementChangeType.InvalidChangeType 
                            || checkTypeResult == Common.Openings.ElementChangeType.Delete)
                        {
                            this.PairStateType = checkTypeResult;
                            return;
                        }
                        else
                        {
                            this.ChangeTypes.Add(checkTypeResult);
                        }
                    }
                    //check position change
                    Common.Openings.ElementChangeType checkPositionResult = this.CheckDamperPosition(docManager);
                    // Only INVALID stops the run. ChangePosition is kept in the list so that
                    // UpdatePosition can act on it.
                    if (checkPositionResult != Common.Openings.ElementChangeType.None)
                    {
                        if (checkPositionResult == Common.Openings.ElementChangeType.INVALID)
                        {
                            this.PairStateType = checkPositionResult;
                            return;
                        }
                        else
                        {
                            this.ChangeTypes.Add(checkPositionResult);
                        }
                    }
                    //check for dimmension
                    Common.Openings.ElementChangeType checkDimensionResult = this.CheckForDamperSizeChange(connectedMEPCurves);
                    // CheckForDamperSizeChange returns Delete when the damper has no connectors or
                    // the comparison throws, and this is treated as final.
                    if (checkDimensionResult != Common.Openings.ElementChangeType.None)
                    {
                        if (checkDimensionResult == Common.Openings.ElementChangeType.Delete)
                        {
                            this.PairStateType = Common.Openings.ElementChangeType.Delete;
                            return;
                        }
                        else
                        {
                            this.ChangeTypes.Add(checkDimensionResult);
                        }
                    }
                    //validate for delete
                    if (this.ChangeTypes.Any(o => o == Common.Openings.ElementChangeType.Delete))
                    {
                        // None of the checks above ever adds Delete to the list, so this test
                        // catches a Delete entry that was already in ChangeTypes when the method
                        // started.
                        this.PairStateType = Common.Openings.ElementChangeType.Delete;
                        return;
                    }
                    //remove None types
                    if (this.ChangeTypes.Count > 1)
                    {
                        // None entries are stripped only when more than one entry exists, so a
                        // list holding just [None] is left as it is. For example, [None,
                        // ChangePosition] becomes [ChangePosition] and skips the reorder.
                        this.ChangeTypes.RemoveAll(o => o == Common.Openings.ElementChangeType.None);
                        if (this.ChangeTypes.Count > 1) // edit order
                        {
                            this.ReorderChangeTypes();
                        }
                    }
                }
                else
                {
                    this.PairStateType = Common.Openings.ElementChangeType.Delete;
                    return;
                }
            }
            catch
            {
                // Any exception during the checks is treated as a lost damper and marks the pair
                // Delete.
                this.PairStateType = Common.Openings.ElementChangeType.Delete;
                return;
            }
        }

        /// <summary>
        /// Moves at most one entry to the front, the first one found of ChangePosition, ChangedType
        /// and ChangeDimension, because the tests are an else-if chain. All other entries keep
        /// their relative order behind it. For example, [ChangeDimension, ChangedType,
        /// ChangePosition] becomes [ChangePosition, ChangeDimension, ChangedType].
        /// </summary>
        private void ReorderChangeTypes()
        {
            List<Common.Openings.ElementChangeType> orderedList = new List<Common.Openings.ElementChangeType>();
            if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangePosition))
            {
                orderedList.Add(Common.Openings.ElementChangeType.ChangePosition);
                // RemoveAll drops every copy of the moved entry, so duplicates collapse to the
                // single entry at the front.
                this.ChangeTypes.RemoveAll(o => o == Common.Openings.ElementChangeType.ChangePosition);
            }
            else if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangedType))
            {
                orderedList.Add(Common.Openings.ElementChangeType.ChangedType);
                this.ChangeTypes.RemoveAll(o => o == Common.Openings.ElementChangeType.ChangedType);

            }
            else if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangeDimension))
            {
                orderedList.Add(Common.Openings.ElementChangeType.ChangeDimension);
                this.ChangeTypes.RemoveAll(o => o == Common.Openings.ElementChangeType.ChangeDimension);
            }

            if (this.ChangeTypes.Count != 0)
            {
                orderedList.AddRange(this.ChangeTypes);
            }
            // ChangeTypes is replaced with a new list rather than edited in place.
            this.ChangeTypes = orderedList;
        }


        /// <summary>
        /// Reports ChangedConnectedElements when either of the two curves has a UniqueId that
        /// matches none of the stored CuttingElements GUIDs. A null or empty list gives
        /// NotConnected, and any other count gives INVALID. An exception is swallowed, and the
        /// value set so far is returned, which is None if nothing was set yet.
        /// </summary>
        public Common.Openings.ElementChangeType CheckIfDamperIsConnectedToSameMEPCurves(List<MEPCurve> connectedCurves)
        {
            Common.Openings.ElementChangeType returnStatement =Common.Openings.ElementChangeType.None;
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectedCurves) && connectedCurves.Count == 2)
                {
                    foreach (var item in connectedCurves)
                    {
                        // The loop does not break, but the result is the same whether one curve or
                        // both curves are new.
                        if (!this.CuttingElements.Any(o => o.GUID == item.UniqueId))
                        {
                            returnStatement = Common.Openings.ElementChangeType.ChangedConnectedElements;
                        }
                    }
                }
                else
                {
                    if (CollectionUtils.IsNullOrEmptyIList(connectedCurves))
                    {
                        returnStatement = Common.Openings.ElementChangeType.NotConnected;
                    }
                    else
                    {
                        returnStatement = Common.Openings.ElementChangeType.INVALID;
                    }
                }
            }
            catch
            {
            }
            return returnStatement;
        }

        /// <summary>
        /// Compares each connected curve's shape, as an int, with the stored
        /// CuttingElement.ProfileShape and looks up the mapped symbol for the host and that shape.
        /// When the shape differs, the first lookup decides the result and the loop stops: a symbol
        /// gives ChangedType, and no symbol gives InvalidChangeType. When the shape matches, the
        /// loop goes on, so a later curve can overwrite an earlier result. An exception, including
        /// the one raised when oElement is not a FamilyInstance, gives Delete.
        /// </summary>
        private Common.Openings.ElementChangeType CheckType(Document doc, MappingUtilities.Persistance.MappingInfo mappingConfig, List<MEPCurve> connectedElements, ref FamilySymbol newFamilySymbol)
        {
            Common.Openings.ElementChangeType returnStatement = Common.Openings.ElementChangeType.None;
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                {
                    foreach (var item in connectedElements)
                    {
                        if (item is MEPCurve)
                        {
                            int shape = (int)HangersManager.GetShape(item);
                            // For example, a curve whose shape converts to 1 while the stored
                            // ProfileShape is 0 takes this branch, even if the other curve still
                            // matches.
                            if (shape != this.CuttingElement.ProfileShape)
                            {
                                FamilySymbol ductFamily = mappingConfig.GetFamilySymbolByConfig(doc, this.HostElement.oElement, shape);
                                if (ductFamily !=null)
                                {
                                    returnStatement = Common.Openings.ElementChangeType.ChangedType;
                                    newFamilySymbol = ductFamily;
                                    break;
                                }
                                else
                                {
                                    returnStatement = Common.Openings.ElementChangeType.InvalidChangeType;
                                    break;
                                }
                            }
                            else
                            {
                                FamilySymbol ductFamily = mappingConfig.GetFamilySymbolByConfig(doc, this.HostElement.oElement, shape);
                                // Even with an unchanged shape, the mapping may now name a
                                // different symbol or family than the damper's current one, and
                                // that also counts as a type change.
                                if (ductFamily !=null && (ductFamily.Name != (this.oElement as FamilyInstance).Symbol.Name
                                    || ductFamily.Family.Name!=(this.oElement as FamilyInstance).Symbol.Family.Name))
                                {
                                    returnStatement = Common.Openings.ElementChangeType.ChangedType;
                                    newFamilySymbol = ductFamily;
                                }
                                // A missing mapping for the current shape also makes the type
                                // invalid, without breaking out of the loop.
                                if (ductFamily ==null)
                                {
                                    returnStatement = Common.Openings.ElementChangeType.InvalidChangeType;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                returnStatement = Common.Openings.ElementChangeType.Delete;
            }
            return returnStatement;
        }

        /// <summary>
        /// Retypes the damper to the symbol chosen by CheckType, but only after a trial placement
        /// shows the new type fits between the same two curves. When the curve count is not two,
        /// nothing is changed and PairStateType is left as it was.
        /// </summary>
        public void UpdateType(MappingUtilities.Persistance.MappingInfo mappingInfo)
        {
            SubTransaction transaction = null;
            try
            {
                List<MEPCurve> connectedMEPCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(this.oElement);
                if (!CollectionUtils.IsNullOrEmptyIList(connectedMEPCurves) && connectedMEPCurves.Count == 2)
                {
                    List<MEPCurve> newConnectedMEPCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(this.oElement); 
                    FamilySymbol newDamperFamilySymbol = null;
                    Common.Openings.ElementChangeType checkTypeResult = this.CheckType(this.oElement.Document, mappingInfo, connectedMEPCurves, ref newDamperFamilySymbol);

                    // The fit test runs in its own SubTransaction, which is rolled back, so it is
                    // done before this method opens its own SubTransaction below.
                    if (checkTypeResult == Common.Openings.ElementChangeType.InvalidChangeType 
                        || !CheckIfNewTypeDamperWillFitInSamePlace(this.oElement.Document, newDamperFamilySymbol, this.oElement, newConnectedMEPCurves))
                    {
                        this.PairStateType = Common.Openings.ElementChangeType.InvalidChangeType;
                        return;
                    }
                    else
                    {
                        transaction = new SubTransaction(this.oElement.Document);
                        transaction.Start();
                        //step 1 - retype
                        bool ifTypeIsWell =false;
                        // oElement is passed by ref, so the helper can swap in a different
                        // element. GUID and Id are therefore re-read from it below. The code
                        // counts the retype as applied only when the flag comes back false and the
                        // returned id is valid.
                        ElementId changedElementId = ElementInfoUtils.ChangeTypeId(ref this.oElement, newDamperFamilySymbol.Id, ref ifTypeIsWell);
                        if (!ifTypeIsWell && changedElementId!=null && changedElementId !=ElementId.InvalidElementId)
                        {
                            if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangedType))
                            {
                                this.ChangeTypes.Remove(Common.Openings.ElementChangeType.ChangedType);
                            }
                            this.GUID = this.oElement.UniqueId;
                            this.Id = this.oElement.Id.IntegerValue;
                            // PairStateType is cleared only when no other change is still pending.
                            // Otherwise it keeps its current value.
                            if (CollectionUtils.IsNullOrEmptyIList(this.ChangeTypes))
                            {
                                this.PairStateType = Common.Openings.ElementChangeType.None;
                            }
                            transaction.Commit();
                        }
                        else
                        {
                            // Rolling back leaves the damper with its old type and marks the pair
                            // as having an invalid type change.
                            this.PairStateType = Common.Openings.ElementChangeType.InvalidChangeType;
                            transaction.RollBack();
                        }
                    }
                }
            }
            catch
            {
                // The SubTransaction is rolled back only if it was actually started, because the
                // exception may come before it was created.
                if (transaction!=null)
                {
                    if (transaction.GetStatus()== TransactionStatus.Started)
                    {
                        transaction.RollBack();
                    }
                }
                this.PairStateType = Common.Openings.ElementChangeType.InvalidChangeType;
            }
        }


        /// <summary>
        /// Compares the largest connector found on the connected curves with the damper's own
        /// connectors and returns ChangeDimension when their dimensions differ. No curve connector
        /// gives None. A damper with no connectors, or an exception, gives Delete.
        /// </summary>
        private Common.Openings.ElementChangeType CheckForDamperSizeChange(List<MEPCurve> connectedElements)
        {
            Common.Openings.ElementChangeType returnStatement = Common.Openings.ElementChangeType.None;
            try
            {
                Connector biggestConnector = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedElements);
                if (biggestConnector !=null)
                {
                    List<Connector> damperConnectors = ConnectorUtils.GetConnectors(oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                    {
                        if (!ConnectorUtils.AreDimentionsEqualByMepCurveConnector(biggestConnector, damperConnectors))
                        {
                            returnStatement = Common.Openings.ElementChangeType.ChangeDimension;
                        }
                    }
                    else
                    {
                        returnStatement = Common.Openings.ElementChangeType.Delete;
                    }
                }
            }
            catch
            {
                returnStatement = Common.Openings.ElementChangeType.Delete;
            }
            return returnStatement;
        }

        /// <summary>
        /// Resizes the damper's connectors to match the largest connector on its connected curves,
        /// inside a SubTransaction. Unlike UpdateType, it only needs at least one connected curve,
        /// not exactly two.
        /// </summary>
        public void UpdateDamperSize(Autodesk.Revit.DB.Document doc)
        {
            bool ifSizeChange = false;
            SubTransaction dimensionTransaction = null;
            // With a null document, no SubTransaction is made and ifSizeChange stays false, so the
            // pair ends up INVALID.
            if (doc != null)
            {
                dimensionTransaction = new SubTransaction(doc);
                dimensionTransaction.Start();

                try
                {
                    List<MEPCurve> connectedMEPCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(this.oElement);
                    if (!CollectionUtils.IsNullOrEmptyIList(connectedMEPCurves))
                    {
                        List<Connector> damperConnectors = ConnectorUtils.GetConnectors(this.oElement);
                        if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                        {
                            Connector mepCurveBiggestDimensionConnector = ConnectorUtils.GetBiggestConnectorForSizeFromMepCurves(connectedMEPCurves);
                            if (mepCurveBiggestDimensionConnector != null)
                            {
                                try
                                {
                                    // Only a true result from the setter counts as a change.
                                    // Exceptions in either try block are swallowed and end in the
                                    // rollback branch below.
                                    if (ConnectorUtils.SetDimmensionsByMepCurveConnector(mepCurveBiggestDimensionConnector, damperConnectors))
                                    {
                                        ifSizeChange = true;
                                        if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangeDimension))
                                        {
                                            this.ChangeTypes.Remove(Common.Openings.ElementChangeType.ChangeDimension);
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Every failure path, including one where nothing was thrown but the setter returned
            // false, marks the pair INVALID and undoes any partial edits.
            if (!ifSizeChange)
            {
                this.PairStateType = Common.Openings.ElementChangeType.INVALID;
                if (dimensionTransaction != null)
                {
                    if (dimensionTransaction.GetStatus()== TransactionStatus.Started)
                    {
                        dimensionTransaction.RollBack();
                    }
                }
            }
            else
            {
                // The pair goes back to None only when this was the last pending change.
                if (CollectionUtils.IsNullOrEmptyIList(this.ChangeTypes))
                {
                    this.PairStateType = Common.Openings.ElementChangeType.None;
                }
                if (dimensionTransaction != null)
                {
                    if (dimensionTransaction.GetStatus() == TransactionStatus.Started)
                    {
                        dimensionTransaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Returns ChangePosition when the damper's location point no longer equals the stored
        /// InsertedPoint. If it still equals it, the check goes further and compares the stored
        /// point with the point where the damper's axis crosses the host.
        /// </summary>
        public Common.Openings.ElementChangeType CheckDamperPosition(CutDocumentManager docManager)
        {
            Common.Openings.ElementChangeType returnStatement = Common.Openings.ElementChangeType.None;
            try
            {
                if (this.oElement !=null)
                {
                    XYZ oDamperPoint = LocationUtils.GetLocationPointPoint(this.oElement);
                    if (!PointUtils.IsTwoPointsEqual(oDamperPoint, this.InsertedPoint.GetXYZ()))
                    {
                        returnStatement = Common.Openings.ElementChangeType.ChangePosition;
                    }
                    else
                    {
                        // The connector-to-connector line is extended with 1000 at each end and
                        // intersected with the host's planes. GetMeanPoint combines the hits into
                        // one expected location.
                        Line connectionLine = ConnectorUtils.GetLineBetweenTwoConnector(this.oElement);
                        if (connectionLine!=(Line)null)
                        {
                            Line lengthenConnectionLine = LineUtils.LengthenLine(connectionLine, 1000d, 1000d);
                            List<XYZ> interestX=new List<XYZ>();
                            Common.Openings.CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp, this.HostElement.oElement, lengthenConnectionLine,  ref interestX);
                            XYZ accesoryMeanPoint = PointUtils.GetMeanPoint(interestX);
                            if (accesoryMeanPoint !=null && !PointUtils.IsTwoPointsEqual(accesoryMeanPoint, this.InsertedPoint.GetXYZ()))
                            {
                                returnStatement = Common.Openings.ElementChangeType.ChangePosition;
                            }
                            else if (accesoryMeanPoint ==null)
                            {
                                returnStatement = Common.Openings.ElementChangeType.INVALID;
                            }
                        }
                        else
                        {
                            returnStatement = Common.Openings.ElementChangeType.INVALID;
                        }
                    }
                }
            }
            catch
            {
                returnStatement = Common.Openings.ElementChangeType.INVALID;
            }
            return returnStatement;
        }

        /// <summary>
        /// Moves the damper along its axis to the point where that axis crosses the host, inside a
        /// SubTransaction started before any check. Moves shorter than ShortCurveTolerance are
        /// skipped, and in that case only InsertedPoint is updated.
        /// </summary>
        public void UpdatePosition(Autodesk.Revit.UI.UIApplication uiApp)
        {
            bool ifSuccedOperation = false;
            SubTransaction transaction = null;
            try
            {
                transaction = new SubTransaction(uiApp.ActiveUIDocument.Document);
                transaction.Start();
                if (this.oElement != null && this.oElement.Id!=ElementId.InvalidElementId )
                {
                    Line connectionLine = ConnectorUtils.GetLineBetweenTwoConnector(this.oElement);
                    if (connectionLine != (Line)null)
                    {

                        Line lengthenConnectionLine = LineUtils.LengthenLine(connectionLine, 1000d, 1000d);
                        List<XYZ> interestX = new List<XYZ>();
                        Common.Openings.CommonForPROandSimple.FindIntersectionDataByPlanes(uiApp, this.HostElement.oElement, lengthenConnectionLine, ref interestX);
                        XYZ accesoryMeanPoint = PointUtils.GetMeanPoint(interestX);
                        XYZ accesoryLocationPoint= LocationUtils.GetLocationPointPoint(oElement);
                        // If no intersection was found, the mean point is null and DistanceTo
                        // throws. The catch then makes the operation fail as INVALID.
                        double distanceBetweenTwoPoint = accesoryMeanPoint.DistanceTo(accesoryLocationPoint);

                        // A distance of at least ShortCurveTolerance, which includes values equal
                        // within DoubleUtilities' comparison, is treated as a real move. Any
                        // smaller offset takes the else branch and simply records the current
                        // location.
                        if (distanceBetweenTwoPoint > uiApp.Application.ShortCurveTolerance 
                            || DoubleUtilities.IsDoublesEqual(distanceBetweenTwoPoint, uiApp.Application.ShortCurveTolerance))
                        {
                            List<Connector> damperConnectors= ConnectorUtils.GetConnectors(this.oElement);
                            if (!CollectionUtils.IsNullOrEmptyIList(damperConnectors))
                            {
                                // The connector nearest to the target faces the direction of
                                // travel, so the curve beyond it is the one the damper would slide
                                // into.
                                Connector nearestAccessoryConnector = ConnectorUtils.GetConnectorNearest(damperConnectors, accesoryMeanPoint);
                                if (nearestAccessoryConnector !=null)
                                {
                                    List<Element> mepCurveAndIntermediateFittingFromConnector = DamperUtils.GetMepCurveAndIntermediateFittingForConnector(nearestAccessoryConnector);
                                    if (!CollectionUtils.IsNullOrEmptyIList(mepCurveAndIntermediateFittingFromConnector))
                                    {
                                        if (mepCurveAndIntermediateFittingFromConnector.Any(o=>o is MEPCurve))
                                        {
                                            Element mepCurve = mepCurveAndIntermediateFittingFromConnector.Find(o=>o is MEPCurve);
                                            if (mepCurve !=null)
                                            {
                                                Line mepCurveLine = LocationUtils.GetLocationCurveLine(mepCurve);
                                                Line lengthenMepCurveLine = LineUtils.LengthenLine(mepCurveLine, 1000d, 1000d);
                                                // The target must lie on the extended line of that
                                                // curve. Otherwise moving along the damper's axis
                                                // would take it off the duct run.
                                                if (mepCurveLine !=(Line)null 
                                                    && CurveUtils.IsOnCurve(lengthenMepCurveLine, accesoryMeanPoint))
                                                {
                                                    XYZ moveAmout = accesoryMeanPoint - accesoryLocationPoint;
                                                    // The vector runs from the current location toward
                                                    // the target, which keeps the direction pointing
                                                    // into the curve that will be shortened.
                                                    XYZ changeTypeDirection = (accesoryMeanPoint - accesoryLocationPoint).Normalize(); // this is set in that order do so direction of move is good
                                                    double standardFittingLength = 0;
                                                    // The first element returned is treated as an
                                                    // intermediate fitting only when it is a
                                                    // FamilyInstance. Its connector span then adds to
                                                    // the length the curve must give up.
                                                    if (mepCurveAndIntermediateFittingFromConnector[0] is FamilyInstance)
                                                    {
                                                        Line intermediateFittingLine= ConnectorUtils.GetLineBetweenTwoConnector(mepCurveAndIntermediateFittingFromConnector[0]);
                                                        if (intermediateFittingLine !=(Line)null && intermediateFittingLine.IsBound)
                                                        {
                                                            standardFittingLength = intermediateFittingLine.Length;
                                                        }
                                                    }
                                                    // Half the damper's connector span plus the fitting
                                                    // length is the reach into the curve. For example,
                                                    // connectors 2 apart and a fitting of 0.5 give 1 +
                                                    // 0.5 = 1.5. At least two damper connectors are
                                                    // required, or the index throws and the operation
                                                    // fails.
                                                    double damperLength = damperConnectors[0].Origin.DistanceTo(damperConnectors[1].Origin) / 2 + standardFittingLength;
                                                    if (MEP.DuctAccesories.Utilities.CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(mepCurveLine, accesoryMeanPoint, changeTypeDirection, damperLength))
                                                    {
                                                        // The move and the new InsertedPoint go together, so
                                                        // a later CheckDamperPosition compares against the
                                                        // moved location.
                                                        ElementTransformUtils.MoveElement(this.oElement.Document, this.oElement.Id, moveAmout);
                                                        this.InsertedPoint = new XYZPoint(accesoryMeanPoint);
                                                        if (this.ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangePosition))
                                                        {
                                                            this.ChangeTypes.Remove(Common.Openings.ElementChangeType.ChangePosition);
                                                        }
                                                        ifSuccedOperation = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The damper is already close enough to the target. The stored point
                            // is synced to its actual location, so the position check stops
                            // reporting a change.
                            this.InsertedPoint = new XYZPoint(accesoryLocationPoint);
                            if (ChangeTypes.Contains(Common.Openings.ElementChangeType.ChangePosition))
                            {
                                ChangeTypes.Remove(Common.Openings.ElementChangeType.ChangePosition);
                            }
                            ifSuccedOperation = true;
                        }
                    }
                }
            }
            catch
            {
                ifSuccedOperation = false;
            }
            // Every path that did not set the flag, including a failed curve-length test, rolls
            // back and marks the pair INVALID.
            if (!ifSuccedOperation)
            {
                this.PairStateType = Common.Openings.ElementChangeType.INVALID;
                if (transaction != null)
                {
                    if (transaction.GetStatus() == TransactionStatus.Started)
                    {
                        transaction.RollBack();
                    }
                }
            }
            else
            {
                if (CollectionUtils.IsNullOrEmptyIList(this.ChangeTypes))
                {
                    this.PairStateType = Common.Openings.ElementChangeType.None;
                }
                if (transaction != null)
                {
                    if (transaction.GetStatus() == TransactionStatus.Started)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Places a temporary instance of the new type at the damper's location, aligns and sizes
        /// it like the real damper, then tests whether its connectors stay strictly inside the span
        /// of the connected curves. The whole trial runs in a SubTransaction that is rolled back at
        /// the end, so the test instance never remains in the document.
        /// </summary>
        private bool CheckIfNewTypeDamperWillFitInSamePlace(Document doc, FamilySymbol newDamperType, Element damperWithChange, List<MEPCurve> connectedPipes)
        {
            bool returnStatement = true;
            SubTransaction placeTEstTransaction = new SubTransaction(doc);
            placeTEstTransaction.Start();
            try
            {
                Line generalLIne = GetLineFromMepCurves(connectedPipes);
                // The width and height vectors come only from the first connected curve, and the
                // rotation and sizing below use that one curve for both.
                InsertElements.InsertElements.MepCurveWHVectors mepCurveVectors= InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(connectedPipes[0]);
                XYZ damperPlace = LocationUtils.GetLocationPointPoint(damperWithChange);
                FamilyInstance placeTestDamper = CreateFamilyInstanceUtils.NewFamilyInstance(doc, damperPlace, newDamperType, StructuralType.NonStructural);
                // Regenerate brings the new instance's geometry and connectors up to date before
                // it is positioned, rotated and resized.
                doc.Regenerate();
                //move accesory and update accesory size
                MEP.DuctAccesories.Utilities.CorrectPosition(doc, placeTestDamper, damperPlace);
                MEP.DuctAccesories.Utilities.RotateAccesoryByMepCurveVectors(doc, placeTestDamper, damperPlace, mepCurveVectors, generalLIne.Direction);
                ConnectorUtils.SetDimentionsByMepCurveConnector(placeTestDamper, mepCurveVectors.Connector);
                // Any exception here, such as a null line when the curves have no location curve,
                // is caught and reported as a failed fit.
                if (!ChekIfNewDamperWillFitBetweenCurrentPipes(placeTestDamper, generalLIne))
                {
                    returnStatement = false;
                }
            }
            catch
            {
                returnStatement = false;
            }
            // The rollback is unconditional on the result, so a successful test also leaves
            // nothing behind.
            if (placeTEstTransaction != null)
            {
                if (placeTEstTransaction.GetStatus() == TransactionStatus.Started)
                {
                    placeTEstTransaction.RollBack();
                }
            }
            return returnStatement;
        }

        /// <summary>
        /// Each damper connector must lie on the line and be at least 0.001 away from both of its
        /// endpoints. A connector sitting on an endpoint would leave no length of duct on that
        /// side. An empty connector list passes, and exceptions are swallowed, keeping the value
        /// reached so far.
        /// </summary>
        private bool ChekIfNewDamperWillFitBetweenCurrentPipes(FamilyInstance damperElement, Line generalLine)
        {
            bool returnStatement = true;
            try
            {
                List<Connector> damperConnectors= ConnectorUtils.GetConnectors(damperElement);
                foreach (var item in damperConnectors)
                {
                    if (!CurveUtils.IsOnCurve(generalLine, item.Origin)
                        || item.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 0))<0.001
                        ||item.Origin.DistanceTo(CurveUtils.GetEndPoint(generalLine, 1)) <0.001)
                    {
                        returnStatement = false;
                        break;
                    }
                }
            }
            catch
            {
            }
            return returnStatement;
        }

        /// <summary>
        /// Builds one bound line across the whole run from the endpoints of every curve's location
        /// curve. First it finds the point farthest from the first endpoint, then the point
        /// farthest from that one. For example, curves from (0,0,0) to (5,0,0) and from (7,0,0) to
        /// (12,0,0) give a line from (12,0,0) to (0,0,0). The result is null when no endpoints are
        /// found or an exception occurs.
        /// </summary>
        private Line GetLineFromMepCurves(List<MEPCurve> connectedPipes)
        {
            Line returnStatement = null;
            try
            {
                List<XYZ> paramPoints = new List<XYZ>();
                XYZ firstP;
                XYZ secondP;
                foreach (var item in connectedPipes)
                {
                    Curve mepCurveLine = Geometry.LocationUtils.GetLocationCurveCurve(item);
                    if (mepCurveLine != (Curve)null)
                    {
                        paramPoints.Add(CurveUtils.GetEndPoint(mepCurveLine, 0));
                        paramPoints.Add(CurveUtils.GetEndPoint(mepCurveLine, 1));
                    }
                }

                if (paramPoints.Count > 0)
                {
                    firstP = PointUtils.GetMostDistantPoint(paramPoints, paramPoints[0]);
                    if (firstP != null)
                    {
                        secondP = PointUtils.GetMostDistantPoint(paramPoints, firstP);
                        if (secondP != null)
                        {
                            returnStatement = LineUtils.NewLineBound(firstP, secondP);
                        }
                    }
                }
            }
            catch
            {
            }
            return returnStatement;
        }
    }
}
