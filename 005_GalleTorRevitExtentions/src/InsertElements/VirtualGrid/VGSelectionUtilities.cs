/*
 * Lets the user pick a wall and resolves it across the host model and its links. The public
 * overloads prompt for an element inside a link, record the clicked point, and look up the linked
 * element id in the linked documents, returning it only if it is a Wall. The private overload
 * instead gathers walls from the host and every link that intersect a vertical cylinder built
 * around a given point. It then returns the wall whose location curve passes nearest that point.
 * Exceptions at any step are swallowed, so failure shows up only as a null result.
 */
namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    using GalleTor.DebugUtilities;
    using GalleTor.ElementUtils;
    using GalleTor.ElementUtils.GeometryUtils;
    using GalleTor.ElementUtils.SelectionFilter;
    using GalleTor.Geometry;
    using GalleTor.Utilities;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    public static class VGSelectionUtilities
    {
        /// <summary>
        /// Delegates to the overload with an out point and discards that point; an empty or
        /// whitespace prompt is replaced by the localized default there.
        /// </summary>
        public static Wall PickWallByPoint(Autodesk.Revit.UI.UIDocument uiDoc, double elevationOfCylinder, string promtText = "")
        {
            XYZ pickedP = null;
            return PickWallByPoint(uiDoc, elevationOfCylinder, promtText, out pickedP);
        }
        public static Wall PickWallByPoint(Autodesk.Revit.UI.UIDocument uiDoc, double elevationOfCylinder, string promtText, out XYZ pickedP)
        {
            // Set before the try so the caller sees null for the point whenever the pick is
            // cancelled or throws.
            pickedP = null;
            if (string.IsNullOrWhiteSpace(promtText))
            {
                promtText = Ac.Mui.Localization.GetString("messageSelectWallByPoint");
            }

            try
            {
                BuiltInCategory[] builtInCategories = new BuiltInCategory[2] { BuiltInCategory.OST_Walls, BuiltInCategory.OST_StackedWalls };
                GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter elementCategoryFilter = new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(builtInCategories, false, null);

                // LinkedElement lets the user pick only elements inside linked models; a cancelled
                // pick throws, and the empty catch turns that into a null result.
                Reference pickedData = uiDoc.Selection.PickObject(ObjectType.LinkedElement, promtText);
                if (pickedData != null)
                {
                    pickedP = pickedData.GlobalPoint;
                    var documents = DocumentUtils.GetLinkedDocuments(uiDoc.Document);
                    var pickedLinkInstance = uiDoc.Document.GetElement(pickedData.ElementId) as RevitLinkInstance;
                    // When the picked element is not a link instance, pickedLinkDoc stays null and
                    // no document is skipped, so every linked document is searched in order.
                    Document pickedLinkDoc = pickedLinkInstance != null ? pickedLinkInstance.GetLinkDocument() : null;
                    // The linked element id is looked up only in the document of the picked link
                    // instance, and the first match that is a wall wins.
                    foreach (Document document in documents)
                    {
                        if (pickedLinkDoc != null && !document.Equals(pickedLinkDoc))
                        {
                            continue;
                        }
                        Element refEl = document.GetElement(pickedData.LinkedElementId);
                        if (refEl != null)
                        {
                            // An element with the linked id that is not a wall is passed over, and
                            // the search moves on to the next document.
                            if (refEl is Wall)
                            {
                                var wall = refEl as Wall;
                                return wall;
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Same as the prompt-first overload, with the out point placed before the optional prompt
        /// so callers can leave the prompt out.
        /// </summary>
        public static Wall PickWallByPoint(Autodesk.Revit.UI.UIDocument uiDoc, double elevationOfCylinder,out XYZ pickedP, string promtText = "")
        {
            return PickWallByPoint(uiDoc, elevationOfCylinder, promtText, out pickedP);
        }
        /// <summary>
        /// Collects walls near pickedPoint from the host and each link, then keeps the one whose
        /// location curve lies closest to that point; returns null when none is found.
        /// </summary>
        private static Wall PickWallByPoint(Document doc, double elevationOfCylinder, XYZ pickedPoint)
        {
            Wall resultWall = null;
            try
            {
                var infos = ElementExtentions.DocumentInfo.GetLinkedDocumentsInformation(doc, DocumentUtils.GetLinkedDocumentsFromLinkElements(DocumentUtils.GetLinkedDocumentsInstances(doc), doc));
                // The host is added with a null instance, so its points and curves are used
                // without any link transform.
                infos.Add(new ElementExtentions.DocumentInfo(doc, null));
                List<Wall> allWallsInCylinders = new List<Wall>();
                Dictionary<List<Wall>, ElementExtentions.DocumentInfo> wallsInCylinder = new Dictionary<List<Wall>, ElementExtentions.DocumentInfo>();
                foreach (var info in infos)
                {
                    try
                    {
                        XYZ pickedP = new XYZ(pickedPoint.X, pickedPoint.Y, pickedPoint.Z);
                        XYZ pointOnELevation = new XYZ(0, 0, elevationOfCylinder);
                        try
                        {
                            if (info.instance != null)
                            {
                                // Moves the picked point and elevation into the link's own
                                // coordinates; only the elevation point's Z is used afterwards, as
                                // an argument to the cylinder.
                                pickedP = info.instance.GetTransform().Inverse.OfPoint(pickedP);
                                pointOnELevation = info.instance.GetTransform().Inverse.OfPoint(pointOnELevation);
                            }
                        }
                        catch { }
                        var solid = SolidUtilities.CreateCylinder(info.document, pickedP, 0.1, pointOnELevation.Z, 3.2808398950131235);
                        FilteredElementCollector collector = new FilteredElementCollector(info.document);
                        // Each document has its own try, so a failure in one document skips only
                        // that document's walls.
                        var foundedWalls = collector.OfCategory(BuiltInCategory.OST_Walls).WherePasses(new ElementIntersectsSolidFilter(solid)).Cast<Wall>().ToList();
                        allWallsInCylinders.AddRange(foundedWalls);
                        if (foundedWalls.Count > 0)
                        {
                            // Each hit list is keyed to its DocumentInfo so its curves can be
                            // moved back into host coordinates below.
                            wallsInCylinder.Add(foundedWalls, info);
                        }
                    }
                    catch { }
                }
                double distance = double.MaxValue;
                Wall finalWall = null;
                foreach (var wallsLists in wallsInCylinder)
                {
                    foreach (var mayBeHit in wallsLists.Key)
                    {
                        Curve wallCurve = null;
                        if (mayBeHit != null)
                        {
                            wallCurve = mayBeHit.GetLocationCurveCurve();
                            try
                            {
                                // For host walls the instance is null, so this throws, and the
                                // catch leaves the curve in its own coordinates.
                                wallCurve = wallCurve.CreateTransformed(wallsLists.Value.instance.GetTransform());
                            }
                            catch { }
                            if (wallCurve != null)
                            {
                                // The point is lifted to the Z of the curve's first end. For
                                // example, (10,5,0) against a line at y=2 and Z=3 becomes
                                // (10,5,3), projects to (10,2,3), and gives a distance of 3.
                                var point = pickedPoint.GetXYZWithZ(CurveUtils.GetEndPoint(wallCurve, 0).Z);
                                XYZ projectedPoint = ProjectionUtils.GetPointProjected(wallCurve, point);
                                // The strict comparison keeps the earlier wall on a tie, and walls
                                // with no projection are skipped.
                                if (projectedPoint != null && point.DistanceTo(projectedPoint) < distance)
                                {
                                    distance = point.DistanceTo(projectedPoint);
                                    finalWall = mayBeHit;
                                }
                            }
                        }
                    }
                }

                if (finalWall != null)
                {
                    resultWall = finalWall;
                }
            }
            catch { }
            return resultWall;

        }
    }
}
