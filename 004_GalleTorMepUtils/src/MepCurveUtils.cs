/*
 * Utility methods for Revit piping. They read the sizes a pipe type offers through its routing
 * preferences and create pipes and pipe placeholders. They also stretch, shorten or split a pipe
 * by rewriting its location line, and join pipes to family instances or to each other at tees and
 * crosses. All members are static and keep no shared state; each works on the Document of the
 * element it is given. Methods that move, create or connect elements therefore need a transaction
 * opened by the caller. Most of them catch every exception, log it through DebugUtils and return
 * null, false or nothing instead of throwing. The geometric tests share a fixed 0.001 distance
 * tolerance in Revit internal units.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.SelectionFilter;
using GalleTor.Geometry;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;

using Mui = Ac.Mui.Localization;

namespace GalleTor.MepUtils
{
    /// <summary>
    /// MepCurveUtils: contains functions relating to MechanicalUtils, such as sprinkler, sprinklerPipe, Pipe, Duct, Conduit, CableTray, etc..
    /// </summary>
    public class MepCurveUtils
    {
        /// <summary>
        /// Builds a two-column table for binding a size list to a control. Value holds the raw
        /// nominal diameter as text and Display holds the same diameter formatted by MyUnit as a
        /// pipe size. Rows keep the order of GetMepSizes, which is ascending by diameter. If
        /// GetMepSizes returns null, the foreach throws, the catch logs it, and the caller gets
        /// null rather than an empty table.
        /// </summary>
        public static DataTable GetMepSizesData(PipeType pipeType)
        {
            try
            {
                List<MEPSize> sizes = GetMepSizes(pipeType);
                Autodesk.Revit.DB.Document doc = pipeType.Document;
                DataTable d = new DataTable();
                // Both columns are added without a type, so each cell holds a string; consumers
                // must parse Value back to a double themselves.
                d.Columns.Add("Value");
                d.Columns.Add("Display");
                foreach (MEPSize s in sizes)
                {
                    // The same NominalDiameter feeds both columns, so Value and Display always
                    // describe one size in two forms.
                    string display = Revit.UnitUtilities.MyUnit.CovertFromAPI_Fractional(doc, UnitType.UT_PipeSize, s.NominalDiameter, true, 3);
                    // double.ToString uses the current culture, so any code that parses Value back
                    // should use the same culture to get the same number.
                    d.Rows.Add(s.NominalDiameter.ToString(), display);
                }
                return d;
            }
            catch (Exception x1)
            {
                // The exception is only logged, so a failed read looks to the caller like a null
                // result, with nothing rethrown.
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return null;
        }
        /// <summary>
        /// GetMepSizes: get the mep sizes of given MEPCurveType, such as pipeType, ductType..., by the given PipeType instance.
        /// </summary>
        /// <returns>the List<MEPSize> instance.</returns>
        public static List<MEPSize> GetMepSizes(PipeType pipeType)
        {
            try
            {
                // Keys are nominal diameters rounded to six decimals. Sizes that differ only by
                // floating-point noise across segments therefore collapse into one entry, and the
                // sorted dictionary returns them in ascending order. When two segments share a
                // size, the first segment's MEPSize is kept because later duplicates are skipped.
                SortedDictionary<double, MEPSize> sortSizes = new SortedDictionary<double, MEPSize>();
                RoutingPreferenceManager m = pipeType.RoutingPreferenceManager;
                // Walks every rule in the Segments group of the type's routing preferences, and
                // each rule names the segment whose size list is merged in. With zero rules the
                // loop never runs and an empty list, not null, is returned.
                int routePrefCount = m.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments);
                for (int idx = 0; idx != routePrefCount; ++idx)
                {
                    RoutingPreferenceRule r = m.GetRule(RoutingPreferenceRuleGroupType.Segments, idx);
                    // If the rule's part is not a Segment, the cast gives null and GetSizes
                    // throws. The catch then logs the error and the method returns null instead of
                    // a partial list.
                    Segment segment = pipeType.Document.GetElement(r.MEPPartId) as Segment;
                    ICollection<MEPSize> sizes = segment.GetSizes();
                    foreach (MEPSize size in sizes)
                    {
                        // Example: 0.0833333333 and 0.08333334 both round to 0.083333 and count as
                        // one size, so that diameter appears only once in the result.
                        double d = Math.Round(size.NominalDiameter, 6);
                        if (!sortSizes.ContainsKey(d))
                        {
                            sortSizes.Add(d, size);
                        }
                    }
                }
                // Values are copied out in key order, which is the ascending diameter order the
                // callers rely on.
                List<MEPSize> list = new List<MEPSize>();
                if (sortSizes.Count > 0)
                {
                    foreach (KeyValuePair<double, MEPSize> kvp in sortSizes)
                    {
                        list.Add(kvp.Value);
                    }
                }
                return list;
            }
            catch (Exception x1)
            {
                // Null here, unlike an empty list, signals that reading the routing rules or a
                // segment's sizes threw.
                DebugUtils.WriteLine(" GetMepSizes(PipeType pipeType)  ", x1);
            }
            return null;
        }
        /// <summary>
        /// GetMepSizes__0000: get the mep size of given MEPCurveType, such as pipeType, by the given PipeType instance.
        /// </summary>
        /// <returns>the mep size instance</returns>
        public static List<MEPSize> GetMepSizes__0000(PipeType pipeType)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = pipeType.Document;
                string name = ElementInfoUtils.GetPipeTypeMaterial(pipeType).Name;
                // The integer id of the type's Class element. It is compared below with each
                // segment's ScheduleTypeId to select segments that belong to the same schedule
                // type as this pipe type.
                int pipeClassId = pipeType.Class.Id.IntegerValue;

                RoutingPreferenceManager rpm = pipeType.RoutingPreferenceManager;
                // A value of -1 marks the size range as unknown. The range filter further down
                // runs only when both bounds end up positive.
                double min = -1;
                double max = -1;
                // This inner try reads only the primary size criterion of the first Segments rule.
                // If the type has no rules, or criterion 0 is not a PrimarySizeCriterion, the
                // exception is swallowed and min and max stay at -1, which turns the range-based
                // fallback off.
                try
                {
                    int index = rpm.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments);
                    RoutingPreferenceRule r = rpm.GetRule(RoutingPreferenceRuleGroupType.Segments, 0);
                    PrimarySizeCriterion c = r.GetCriterion(0) as PrimarySizeCriterion;
                    // The bounds are rounded to six decimals like the size keys below, so the
                    // inclusive comparisons match values that differ only in noise.
                    min = Math.Round(c.MinimumSize, 6);
                    max = Math.Round(c.MaximumSize, 6);
                }
                catch
                {
                }

                RoutingConditions rc = new RoutingConditions(RoutingPreferenceErrorLevel.RoutingPreferenceMissing);
                ElementId id = rpm.GetMEPPartId(RoutingPreferenceRuleGroupType.Segments, rc);
                int val = id.IntegerValue;

                // Two candidate sets are filled in one pass over every PipeSegment in the
                // document. sortSizes takes sizes from segments whose schedule type matches the
                // pipe type's Class. sizeDic takes sizes from any segment that fall inside the
                // first rule's min to max range. Both sets use six-decimal keys, which removes
                // duplicates and sorts ascending.
                SortedDictionary<double, MEPSize> sortSizes = new SortedDictionary<double, MEPSize>();
                SortedDictionary<double, MEPSize> sizeDic = new SortedDictionary<double, MEPSize>();
                FilteredElementCollector fec = new FilteredElementCollector(pipeType.Document);
                fec.OfClass(typeof(PipeSegment));
                List<PipeSegment> plist = fec.Cast<PipeSegment>().ToList();
                foreach (Element e in fec)
                {
                    PipeSegment pipe = e as PipeSegment;
                    if (pipe != null)
                    {
                        ICollection<MEPSize> sizes = pipe.GetSizes();
                        // A segment passes this test only if its ScheduleTypeId equals the type's
                        // Class id. The element is then fetched to confirm it is a
                        // PipeScheduleType before its sizes are used.
                        if (pipe.ScheduleTypeId.IntegerValue == pipeClassId)
                        {
                            Element ee = CollectorUtils.GetElement(doc, pipe.ScheduleTypeId);
                            PipeScheduleType sst = ee as PipeScheduleType;
                            if (sst != null)
                            {
                                foreach (MEPSize size in sizes)
                                {
                                    double d = Math.Round(size.NominalDiameter, 6);
                                    if (!sortSizes.ContainsKey(d))
                                    {
                                        sortSizes.Add(d, size);
                                    }
                                }
                            }
                        }
                        // This range test does not depend on the class match above, so one segment
                        // can feed both sets. Example: with min 0.0417 and max 0.3333, a size of
                        // 0.1667 is kept and 0.5 is dropped. Both bounds are inclusive.
                        if (min > 0 && max > 0)
                        {
                            foreach (MEPSize size in sizes)
                            {
                                double d = Math.Round(size.NominalDiameter, 6);
                                if (d >= min && d <= max)
                                {
                                    if (!sizeDic.ContainsKey(d))
                                    {
                                        sizeDic.Add(d, size);
                                    }
                                }
                            }
                        }
                    }
                }
                // Class-matched sizes take priority, and the range-based sizes are used only when
                // no segment matched the class. If neither set received anything, an empty list is
                // returned.
                List<MEPSize> list = new List<MEPSize>();
                if (sortSizes.Count > 0)
                {
                    foreach (KeyValuePair<double, MEPSize> kvp in sortSizes)
                    {
                        list.Add(kvp.Value);
                    }
                }
                else if (sizeDic.Count > 0)
                {
                    foreach (KeyValuePair<double, MEPSize> kvp in sizeDic)
                    {
                        list.Add(kvp.Value);
                    }
                }
                return list;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return null;
        }

        /// <summary>
        /// StrechPipe: to stetch pipe with endpoints
        /// </summary>
        /// <param name="pipe">the pipe will be stretch</param>
        /// <param name="startPoint">the start point</param>
        /// <param name="endPoint">the end point</param>
        public static void StrechPipe(Pipe pipe, XYZ startPoint, XYZ endPoint)
        {
            try
            {
                // Returns without any change when the pipe is null, or when its location curve is
                // not a Line, so pipes on other curve shapes keep their geometry.
                if (pipe == null)
                {
                    return;
                }
                Autodesk.Revit.DB.Document doc = pipe.Document;
                Curve c = LocationUtils.GetLocationCurveCurve(pipe);
                Line l1 = c as Line;
                if (l1 == null)
                {
                    return;
                }
                // Both ends are replaced: the pipe now runs from startPoint to endPoint exactly as
                // given, whatever its previous direction or length.
                Line l = LineUtils.NewLineBound(startPoint, endPoint);
                LocationCurve lc = LocationUtils.GetLocationCurve(pipe);
                // Assigning LocationCurve.Curve moves the pipe in the model, so this needs an open
                // transaction. A failure is logged, not thrown.
                lc.Curve = l;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine("  StrechPipe(Pipe pipe, XYZ startPoint, XYZ endPoint)  ", x1);
            }
        }
        /// <summary>
        /// StrechPipe: to stetch pipe with a point
        /// </summary>
        /// <param name="pipe">the pipe will be modified</param>
        /// <param name="point">the point, you can use it to calculate nearest endpoint to change it</param>
        public static void StrechPipe(Pipe pipe, XYZ point)
        {
            try
            {
                // Like the two-point overload, this does nothing for a null pipe or a location
                // curve that is not a Line.
                if (pipe == null)
                {
                    return;
                }
                Autodesk.Revit.DB.Document doc = pipe.Document;
                Curve c = LocationUtils.GetLocationCurveCurve(pipe);
                Line l1 = c as Line;
                if (l1 == null)
                {
                    return;
                }
                XYZ p0 = CurveUtils.GetEndPoint(l1, 0);
                XYZ p1 = CurveUtils.GetEndPoint(l1, 1);
                // Keeps the end farther from point and moves the nearer end onto point. Example:
                // ends (0,0,0) and (10,0,0) with point (12,0,0) give d0 12 and d1 2, so d1 is not
                // greater and the line becomes (0,0,0) to (12,0,0). On a tie, p1 is the end that
                // moves.
                double d0 = point.DistanceTo(p0);
                double d1 = point.DistanceTo(p1);
                Line l = null;
                LocationCurve lc = LocationUtils.GetLocationCurve(pipe);
                // point is used as given and is not projected onto the line, so a point off the
                // axis turns the pipe toward it as well as changing its length.
                if (d1 > d0)
                {
                    l = LineUtils.NewLineBound(point, p1);
                }
                else
                {
                    l = LineUtils.NewLineBound(p0, point);
                }
                lc.Curve = l;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" StrechPipe(Pipe pipe, XYZ point)  ", x1);
            }
        }
        /// <summary>
        /// SplitPipe: to split pipe by a specific point
        /// </summary>
        /// <param name="pipe">the pipe will be split</param>
        /// <param name="point">the point, you can use the nearest point on curve always.</param>
        /// <returns>null: failed, otherwise, success to get new one.</returns>
        public static Pipe SplitPipe(Pipe pipe, XYZ point)
        {
            try
            {
                Pipe newPipe = null;
                Autodesk.Revit.DB.Document doc = pipe.Document;
                Curve c = LocationUtils.GetLocationCurveCurve(pipe);
                // The original end points are read before anything changes, so the second half can
                // later be placed from the split point to the old p1.
                XYZ p0 = CurveUtils.GetEndPoint(c, 0);
                XYZ p1 = CurveUtils.GetEndPoint(c, 1);
                // The point is projected onto the curve. The split goes ahead only if the point
                // lies on the curve within 0.001 and is more than 0.001 from both ends; otherwise
                // nothing changes and null is returned.
                XYZ planarPoint = ProjectionUtils.GetPointProjected(c, point);
                if (planarPoint.DistanceTo(point) < 0.001 &&
                    planarPoint.DistanceTo(p0) > 0.001 &&
                    planarPoint.DistanceTo(p1) > 0.001)
                {
                    // The split needs a straight location line. For other curve shapes newPipe
                    // stays null and the pipe is left untouched.
                    Line l1 = LocationUtils.GetLocationCurveCurve(pipe) as Line;
                    LocationCurve lc = LocationUtils.GetLocationCurve(pipe);
                    if (l1 != null)
                    {
                        // First the original pipe is cut back to run from p0 to the split point.
                        // The model is then regenerated, so the copy made next starts from the
                        // shortened geometry.
                        Line l0 = LineUtils.NewLineBound(p0, planarPoint);
                        lc.Curve = l0;
                        DocumentRefreshUtils.RegenerateWithRefreshActiveView(doc);

                        // The copy is offset by the shortened pipe's own vector, which puts its
                        // start at the split point. Example: ends (0,0,0) and (10,0,0) split at
                        // (4,0,0): the original becomes 0 to 4, the copy is moved by (4,0,0) to 4
                        // to 8, and its curve is then set to 4 to 10.
                        XYZ p13 = CurveUtils.GetEndPoint(l0, 1) - CurveUtils.GetEndPoint(l0, 0);
                        newPipe = TransformationUtils.CopyElement(pipe, p13) as Pipe;
                        if (newPipe != null)
                        {
                            // The copy's curve is set explicitly because the offset copy alone has
                            // only the first half's length. It now covers the rest of the original
                            // run up to p1.
                            LocationCurve lc2 = LocationUtils.GetLocationCurve(newPipe);
                            Line l2 = LineUtils.NewLineBound(planarPoint, p1);
                            lc2.Curve = l2;
                        }
                        DocumentRefreshUtils.RegenerateWithRefreshActiveView(doc);
                    }
                }
                // The original pipe keeps the p0 side and the returned pipe is the p1 side.
                // Callers that need both halves should hold on to the pipe they passed in.
                return newPipe;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" SplitPipe(Pipe pipe, XYZ point)  ", x1);
            }
            return null;
        }
        /// <summary>
        /// SplitPipe: to split pipe by a specific point
        /// </summary>
        /// <param name="pipe">the pipe will be split</param>
        /// <param name="point">the point, you can use the nearest point on curve always.</param>
        /// <param name="disconect">disconect ...</param>
        /// <param name="points">pipe's connector points</param>
        /// <returns>null: failed, otherwise, success to get new one.</returns>
        public static Pipe SplitPipe(Pipe pipe, XYZ point, bool disconect, ref List<XYZ> points)
        {
            try
            {
                // When disconect is true, the pipe is detached first through
                // ConnectorUtils.DisconnectElement. points is passed to it by reference and may be
                // changed. If the split is then refused, nothing here restores the connections and
                // null is returned.
                if (disconect)
                {
                    ConnectorUtils.DisconnectElement(pipe, ref points);
                }
                Pipe newPipe = SplitPipe(pipe, point);
                return newPipe;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" SplitPipe(Pipe pipe, XYZ point, bool disconect, ref List<XYZ> points)  ", x1);
            }
            return null;
        }
        /// <summary>
        /// NewPipe: create a new pipe with given pipeType, point0, point1 and levelId, and specific systemTypeId.
        /// </summary>
        /// <param name="pipeType">pipeType, pipe type</param>
        /// <param name="point0">point0, start point</param>
        /// <param name="point1">point1, end point</param>
        /// <param name="levelId">levelId, pipe's level id</param>
        /// <param name="systemTypeId">systemTypeId, pipe's system id</param>
        /// <returns>new Pipe instance if succeeded, otherwise failed.</returns>
        public static Pipe NewPipe(PipeType pipeType, XYZ point0, XYZ point1, ElementId levelId, ElementId systemTypeId)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = pipeType.Document;
                // With no system type given, one is chosen from the document's piping system
                // types: domestic cold water first, then sprinkler, otherwise the first type with
                // a valid id. If the document has none, systemTypeId keeps its passed value and
                // the method ends with null.
                if (systemTypeId == null || systemTypeId == ElementId.InvalidElementId)
                {
                    List<PipingSystemType> pipeSystems = CollectorUtils.GetElementTypesOfCategory(doc, BuiltInCategory.OST_PipingSystem).Cast<PipingSystemType>().ToList();
                    if (!CollectionUtils.IsNullOrEmptyIList(pipeSystems))
                    {
                        if (pipeSystems.Any(x => x.SystemClassification == MEPSystemClassification.DomesticColdWater))
                        {
                            systemTypeId = pipeSystems.Find(x => x.SystemClassification == MEPSystemClassification.DomesticColdWater).Id;
                        }
                        else if (pipeSystems.Any(x => x.SystemClassification == MEPSystemClassification.Sprinkler))
                        {
                            systemTypeId = pipeSystems.Find(x => x.SystemClassification == MEPSystemClassification.Sprinkler).Id;
                        }
                        else
                        {
                            systemTypeId = pipeSystems.Find(x => x.Id != ElementId.InvalidElementId).Id;
                        }
                    }
                }
                // Pipe.Create builds a pipe between the two points in the given level and system;
                // it needs an open transaction. levelId is passed on as given, without any check.
                if (systemTypeId != ElementId.InvalidElementId)
                {
                    Pipe pipe = Pipe.Create(doc, systemTypeId, pipeType.Id, levelId, point0, point1);
                    return pipe;
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" NewPipe(PipeType pipeType, XYZ point0, XYZ point1, double diameter)  ", x1);
            }
            return null;
        }
        /// <summary>
        /// NewPipe: create a new pipe with given pipeType, point0, point1 and levelId, and specific systemTypeId.
        /// </summary>
        /// <param name="pipeType">pipeType, pipe type</param>
        /// <param name="levelId">levelId, pipe's level id</param>
        /// <param name="systemTypeId">systemTypeId, pipe's system id</param>
        /// <param name="point0">point0, start point</param>
        /// <param name="point1">point1, end point</param>
        /// <param name="diameter">the pipe diameter, new double m.</param>
        /// <returns>new Pipe instance if succeeded, otherwise failed.</returns>
        public static Pipe NewPipe(PipeType pipeType, ElementId levelId, ElementId systemTypeId, XYZ point0, XYZ point1, double diameter)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = pipeType.Document;
                // The argument order differs from the other NewPipe overload. This one delegates
                // creation to it and then writes the diameter; a null from that call gives null
                // here.
                Pipe pipe = NewPipe(pipeType, point0, point1, levelId, systemTypeId);
                if (pipe != null)
                {
                    // The document is regenerated between creating the pipe and writing its
                    // diameter. The diameter value goes to ParameterUtils unchanged.
                    DocumentRefreshUtils.RegenerateDocument(doc);
                    ParameterUtils.SetParameterValue(pipe, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, diameter);
                    return pipe;
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" NewPipe(PipeType pipeType, XYZ point0, XYZ point1, double diameter)  ", x1);
            }
            return null;
        }
        /// <summary>
        /// GetMepCurveElement: this is a function to get the element with element id
        /// </summary>
        /// <param name="element">the base element, such as insulation, lining</param>
        /// <returns>the host element instance</returns>
        public static MEPCurve GetMepCurveElement(InsulationLiningBase element)
        {
            try
            {
                // Returns the host only when it resolves to an MEPCurve such as a pipe or duct. A
                // host that is a fitting or any other element gives null, and exceptions are
                // swallowed without being logged.
                if (element.Document != null)
                {
                    if (element.HostElementId != null)
                    {
                        Element e = CollectorUtils.GetElement(element.Document, element.HostElementId);
                        if (e != null)
                        {
                            if (e is MEPCurve)
                            {
                                return e as MEPCurve;
                            }
                        }
                        return null;
                    }
                }
                return null;
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// ConnectPipe: to connect pipe with nearest connector.
        /// </summary>
        /// <param name="pipe">the pipe.</param>
        /// <param name="familyInstance">the family instance of another connector.</param>
        public static void ConnectPipe(Pipe pipe, FamilyInstance familyInstance)
        {
            try
            {
                // Tries every pair of instance and pipe connectors and connects those whose
                // origins lie within 0.001 of each other. Each pair fails on its own, for example
                // when it is already connected, so the remaining pairs are still tried. No size
                // check is made here.
                foreach (Connector connector1 in familyInstance.MEPModel.ConnectorManager.Connectors)
                {
                    if (connector1 == null)
                    {
                        continue;
                    }
                    foreach (Connector connector0 in pipe.ConnectorManager.Connectors)
                    {
                        if (connector0 == null)
                        {
                            continue;
                        }
                        try
                        {
                            double d = connector0.Origin.DistanceTo(connector1.Origin);
                            if (d < 0.001)
                            {
                                connector0.ConnectTo(connector1);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" ConnectPipe(Autodesk.Revit.DB.Plumbing.Pipe pipe, FamilyInstance sprinkler)  ", x1);
            }
        }

        public static void ConnectPipeWithTransitionTest(Pipe pipe, FamilyInstance familyInstance, Autodesk.Revit.DB.Document doc)
        {
            // Does nothing when any argument is null. Unlike ConnectPipe, it places a union
            // fitting between each coincident connector pair through doc.Create.NewUnionFitting
            // instead of joining the connectors directly.
            if (pipe != null && familyInstance != null && doc != null)
            {
                try
                {
                    foreach (Connector connector1 in familyInstance.MEPModel.ConnectorManager.Connectors)
                    {
                        foreach (Connector connector0 in pipe.ConnectorManager.Connectors)
                        {
                            if (connector0 == null)
                            {
                                continue;
                            }
                            try
                            {
                                // The same 0.001 coincidence test as ConnectPipe decides which
                                // pairs get a fitting, and a failure on one pair is swallowed.
                                double d = connector0.Origin.DistanceTo(connector1.Origin);
                                if (d < 0.001)
                                {
                                    doc.Create.NewUnionFitting(connector0, connector1);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
                catch (Exception x1)
                {
                    DebugUtils.WriteLine(" ConnectPipe(Autodesk.Revit.DB.Plumbing.Pipe pipe, FamilyInstance sprinkler)  ", x1);
                }
            }
        }

        public static void ConnectPipeWithTransition(Pipe pipe, FamilyInstance familyInstance, bool pipeFirst = true)
        {
            try
            {
                foreach (Connector connector1 in familyInstance.MEPModel.ConnectorManager.Connectors)
                {
                    if (connector1 == null)
                    {
                        continue;
                    }
                    foreach (Connector connector0 in pipe.ConnectorManager.Connectors)
                    {
                        if (connector0 == null)
                        {
                            continue;
                        }
                        try
                        {
                            double d = connector0.Origin.DistanceTo(connector1.Origin);
                            // Coincident connectors whose radii agree within 0.001 are joined
                            // directly; otherwise a transition fitting is created between them.
                            // Example: radii 0.0833 and 0.125 differ by about 0.042, so a
                            // transition is placed.
                            if (d < 0.001)
                            {
                                double d0 = ConnectorUtils.GetRadius(connector1);
                                double d1 = ConnectorUtils.GetRadius(connector0);
                                if (Math.Abs(d0 - d1) < 0.001)
                                {
                                    // pipeFirst only selects which of the two connectors calls
                                    // ConnectTo; the same pair is joined either way.
                                    if (pipeFirst)
                                    {
                                        connector0.ConnectTo(connector1);
                                    }
                                    else
                                    {
                                        connector1.ConnectTo(connector0);
                                    }
                                }
                                else
                                {
                                    // The fitting is created in the pipe's document, which needs
                                    // an open transaction. If the routing preferences supply no
                                    // suitable transition, the throw is swallowed for this pair
                                    // only.
                                    pipe.Document.Create.NewTransitionFitting(connector0, connector1);
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" ConnectPipe(Autodesk.Revit.DB.Plumbing.Pipe pipe, FamilyInstance sprinkler)  ", x1);
            }
        }

        /// <summary>
        /// GetPreferredJunctionType: get pipe type's PreferredJunctionType property
        /// </summary>
        /// <param name="mepCurveType">the mepCurveType: such as PipeType...</param>
        /// <returns>the JunctionType instance</returns>
        public static JunctionType GetPreferredJunctionType(MEPCurveType mepCurveType)
        {
            try
            {
                // Maps the routing preference setting onto the JunctionType enum. Any other value,
                // and any exception, falls through to Tee as the default.
                switch (mepCurveType.RoutingPreferenceManager.PreferredJunctionType)
                {
                    case PreferredJunctionType.Tap:
                        {
                            return JunctionType.Tap;
                        }
                    case PreferredJunctionType.Tee:
                        {
                            return JunctionType.Tee;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return JunctionType.Tee;
        }

        /// <summary>
        /// IsBidirectional: check if the mep curve is bidirectional
        /// </summary>
        /// <param name="mepCurve">the mepCurve instance</param>
        /// <returns>the bool instance</returns>
        public static bool IsBidirectional(MEPCurve mepCurve)
        {
            // Starts as true, so a curve with no connector manager or no connectors counts as
            // bidirectional. An exception yields false.
            bool result = true;
            try
            {
                MEPCurve pipe = mepCurve;
                ConnectorManager manager = pipe.ConnectorManager;
                if (manager != null)
                {
                    foreach (Connector connector in manager.Connectors)
                    {
                        // A single connector whose flow direction is not Bidirectional makes the
                        // whole curve non-bidirectional, and the loop stops there.
                        if (connector.Direction != FlowDirectionType.Bidirectional)
                        {
                            result = false;
                            break;
                        }
                    }
                }
                return result;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// GetTransition4RoundPipe: If the pipe is a round pipe, you can use it to get its transition pipe's element.
        /// </summary>
        /// <param name="pipe">the pipe instance</param>
        /// <param name="isRound">is round, bool</param>
        /// <returns>the transition element</returns>
        public static Element GetTransition4RoundPipe(Pipe pipe, ref bool isRound)
        {
            try
            {
                // isRound is reset first, so an early return leaves it false. An exception thrown
                // after the shape check leaves it true while the result is null.
                isRound = false;
                List<Connector> conns = ConnectorUtils.GetConnectors(pipe);
                // Any connector with a non-round profile ends the search with null, because the
                // transition lookup below applies only to round pipes.
                foreach (Connector connector in conns)
                {
                    if (connector.Shape != ConnectorProfileType.Round)
                    {
                        isRound = false;
                        return null;
                    }
                }
                isRound = true;
                // The type is read from the pipe instance. If it is not a PipeType, the cast gives
                // null, the next line throws, and the catch returns null.
                PipeType type = ElementInfoUtils.GetObjectTypeAsElementType(pipe) as PipeType;
                RoutingPreferenceManager rpm = type.RoutingPreferenceManager;
                // The conditions carry the pipe's current diameter, so the manager returns the
                // part id of the transition rule that covers that size. That id is then resolved
                // to its element, which may be null if it does not resolve.
                RoutingConditions cond = new RoutingConditions(RoutingPreferenceErrorLevel.None);
                double diam = ParameterUtils.GetParameterValueAsDoubleNotNullable(pipe, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                cond.AppendCondition(new RoutingCondition(diam));
                ElementId id = rpm.GetMEPPartId(RoutingPreferenceRuleGroupType.Transitions, cond);
                Element elementById = CollectorUtils.GetElement(type.Document, id);
                return elementById;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return null;
        }

        /// <summary> 
        /// CheckUnionConnectors: to check the mepCurve and fi qualification
        /// </summary>
        /// <param name="familyInstance">the family instance</param>
        /// <param name="mepCurve">mepCurve</param>
        /// <param name="connsFI">connsFI</param>
        /// <returns>true: qualified; false: failed</returns>
        public static bool CheckUnionConnectors(ref FamilyInstance familyInstance, MEPCurve mepCurve, ref List<Connector> connsFI)
        {
            try
            {
                // Decides whether the family instance fits the curve. The curve must have exactly
                // two connectors, and GetConnectorsCollinear2 must return exactly two for the
                // instance. Those two must have collinear Z axes within 0.001, and all four
                // connectors must share one profile shape. connsFI is written before any test, so
                // callers see what was found even when the check fails.
                List<Connector> connsPipe = ConnectorUtils.GetConnectors(mepCurve);
                connsFI = ConnectorUtils.GetConnectorsCollinear2(familyInstance);
                if (connsPipe.Count != 2 || connsFI.Count != 2)
                {
                    return false;
                }
                // Compares the Z axes of the two instance connectors' coordinate systems with a
                // 0.001 tolerance. Instances whose two connectors do not line up are rejected.
                bool check = VectorUtils.IsCollinearVectors(connsFI[0].CoordinateSystem.BasisZ, connsFI[1].CoordinateSystem.BasisZ, 0.001);
                if (!check)
                {
                    return false;
                }
                // The shape of the curve's first connector becomes the reference. A curve whose
                // two ends differ is rejected before the instance is compared.
                ConnectorProfileType type = connsPipe[0].Shape;
                if (type != connsPipe[1].Shape)
                {
                    return false;
                }
                foreach (Connector cc in connsFI)
                {
                    if (cc.Shape != type)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return false;
        }

        /// <summary>
        /// ShortenElement: to shorten (an element) a pipe, for example: a damper
        /// </summary>
        /// <param name="element">the element will be shorten</param>
        /// <param name="point">the point can be achieved</param>
        /// <param name="toPoint">the point you want to shorten to</param>
        /// <returns>success: true; otherwise, failed.</returns>
        public static bool ShortenElement(Element element, XYZ point, XYZ toPoint)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = element.Document;
                LocationCurve pipe = LocationUtils.GetLocationCurve(element);
                Curve c = LocationUtils.GetLocationCurveCurve(element);
                XYZ p0 = CurveUtils.GetEndPoint(c, 0);
                XYZ p1 = CurveUtils.GetEndPoint(c, 1);
                // toPoint is projected onto the curve and must lie on it within 0.001, away from
                // both ends. point selects the end that moves: the end within 0.001 of point is
                // moved to toPoint. If point matches neither end, nothing changes and false is
                // returned.
                XYZ planarPoint = ProjectionUtils.GetPointProjected(c, toPoint);
                // Example: ends (0,0,0) and (10,0,0), point (10,0,0) and toPoint (7,0,0): p1
                // matches point, so the curve becomes (0,0,0) to (7,0,0) and true is returned.
                if (planarPoint.DistanceTo(toPoint) < 0.001 &&
                    planarPoint.DistanceTo(p0) > 0.001 &&
                    planarPoint.DistanceTo(p1) > 0.001)
                {
                    Line l0 = null;
                    if (p0.DistanceTo(point) < 0.001)
                    {
                        if (planarPoint.DistanceTo(p1) > 0.001)
                        {
                            l0 = LineUtils.NewLineBound(planarPoint, p1);
                        }
                    }
                    else if (p1.DistanceTo(point) < 0.001)
                    {
                        if (planarPoint.DistanceTo(p0) > 0.001)
                        {
                            l0 = LineUtils.NewLineBound(p0, planarPoint);
                        }
                    }
                    if (l0 != null)
                    {
                        pipe.Curve = l0;
                        // The document is regenerated after the change, so code that runs next
                        // sees the shortened element. Exceptions are swallowed without logging and
                        // give false.
                        DocumentRefreshUtils.RegenerateDocument(doc);
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// GetPipesOnConnectorsOFMepInstanceEnds: a new function used to get pipe nearby mepInstance.
        /// </summary>
        /// <param name="damper">the damper element</param>
        /// <returns>the List<MEPCurve> instance</returns>
        public static List<MEPCurve> GetPipesOnConnectorsOFMepInstanceEnds(FamilyInstance damper)
        {
            try
            {
                // Collects all connectors of the instance and delegates. Null is returned only if
                // something throws.
                List<Connector> connectors = ConnectorUtils.GetConnectors(damper);
                return GetPipesOnConnectorsOFMepInstanceEnds(damper, connectors);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// GetPipesOnConnectorsOFMepInstanceEnds: a new function used to get pipe nearby mepInstance.
        /// </summary>
        /// <param name="damper">the damper element</param>
        /// <param name="connectors">the connectors of this damper</param>
        /// <returns>the List<MEPCurve> instance</returns>
        public static List<MEPCurve> GetPipesOnConnectorsOFMepInstanceEnds(FamilyInstance damper, List<Connector> connectors)
        {
            try
            {
                List<MEPCurve> mepList = new List<MEPCurve>();
                // Only an instance with exactly two connectors is searched; any other count gives
                // an empty list. For each connector, exactly one connected element is required. A
                // curve is taken directly, and a two-connector family instance is stepped over
                // once. The result holds zero, one or two curves in connector order.
                if (connectors != null && connectors.Count == 2)
                {
                    foreach (Connector c in connectors)
                    {
                        List<Element> eleList = ConnectorUtils.GetConnectedElements(c);
                        if (eleList != null && eleList.Count == 1)
                        {
                            if (eleList[0] is MEPCurve)
                            {
                                mepList.Add(eleList[0] as MEPCurve);
                            }
                            else if (eleList[0] is FamilyInstance)
                            {
                                List<Connector> connsFI = ConnectorUtils.GetConnectors(eleList[0]);
                                if (connsFI != null && connsFI.Count == 2)
                                {
                                    // When a fitting sits on this side, the search moves to the
                                    // fitting's other connector, the one farthest from c, with the
                                    // fitting itself excluded. So the curve added here comes from
                                    // beyond the fitting.
                                    Connector cfarthest = ConnectorUtils.GetConnectorFarthest(connsFI, c.Origin);
                                    if (cfarthest != null)
                                    {
                                        List<Element> eleList2 = ConnectorUtils.GetConnectedElements(cfarthest, new HashSet<string>() { eleList[0].UniqueId });
                                        // The step goes only one element further. If the far side
                                        // holds several elements or another family instance,
                                        // nothing is added for this connector.
                                        if (eleList2 != null && eleList2.Count == 1 && eleList2[0] is MEPCurve)
                                        {
                                            mepList.Add(eleList2[0] as MEPCurve);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return mepList;
            }
            catch { }
            return null;
        }

        public static bool ConnectPipePlaceholdersAtTee(Pipe pipe1, Pipe pipe2, Pipe pipe3)
        {
            try
            {
                List<MEPCurve> pipes = new List<MEPCurve>();
                // Orders the three placeholders so that the collinear pair comes first and the
                // branch last before their connectors are passed on. If no pair is collinear,
                // pipes stays empty, neither count below can reach three, and false is returned.
                if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe2))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe2);
                    pipes.Add(pipe3);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe3))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe3);
                    pipes.Add(pipe2);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe2, pipe3))
                {
                    pipes.Add(pipe2);
                    pipes.Add(pipe3);
                    pipes.Add(pipe1);
                }
                // The junction is looked for at pipe1's start first and then at its end. All three
                // pipes must have an end within 0.001 of that point.
                Element sortP0 = pipe1;
                Autodesk.Revit.DB.Document doc = sortP0.Document;
                Line l = LocationUtils.GetLocationCurveCurve(sortP0) as Line;
                XYZ sortP = CurveUtils.GetEndPoint(l, 0);

                // Example: pipe1 runs (0,0,0) to (5,0,0), pipe2 (5,0,0) to (10,0,0) and pipe3
                // (5,0,0) to (5,4,0). At (0,0,0) only pipe1 matches, so the end (5,0,0) is tried
                // next, and there all three match.
                IEnumerable<MEPCurve> list3 = from item in pipes
                                              let l1 = LocationUtils.GetLocationCurveCurve(item) as Line
                                              let p10 = CurveUtils.GetEndPoint(l1, 0)
                                              let p11 = CurveUtils.GetEndPoint(l1, 1)
                                              let dist0 = sortP.DistanceTo(p10)
                                              let dist1 = sortP.DistanceTo(p11)
                                              let dist = dist0 <= dist1 ? dist0 : dist1
                                              where dist < 0.001
                                              select item;

                if (list3.Count() == 3)
                {
                    // The connectors are taken from the ordered list at the junction point, and
                    // PlumbingUtils then replaces the placeholders' junction with a tee.
                    List<Connector> conns = ConnectorUtils.GetConnectorsAtPoint(pipes, sortP);
                    bool r = PlumbingUtils.ConnectPipePlaceholdersAtTee(doc, conns[0], conns[1], conns[2]);
                    return r;
                }
                else
                {
                    sortP = CurveUtils.GetEndPoint(l, 1);
                    IEnumerable<MEPCurve> list4 = from item in pipes
                                                  let l1 = LocationUtils.GetLocationCurveCurve(item) as Line
                                                  let p0 = CurveUtils.GetEndPoint(l1, 0)
                                                  let p1 = CurveUtils.GetEndPoint(l1, 1)
                                                  let dist0 = sortP.DistanceTo(p0)
                                                  let dist1 = sortP.DistanceTo(p1)
                                                  let dist = dist0 <= dist1 ? dist0 : dist1
                                                  where dist < 0.001
                                                  select item;

                    if (list4.Count() == 3)
                    {
                        List<Connector> conns = ConnectorUtils.GetConnectorsAtPoint(pipes, sortP);
                        bool r = PlumbingUtils.ConnectPipePlaceholdersAtTee(doc, conns[0], conns[1], conns[2]);
                        return r;
                    }
                }
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return false;
        }

        public static bool ConnectPipePlaceholdersAtCross(Pipe pipe1, Pipe pipe2, Pipe pipe3)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = pipe1.Document;
                List<MEPCurve> pipes = new List<MEPCurve>();
                // Here the branch goes first and the collinear pair after it, the reverse of the
                // tee ordering, and the element ids are handed to PlumbingUtils. If no pair is
                // collinear, pipes is empty, indexing throws, and the catch returns false.
                if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe2))
                {
                    pipes.Add(pipe3);
                    pipes.Add(pipe1);
                    pipes.Add(pipe2);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe3))
                {
                    pipes.Add(pipe2);
                    pipes.Add(pipe1);
                    pipes.Add(pipe3);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe2, pipe3))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe2);
                    pipes.Add(pipe3);
                }
                bool r = PlumbingUtils.ConnectPipePlaceholdersAtCross(doc, pipes[0].Id, pipes[1].Id, pipes[2].Id);
                return r;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return false;
        }

        public static bool ConnectPipePlaceholdersAtCross(Pipe pipe1, Pipe pipe2)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = pipe1.Document;
                // Passes the two placeholder ids straight to the two-element PlumbingUtils
                // overload, with no ordering or geometric checks.
                bool r = PlumbingUtils.ConnectPipePlaceholdersAtCross(doc, pipe1.Id, pipe2.Id);
                return r;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return false;
        }

        public static bool ConnectPipePlaceholdersAtCross(Pipe pipe1, Pipe pipe2, Pipe pipe3, Pipe pipe4)
        {
            try
            {
                XYZ p = null;
                List<MEPCurve> pipes = new List<MEPCurve>();
                List<MEPCurve> pipes1 = new List<MEPCurve>();
                // Only pairs that include pipe1 are tested. p is passed by reference to the
                // collinear test and is then used as the crossing point to collect connectors.
                // conns0 holds pipe1 and its collinear partner; conns1 holds the other two.
                if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe2, ref p))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe2);
                    pipes1.Add(pipe3);
                    pipes1.Add(pipe4);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe3, ref p))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe3);
                    pipes1.Add(pipe2);
                    pipes1.Add(pipe4);
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(pipe1, pipe4, ref p))
                {
                    pipes.Add(pipe1);
                    pipes.Add(pipe4);
                    pipes1.Add(pipe2);
                    pipes1.Add(pipe3);
                }

                List<Connector> conns0 = ConnectorUtils.GetConnectorsAtPoint(pipes, p);
                List<Connector> conns1 = ConnectorUtils.GetConnectorsAtPoint(pipes1, p);
                Autodesk.Revit.DB.Document doc = pipe1.Document;

                // The four connectors go to PlumbingUtils in pair order: the pipe1 pair first,
                // then the remaining pair.
                bool r = PlumbingUtils.ConnectPipePlaceholdersAtCross(doc, conns0[0], conns0[1], conns1[0], conns1[1]);
                return r;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return false;
        }

        public static Pipe CreatePlaceHolder(Pipe p, XYZ p1, XYZ p2)
        {
            // Copies the system type, pipe type, level and diameter from p onto a new placeholder
            // between p1 and p2. Unlike most methods here it has no try/catch, so failures reach
            // the caller.
            ElementId pipeTypeId = p.PipeType.Id;
            ElementId levelId = LevelUtils.GetLevel(p).Id;
            XYZ p0 = CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(p), 0);
            Pipe pipe = CreatePlaceHolder(p.Document, MepSystemUtils.GetSystemTypeId(p), pipeTypeId, levelId, p1, p2);
            double dia = ParameterUtils.GetParameterValueAsDoubleNotNullable(p, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            // The diameter is written after creation because Pipe.CreatePlaceholder takes no size
            // argument.
            ParameterUtils.SetParameterValue(pipe, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, dia);
            return pipe;
        }

        public static Pipe CreatePlaceHolder(Autodesk.Revit.DB.Document document, Pipe p, ElementId levelId, XYZ firstPoint, XYZ secondPoint)
        {
            // Takes the system type and pipe type from p but the level from the caller. The
            // diameter is not copied, so the placeholder keeps its default size.
            return CreatePlaceHolder(document, MepSystemUtils.GetSystemTypeId(p), p.PipeType.Id, levelId, firstPoint, secondPoint);
        }

        public static Pipe CreatePlaceHolder(Autodesk.Revit.DB.Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ firstPoint, XYZ secondPoint)
        {
            // A direct pass-through to Pipe.CreatePlaceholder, which needs an open transaction.
            return Pipe.CreatePlaceholder(document, systemTypeId, pipeTypeId, levelId, firstPoint, secondPoint);
        }

        public static void QualifyElement(Element element, ref List<FamilyInstance> fiList, ref List<Pipe> pipeList)
        {
            // Sorts the element into the pipe list or the family-instance list by its runtime
            // type; an element of neither type is ignored. Both lists must already exist.
            Pipe p = element as Pipe;
            if (p != null)
            {
                pipeList.Add(p);
            }
            FamilyInstance f = element as FamilyInstance;
            if (f != null)
            {
                fiList.Add(f);
            }
        }

        public static Pipe GetBidirectionalPipe(Autodesk.Revit.DB.Document document, ref Connector nearestConnector)
        {
            try
            {
                Pipe pipe = null;
                Reference r = null;

                // The selection filter limits picking to pipe curves in the model.
                GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter filter = new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_PipeCurves }, false);

                string msg = Mui.GetString("message056");
                bool b = false;
                r = SelectionUtils.PromptUserToSelectInModelReference(document, ObjectType.Element, filter, msg, ref b);
                // When the prompt helper sets b, the method returns null without looking at the
                // reference.
                if (b)
                {
                    return null;
                }
                if (r != null)
                {
                    pipe = document.GetElement(r) as Pipe;
                }
                // A picked pipe with any non-bidirectional connector is rejected with null, and
                // nearestConnector is left unchanged.
                if (pipe != null && !IsBidirectional(pipe))
                {
                    return null;
                }

                // The connector nearest to the picked reference's point is written back through
                // the ref parameter.
                nearestConnector = ConnectorUtils.GetNearestConnector2ReferenceGlobalPoint(pipe, r);
                return pipe;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" aaaa  ", x1);
            }
            return null;
        }

        public static Pipe GetPipe(Autodesk.Revit.DB.Document document, ref Connector nearestConnector)
        {
            try
            {
                Pipe pipe = null;
                Reference r = null;
                
                GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter filter = new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_PipeCurves }, false);

                string msg = Mui.GetString("message056");
                bool b = false;
                // Same prompt and filter as GetBidirectionalPipe, but any pipe is accepted with no
                // flow-direction check.
                r = SelectionUtils.PromptUserToSelectInModelReference(document, ObjectType.Element, filter, msg, ref b);
                if (b)
                {
                    return null;
                }
                if (r != null)
                {
                    pipe = document.GetElement(r) as Pipe;
                }

                // The nearest connector is found from the reference's GlobalPoint, the model point
                // where the user clicked.
                nearestConnector = ConnectorUtils.GetConnectorNearest(pipe, r.GlobalPoint);
                return pipe;
            }
            catch (Exception x1)
            {
                DebugUtils.WriteLine(" GetPipe(Document document, ref Connector nearestConnector)  ", x1);
            }
            return null;
        }

        public static Element GetRoutingPreferenceRuleGroupTypeElement(MEPCurveType mepCurveType, RoutingPreferenceRuleGroupType ruleGroupeType)
        {
            try
            {
                // Reads the routing manager of the type and delegates. Returns null when there is
                // no manager or when anything throws.
                RoutingPreferenceManager r = mepCurveType.RoutingPreferenceManager;
                if (r != null)
                {
                    return GetRoutingPreferenceRuleGroupTypeElement(mepCurveType.Document, r, ruleGroupeType);
                }
            }
            catch { }
            return null;
        }

        public static Element GetRoutingPreferenceRuleGroupTypeElement(Document doc, RoutingPreferenceManager routeManager, RoutingPreferenceRuleGroupType ruleGroupeType)
        {
            Element result = null;
            try
            {
                // Returns the element of the first rule in the group whose part id resolves. A
                // rule that throws or does not resolve is skipped. Example: if rule 0's part no
                // longer resolves and rule 1's does, rule 1's element is returned. With zero
                // rules, or none resolving, the result is null.
                int numRule = routeManager.GetNumberOfRules(ruleGroupeType);
                if (numRule > 0)
                {
                    for (int i = 0; i < numRule; ++i)
                    {
                        try
                        {
                            RoutingPreferenceRule rule = routeManager.GetRule(ruleGroupeType, i);
                            if (rule != null)
                            {
                                result = CollectorUtils.GetElement(doc, rule.MEPPartId);
                                if (result != null)
                                {
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return result;
        }
    }
}
