/*
 * Merges several openings cut into one host element into a single rectangular opening, and splits
 * such a merged opening back into its parts. GroupElementsForJoinByOffset clusters ElementPair
 * items whose join outlines or bounding outlines touch within an offset. JoinOpenings takes each
 * cluster, collects every member's corner points with and without its cut offset, fits one
 * rectangle around them, places a rectangular opening family instance and deletes the members,
 * keeping them as sub-pairs of the returned pair. UnjoinOpening deletes that instance and
 * reinserts the sub-pairs. Across the geometry helpers, a plane's XVec carries the opening height
 * and its YVec the width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GalleTor.MepUtils;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Utilities;
using GalleTor.Geometry;
using GalleTor.Geometry.Comparers;
using Tallenex.Revit.CutOpeningPro.OpeningUtils;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.Extentions.CutOpening;
using GalleTor.Revit.Extentions.ExplodeWall;
using GalleTor.Revit.Extentions.Revit2016Extentions;
using CreateElementUtils = GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;

namespace Tallenex.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// Stateless helpers; every member is static and works only on the arguments passed in.
    /// </summary>
    public class JoineryUtils
    {
        #region Группировка

        /// <summary>
        /// Groups groupPairs by offset and joins each group of two or more. It returns true when at
        /// least one join produced a pair. createdOpenings is created on first use and receives
        /// each new pair. An exception stops the remaining groups but keeps the joins already made.
        /// </summary>
        public static bool JoinOpeningsByOffset(CutDocumentManager cutDocumentManager, List<ElementPair> groupPairs, double offset, ref List<ElementPair> createdOpenings)
        {
            bool flag = false;
            if (cutDocumentManager != null && !CollectionUtils.IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    // The groups are computed once, up front, so later joins do not regroup the
                    // pairs that remain.
                    List<List<ElementPair>> pairsForJoin = GroupElementsForJoinByOffset(groupPairs, offset);

                    if (pairsForJoin != null && pairsForJoin.Count > 0)
                    {
                        foreach (var p in pairsForJoin)
                        {
                            if (p != null && p.Count > 1)
                            {
                                // JoinOpenings returns null on failure; that group is then skipped
                                // and flag keeps its value.
                                ElementPair joinedPair = JoinOpenings(cutDocumentManager, p);
                                if (joinedPair != null)
                                {
                                    if (createdOpenings == null) createdOpenings = new List<ElementPair>();

                                    List<ElementPair> tempCreatedPairs = new List<ElementPair>();
                                    tempCreatedPairs.Add(joinedPair);

                                    // The new pair goes to
                                    // ModelDataAnalyzer.UpdateElementPairEntries with groupPairs
                                    // by ref, so the caller's list can change after each join.
                                    ModelDataAnalyzer.UpdateElementPairEntries(tempCreatedPairs, ref groupPairs);
                                    createdOpenings.Add(joinedPair);
                                    flag = true;
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            return flag;
        }

        /// <summary>
        /// Runs the same grouping as JoinOpeningsByOffset without changing the document, and
        /// answers whether any group has at least two members. Null or empty input, or an exception
        /// during grouping, gives false.
        /// </summary>
        public static bool CheckIfJoinAvailable(List<ElementPair> groupPairs, double offset)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(groupPairs))
            {
                try
                {
                    List<List<ElementPair>> pairsForJoin = GroupElementsForJoinByOffset(groupPairs, offset);

                    if (pairsForJoin != null && pairsForJoin.Count > 0)
                    {
                        foreach (var p in pairsForJoin)
                        {
                            if (p != null && p.Count > 1) return true;
                        }
                    }
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Single-pass clustering. Pairs are walked from last to first, and each unclaimed pair
        /// opens a new group and is tested against the pairs before it. A lone pair leaves an empty
        /// group, so every returned group is empty or has two or more members. Example with A, B, C
        /// at indexes 0 to 2, where only C touches A: i=2 gives [C, A]; i=1 finds A claimed and
        /// gives []; i=0 is skipped. The result is [[C, A], []].
        /// </summary>
        private static List<List<ElementPair>> GroupElementsForJoinByOffset(List<ElementPair> groupPairs, double offset)
        {
            List<ElementPair> alreadyGrouped = new List<ElementPair>();

            List<List<ElementPair>> pairsForJoin = new List<List<ElementPair>>();

            List<List<ElementPair>> pairsForJoinInternal = new List<List<ElementPair>>();

            // Identity is checked with ElementPair.IsEqual, not by reference, so equal pairs at
            // two indexes are claimed only once.
            for (int i = groupPairs.Count - 1; i >= 0; i--)
            {
                if (!alreadyGrouped.Any(x => ElementPair.IsEqual(x, groupPairs[i])))
                {
                    // The seed is claimed before any partner is found, so a pair that matches
                    // nothing is never seeded or matched again.
                    alreadyGrouped.Add(groupPairs[i]);

                    // Both lists get the same entries in step. The last entry of each is always
                    // the group being built for index i.
                    pairsForJoin.Add(new List<ElementPair>());
                    pairsForJoinInternal.Add(new List<ElementPair>());

                    ElementPair firstTuple = groupPairs[i];


                    // Only indexes below i are scanned, so a pair is tested only against pairs
                    // earlier in the list. Pairs placed in an earlier group are skipped here.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        ElementPair secondTuple = groupPairs[j];
                        if (alreadyGrouped.Any(x => ElementPair.IsEqual(x, secondTuple))) continue;

                        try
                        {
                            ElementPair intersectingCut = null;
                            // While the group is empty, the seed is compared directly with the
                            // candidate. A hit adds both of them.
                            if (pairsForJoin[pairsForJoin.Count - 1].Count == 0)
                            {
                                // Containment uses a zero tolerance, so an outline lying entirely
                                // inside the other joins even when the opening outlines do not
                                // overlap.
                                if (firstTuple.BBoxOutline.ContainsOtherOutline(secondTuple.BBoxOutline, 0) ||
                                    secondTuple.BBoxOutline.ContainsOtherOutline(firstTuple.BBoxOutline, 0))
                                {
                                    intersectingCut = firstTuple;
                                }
                                else if (firstTuple.OpeningOutlineForJoin.Intersects(secondTuple.OpeningOutlineForJoin, offset) ||
                                    firstTuple.BBoxOutline.Intersects(secondTuple.BBoxOutline, offset))
                                {
                                    intersectingCut = firstTuple;
                                }

                            }
                            else
                            {
                                // Once the group has members, the candidate joins if its opening
                                // outline touches any member's outline within offset. Bounding
                                // outlines are no longer consulted at this point.
                                intersectingCut = pairsForJoin[pairsForJoin.Count - 1].Where(x => x.OpeningOutlineForJoin.Intersects(secondTuple.OpeningOutlineForJoin, offset)).
                                    Select(x => x).FirstOrDefault();
                            }


                            if (intersectingCut != null)
                            {
                                // The seed is added only on the first hit, which prevents it from
                                // appearing twice in its group.
                                if (!pairsForJoin[pairsForJoin.Count - 1].Any(x => ElementPair.IsEqual(x, intersectingCut)))
                                {
                                    pairsForJoin[pairsForJoin.Count - 1].Add(intersectingCut);
                                    pairsForJoinInternal[pairsForJoinInternal.Count - 1].Add(intersectingCut);
                                    alreadyGrouped.Add(intersectingCut);
                                }

                                // An exception from a comparison, for example from a null outline,
                                // is swallowed and leaves that candidate out of the group.
                                pairsForJoin[pairsForJoin.Count - 1].Add(secondTuple);
                                pairsForJoinInternal[pairsForJoinInternal.Count - 1].Add(secondTuple);
                                alreadyGrouped.Add(secondTuple);
                            }
                        }
                        catch
                        {

                        }
                    }

                }
            }

            // Groups are returned in creation order, which is from the end of groupPairs toward
            // the start.
            return pairsForJoinInternal;
        }





        /// <summary>
        /// Replaces the given openings with one rectangular opening. The host comes from the first
        /// member that has one. Each member contributes corner points, and the bounding rectangle
        /// of those points gives the size and centre. The originals are deleted, and the returned
        /// ElementPair holds them, flattened, as SubElementPairs. joinedPair is assigned only at
        /// the very end, so any exception before that point returns null.
        /// </summary>
        public static ElementPair JoinOpenings(CutDocumentManager docManager, List<ElementPair> openings)
        {
            ElementPair joinedPair = null;
            if (docManager != null && !CollectionUtils.IsNullOrEmpty(openings) && openings.Count > 0)
            {
                try
                {
                    // Every member is assumed to share this host. Its face and plane data are read
                    // through each member's HostFace reference.
                    Element host = openings.Where(x => x.HostElement != null && x.HostElement.oElement != null).
                        Select(x => x.HostElement.oElement).FirstOrDefault();

                    List<ElementPair> subPairs = new List<ElementPair>();
                    List<Element> allJoinedElements = new List<Element>();

                    // This fallback is about 1.312. Each member's Depth parameter overwrites it,
                    // so the value used for the new opening comes from the last member whose depth
                    // read succeeded.
                    double wallWidth = 400.0 / (25.4 * 12.0);
                    Autodesk.Revit.DB.Face wallFace = null;
                    XYZ wallNormal = null;
                    List<XYZ> insertPoints = new List<XYZ>();
                    List<XYZ> woCutPoints = new List<XYZ>();
                    List<Level> levels = new List<Level>();
                    Plane hostPlane = null;
                    int round = 0;

                    foreach (ElementPair p in openings)
                    {
                        if (p != null && p.oElement != null)
                        {
                            Element oE = p.oElement;
                            XYZ openingLocPoint = oE.GetLocationPointPoint();

                            try
                            {
                                // An exception anywhere in this block leaves wallWidth, wallNormal
                                // and wallFace as the previous member set them.
                                Parameter dParam = oE.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);
                                wallWidth = dParam.GetParameterValueAsDoubleNotNullable();

                                // The member's HostFace reference is resolved on the host. Only
                                // planar faces supply a normal and a face for placement.
                                PlanarFace pFace = host.GetGeometryObjectFromReference(((FamilyInstance)oE).HostFace) as PlanarFace;
                                if (pFace != null)
                                {
                                    wallNormal = pFace.FaceNormal;
                                    // GetFacesWithReferences presumably returns the face with a
                                    // usable reference for face-based placement. The last member
                                    // with a planar host face wins.
                                    wallFace = NewWallInformation.GetFacesWithReferences(host, new List<Autodesk.Revit.DB.Face>() { pFace }, null).First();

                                    Plane fPlane = new Plane(pFace.FaceNormal, pFace.Origin);
                                }
                            }
                            catch { }

                            // hostPlane is built from the first member only. Later members only
                            // count round openings.
                            if (hostPlane == null)
                            {
                                XYZ facingOrt = oE.GetFacingOrientation();
                                if (host != null && host.Category != null)
                                {
                                    // Hosts in HostCategories, except category id -2000011, use
                                    // the world Z axis as the facing direction.
                                    if (docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue) &&
                                        host.Category.Id.IntegerValue != -2000011)
                                    {
                                        if (oE.IsOpeningRound())
                                        {
                                            round++;
                                        }

                                        facingOrt = XYZ.BasisZ;
                                    }
                                }

                                if (facingOrt != null)
                                {
                                    hostPlane = new Plane(facingOrt, oE.GetLocationPointPoint());

                                    XYZ handOrt = oE.GetHandOrientation();

                                    hostPlane = new Plane(facingOrt, openingLocPoint);

                                    // Height and width vectors, when both are present, set the
                                    // plane axes: XVec follows height and YVec follows width,
                                    // matching GetFourPointsOfOpening and JoinRectangles.
                                    if (p.WidthVector != null && p.HeightVector != null)
                                    {
                                        hostPlane = new Plane(p.HeightVector.GetXYZ(), p.WidthVector.GetXYZ(), openingLocPoint);
                                    }
                                    else if (handOrt != null)
                                    {
                                        XYZ cross = facingOrt.CrossProduct(handOrt);
                                        hostPlane = new Plane(cross, handOrt, openingLocPoint);
                                    }
                                }
                            }
                            else if (host != null && host.Category != null)
                            {
                                if (docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue) &&
                                    host.Category.Id.IntegerValue != -2000011)
                                {
                                    if (oE.IsOpeningRound())
                                    {
                                        round++;
                                    }
                                }
                            }



                            // A member that is itself a joined opening contributes its sub-pairs
                            // instead of itself. The result therefore always lists original
                            // openings, even after repeated joins.
                            if (!CollectionUtils.IsNullOrEmpty(p.SubElementPairs))
                            {
                                subPairs.AddRange(p.SubElementPairs);
                            }
                            else
                            {
                                subPairs.Add(p);
                            }

                            allJoinedElements.Add(oE);
                            Level oELevel = oE.GetLevel();
                            if (oELevel != null)
                            {
                                levels.Add(oELevel);
                            }

                            // Each member's own host plane orients its corners. When the member
                            // has none, the first of its sub-pairs that yields a plane is used
                            // instead.
                            Plane plane = p.GetHostPlane(openingLocPoint, false);

                            if (plane == null && !CollectionUtils.IsNullOrEmpty(p.SubElementPairs))
                            {
                                foreach (var subPair in p.SubElementPairs)
                                {
                                    plane = subPair.GetHostPlane(openingLocPoint, false);
                                    if (plane != null) break;
                                }
                            }

                            // Corner sets are taken twice: with the cut offset added, which sizes
                            // and places the new opening, and without it, which measures the
                            // offset.
                            List<XYZ> insertedPoints = GetFourPointsOfOpening(oE, true, plane);
                            if (insertedPoints.Count > 0) insertPoints.AddRange(insertedPoints);

                            List<XYZ> woCutPointsTemp = GetFourPointsOfOpening(oE, false, plane);
                            if (woCutPointsTemp.Count > 0) woCutPoints.AddRange(woCutPointsTemp);
                        }
                    }






                    double maxWidth = 0;
                    double maxHeigth = 0;
                    XYZ minCut = null;
                    XYZ maxCut = null;



                    // This rectangle uses the bare corners. Only minCut and maxCut from it are
                    // used later, to measure the cut offset.
                    XYZ insertPointWoCut = JoinRectangles(woCutPoints, hostPlane, out maxWidth, out maxHeigth,
                        out minCut, out maxCut);

                    // For Wall hosts, sizes are measured along the wall's location curve. If that
                    // gives null or a zero size, the code returns to the plane-based fit.
                    if (host is Wall)
                    {
                        insertPointWoCut = JoinRectanglesWall(host, woCutPoints, hostPlane, out maxWidth, out maxHeigth,
                            out minCut, out maxCut);

                        if (insertPointWoCut == null || maxWidth.IsDoublesEqual(0) || maxHeigth.IsDoublesEqual(0))
                        {
                            insertPointWoCut = JoinRectangles(woCutPoints, hostPlane, out maxWidth, out maxHeigth,
                                out minCut, out maxCut);
                        }
                    }

                    XYZ minCutWithCutOffset = null;
                    XYZ maxCutWithCutOffset = null;

                    // These calls run last, so maxWidth, maxHeigth and the insert point all come
                    // from the corners that include the offset.
                    XYZ insertPoint = JoinRectangles(insertPoints, hostPlane, out maxWidth, out maxHeigth,
                        out minCutWithCutOffset, out maxCutWithCutOffset);

                    if (host is Wall)
                    {
                        insertPoint = JoinRectanglesWall(host, insertPoints, hostPlane, out maxWidth, out maxHeigth,
                            out minCutWithCutOffset, out maxCutWithCutOffset);

                        if (insertPoint == null || maxWidth.IsDoublesEqual(0) || maxHeigth.IsDoublesEqual(0))
                        {
                            insertPoint = JoinRectangles(insertPoints, hostPlane, out maxWidth, out maxHeigth,
                                out minCutWithCutOffset, out maxCutWithCutOffset);
                        }
                    }


                    // Example: if the corners with offset lie 0.1 outside the bare corners on
                    // every side, cutOffset is 0.1, and a fitted height of 2.2 becomes 2.0. Using
                    // the smallest gap keeps h and b from shrinking below any member's opening.
                    double cutOffset = GetMinCutOffset(minCutWithCutOffset, maxCutWithCutOffset, minCut, maxCut, hostPlane);

                    maxHeigth = maxHeigth - cutOffset * 2;
                    maxWidth = maxWidth - cutOffset * 2;

                    // The level is looked up from the Z of the insert point. It can be null.
                    Level level = GetGoodLevel(docManager.CurrentProjectDocument, levels, insertPoint);

                    FamilySymbol openingSymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(docManager.CurrentProjectDocument, OpeningShape.Rectangle);

                    Reference wallReference = null;
                    if (wallFace != null) wallReference = wallFace.Reference;

                    FamilyInstance newOpening = null;

                    // Without a host face, the instance is placed at the point on the host with a
                    // level. Otherwise it is placed on the face, by its reference when one exists,
                    // or else by the face itself.
                    if (wallFace == null)
                    {
                        newOpening = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, insertPoint, openingSymbol,
                            host, level, StructuralType.NonStructural);

                        // Elevation is stored relative to the chosen level, e.g. Z 3.5 on a level
                        // at 3.0 gives 0.5.
                        if (newOpening != null) newOpening.SetParameterValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, insertPoint.Z - level.Elevation);
                    }
                    else if (wallReference != null)
                    {
                        newOpening = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, wallFace.Reference, insertPoint,
                            XYZ.Zero, openingSymbol);
                    }
                    else
                    {
                        newOpening = CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(docManager.CurrentProjectDocument, wallFace, insertPoint,
                            XYZ.Zero, openingSymbol);
                    }

                    if (newOpening != null)
                    {
                        // The originals are deleted only once the new opening has been placed.
                        allJoinedElements.DeleteElements(docManager.CurrentProjectDocument);

                        ElementTransformUtils.MoveElement(docManager.CurrentProjectDocument, newOpening.Id, XYZ.Zero);
                        // The h, b and CutOffset values stored here together rebuild the fitted
                        // size: h plus twice the offset equals the fitted height.
                        newOpening.SetParameterValue(GlobalParametersOpenings.h_ParameterName, maxHeigth);
                        newOpening.SetParameterValue(GlobalParametersOpenings.b_ParameterName, maxWidth);

                        Parameter cutOffsetParam = newOpening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
                        Parameter depthParam = newOpening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Depth);

                        cutOffsetParam.SetParameterValue(cutOffset);
                        depthParam.SetParameterValue(wallWidth);


                        // The new pair starts unchanged (None). Dim1 holds the height and Dim2 the
                        // width, and the inserted dimensions are the same object.
                        ElementPair cutPair = new ElementPair(newOpening, host);
                        cutPair.PairStateType = ElementChangeType.None;
                        cutPair.oElement = newOpening;
                        cutPair.GUID = newOpening.UniqueId;
                        cutPair.Id = newOpening.Id.IntegerValue;
                        cutPair.Dimentions = new DimensionsInfo();
                        cutPair.Dimentions.Dim1 = maxHeigth;
                        cutPair.Dimentions.Dim2 = maxWidth;


                        cutPair.InsertedDimentions = cutPair.Dimentions;
                        cutPair.CutOffset = cutOffset;
                        // CalculatedInsertPoint keeps the fitted centre. InsertedPoint reads the
                        // location back after placement, because the placed point can differ.
                        cutPair.CalculatedInsertPoint = new XYZPoint(insertPoint);
                        cutPair.InsertedPoint = new XYZPoint(newOpening.GetLocationPointPoint());

                        XYZ insertPointNewOpening = newOpening.GetLocationPointPoint();
                        // The location line starts at the opening and runs one unit along facing ×
                        // hand. For hosts in HostCategories other than -2000011 it runs along
                        // world Z instead.
                        XYZ linePoint = insertPointNewOpening + VectorUtils.GetCrossProduct(newOpening.FacingOrientation, newOpening.HandOrientation).Normalize() * 1.0;
                        if (host != null && host.Category != null)
                        {
                            if (docManager.HostCategories.Any(c => c == host.Category.Id.IntegerValue))
                            {
                                if (host.Category.Id.IntegerValue != -2000011)
                                {
                                    linePoint = insertPointNewOpening + XYZ.BasisZ * 1.0;
                                }
                            }
                        }

                        // The line is lengthened at both ends by the 20 passed to
                        // LineUtils.LengthenLine, so that it spans the host.
                        LineUtils.LengthenLine(ref insertPointNewOpening, ref linePoint, 20, 20);
                        cutPair.CuttingElement.LocationLine = new LinePoints(insertPointNewOpening, linePoint);
                        cutPair.CuttingElement.ExportParameters = ElementPair.GetCommonExportParameters(subPairs);
                        // Category name, marking, elevation and shape parameters are taken from
                        // the first sub-pair. subPairs has at least one entry here, since the loop
                        // adds one for each opening it reads.
                        cutPair.CuttingElement.CutCategoryName = subPairs[0].CuttingElement.CutCategoryName;


                        // Each distinct mark appears once. The marks are sorted with the
                        // alphanumeric comparer and joined with ", ", e.g. A2 and A10 repeated
                        // become one entry each.
                        List<string> allMarks = new List<string>();
                        foreach (var subP in subPairs)
                        {
                            if (!allMarks.Any(x => x == subP.MarkingValue)) allMarks.Add(subP.MarkingValue);
                        }

                        if (!CollectionUtils.IsNullOrEmptyIList(allMarks))
                        {
                            allMarks.Sort(new GalleTor.Utilities.AlphanumComparatorIvariantCultureInfo<string>());
                            cutPair.MarkingValue = String.Join(", ", allMarks);
                        }

                        cutPair.MarkingParameter = subPairs[0].MarkingParameter;
                        cutPair.ElevationParameter = subPairs[0].ElevationParameter;
                        ElementPair.DefineElevetionCalculationSystemAndTypeBySubPairs(cutPair, subPairs);


                        cutPair.ShapeParameter = subPairs[0].ShapeParameter;
                        cutPair.CurrentElementForm = OpeningShape.Rectangle;
                        cutPair.ElementForm = OpeningShape.Rectangle;
                        // Sub-pairs are reset before being stored, because their own elements were
                        // deleted above.
                        subPairs.ForEach(x => x.ResetOpening());



                        cutPair.SubElementPairs = subPairs;

                        // The common export parameters of the sub-pairs are written onto the new
                        // instance.
                        CutDocumentManager.WriteParamsToElement(newOpening, cutPair.CuttingElement.ExportParameters);

                        // Failures in shape, marking or elevation assignment are ignored, so the
                        // joined pair is still returned.
                        try
                        {
                            cutPair.AssignShapeValue(docManager.UiApp);
                            cutPair.AssignMarkingValue(docManager.UiApp);
                            cutPair.CalculateElevation(docManager.UiApp);
                        }
                        catch
                        {

                        }

                        // Rotation applies only for hosts in HostCategories other than -2000011
                        // that gave a planar face. It turns the opening about an axis through the
                        // insert point along the face normal.
                        try
                        {
                            if (host != null && host.Category != null && 
                                docManager.HostCategories.Contains(host.Category.Id.IntegerValue) &&
                                host.Category.Id.IntegerValue != -2000011)
                            {
                                List<XYZ> pp = new List<XYZ>();
                                pp.Add(minCutWithCutOffset);
                                pp.Add(maxCutWithCutOffset);

                                Line l1 = LineUtils.NewLine(minCutWithCutOffset, hostPlane.XVec, false);
                                Line l2 = LineUtils.NewLine(minCutWithCutOffset, hostPlane.YVec, false);
                                Line l3 = LineUtils.NewLine(maxCutWithCutOffset, hostPlane.XVec, false);
                                Line l4 = LineUtils.NewLine(maxCutWithCutOffset, hostPlane.YVec, false);

                                XYZ lp1 = l1.GetCurvesIntersectionPoint(l4);
                                XYZ lp2 = l2.GetCurvesIntersectionPoint(l3);

                                pp.Add(lp1);
                                pp.Add(lp2);

                                List<Autodesk.Revit.DB.Face> listOfPlanarFaces = new List<Autodesk.Revit.DB.Face>();


                                Line lineWall = cutPair.CuttingElement.LocationLine.GetGeometryLine(docManager.UiApp);
                                XYZ facingOrt = newOpening.FacingOrientation;
                                if (wallFace != null)
                                {
                                    XYZ pSlope = insertPoint.GetSlopeVector(wallNormal);
                                    Line axisLineOfCutBrepOfCutBox = LineUtils.NewLineUnbound(insertPoint, wallNormal);

                                    // The angle runs from the current facing direction to the
                                    // slope vector of the insert point, measured in the plane of
                                    // the face normal.
                                    double angleOrt = newOpening.FacingOrientation.AngleOnPlaneTo(pSlope, wallNormal);

                                    ElementTransformUtils.RotateElement(docManager.CurrentProjectDocument, newOpening.Id, axisLineOfCutBrepOfCutBox,
                                        angleOrt);

                                    ElementPair.SetSlope(newOpening, wallNormal);

                                    // After SetSlope, the rotate parameter is set from the angle
                                    // between hostPlane.YVec (the width direction) and the
                                    // opening.
                                    double angleForRotate = GalleTor.Revit.Extentions.Common.Openings.CommonForPROandSimple.GetFamilyRotateAngle(hostPlane.YVec, newOpening);
                                    newOpening.SetParameterValue(GalleTor.Revit.Extentions.CutOpening.Constants.ParameterName_Rotate, angleForRotate);
                                }
                            }
                        }
                        catch
                        {

                        }

                        // The pair is returned only after every step above has run. Exceptions
                        // inside the rotation block do not prevent this.
                        joinedPair = cutPair;
                    }
                }
                catch
                {
                }
            }

            return joinedPair;
        }

        /// <summary>
        /// Unjoins every pair that has sub-pairs and concatenates the results, without
        /// recalculating insertion data. Pairs without sub-pairs are ignored.
        /// </summary>
        public static List<ElementPair> UnjoinOpenings(CutDocumentManager docManager, List<ElementPair> openings)
        {
            List<ElementPair> returningPairs = new List<ElementPair>();

            if (!CollectionUtils.IsNullOrEmpty(openings))
            {
                foreach (var p in openings)
                {
                    if (p != null && !CollectionUtils.IsNullOrEmpty(p.SubElementPairs))
                    {
                        List<ElementPair> pDx = UnjoinOpening(docManager, p, false);
                        if (!CollectionUtils.IsNullOrEmpty(pDx))
                        {
                            returningPairs.AddRange(pDx);
                        }
                    }
                }
            }

            return returningPairs;
        }

        /// <summary>
        /// Deletes the joined instance and reinserts its sub-pairs. The result holds the joined
        /// pair marked Delete, sub-pairs already marked Delete, and those reinserted whose element
        /// exists and whose state is None. A pair without sub-pairs returns an empty list.
        /// </summary>
        public static List<ElementPair> UnjoinOpening(CutDocumentManager docManager, ElementPair joinedPair, bool recalculateInsertionData)
        {
            List<ElementPair> returningPairs = new List<ElementPair>();

            if (joinedPair != null && !CollectionUtils.IsNullOrEmpty(joinedPair.SubElementPairs))
            {
                try
                {
                    try
                    {
                        // oElement is cleared only when the deletion reports removed ids. The
                        // document is regenerated so that reinsertion sees the removal.
                        if (joinedPair.oElement != null && joinedPair.oElement.Id != ElementId.InvalidElementId)
                        {
                            ICollection<ElementId> deletedElementIds = DocumentUtils.DeleteElement(joinedPair.oElement);
                            if (!CollectionUtils.IsNullOrEmpty(deletedElementIds))
                            {
                                joinedPair.oElement = null;
                            }

                            docManager.RegenerateDocument();
                        }
                    }
                    catch { }

                    // The joined pair is reported as Delete even when its element could not be
                    // removed.
                    joinedPair.PairStateType = ElementChangeType.Delete;
                    returningPairs.Add(joinedPair);

                    List<ElementPair> subPairsToGet = new List<ElementPair>();
                    // Sub-pairs already marked Delete are passed through unchanged. All others are
                    // marked Add so that InsertUpdatePair creates them again.
                    foreach (var subP in joinedPair.SubElementPairs)
                    {
                        if (subP.PairStateType == ElementChangeType.Delete)
                        {
                            returningPairs.Add(subP);
                        }
                        else
                        {
                            subP.PairStateType = ElementChangeType.Add;
                            subPairsToGet.Add(subP);
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(subPairsToGet))
                    {
                        // With recalculation, ModelDataAnalyzer refreshes the sub-pairs' model
                        // data, through a ref on the list, before insertion.
                        if (recalculateInsertionData)
                        {
                            ModelDataAnalyzer modelDataAnalyzer = new ModelDataAnalyzer(docManager.UiApp, false);
                            modelDataAnalyzer.GetModelData(ref subPairsToGet);
                            modelDataAnalyzer = null;
                        }
                        
                        if (!CollectionUtils.IsNullOrEmptyIList(subPairsToGet))
                        {
                            foreach (var subP in subPairsToGet)
                            {
                                ElementChangeTypeResult ectResult = ElementChangeTypeResult.None;
                                // InsertUpdatePair is expected to set oElement and return the
                                // state to None on success. Sub-pairs that fail are left out of
                                // the result.
                                subP.InsertUpdatePair(docManager, false, ref ectResult);

                                if (subP.oElement != null && subP.PairStateType == ElementChangeType.None)
                                {
                                    returningPairs.Add(subP);
                                }
                            }
                        }
                    }

                    // Clearing SubElementPairs marks the pair as no longer joined, so a second
                    // call returns an empty list.
                    joinedPair.SubElementPairs = null;
                }
                catch { }
            }

            return returningPairs;
        }

        #endregion



        #region Методы

        /// <summary>
        /// Sets OpeningOutlineForJoin, the outline used for grouping. It is the box around the
        /// opening's corners including the cut offset, on its host plane. Without a plane it is the
        /// element's bounding box. Nothing changes for non-opening elements, or when fewer than
        /// four corners come back.
        /// </summary>
        public static void CalculateElementPairOutlineForJoinery(ElementPair pair)
        {
            if (ElementPair.IsOpening(pair.oElement))
            {
                Plane pPlane = pair.GetHostPlane(pair.oElement.GetLocationPointPoint(), true);
                if (pPlane != null)
                {
                    List<XYZ> points = JoineryUtils.GetFourPointsOfOpening(pair.oElement, true, pPlane);
                    if (!CollectionUtils.IsNullOrEmptyIList(points))
                    {
                        // Four corners mark a valid rectangle. An empty list means the size was
                        // too small or the computation failed.
                        if (points.Count == 4)
                        {
                            Outline pOutline = new Outline(points[0], points[1]);
                            pOutline.AddPoint(points[2]);
                            pOutline.AddPoint(points[3]);

                            pair.OpeningOutlineForJoin = pOutline;
                        }
                    }
                }
                else
                {
                    // This fallback outline follows the world axes and so can be larger than the
                    // opening on a sloped or rotated host.
                    pair.OpeningOutlineForJoin = pair.oElement.GetBoundingBox().GetOutline();
                }
            }
        }

        /// <summary>
        /// Returns the four corners of an opening's rectangle around its location point, or an
        /// empty list when the size is 0.01 or less or an error occurs. Order: (+X,+Y), (+X,−Y),
        /// (−X,+Y), (−X,−Y) on the chosen plane, with height along X and width along Y.
        /// </summary>
        public static List<XYZ> GetFourPointsOfOpening(Element opening, bool useCutOffset = true, Plane hostPlane = null)
        {
            List<XYZ> fourPoints = new List<XYZ>();

            try
            {
                if (opening != null)
                {
                    XYZ pPoint = opening.GetLocationPointPoint();

                    Parameter hParam = ParameterUtils.GetParameter(opening, GlobalParametersOpenings.h_ParameterName);
                    Parameter bParam = ParameterUtils.GetParameter(opening, GlobalParametersOpenings.b_ParameterName);
                    Parameter dParam = ParameterUtils.GetParameter(opening, GlobalParametersOpenings.D_ParameterName);
                    Parameter cutOffsetParam = opening.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);

                    double OM_OPENING_L = 0;
                    double OM_OPENING_B = 0;

                    // Rectangular openings use h and b. Otherwise D fills both sides, so a round
                    // opening is treated as its enclosing square.
                    if (hParam != null && bParam != null)
                    {
                        OM_OPENING_L = hParam.AsDouble();
                        OM_OPENING_B = bParam.AsDouble();
                    }
                    else if (dParam != null)
                    {
                        OM_OPENING_L = dParam.AsDouble();
                        OM_OPENING_B = dParam.AsDouble();
                    }

                    // The offset pads each side. Example: h 2.0, b 1.0, offset 0.1 gives L 2.2 and
                    // B 1.2.
                    if (useCutOffset)
                    {
                        if (cutOffsetParam != null)
                        {
                            double cutOffset = cutOffsetParam.AsDouble();
                            OM_OPENING_L = OM_OPENING_L + cutOffset * 2;
                            OM_OPENING_B = OM_OPENING_B + cutOffset * 2;
                        }
                    }

                    HashSet<int> hostCategories = GlobalParametersOpenings.PredefinedHostCategoriesToCut();

                    // Both sides must exceed 0.01, which filters out openings with missing or zero
                    // size parameters.
                    if (OM_OPENING_L > 0.01 && OM_OPENING_B > 0.01)
                    {
                        if (pPoint != null)
                        {
                            XYZ insertFacingOrt = opening.GetFacingOrientation();
                            XYZ insertHandOrt = opening.GetHandOrientation();

                            Element host = null;
                            try
                            {
                                host = ((FamilyInstance)opening).Host;
                            }
                            catch { }

                            // Matches JoinOpenings: predefined host categories other than -2000011
                            // face along world Z.
                            if (host != null && host.Category != null)
                            {
                                if (hostCategories.Contains(host.Category.Id.IntegerValue))
                                {
                                    if (host.Category.Id.IntegerValue != -2000011)
                                    {
                                        insertFacingOrt = XYZ.BasisZ;
                                    }
                                }
                            }

                            if (insertFacingOrt != null)
                            {
                                Plane plane = null;
                                // A given hostPlane decides the axes, and then facing only needs
                                // to be non-null. Otherwise the axes are facing × hand and hand,
                                // or Revit's default axes for a plane with facing as its normal.
                                if (hostPlane != null)
                                {
                                    plane = hostPlane;
                                }
                                else if (insertHandOrt != null)
                                {
                                    XYZ cross = insertFacingOrt.CrossProduct(insertHandOrt);
                                    plane = new Plane(cross, insertHandOrt, pPoint);
                                }
                                else
                                {
                                    plane = new Plane(insertFacingOrt, pPoint);
                                }

                                if (plane != null)
                                {
                                    // Example: location (0,0,0), XVec along Z, YVec along X, L 2.2
                                    // and B 1.2 give corners at Z ±1.1 and X ±0.6.
                                    XYZ basicPoint = pPoint + (plane.XVec * OM_OPENING_L / 2);
                                    XYZ oppositePoint = pPoint + (plane.XVec.Negate() * OM_OPENING_L / 2);

                                    fourPoints.Add(basicPoint + (plane.YVec * OM_OPENING_B / 2));
                                    fourPoints.Add(basicPoint + (plane.YVec.Negate() * OM_OPENING_B / 2));
                                    fourPoints.Add(oppositePoint + (plane.YVec * OM_OPENING_B / 2));
                                    fourPoints.Add(oppositePoint + (plane.YVec.Negate() * OM_OPENING_B / 2));
                                }
                            }
                            else
                            {
                                // With no facing direction, the width is laid along world X and
                                // the height along world Z.
                                XYZ basicPoint = pPoint + (XYZ.BasisX * OM_OPENING_B / 2);
                                XYZ oppositePoint = pPoint + (XYZ.BasisX.Negate() * OM_OPENING_B / 2);

                                fourPoints.Add(basicPoint + (XYZ.BasisZ * OM_OPENING_L / 2));
                                fourPoints.Add(basicPoint + (XYZ.BasisZ.Negate() * OM_OPENING_L / 2));
                                fourPoints.Add(oppositePoint + (XYZ.BasisZ * OM_OPENING_L / 2));
                                fourPoints.Add(oppositePoint + (XYZ.BasisZ.Negate() * OM_OPENING_L / 2));
                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return fourPoints;
        }

        /// <summary>
        /// Fits one rectangle around all points and returns its centre. min and max are the corners
        /// of the axis-aligned box. Without a plane, width is the X extent and height the Y extent,
        /// or the Z extent if Y is flat. Example: X 0 to 2, Y 5, Z 0 to 3 gives width 2, height 3
        /// and centre (1,5,1.5).
        /// </summary>
        public static XYZ JoinRectangles(List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            // Min and Max throw on an empty list, so points must have at least one entry.
            // JoinOpenings catches the exception and returns null.
            double minX = points.Min(p => p.X);
            double minY = points.Min(p => p.Y);

            double maxX = points.Max(p => p.X);
            double maxY = points.Max(p => p.Y);

            double minZ = points.Min(p => p.Z);
            double maxZ = points.Max(p => p.Z);

            width = maxX - minX;
            heigth = maxY - minY;

            // Openings in a vertical plane aligned with X have no Y spread, which is why Z serves
            // as the height there.
            if (heigth.IsDoublesEqual(0))
            {
                heigth = maxZ - minZ;
            }

            min = new XYZ(minX, minY, minZ);
            max = new XYZ(maxX, maxY, maxZ);

            // With a plane, the box diagonal is projected onto XVec for the height, or onto the
            // normal if that gives zero, and onto YVec for the width.
            if (plane != null)
            {
                XYZ dim = max.Subtract(min);

                heigth = Math.Abs(dim.DotProduct(plane.XVec));
                try
                {
                    if (heigth.IsDoublesEqual(0))
                    {
                        heigth = Math.Abs(dim.DotProduct(plane.Normal));
                    }
                }
                catch
                {

                }

                width = Math.Abs(dim.DotProduct(plane.YVec));
            }



            // The centre of the box is also the insert point of the joined opening.
            XYZ insertPoint = PointUtils.GetMiddlePoint(min, max);
            return insertPoint;
        }

        /// <summary>
        /// Fits the rectangle along a wall's location curve. Points are sorted with a comparer
        /// built from the curve direction, and the first and last are taken as the two ends. Width
        /// is their horizontal distance and height the Z extent. Without a location curve, or on
        /// any error, it returns null with zero sizes.
        /// </summary>
        public static XYZ JoinRectanglesWall(Element host, List<XYZ> points, Plane plane, out double width, out double heigth, out XYZ min, out XYZ max)
        {
            try
            {
                Curve curve = host.GetLocationCurveCurve();
                if (curve != null)
                {
                    XYZ_ByDirectionComparer compareByWallVector = new XYZ_ByDirectionComparer(curve.GetVectorOfCurve());
                    // The sort reorders the caller's list in place. JoinRectangles reads only
                    // minimum and maximum values, so the order does not affect it.
                    points.Sort(compareByWallVector);

                    XYZ first = points.FirstOrDefault();
                    XYZ second = points.LastOrDefault();

                    double minZ = points.Min(p => p.Z);
                    double maxZ = points.Max(p => p.Z);

                    // Both ends are dropped to minZ, so width is horizontal. Example: (0,0) and
                    // (3,4) give width 5.
                    width = new XYZ(first.X, first.Y, minZ).DistanceTo(new XYZ(second.X, second.Y, minZ));
                    heigth = maxZ - minZ;

                    min = new XYZ(first.X, first.Y, minZ);
                    max = new XYZ(second.X, second.Y, maxZ);

                    XYZ insertPoint = PointUtils.GetMiddlePoint(min, max);
                    return insertPoint;
                }
            }
            catch
            {

            }

            // null min and max then make GetMinCutOffset return 0, unless the caller falls back to
            // JoinRectangles.
            min = null;
            max = null;
            heigth = 0;
            width = 0;

            return null;
        }

        /// <summary>
        /// Measures the cut offset as the smallest gap between the padded and bare rectangles. The
        /// corner differences are projected onto the plane's X and Y axes. Example: gaps of 0.1 and
        /// 0.15 at both corners give 0.1. It returns 0 when any input is null or an error occurs.
        /// </summary>
        private static double GetMinCutOffset(XYZ minCut, XYZ maxCut, XYZ minWoCut, XYZ maxWoCut, Plane plane)
        {
            try
            {
                if (minCut != null && maxCut !=null && minWoCut != null && maxWoCut != null && plane != null)
                {
                    double minXCut = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.XVec));
                    double minYCut = Math.Abs(minCut.Subtract(minWoCut).DotProduct(plane.YVec));

                    double maxXCut = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.XVec));
                    double maxYCut = Math.Abs(maxCut.Subtract(maxWoCut).DotProduct(plane.YVec));

                    List<double> listCuts = new List<double>();
                    listCuts.Add(minXCut);
                    listCuts.Add(minYCut);

                    listCuts.Add(maxXCut);
                    listCuts.Add(maxYCut);


                    // The smallest of the four gaps is used, so the offset is not overstated when
                    // members had different offsets.
                    return listCuts.Min();
                }
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Finds the level from the Z of the point alone, through LevelUtils. It returns null when
        /// the lookup throws.
        /// </summary>
        private static Level GetGoodLevel(Document doc, List<Level> levels, XYZ point)
        {
            Level result = null;

            try
            {
                result = LevelUtils.GetLevelByElevation(point.Z, false, doc, true);
            }
            catch { }

            return result;
        }

        #endregion
    }
}
