/*
 * Works out whether an opening element, the cutting element through it, or its host has changed
 * since the opening was placed, and reduces the findings to one ElementChangeType. DefineChange
 * runs five independent checks: cut offsets, dimensions, position, host and form. It then merges
 * their results with DefineChangeTypeByPriority. For joined openings, the pair first reviews its
 * SubElementPairs and may return Delete or Unjoin before those checks run, setting the sub pairs'
 * PairStateType as it goes. The file also has helpers for merging export parameters, checking a
 * wall-hosted position, comparing a host and flagging dampers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.Interfaces;
using GalleTor.Revit.Extentions.MappingUtilities.Persistance;
using GalleTor.Utilities;
using Autodesk.Revit.DB.Mechanical;
using Ac.Mui;
using GalleTor.ElementUtils;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Define if element is changed and which changes are done
        /// </summary>
        /// <param name="docManager"></param>
        public ElementChangeType DefineChange(CutDocumentManager docManager, bool revision)
        {
            // Any exception thrown before the priority step is swallowed by the catch below, so
            // the method then returns this initial None.
            ElementChangeType type = ElementChangeType.None;
            try
            {
                // The opening element itself is gone. An unjoined pair is then simply deleted. A
                // joined pair depends on which of its sub pairs' cutting elements are also gone.
                if (oElement == null)
                {
                    // When every sub pair's cutting element still exists, the helper returns None
                    // and the joined opening reports no change here.
                    if (IsJoined)
                    {
                        ElementChangeType t = DefineIfUnjoinOrDeleteForJoinedOpening();
                        if (t == ElementChangeType.Delete || t == ElementChangeType.Unjoin)
                        {
                            return t;
                        }
                        else
                        {
                            return type;
                        }
                    }
                    else
                    {
                        // No further checks are possible without the opening element, so Delete is
                        // returned at once.
                        return ElementChangeType.Delete;
                    }

                }

                //Delete(if not joined or if not all child pairs will be deleted) or Unjoin(if not all child pairs will be deleted) cases
                //only check are the elements deleted
                if (IsJoined && revision)
                {
                    // This check runs again during revision even though the opening exists,
                    // because sub pair cutting elements may have been removed independently of it.
                    ElementChangeType t = DefineIfUnjoinOrDeleteForJoinedOpening();
                    if (t == ElementChangeType.Delete || t == ElementChangeType.Unjoin)
                    {
                        return t;
                    }

                }
                else if (revision && CuttingElement.oElement == null)
                {
                    // In revision, an unjoined opening whose cutting element no longer exists is
                    // deleted rather than compared.
                    return ElementChangeType.Delete;
                }


                // These locals only collect the values the checks read back. DefineChange itself
                // uses just the returned change types.
                double newCutOffset = 0.0;
                double newCutAdditionalTopOffset = 0.0;
                double newCutAdditionalBottomOffset = 0.0;

                // Each of the five checks returns None or one change type, and a check that throws
                // also yields None.
                ElementChangeType change1 = CheckForCutOffset(ref newCutOffset, ref newCutAdditionalTopOffset, ref newCutAdditionalBottomOffset);

                double newWidthOrInnerDiameter = 0.0;
                double newHeightOrOuterDiameter = 0.0;
                double newInsulationThickness = 0.0;
                DimensionsInfo newDimInfo = null;

                ElementChangeType change2 = CheckDimenisons(ref newWidthOrInnerDiameter, ref newHeightOrOuterDiameter, ref newInsulationThickness, ref newDimInfo);

                XYZ newLocationPoint = new XYZ();

                // The revision flag also makes this check compare the cutting element's
                // intersection with the host.
                ElementChangeType change3 = CheckPosition(docManager, ref newLocationPoint, revision);

                ElementInfoCS newHostData = null;

                // The host check can return ChangeHost or NotFoundStructuralHost. The priority
                // step maps both to ChangeHost.
                ElementChangeType change4 = CheckHost(ref newHostData);

                ElementChangeType change5 = ElementChangeType.None;

                // Form is only checked for unjoined openings, so change5 stays None for joined
                // ones.
                if (!IsJoined)
                {
                    OpeningShape newCurentElementForm = CurrentElementForm;
                    change5 = CheckForm(ref newCurentElementForm);
                }


                // When every check is None, type keeps its initial None.
                if (change1 == ElementChangeType.None && change2 == ElementChangeType.None && change3 == ElementChangeType.None && change4 == ElementChangeType.None && change5 == ElementChangeType.None)
                {
                    //this element is not changed. no need to do something
                }
                else
                {
                    // Only the highest-priority change is reported, so lower-priority changes
                    // found in the same pass are dropped.
                    type = ElementPair.DefineChangeTypeByPriority(change1, change2, change3, change4, change5);
                }
            }
            catch
            {
            }
            return type;
        }

        /// <summary>
        /// Checks if all sub pairs will be deleted, if not unjoin all opening
        /// </summary>
        public ElementChangeType DefineIfUnjoinOrDeleteForJoinedOpening()
        {
            // A pair that is not joined always gets None here.
            if (IsJoined)
            {
                // All() is true for an empty list, so a joined pair with no sub pairs is reported
                // as Delete.
                if (SubElementPairs.All(x => x.CuttingElement.oElement == null))
                {
                    return ElementChangeType.Delete;
                }
                else if (SubElementPairs.Any(x => x.CuttingElement.oElement == null))
                {
                    //delete
                    foreach (ElementPair sp in SubElementPairs)
                    {
                        // Example: with three sub pairs where one cutting element is gone, that
                        // one is marked Delete and the other two Add, and Unjoin is returned.
                        if (sp.CuttingElement.oElement == null)
                        {
                            sp.PairStateType = ElementChangeType.Delete;
                        }
                        else
                        {
                            sp.PairStateType = ElementChangeType.Add;
                        }
                    }

                    return ElementChangeType.Unjoin;
                }
            }
            // Also reached when every sub pair's cutting element still exists.
            return ElementChangeType.None;
        }

        /// <summary>
        /// Check main change type by priority. 
        /// </summary>
        /// <param name="offsetChange"></param>
        /// <param name="dimmensionChange"></param>
        /// <param name="positionChange"></param>
        /// <param name="hostChange"></param>
        /// <returns></returns>
        public static ElementChangeType DefineChangeTypeByPriority(ElementChangeType offsetChange, ElementChangeType dimmensionChange, ElementChangeType positionChange, ElementChangeType hostChange, ElementChangeType formChange)
        {
            // Priority from highest down: dimension together with position, dimension alone,
            // position, host, form, then cut offset. The returned type is fixed per category,
            // except that a position result passes through as given.
            ElementChangeType changeType = ElementChangeType.None;
            // 2. Change Dimension and Position
            if (dimmensionChange != ElementChangeType.None)
            {
                if (positionChange != ElementChangeType.None)
                {
                    // A size change plus a position change is reported as the combined type,
                    // unless the position check returned Delete or Unjoin.
                    changeType = (positionChange == ElementChangeType.Delete || positionChange == ElementChangeType.Unjoin) ? positionChange : ElementChangeType.ChangePositionSize;
                }
                else
                {
                    changeType = ElementChangeType.ChangeDimension;
                }
            }
            // 3. Change Position 
            if (changeType == ElementChangeType.None)
            {
                // Reached only when there is no dimension change. The position result can be
                // ChangePosition, Delete or Unjoin and is returned unchanged.
                if (positionChange != ElementChangeType.None)
                {
                    changeType = positionChange;
                }

                // 4. Change host
                if (changeType == ElementChangeType.None)
                {
                    // Any non-None host result, including NotFoundStructuralHost, becomes
                    // ChangeHost. Example: a host change plus a cut offset change gives
                    // ChangeHost.
                    if (hostChange != ElementChangeType.None)
                    {
                        changeType = ElementChangeType.ChangeHost;
                    }

                    // 5. Change dimension
                    if (changeType == ElementChangeType.None)
                    {
                        if (dimmensionChange != ElementChangeType.None)
                        {
                            changeType = ElementChangeType.ChangeDimension;
                        }

                        // 6. Change type (from round to sq)
                        if (changeType == ElementChangeType.None)
                        {
                            // A form change outranks only a cut offset change.
                            if (formChange != ElementChangeType.None)
                            {
                                changeType = ElementChangeType.ChangeForm;
                            }

                            // 1. Cut Offset change (really not significant)
                            if (changeType == ElementChangeType.None)
                            {
                                if (formChange != ElementChangeType.None)
                                {
                                    changeType = ElementChangeType.ChangeForm;
                                }
                                if (changeType == ElementChangeType.None)
                                {
                                    // A cut offset change is reported only when nothing else
                                    // changed.
                                    if (offsetChange != ElementChangeType.None)
                                    {
                                        changeType = ElementChangeType.ChangeCutOffset;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return changeType;
        }

        /// <summary>
        /// Check parameter
        /// </summary>
        /// <param name="newCutOffset"></param>
        /// <param name="newCutAdditionalTopOffset"></param>
        /// <param name="newCutAdditionalBottomOffset"></param>
        /// <returns></returns>
        public ElementChangeType CheckForCutOffset(ref double newCutOffset, ref double newCutAdditionalTopOffset, ref double newCutAdditionalBottomOffset)
        {
            // Parameters are read in the order cut offset, additional top offset, additional
            // bottom offset. Reading stops at the first one that differs, so the later out values
            // keep whatever the caller passed in.
            ElementChangeType result = ElementChangeType.None;

            try
            {
                if (oElement != null)
                {
                    Parameter cutOffset = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_CutOffset);
                    // A parameter that is missing, or not stored as a double, counts as unchanged
                    // and leaves its out value as it was.
                    if (cutOffset != null && cutOffset.StorageType == StorageType.Double)
                    {
                        newCutOffset = cutOffset.GetParameterValueAsDoubleNotNullable();
                        // The comparison is against the value stored on the pair when it was
                        // saved, using the tolerance of IsDoublesEqual.
                        if (!DoubleUtilities.IsDoublesEqual(CutOffset, newCutOffset))
                        {
                            result = ElementChangeType.ChangeCutOffset;
                        }
                    }

                    // Skipped once a change has been found, because one difference is enough for
                    // ChangeCutOffset.
                    if (result == ElementChangeType.None)
                    {
                        Parameter cutAdditionalTopOffset = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);

                        if (cutAdditionalTopOffset != null && cutAdditionalTopOffset.StorageType == StorageType.Double)
                        {
                            newCutAdditionalTopOffset = cutAdditionalTopOffset.GetParameterValueAsDoubleNotNullable();
                            if (!DoubleUtilities.IsDoublesEqual(AdditionalTopCutOffset, newCutAdditionalTopOffset))
                            {
                                result = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }

                    if (result == ElementChangeType.None)
                    {
                        Parameter cutAdditionalBottomOffset = ParameterUtils.GetMultiLanguageParameter(oElement, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);

                        if (cutAdditionalBottomOffset != null && cutAdditionalBottomOffset.StorageType == StorageType.Double)
                        {
                            newCutAdditionalBottomOffset = cutAdditionalBottomOffset.GetParameterValueAsDoubleNotNullable();
                            if (!DoubleUtilities.IsDoublesEqual(AdditionalBottomCutOffset, newCutAdditionalBottomOffset))
                            {
                                result = ElementChangeType.ChangeCutOffset;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Returns ChangeCutOffset as soon as one of the three differs, otherwise None.
            return result;
        }
        /// <summary>
        /// check dimentions
        /// </summary>
        /// <param name="newWidthOrInnerDiameter"></param>
        /// <param name="newHeightOrOuterDiameter"></param>
        /// <param name="newInsulationThickness"></param>
        /// <param name="newDimInfo"></param>
        /// <returns></returns>
        public ElementChangeType CheckDimenisons(ref double newWidthOrInnerDiameter, ref double newHeightOrOuterDiameter, ref double newInsulationThickness, ref DimensionsInfo newDimInfo)
        {
            // The opening's own size parameters are compared first. The cutting element's
            // insulation and size are compared only if the opening's size is unchanged.
            ElementChangeType result = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    // Shapes other than Rectangle and Round skip the opening-side comparison
                    // entirely.
                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter widthParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName); ;
                        // If b or h is missing or not a double, the value compared is whatever the
                        // caller passed in (0.0 from DefineChange).
                        if (widthParameter != null && widthParameter.StorageType == StorageType.Double)
                        {
                            newWidthOrInnerDiameter = widthParameter.GetParameterValueAsDoubleNotNullable();

                        }
                        Parameter heightParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                        if (heightParameter != null && heightParameter.StorageType == StorageType.Double)
                        {
                            newHeightOrOuterDiameter = heightParameter.GetParameterValueAsDoubleNotNullable();
                        }
                        // Width b is compared against Dim2 and height h against Dim1 of
                        // InsertedDimentions. A difference in either one is a dimension change.
                        if (!DoubleUtilities.IsDoublesEqual(newWidthOrInnerDiameter, InsertedDimentions.Dim2) || !DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, InsertedDimentions.Dim1))
                        {
                            result = ElementChangeType.ChangeDimension;
                        }
                    }
                    else if (CurrentElementForm == OpeningShape.Round)
                    {
                        // For round openings only the D parameter is read, and it is compared
                        // against Dim1.
                        Parameter heightParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);
                        if (heightParameter != null && heightParameter.StorageType == StorageType.Double)
                        {
                            newHeightOrOuterDiameter = heightParameter.GetParameterValueAsDoubleNotNullable();
                        }

                        if (!DoubleUtilities.IsDoublesEqual(newHeightOrOuterDiameter, InsertedDimentions.Dim1))
                        {
                            result = ElementChangeType.ChangeDimension;
                        }
                    }
                }

                //if the dimentions of the opening haven't changed, check the dimentions of the duct
                if (result == ElementChangeType.None && CuttingElement.oElement != null)
                {
                    // The current insulation thickness of the cutting element is compared with the
                    // thickness stored on the pair's CuttingElement.
                    CommonOpening.GetInsullationThicknessApiUnits(CuttingElement.oElement, out newInsulationThickness);

                    if (!DoubleUtilities.IsDoublesEqual(newInsulationThickness, CuttingElement.InsulationThickness))
                    {
                        result = ElementChangeType.ChangeDimension;
                    }
                    else
                    {
                        // newDimInfo is filled only when the insulation is unchanged, so it stays
                        // as passed in whenever the insulation check already reports a change.
                        newDimInfo = DimensionsInfo.GetDimmensions(CuttingElement);
                        if (!Dimentions.AreEqualBySizes(newDimInfo))
                        {
                            result = ElementChangeType.ChangeDimension;
                        }
                    }

                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Return ChangeType. if position changed ChangeType.ChangePosition else ChangeType.None
        /// </summary>
        /// <param name="docManager"></param>
        /// <param name="newLocationPoint"></param>
        /// <param name="revision"></param>
        /// <returns></returns>
        public ElementChangeType CheckPosition(CutDocumentManager docManager, ref XYZ newLocationPoint, bool revision)
        {
            // Compares the opening's location point with InsertedPoint. In revision it also
            // compares where the cutting element crosses the host.
            ElementChangeType toReturn = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    // newLocationPoint is overwritten here, and it may be overwritten again by the
                    // intersection check below.
                    newLocationPoint = LocationUtils.GetLocationPointPoint(oElement);
                    if (!PointUtils.IsTwoPointsEqual(newLocationPoint, InsertedPoint.GetXYZ()))
                    {
                        toReturn = ElementChangeType.ChangePosition;
                    }
                    // The intersection check runs whenever revision is set. For joined pairs it
                    // updates sub pair states even if the point has already moved.
                    if (revision)
                    {
                        ElementChangeType typeMepCurve = CheckMepCurveIntersections(docManager, ref newLocationPoint);
                        // A moved location point takes precedence. The intersection result, which
                        // may be Delete, is used only when the point itself is unchanged.
                        if (toReturn == ElementChangeType.None)
                        {
                            toReturn = typeMepCurve;
                        }
                    }
                }
            }
            catch
            {
            }
            return toReturn;
        }
        /// <summary>
        /// Check intersections between cuttingElements and opening
        /// </summary>
        /// <param name="docManager">docManager</param>
        /// <param name="newLocationPoint">XYZ</param>
        /// <returns></returns>
        public ElementChangeType CheckMepCurveIntersections(CutDocumentManager docManager, ref XYZ newLocationPoint)
        {
            // A joined pair returns Unjoin if any sub pair ends up Delete and None otherwise, even
            // if some sub pairs moved. An unjoined pair returns its own comparison result.
            ElementChangeType toReturn = ElementChangeType.None;
            try
            {

                if (IsJoined)
                {
                    // Sub pairs already marked Delete keep that state. Each other sub pair's state
                    // is replaced by its comparison result, and each one that moved may overwrite
                    // newLocationPoint, so the last one wins.
                    foreach (ElementPair ep in SubElementPairs)
                    {
                        if (ep != null && ep.PairStateType != ElementChangeType.Delete)
                        {
                            ep.PairStateType = CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, ep, ref newLocationPoint);
                        }
                    }
                    // One lost intersection is enough to split the joined opening.
                    if (SubElementPairs.Any(x => x.PairStateType == ElementChangeType.Delete))
                    {
                        return ElementChangeType.Unjoin;
                    }
                }
                else
                {
                    // For an unjoined pair the comparison result becomes this check's result
                    // directly.
                    toReturn = CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(docManager, this, ref newLocationPoint);
                }
            }
            catch
            {
            }
            return toReturn;
        }
        /// <summary>
        /// Check if have changes in location lines
        /// </summary>
        /// <param name="docManager">CutDocumentManager</param>
        /// <param name="elementPair">ElementPair</param>
        /// <param name="newLocationPoint">XYZ</param>
        /// <returns></returns>
        public ElementChangeType CompareCuttingElemntLocationLineIntersectionToCurrentLocationLineIntersection(CutDocumentManager docManager, ElementPair elementPair, ref XYZ newLocationPoint)
        {
            ElementChangeType returnType = ElementChangeType.None;
            try
            {
                // The stored line is rebuilt from the saved location line, and the current line is
                // fetched through docManager from the live cutting element.
                Line cuttingElementLocationLine = elementPair.CuttingElement.LocationLine.GetGeometryLine(docManager.UiApp);
                Line currentLocationLine = docManager.GetLocationCurveForCuttingElement(elementPair.CuttingElement.oElement);
                // If either line cannot be obtained, the pair is treated as Delete.
                if (currentLocationLine != null && cuttingElementLocationLine != null)
                {
                    List<XYZ> cuttingElementIntersectionPoint = new List<XYZ>();
                    // Both lines are intersected with the same host element, so any difference
                    // comes only from the cutting element's line.
                    CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp,
                        elementPair.HostElement.oElement, cuttingElementLocationLine,
                        ref cuttingElementIntersectionPoint);


                    List<XYZ> currentIntersectionPoint = new List<XYZ>();
                    CommonForPROandSimple.FindIntersectionDataByPlanes(docManager.UiApp,
                        elementPair.HostElement.oElement, currentLocationLine,
                        ref currentIntersectionPoint);

                    // If either line no longer crosses the host, the pair is treated as Delete.
                    if (!CollectionUtils.IsNullOrEmptyIList(cuttingElementIntersectionPoint) &&
                        !CollectionUtils.IsNullOrEmptyIList(currentIntersectionPoint))
                    {
                        // Several intersection points are reduced to their mean. Example: points
                        // (0,0,0) and (0,0,2) give a mean of (0,0,1).
                        XYZ cuttingElementMeanPoint = PointUtils.GetMeanPoint(cuttingElementIntersectionPoint);
                        XYZ currentMeanPoint = PointUtils.GetMeanPoint(currentIntersectionPoint);
                        if (cuttingElementMeanPoint != null && currentMeanPoint != null)
                        {
                            // When the means differ, newLocationPoint becomes the mean of the
                            // current intersections and the result is ChangePosition.
                            if (!currentMeanPoint.EqualsXYZ(cuttingElementMeanPoint))
                            {
                                newLocationPoint = currentMeanPoint;
                                returnType = ElementChangeType.ChangePosition;
                            }
                        }
                        else
                        {
                            returnType = ElementChangeType.Delete;
                        }
                    }
                    else
                    {
                        returnType = ElementChangeType.Delete;
                    }
                }
                else
                {
                    // An exception in this method skips every branch and returns None rather than
                    // Delete.
                    returnType = ElementChangeType.Delete;
                }
            }
            catch
            {
            }
            return returnType;
        }

       /// <summary>
       /// check host
       /// </summary>
       /// <param name="newHostData"></param>
       /// <returns></returns>
        public ElementChangeType CheckHost(ref ElementInfoCS newHostData)
        {
            // Compares the host found for the opening now with the stored HostElement, using its
            // GUID against the found host's UniqueId.
            ElementChangeType result = ElementChangeType.None;
            try
            {
                if (oElement != null)
                {
                    // Check host

                    newHostData = ElementInfoCS.GetHostData(oElement);
                    // If there is no stored HostElement, a found host is not reported as a change.
                    if (newHostData != null && newHostData.HostElement != null)
                    {
                        if (HostElement != null && HostElement.GUID != newHostData.HostElement.UniqueId)
                        {
                            result = ElementChangeType.ChangeHost;
                        }
                    }
                    else
                    {
                        // NotFoundStructuralHost is returned only when no host is found and the
                        // stored host is also missing. If the stored host element still exists,
                        // the result stays None.
                        if (HostElement == null || HostElement.oElement == null)
                        {
                            result = ElementChangeType.NotFoundStructuralHost;
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Check form of opening
        /// </summary>
        /// <param name="openingShape"></param>
        /// <returns></returns>
        public ElementChangeType CheckForm(ref OpeningShape openingShape)
        {
            // Only the presence of the shape's size parameters is checked, not their storage type.
            // Shapes other than Rectangle and Round always give None.
            ElementChangeType result = ElementChangeType.None;

            try
            {
                if (oElement != null)
                {

                    if (CurrentElementForm == OpeningShape.Rectangle)
                    {
                        Parameter widthParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.b_ParameterName); ;
                        Parameter heightParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.h_ParameterName);
                        // A rectangle missing either b or h is taken to have become round.
                        if (widthParameter == null || heightParameter == null)
                        {
                            openingShape = OpeningShape.Round;
                            result = ElementChangeType.ChangeForm;
                        }
                    }
                    else if (CurrentElementForm == OpeningShape.Round)
                    {
                        Parameter heightParameter = ParameterUtils.GetParameter(oElement, GlobalParametersOpenings.D_ParameterName);

                        // A round opening without D is taken to have become rectangular.
                        if (heightParameter == null)
                        {
                            openingShape = OpeningShape.Rectangle;
                            result = ElementChangeType.ChangeForm;
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Getting a union of cutting element parameters
        /// </summary>
        /// <param name="pairs"></param>
        /// <returns></returns>
        public static List<ParameterInfo> GetCommonExportParameters(List<ElementPair> pairs)
        {
            // Merges the export parameters of all cutting elements by parameter name. Each name
            // appears once, and a value that differs between pairs is replaced with a placeholder.
            var commonParameters = new List<ParameterInfo>();
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(pairs))
                {
                    foreach (ElementPair ep in pairs)
                    {
                        if (ep != null && ep.CuttingElement != null && !CollectionUtils.IsNullOrEmpty(ep.CuttingElement.ExportParameters))
                        {
                            foreach (ParameterInfo pi in ep.CuttingElement.ExportParameters)
                            {
                                if (pi != null)
                                {
                                    // The first time a name is seen, a new ParameterInfo filled
                                    // through ClonePi is added to the merged list.
                                    if (!commonParameters.Any(edp => ParameterInfo.GetParameterInfoName(pi) == ParameterInfo.GetParameterInfoName(edp)))
                                    {
                                        var newPi = new ParameterInfo();
                                        pi.ClonePi(newPi);
                                        commonParameters.Add(newPi);
                                    }
                                    else
                                    {
                                        ParameterInfo pInfo = commonParameters.Find(p => ParameterInfo.GetParameterInfoName(p) == ParameterInfo.GetParameterInfoName(pi));
                                        // Example: pairs whose values for the same name are "A"
                                        // and "B" give the localized various caption for a String
                                        // or None parameter. A third different value simply sets
                                        // it again.
                                        if (pInfo != null && pInfo.Value != pi.Value)
                                        {
                                            switch (pInfo.StorageType)
                                            {
                                                case Autodesk.Revit.DB.StorageType.None:
                                                    pInfo.Value = Localization.GetString("globalCaptionVarious");
                                                    break;
                                                case Autodesk.Revit.DB.StorageType.String:
                                                    pInfo.Value = Localization.GetString("globalCaptionVarious");
                                                    break;
                                                // Parameters of every other storage type get an
                                                // empty value when pairs disagree.
                                                default:
                                                    pInfo.Value = string.Empty;
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return commonParameters;
        }

        /// <summary>
        /// Returns false with a translation when the opening is off the wall's location line. The
        /// translation is the vector from the opening's location point to the wall point.
        /// </summary>
        public static bool IsValidPosition(Element opening, XYZ lpWindow, Wall wall, out XYZ translation)
        {
            // An invalid wall, or a projection with no result, returns true with a zero
            // translation.
            translation = XYZ.Zero;

            if (CommonOpening.IsWallValid(wall))
            {
                LocationCurve lc = LocationUtils.GetLocationCurve(wall);
                // The target point takes X and Y from the projection of lpWindow onto the wall's
                // location curve, keeping the Z of lpWindow.
                IntersectionResult ir = lc.Curve.Project(lpWindow);

                if (ir != null && ir.XYZPoint != null)
                {
                    XYZ wca = new XYZ(ir.XYZPoint.X, ir.XYZPoint.Y, lpWindow.Z);
                    XYZ lo = LocationUtils.GetLocationPointPoint(opening);

                    if (!wca.IsAlmostEqualTo(lo))
                    {
                        double d = wca.DistanceTo(lo);
                        // Offsets of 0.001 or less in Revit internal length units still count as a
                        // valid position. Example: target (10,5,3) and opening at (10,5.5,3) give
                        // a distance of 0.5 and a translation of (0,-0.5,0).
                        if (d > 0.001)
                        {
                            translation = wca - lo;
                            return false;
                        }
                    }
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the instance's Host has the same Id as host. A null Host, or any
        /// exception such as a null argument, gives false.
        /// </summary>
        private static bool IsHostValid(FamilyInstance element, Element host)
        {
            try
            {
                if (element.Host != null)
                {
                    if (element.Host.Id == host.Id)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }
        #region Dampers change

        /// <summary>
        /// Does nothing when docManager is null. Otherwise it sets the damper pair's state directly
        /// instead of returning it.
        /// </summary>
        public void FindDamperChanges(CutDocumentManager docManager, MappingInfo mappingConfig)
        {
            if (docManager != null)
            {
                // A damper pair whose element is gone is marked Delete without further checks.
                if (oElement == null)
                {
                    PairStateType = ElementChangeType.Delete;
                    return;
                }
                // An existing element is handed to DefineDamperChange with the same manager and
                // mapping configuration.
                DefineDamperChange(docManager, mappingConfig);
            }
        }

        #endregion

    }
}
