/*
 * Static helpers read, compare, join and split Revit MEP connectors on MEP curves and on family
 * instances such as fittings. Most lookups go through GetConnectors, which reads an MEPCurve's
 * ConnectorManager directly and a FamilyInstance's through its MEPModel. Many also go through
 * GetConnectorsAtPoint, which finds every connector whose origin lies within 0.001 of a point. The
 * connect and disconnect helpers then act only when a point holds exactly two connectors. No state
 * is shared between methods, and most of them catch exceptions, log them through DebugUtils and
 * return null, 0, false or Invalid, so callers must read those values as failure. Methods that
 * connect, disconnect or resize change the model, so they must run where Revit lets the document
 * be modified.
 */
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace GalleTor.MepUtils
{
    /// <summary>
    /// Stateless holder of static methods; overloads differ by argument kind (Element,
    /// FamilyInstance, MEPCurve, ConnectorSet, Connector or lists of these), and many of them build
    /// on one another instead of reading connectors themselves.
    /// </summary>
    public class ConnectorUtils
    {
        /// <summary>
        /// Returns the connectors of other elements that sit at this connector's origin. It gathers
        /// every connector at that point, which includes the connector itself, then drops those
        /// whose owner has the same UniqueId. Example: a pipe end joined to an elbow yields the
        /// pipe's and the elbow's connectors at that point, and only the elbow's is kept.
        /// </summary>
        public static List<Connector> GetConnectorsAtOriginPoint(Connector connector)
        {
            try
            {
                List<Connector> list = new List<Connector>();

                List<Connector> cs = GetConnectorsAtPoint(connector.Owner.Document, connector.Origin);
                foreach (Connector c in cs)
                {
                    // The comparison is by owner, so any other connector of the same element that
                    // shares the point is dropped as well.
                    if (c.Owner.UniqueId != connector.Owner.UniqueId)
                    {
                        list.Add(c);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                // Also reached when GetConnectorsAtPoint returns null, because iterating null
                // throws; the caller then gets null rather than an empty list.
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Wraps the read of Connector.Origin so that any exception becomes a logged null; the
        /// filtered GetConnectors overload uses that null to skip a connector.
        /// </summary>
        public static XYZ GetConnectorOrigin(Connector connector)
        {
            try
            {
                return connector.Origin;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorOrigin(Connector connector)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Central connector lookup used by most other methods. An MEPCurve is read through its own
        /// ConnectorManager, and a FamilyInstance through MEPModel.ConnectorManager. Any other
        /// element type, a null element and an empty connector set all give null rather than an
        /// empty list. So does a family instance whose MEPModel or ConnectorManager is null,
        /// because the dereference throws and the exception is logged.
        /// </summary>
        public static List<Connector> GetConnectors(Element element)
        {
            try
            {
                if (element is MEPCurve)
                {
                    MEPCurve mEPCurve = element as MEPCurve;
                    // Goes through GetConnectors(ConnectorSet), which skips null entries and
                    // returns null for an empty set.
                    return GetConnectors(mEPCurve.ConnectorManager.Connectors);
                }
                else if (element is FamilyInstance)
                {
                    FamilyInstance element2 = element as FamilyInstance;
                    return GetConnectors(element2.MEPModel.ConnectorManager.Connectors);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectors(Element element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Stricter variant for family instances that checks each link of the MEPModel chain
        /// instead of relying on an exception. It returns null without logging for a null instance,
        /// a missing model or manager, or zero connectors.
        /// </summary>
        public static List<Connector> GetElementsMepConnectors(FamilyInstance element)
        {
            if (element == null)
            {
                return null;
            }

            try
            {
                FamilyInstance familyInstance = element;
                if (familyInstance == null || familyInstance.MEPModel == null || familyInstance.MEPModel.ConnectorManager == null || familyInstance.MEPModel.ConnectorManager.Connectors == null || familyInstance.MEPModel.ConnectorManager.Connectors.Size <= 0)
                {
                    return null;
                }

                MEPModel mepModel = familyInstance.MEPModel;
                ConnectorManager connectorManager = mepModel.ConnectorManager;
                var connectors = new List<Connector>();

                // Null entries are skipped, so the list can be shorter than ConnectorSet.Size.
                foreach (Connector connector in connectorManager.Connectors)
                {
                    if (connector != null)
                    {
                        connectors.Add(connector);
                    }
                }

                return connectors;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Dziala rowniez dla przekrojow rozno przekrojowych
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Connector> GetMEPCurveConnectors(MEPCurve element)
        {
            try
            {
                // Connectors are read from the curve itself. A curve without connectors gives
                // null.
                if (element != null && element.ConnectorManager != null && element.ConnectorManager.Connectors != null && element.ConnectorManager.Connectors.Size > 0)
                {
                    ConnectorManager connectorManager = element.ConnectorManager;
                    List<Connector> list = new List<Connector>();

                    foreach (Connector connect in connectorManager.Connectors)
                    {
                        if (connect != null)
                        {
                            list.Add(connect);
                        }
                    }

                    return list;
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetMEPCurveConnectors(MEPCurve element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Copies a ConnectorSet into a list, skipping null entries. A null or empty set gives null
        /// instead of an empty list. The size check sits outside the try, so only failures during
        /// enumeration are logged.
        /// </summary>
        public static List<Connector> GetConnectors(ConnectorSet connectorSet)
        {
            if (connectorSet != null && connectorSet.Size > 0)
            {
                try
                {
                    List<Connector> list = new List<Connector>();

                    foreach (Connector connect in connectorSet)
                    {
                        if (connect != null)
                        {
                            list.Add(connect);
                        }
                    }

                    return list;
                }
                catch (Exception e)
                {
                    DebugUtils.WriteLine(" aaaa  ", e);
                }
            }

            return null;
        }

        /// <summary>
        /// Groups a family instance's connectors by the direction of their BasisZ axes. The first
        /// connector opens the first group, and each later connector joins the first existing group
        /// holding any member whose BasisZ passes IsCollinearVectors with tolerance 0.001;
        /// otherwise it opens a new group. Example for connectors A, B, C where A and B lie along
        /// one run and C points sideways: if the test reports A and B collinear, the result is [[A,
        /// B], [C]]. Group order and member order follow connector order.
        /// </summary>
        public static List<List<Connector>> GetConnectorsCollinear(FamilyInstance familyInstance)
        {
            try
            {
                List<List<Connector>> connectorsCollineared = new List<List<Connector>>();
                // The argument binds to GetConnectors(Element), since FamilyInstance is an
                // Element.
                List<Connector> connectors = GetConnectors(familyInstance);

                // No connectors, or an instance without an MEP model, gives null rather than an
                // empty grouping.
                if (connectors == null || connectors.Count == 0)
                {
                    return null;
                }

                var firstConnectorList = new List<Connector>();
                firstConnectorList.Add(connectors[0]);
                connectorsCollineared.Add(firstConnectorList);
                for (int i = 1; i < connectors.Count; i++)
                {
                    // This flag ends both the member scan and the group scan as soon as the
                    // connector is placed, so each connector lands in exactly one group.
                    var addToCollinear = false;
                    var actualConnector = connectors[i];
                    for (int j = 0; j < connectorsCollineared.Count; j++)
                    {
                        var cons = connectorsCollineared[j];
                        foreach (var item in cons)
                        {
                            // Only one member of a group needs to match; the connector is not
                            // compared with the rest of that group.
                            if (item.CoordinateSystem.BasisZ.IsCollinearVectors(actualConnector.CoordinateSystem.BasisZ, 0.001))
                            {
                                cons.Add(actualConnector);
                                addToCollinear = true;
                            }

                            if (addToCollinear)
                            {
                                break;
                            }
                        }

                        if (addToCollinear)
                        {
                            break;
                        }
                    }

                    if (!addToCollinear)
                    {
                        var newCon = new List<Connector>();
                        newCon.Add(actualConnector);
                        connectorsCollineared.Add(newCon);
                    }
                }

                return connectorsCollineared;
            }catch(Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Collects the neighbours of every connector of the element through the Connector
        /// overload, passing the category fallback along. Neighbours are not de-duplicated, so an
        /// element touching this one at two connectors appears twice. A call with a single Element
        /// argument binds to the one-parameter GetConnectedElements(Element) overload instead,
        /// because C# prefers the candidate that needs no default argument.
        /// </summary>
        public static List<Element> GetConnectedElements(Element element, BuiltInCategory? checkCategory = null)
        {

            try
            {
                var elements = new List<Element>();
                var cons = GetConnectors(element);

                // An element without connectors makes GetConnectors return null, so this loop
                // throws and the method logs and returns null.
                foreach (var con in cons)
                {
                    var conNextEl = GetConnectedElements(con, checkCategory);
                    if(conNextEl != null && conNextEl.Count > 0)
                    {
                        foreach (var elConNext in conNextEl)
                        {
                            if (elConNext != null)
                            {
                                elements.Add(elConNext);
                            }
                        }
                    }
                }

                return elements;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectedElements(Element element, Nullable<BuiltInCategory> checkCategory = null)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Lists the owners of the connectors linked through AllRefs, leaving out the connector's
        /// own owner. When a category is given and the connector has no refs at all, it also
        /// searches near the origin for non-type elements of that category. That search passes
        /// 0.001 to the collector helper, and its result is added only when exactly one element is
        /// found, so zero or several candidates add nothing.
        /// </summary>
        public static List<Element> GetConnectedElements(Connector conn, BuiltInCategory? checkCategory = null)
        {
            try
            {
                var list = new List<Element>();
                var owner = conn.Owner;
                if (checkCategory != null)
                {
                    if (conn.AllRefs.Size == 0)
                    {
                        // The search box comes from FilteredElementCollectorUtils; only its result
                        // count and category matter here.
                        var col = FilteredElementCollectorUtils.GetFilteredElementCollectorByPointCubic(owner.Document, conn.Origin, 0.001);
                        BuiltInCategory catToFind = checkCategory.Value;
                        var elements = col.OfCategory(catToFind).WhereElementIsNotElementType().ToList();
                        if (elements.Count == 1)
                        {
                            list.Add(elements[0]);
                        }
                    }
                }

                // This runs in every case; with an empty AllRefs it adds nothing, so the category
                // match, if any, is the only entry.
                foreach (Connector conn2 in conn.AllRefs)
                {
                    var ownerX = conn2.Owner;
                    if (owner.UniqueId != ownerX.UniqueId)
                    {
                        list.Add(ownerX);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Orders the first two given connectors of a point-placed fitting into keys 0 and 1. For a
        /// connector, it compares the unit vector from that connector's origin toward the fitting's
        /// placement point with the connector's own BasisZ. Connector 0 is tested first; connector
        /// 1 is used only when connector 0 lies within 0.0001 of the placement point. The result is
        /// null when the location is not a point, when both connectors lie on the point, or when
        /// fewer than two connectors are passed, since the index then throws and is caught.
        /// </summary>
        public static Dictionary<int, Connector> GetInOutConnector(FamilyInstance fittingInstance, List<Connector> fittingConnectors)
        {
            var dictionary = new Dictionary<int, Connector>();

            try
            {
                if (fittingInstance.Location is LocationPoint lp)
                {
                    var point = lp.Point;
                    var distOrg1 = fittingConnectors[0].Origin.DistanceTo(point);
                    var distOrg2 = fittingConnectors[1].Origin.DistanceTo(point);

                    XYZ vx1 = null;
                    XYZ vx2 = null;
                    // A connector at the placement point has no direction toward it, so its vector
                    // stays null and the other connector decides.
                    if (distOrg1 > 0.0001)
                    {
                        vx1 = (point - fittingConnectors[0].Origin).Normalize();
                    }

                    if (distOrg2 > 0.0001)
                    {
                        vx2 = (point - fittingConnectors[1].Origin).Normalize();
                    }

                    if (vx1 != null)
                    {
                        // Worked case: placement point (0,0,0), connector 0 at (-1,0,0) with
                        // BasisZ (1,0,0). vx1 is (1,0,0), equal to BasisZ, so connector 0 becomes
                        // key 0 and connector 1 key 1. With BasisZ (-1,0,0) the two keys are
                        // swapped.
                        if (vx1.IsAlmostEqualTo(fittingConnectors[0].CoordinateSystem.BasisZ))
                        {
                            dictionary.Add(0, fittingConnectors[0]);
                            dictionary.Add(1, fittingConnectors[1]);
                        }
                        else
                        {
                            dictionary.Add(0, fittingConnectors[1]);
                            dictionary.Add(1, fittingConnectors[0]);
                        }

                        return dictionary;
                    }
                    else if (vx2 != null)
                    {
                        // Mirror of the test above: when connector 1's vector toward the point
                        // matches its own BasisZ, connector 1 takes key 0.
                        if (vx2.IsAlmostEqualTo(fittingConnectors[1].CoordinateSystem.BasisZ))
                        {
                            dictionary.Add(0, fittingConnectors[1]);
                            dictionary.Add(1, fittingConnectors[0]);
                        }
                        else
                        {
                            dictionary.Add(0, fittingConnectors[0]);
                            dictionary.Add(1, fittingConnectors[1]);
                        }

                        return dictionary;
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Joins c to the first connector in the list whose origin lies within 0.005 of origin. The
        /// scan stops at the first hit, so the chosen connector is the first in list order, not
        /// necessarily the closest. No match or an empty list does nothing. There is no try/catch
        /// here, so a failing ConnectTo throws to the caller.
        /// </summary>
        public static void ConnectConnectorToNearestFittingConnector(Connector c, XYZ origin, List<Connector> fittingConnectors)
        {
            if (fittingConnectors != null && fittingConnectors.Count > 0)
            {
                Connector tempCon = null;
                foreach (Connector con in fittingConnectors)
                {
                    if (con != null && con.Origin.DistanceTo(origin) <= 0.005)
                    {
                        tempCon = con;
                        break;
                    }
                }

                if (tempCon != null)
                {
                    tempCon.ConnectTo(c);
                }
            }
        }

        /// <summary>
        /// Returns 0 when reading Radius throws, so a result of 0 cannot be told apart from a
        /// failed read.
        /// </summary>
        public static double GetRadius(Connector connector)
        {
            try
            {
                return connector.Radius;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return 0;
        }

        /// <summary>
        /// Works only for family instances with exactly one connector; zero or several connectors
        /// give null rather than an arbitrary origin.
        /// </summary>
        public static XYZ GetConnectorOrigin(FamilyInstance familyInstance)
        {
            try
            {
                if (familyInstance != null && familyInstance.MEPModel != null && familyInstance.MEPModel.ConnectorManager != null && familyInstance.MEPModel.ConnectorManager.Connectors != null && familyInstance.MEPModel.ConnectorManager.Connectors.Size == 1)
                {
                    foreach (Connector c in familyInstance.MEPModel.ConnectorManager.Connectors)
                    {
                        if (c != null)
                        {
                            return c.Origin;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorOrigin(FamilyInstance familyInstance)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Same single-connector rule as GetConnectorOrigin(FamilyInstance), but returns the
        /// connector's coordinate system; GetConnectorCoordinateSystemBasisZ reads its BasisZ.
        /// </summary>
        public static Transform GetConnectorCoordinateSystem(FamilyInstance familyInstance)
        {
            try
            {
                if (familyInstance != null && familyInstance.MEPModel != null && familyInstance.MEPModel.ConnectorManager != null && familyInstance.MEPModel.ConnectorManager.Connectors != null && familyInstance.MEPModel.ConnectorManager.Connectors.Size == 1)
                {
                    foreach (Connector c in familyInstance.MEPModel.ConnectorManager.Connectors)
                    {
                        if (c != null)
                        {
                            return c.CoordinateSystem;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorOrigin(FamilyInstance familyInstance)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Nalezy zastosowac Gdy zalozenie jest takie ze wszystkie elementy sa bledne i sa takiej samej wielkosci przekroju
        /// </summary>
        /// <param name="mepCurves"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectorsAtPoint(List<MEPCurve> mepCurves, XYZ point)
        {
            // Scans only the given curves, adding each connector whose origin is less than 0.001
            // from point. Unlike the List<Element> overload, this one has no per-curve try, so a
            // single null curve or failing read discards the whole result and returns null.
            try
            {
                List<Connector> list = new List<Connector>();

                foreach (MEPCurve mEPCurve in mepCurves)
                {
                    List<Connector> Conns = GetConnectors(mEPCurve.ConnectorManager.Connectors);
                    if (Conns != null && Conns.Count > 0)
                    {
                        foreach (Connector conn in Conns)
                        {
                            if (conn != null)
                            {
                                double num = conn.Origin.DistanceTo(point);
                                if (num < 0.001)
                                {
                                    list.Add(conn);
                                }
                            }
                        }
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine("    ", e);
            }

            return null;
        }

        /// <summary>
        /// Zwraca wszystkie mozliwe konektory z miejsca, nalezy zastosowac do sprawdzan punktu i wyciagniecia  konektora ktory jest na danym przekroju
        /// </summary>
        /// <param name="_document"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectorsAtPoint(Document _document, XYZ point)
        {
            try
            {
                // Two-stage search. The collector helper narrows the document to the elements
                // around the point using 0.01, then the List<Element> overload keeps only
                // connectors within 0.001. The result includes connectors of every element found
                // there, so a pipe end joined to one fitting yields two entries. The many Count ==
                // 2 checks in the connect and disconnect helpers depend on this.
                var col = FilteredElementCollectorUtils.GetFilteredElementCollectorByPointCubic(_document, point, 0.01);
                // Element types are excluded, so only placed elements are examined.
                var elements = col.WhereElementIsNotElementType().ToList();
                var conns = GetConnectorsAtPoint(elements, point);

                return conns;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Zwraca wszystkie mozliwe konektory z miejsca, nalezy zastosowac do sprawdzan punktu i wyciagniecia  konektora ktory jest na danym przekroju
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectorsAtPoint(List<Element> elements, XYZ point)
        {
            try
            {
                List<Connector> list = new List<Connector>();

                foreach (var el in elements)
                {
                    // Per-element try: an element whose connectors cannot be read is skipped, and
                    // the remaining elements are still scanned.
                    try
                    {
                        // MEPCurves are read directly; anything else is tried as a FamilyInstance
                        // with an MEP model, and other elements contribute nothing.
                        MEPCurve mEPCurve = el as MEPCurve;
                        if (mEPCurve != null && mEPCurve.ConnectorManager != null && mEPCurve.ConnectorManager.Connectors != null)
                        {
                            List<Connector> Conns = GetConnectors(mEPCurve.ConnectorManager.Connectors);
                            if (Conns != null && Conns.Count > 0)
                            {
                                foreach (Connector conn in Conns)
                                {
                                    if (conn != null)
                                    {
                                        double num = conn.Origin.DistanceTo(point);
                                        // The test is strict, so a connector exactly 0.001 away is
                                        // not included.
                                        if (num < 0.001)
                                        {
                                            list.Add(conn);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var fam = el as FamilyInstance;
                            if (fam != null && fam.MEPModel != null && fam.MEPModel.ConnectorManager != null && fam.MEPModel.ConnectorManager.Connectors != null)
                            {
                                List<Connector> Conns = GetConnectors(fam.MEPModel.ConnectorManager.Connectors);
                                if (Conns != null && Conns.Count > 0)
                                {
                                    foreach (Connector conn in Conns)
                                    {
                                        if (conn != null)
                                        {
                                            double num = conn.Origin.DistanceTo(point);
                                            if (num < 0.001)
                                            {
                                                list.Add(conn);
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
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine("    ", e);
            }

            return null;
        }

        /// <summary>
        /// Zwraca wszystkie mozliwe konektory z miejsca, nalezy zastosowac do sprawdzan punktu i wyciagniecia  konektora ktory jest na danym przekroju
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectorsAtPoint(MEPCurve mepCurve, XYZ point)
        {
            // Single-curve variant. A null curve or connector manager throws and gives null, while
            // a curve with no connector near the point gives an empty list.
            try
            {
                List<Connector> list = new List<Connector>();
                List<Connector> conns = GetConnectors(mepCurve.ConnectorManager.Connectors);
                if (conns != null && conns.Count > 0)
                {
                    foreach (Connector conn in conns)
                    {
                        if (conn != null)
                        {
                            double num = conn.Origin.DistanceTo(point);
                            if (num < 0.001)
                            {
                                list.Add(conn);
                            }
                        }
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorsAtPoint(MEPCurve mepCurve, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Returns the element's connector only when it has exactly one; zero, several or a non-MEP
        /// element give null.
        /// </summary>
        public static Connector GetConnectorSingle(Element element)
        {
            try
            {
                var conns = GetConnectors(element);
                if (conns != null && conns.Count == 1)
                {
                    return conns[0];
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Null whenever the instance does not have exactly one connector, because the coordinate
        /// system lookup returns null in that case.
        /// </summary>
        public static XYZ GetConnectorCoordinateSystemBasisZ(FamilyInstance familyInstance)
        {
            try
            {
                Transform transform = GetConnectorCoordinateSystem(familyInstance);
                if (transform != null)
                {
                    return transform.BasisZ;
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Filters the neighbours found through AllRefs, with no category fallback, down to family
        /// instances. If GetConnectedElements fails it returns null, iterating that throws, and
        /// this method logs and returns null.
        /// </summary>
        public static List<FamilyInstance> GetConnectedFamilyInstances(Connector conn)
        {
            try
            {
                var list = new List<FamilyInstance>();
                var elements = GetConnectedElements(conn);
                foreach (Element item in elements)
                {
                    if (item is FamilyInstance instance)
                        list.Add(instance);
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Like the AllRefs pass of the category overload, but also drops owners whose UniqueId is
        /// in excludeUIDs; a null set excludes nothing beyond the connector's own owner.
        /// </summary>
        public static List<Element> GetConnectedElements(Connector conn, HashSet<string> excludeUIDs)
        {
            try
            {
                var list = new List<Element>();
                var owner = conn.Owner;
                foreach (Connector conn2 in conn.AllRefs)
                {
                    var ownerX = conn2.Owner;
                    if (owner.UniqueId != ownerX.UniqueId)
                    {
                        if (excludeUIDs == null || (excludeUIDs != null && !excludeUIDs.Contains(ownerX.UniqueId)))
                        {
                            list.Add(ownerX);
                        }
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Always returns a list, never null; on a failure it returns whatever was gathered so far.
        /// Each connector is queried with the element's own UniqueId excluded, and results from
        /// different connectors are appended without removing duplicates.
        /// </summary>
        public static List<Element> GetConnectedElements(Element element)
        {
            List<Element> list = new List<Element>();
            try
            {
                List<Connector> conns = GetConnectors(element);
                if (!CollectionUtils.IsNullOrEmptyIList(conns))
                {
                    foreach (Connector conn in conns)
                    {
                        List<Element> elms = GetConnectedElements(conn, new HashSet<string>() { element.UniqueId });
                        if (!CollectionUtils.IsNullOrEmptyIList(elms))
                        {
                            list.AddRange(elms);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return list;
        }

        /// <summary>
        /// Connects only when exactly two connectors sit at the point; one, three or more leave
        /// everything as is. It does not check whether the two are already joined. Errors are
        /// logged, including the one raised when the lookup returns null.
        /// </summary>
        public static void ConnectAtPoint(Document _document, XYZ point)
        {
            try
            {
                var conns = GetConnectorsAtPoint(_document, point);
                if (conns.Count == 2)
                {
                    conns[0].ConnectTo(conns[1]);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }
        }

        /// <summary>
        /// onlyHorizontalConnectors - ma sprawdzac tylko wspolrzedne obydwu prostopadle rury do siebie
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectors(List<Element> elements, FlowDirectionType direction, bool onlyHorizontalConnectors)
        {
            // Keeps the connectors of the given elements whose flow direction equals direction and
            // whose origin can be read, taken only from elements for which LevelUtils.GetLevel
            // returns a level. With onlyHorizontalConnectors set, a connector is dropped when the
            // Z part of its BasisZ exceeds 0.0001 in size. Example: BasisZ (0,0,1) is dropped and
            // (0.7071,0.7071,0) is kept. The method never returns null; the outer catch keeps
            // whatever was gathered before a failure.
            var list = new List<Connector>();
            if (elements != null && elements.Count > 0)
            {
                try
                {
                    foreach (Element element in elements)
                    {
                        if (element != null)
                        {
                            var lev = LevelUtils.GetLevel(element);
                            if (lev != null)
                            {
                                // Elements that are neither MEPCurve nor FamilyInstance return
                                // null here and are passed over.
                                List<Connector> conns = GetConnectors(element);
                                if (conns != null && conns.Count > 0)
                                {
                                    foreach (Connector conn in conns)
                                    {
                                        if (conn != null && conn.Direction == direction)
                                        {
                                            var origin = GetConnectorOrigin(conn);
                                            if (origin != null)
                                            {
                                                try
                                                {
                                                    var basisZ = conn.CoordinateSystem.BasisZ;
                                                    // Only the Z component is read, so an axis tilted by
                                                    // a Z of 0.00005 still counts as horizontal.
                                                    if (onlyHorizontalConnectors && System.Math.Abs(basisZ.Z) > 0.0001)
                                                    {
                                                        continue;
                                                    }

                                                    list.Add(conn);
                                                }
                                                catch
                                                {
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
            }

            return list;
        }

        /// <summary>
        /// Zwraca wszystkie Connectory ktore sa roznelegle, jak 2 rurki skierowane w te same miejsce. nie bierze pod uwagew koncentrycznosci rury
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Connector> GetConnectorsCollinear2(Element element)
        {
            // Finds the first pair of the element's connectors that have different origins, more
            // than 0.00001 apart, and collinear BasisZ axes by IsCollinearVectors with 0.001. It
            // returns just that pair: the outer connector first, then its match. No such pair
            // gives an empty list, and an element without connectors throws on the null list and
            // returns null.
            try
            {
                List<Connector> list = new List<Connector>();
                List<Connector> conns = GetConnectors(element);

                foreach (var conn in conns)
                {
                    var isCollinear = false;
                    foreach (var connCollinear in conns)
                    {
                        // The distance test keeps a connector from matching itself, since the
                        // inner loop also visits the outer connector.
                        if (conn.Origin.DistanceTo(connCollinear.Origin) > 0.00001 && conn.CoordinateSystem.BasisZ.IsCollinearVectors(connCollinear.CoordinateSystem.BasisZ, 0.001))
                        {
                            list.Add(conn);
                            list.Add(connCollinear);
                            isCollinear = true;
                            break;
                        }
                    }

                    if (isCollinear)
                    {
                        // Only the first pair is wanted, so the outer loop stops as well.
                        break;
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Returns the profile shared by all connectors. The first connector fixes the shape, and
        /// any connector with a different shape yields Invalid. Example: Round, Round, Rectangular
        /// gives Invalid, while Round, Round gives Round. An instance without connectors also gives
        /// Invalid, through the logged exception from iterating the null list.
        /// </summary>
        public static ConnectorProfileType GetShape(FamilyInstance mepInstance)
        {
            try
            {
                var connectors = GetConnectors(mepInstance);
                ConnectorProfileType? oldSh = null;
                foreach (var conn in connectors)
                {
                    if (oldSh == null)
                    {
                        oldSh = conn.Shape;
                    }

                    if (conn.Shape != oldSh || oldSh == null)
                    {
                        return ConnectorProfileType.Invalid;
                    }
                }

                if (oldSh != null)
                {
                    return oldSh.Value;
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return ConnectorProfileType.Invalid;
        }

        /// <summary>
        /// Same rule applied to an MEPCurve; the call binds to GetConnectors(Element) because
        /// MEPCurve is an Element.
        /// </summary>
        public static ConnectorProfileType GetShape(MEPCurve mepCurve)
        {
            try
            {
                var connectors = GetConnectors(mepCurve);
                ConnectorProfileType? oldSh = null;
                foreach (var conn in connectors)
                {
                    if (oldSh == null)
                    {
                        oldSh = conn.Shape;
                    }

                    if (conn.Shape != oldSh || oldSh == null)
                    {
                        return ConnectorProfileType.Invalid;
                    }
                }

                if (oldSh != null)
                {
                    return oldSh.Value;
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return ConnectorProfileType.Invalid;
        }

        /// <summary>
        /// Reads the shape from the family definition rather than from an instance. It opens the
        /// family document with EditFamily, collects elements of category OST_ConnectorElem, and
        /// applies the same rule that every shape must match the first. A family with no connector
        /// elements, or a failure while opening or reading, gives Invalid.
        /// </summary>
        public static ConnectorProfileType GetShape(FamilySymbol familySymbol)
        {
            var shapeRes = ConnectorProfileType.Invalid;
            Document _doc = null;
            try
            {
                _doc = familySymbol.Document.EditFamily(familySymbol.Family);

                var connectorElements = CollectorUtils.GetElementsOfCategory(_doc, BuiltInCategory.OST_ConnectorElem);
                if (connectorElements != null && connectorElements.Count > 0)
                {
                    ConnectorProfileType? oldSh = null;
                    foreach (var el in connectorElements)
                    {
                        var conn = el as ConnectorElement;
                        if (conn != null)
                        {
                            if (oldSh == null)
                            {
                                oldSh = conn.Shape;
                            }

                            if (conn.Shape != oldSh || oldSh == null)
                            {
                                shapeRes = ConnectorProfileType.Invalid;
                                // Clearing oldSh keeps the check after the loop from overwriting
                                // the Invalid result.
                                oldSh = null;
                                break;
                            }
                        }
                    }

                    if (oldSh != null)
                    {
                        shapeRes = oldSh.Value;
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            // The opened family document is closed without saving in a separate step after the
            // main try, so it is released whether or not the shape read succeeded.
            try
            {
                if (_doc != null)
                {
                    _doc.Close(false);
                }
            }
            catch
            {
            }

            return shapeRes;
        }

        /// <summary>
        /// Scans only MEPCurve connectors and keeps the one with the smallest origin distance.
        /// Because the comparison is strict, the earlier connector wins a tie. Any other element
        /// type, or a failed read, gives null.
        /// </summary>
        public static Connector GetNearestConnector2Point(Element element, XYZ point)
        {
            Connector resConnector = null;

            if (element is MEPCurve)
            {
                try
                {
                    MEPCurve mEPCurve = element as MEPCurve;
                    ConnectorManager connectorManager = mEPCurve.ConnectorManager;
                    double dist = Double.MaxValue;
                    if (connectorManager != null)
                    {
                        foreach (Connector connector in connectorManager.Connectors)
                        {
                            var distTemp = connector.Origin.DistanceTo(point);
                            if (distTemp < dist)
                            {
                                dist = distTemp;
                                resConnector = connector;
                            }
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }

            return resConnector;
        }

        /// <summary>
        /// Uses the reference's GlobalPoint, the picked position in model coordinates; a null
        /// reference throws here because nothing in this method catches it.
        /// </summary>
        public static Connector GetNearestConnector2ReferenceGlobalPoint(Element element, Reference r)
        {
            return GetNearestConnector2Point(element, r.GlobalPoint);
        }

        /// <summary>
        /// Convenience form that discards the list of disconnected pairs.
        /// </summary>
        public static void DisconnectElement(Element element, ref List<XYZ> points)
        {
            var connList = new List<ConnectorsPair>();
            DisconnectElement(element, ref points, ref connList);
        }

        /// <summary>
        /// For each connector of the element, it looks up all connectors at that connector's
        /// origin. When exactly two are there, meaning this one and one neighbour, it disconnects
        /// them. It then appends a new XYZ with the origin's coordinates to points and the pair to
        /// conectedConnectors, so the two lists describe each broken joint in the same order. A
        /// null conectedConnectors is replaced with a new list, but points is not. With a null
        /// points the disconnect still happens, the Add throws, and the joint goes unrecorded.
        /// </summary>
        public static void DisconnectElement(Element element, ref List<XYZ> points, ref List<ConnectorsPair> conectedConnectors)
        {
            try
            {
                if (conectedConnectors == null)
                {
                    conectedConnectors = new List<ConnectorsPair>();
                }

                Document document = element.Document;
                List<Connector> Conns = GetConnectors(element);
                foreach (Connector connect in Conns)
                {
                    // A connector whose origin shows one, three or more connectors is left
                    // connected.
                    List<Connector> connectedList = GetConnectorsAtPoint(document, connect.Origin);
                    if (connectedList != null && connectedList.Count == 2)
                    {
                        try
                        {
                            //disconnect connectors
                            connectedList[0].DisconnectFrom(connectedList[1]);

                            XYZ origin = connect.Origin;
                            points.Add(new XYZ(origin.X, origin.Y, origin.Z));
                            conectedConnectors.Add(new ConnectorsPair(connectedList[0], connectedList[1]));
                        }
                        catch (Exception e)
                        {
                            DebugUtils.WriteLine(" DisconnectElement(Element element) Loop  ", e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" DisconnectElement(Element element)  ", e);
            }
        }

        /// <summary>
        /// Disconnects every connector of the element from every connector of another element found
        /// at its origin, however many there are. disconnectedConnectors is always replaced with a
        /// fresh list, so anything the caller passed in is dropped. element is passed by ref but
        /// never reassigned. The returned list holds each disconnected pair as two consecutive
        /// entries, the element's own connector first.
        /// </summary>
        public static List<Connector> DisconnectElement(ref Element element, ref List<ConnectorsPair> disconnectedConnectors)
        {
            try
            {
                disconnectedConnectors = new List<ConnectorsPair>();
                List<Connector> list = new List<Connector>();

                List<Connector> Conns = GetConnectors(element);
                foreach (Connector connect in Conns)
                {
                    // Uses the origin lookup that excludes the element's own connectors, so a
                    // connector is never disconnected from a connector of its own element.
                    List<Connector> connectedList = GetConnectorsAtOriginPoint(connect);
                    foreach (var conns in connectedList)
                    {
                        try
                        {
                            //disconnect connectors
                            connect.DisconnectFrom(conns);

                            XYZ origin = connect.Origin;
                            list.Add(connect);
                            list.Add(conns);
                            disconnectedConnectors.Add(new ConnectorsPair(connect, conns));
                        }
                        catch
                        {
                        }
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" DisconnectElement(Element element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Zwraca elementy z rozbitego przekroju we wszystkie strony
        /// </summary>
        /// <param name="mepElement"></param>
        /// <returns></returns>
        public static List<Element> GetElementsByPointConnectorElement(Element mepElement)
        {
            // Projects the neighbours found by GetConnectedElementsByPointConnectorElement to
            // their elements, dropping entries whose element is null. No neighbours gives null
            // instead of an empty list.
            List<PointConnectorElement> connectors = GetConnectedElementsByPointConnectorElement(mepElement);

            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectors))
                {
                    return connectors.Where(x => x.element != null).Select(x => x.element).ToList();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Walks each connected connector of the element through AllRefs. For every connector there
        /// that belongs to another element, it records a PointConnectorElement pairing that
        /// connector with its owner. The method never returns null; a failure leaves the partial
        /// list.
        /// </summary>
        public static List<PointConnectorElement> GetConnectedElementsByPointConnectorElement(Element mepElement)
        {
            //for each element
            var connElements = new List<PointConnectorElement>();
            try
            {
                var connectors = GetConnectors(mepElement);
                if (connectors != null)
                {
                    foreach (Connector conn in connectors)
                    {
                        // IsConnected filters out open ends before AllRefs is read.
                        if (conn != null && conn.IsConnected)
                        {
                            //get connected elements
                            foreach (Connector conn2 in conn.AllRefs)
                            {
                                var owner = conn2.Owner;
                                if (mepElement.UniqueId != owner.UniqueId)
                                {
                                    // The host id is compared with this element's id, so
                                    // insulation or lining hosted by a different element is still
                                    // reported.
                                    if (owner is InsulationLiningBase ins)
                                    {
                                        if (ins.HostElementId.IntegerValue == mepElement.Id.IntegerValue)
                                        {
                                            //to znaczy ze to sa tylko warstwy
                                            continue;
                                        }
                                    }

                                    connElements.Add(new PointConnectorElement(conn2, owner));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return connElements;
        }

        /// <summary>
        /// Pairs the given connector with each ref owned by another element, with conn always first
        /// in each pair.
        /// </summary>
        public static List<ConnectorsPair> GetConnectedElementsConnectorsPairs(Connector conn)
        {
            try
            {
                var list = new List<ConnectorsPair>();
                var owner = conn.Owner;
                foreach (Connector conn2 in conn.AllRefs)
                {
                    var ownerX = conn2.Owner;
                    if (owner.UniqueId != ownerX.UniqueId)
                    {
                        list.Add(new ConnectorsPair(conn, conn2));
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        public static void ConnectTo(Connector connector1, Connector connector2)
        {
            try
            {
                // Skips the call only when both connectors report being connected to each other; a
                // one-sided link is connected again. Errors are logged.
                if (!(connector1.IsConnectedTo(connector2)) || !(connector2.IsConnectedTo(connector1)))
                {
                    connector1.ConnectTo(connector2);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }
        }

        /// <summary>
        /// Rejoins an element to its neighbours. For each connector origin where exactly two
        /// connectors are found, it links them through ConnectTo, which skips pairs already linked
        /// both ways, and adds both to the result. Points with one, three or more connectors are
        /// left alone. el is passed by ref but never reassigned.
        /// </summary>
        public static List<Connector> ConnectElement(ref Element el)
        {
            try
            {
                List<Connector> list = new List<Connector>();
                Document doc = el.Document;
                List<Connector> conns = GetConnectors(el);
                foreach (Connector conn in conns)
                {
                    List<Connector> connectedList = GetConnectorsAtPoint(doc, conn.Origin);
                    if (connectedList.Count == 2)
                    {
                        ConnectTo(connectedList[0], connectedList[1]);
                        list.Add(connectedList[0]);
                        list.Add(connectedList[1]);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        /// <summary>
        /// Sets each connector's radius to half of diameter when the two differ by more than 0.001.
        /// Example: diameter 0.5 gives radius 0.25. A connector at 0.2505, off by 0.0005, is left
        /// unchanged, while one at 0.2 is set to 0.25. A connector that rejects the new radius is
        /// skipped on its own, and the rest are still processed.
        /// </summary>
        public static void ChangeConnectorsRadiuses(double diameter, List<Connector> connectors)
        {
            try
            {
                if (connectors != null && connectors.Count > 0)
                {
                    double old = diameter / 2;
                    foreach (var con in connectors)
                    {
                        try
                        {
                            if (System.Math.Abs(old - con.Radius) > 0.001)
                            {
                                con.Radius = old;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ChangeConnectorsRadiuses(double diameter, List<Connector> connectors)  ", e);
            }
        }

        /// <summary>
        /// Nearest connector of one element. An element with no connectors passes null to the list
        /// overload, which logs and returns null.
        /// </summary>
        public static Connector GetConnectorNearest(Element element, XYZ point)
        {
            try
            {
                List<Connector> conns = GetConnectors(element);
                return GetConnectorNearest(conns, point);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorNearest(Element element, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Sorts the connectors by distance from point and takes the first. OrderBy is stable, so
        /// among equal distances the earlier connector in the list wins; an empty list gives null.
        /// </summary>
        public static Connector GetConnectorNearest(List<Connector> conns, XYZ point)
        {
            try
            {
                var selRes = conns.Select(item => new
                {
                    item = item,
                    dist = point.DistanceTo(item.Origin)
                })
                .OrderBy(c => c.dist)
                .Select(c => c.item);

                return selRes.FirstOrDefault();
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorNearest(Element element, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Farthest connector of one element, with the same null handling as
        /// GetConnectorNearest(Element, XYZ).
        /// </summary>
        public static Connector GetConnectorFarthest(Element element, XYZ point)
        {
            try
            {
                List<Connector> conns = GetConnectors(element);
                return GetConnectorFarthest(conns, point);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorNearest(Element element, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Same ordering as GetConnectorNearest but takes the last item, so among equal largest
        /// distances the later connector in the list wins.
        /// </summary>
        public static Connector GetConnectorFarthest(List<Connector> conns, XYZ point)
        {
            try
            {
                var selRes = conns.Select(item => new
                {
                    item = item,
                    dist = point.DistanceTo(item.Origin)
                })
                .OrderBy(c => c.dist)
                .Select(c => c.item);

                return selRes.LastOrDefault();
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorNearest(Element element, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Takes each element's nearest connector and keeps the closest overall. The comparison is
        /// strict, so the earlier element's connector wins a tie. Elements without connectors are
        /// passed over because their lookup returns null.
        /// </summary>
        public static Connector GetConnectorNearest(List<Element> elements, XYZ point)
        {
            try
            {
                Connector conn = null;
                foreach (Element item in elements)
                {
                    var connGet = GetConnectorNearest(item, point);
                    if (connGet != null)
                    {
                        if (conn == null)
                        {
                            conn = connGet;
                        }
                        else if (point.DistanceTo(connGet.Origin) < point.DistanceTo(conn.Origin))
                        {
                            conn = connGet;
                        }
                    }
                }

                return conn;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorNearest(List<Element> elements, XYZ point)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Turns the null that GetConnectors returns for elements without connectors into an empty
        /// list when notNullColection is true. The flattening in GetConnectorSingle needs this,
        /// since SelectMany over a null sequence throws.
        /// </summary>
        public static List<Connector> GetConnectors(Element element, bool notNullColection)
        {
            List<Connector> conns = GetConnectors(element);
            if (notNullColection && conns == null)
            {
                return new List<Connector>();
            }

            return conns;
        }

        /// <summary>
        /// Flattens the connectors of all elements and returns the one nearest to point, or the
        /// farthest when mostDistant is true. Both orderings are stable, so equal distances resolve
        /// to the connector that came first in element order. No connectors at all gives null.
        /// </summary>
        public static Connector GetConnectorSingle(List<Element> elements, XYZ point, bool mostDistant)
        {
            try
            {
                if (mostDistant)
                {
                    var connList = elements.Select(element =>
                         new
                         {
                             element = element,
                             conns = GetConnectors(element, true)
                         })
                    .SelectMany(c => c.conns, (c, connector) => new
                    {
                        element = c.element,
                        connector = connector
                    }).Select(item => new
                    {
                        item = item,
                        dist = point.DistanceTo(item.connector.Origin)
                    })
                        .OrderByDescending(c => c.dist)
                        .Select(c => c.item.connector);

                    // OrderByDescending followed by FirstOrDefault takes the largest distance.
                    // GetConnectorFarthest uses LastOrDefault instead, so the two prefer different
                    // connectors on ties.
                    return connList.FirstOrDefault();
                }
                else
                {
                    var connList = elements.Select(element =>
                         new
                         {
                             element = element,
                             conns = GetConnectors(element, true)
                         })
                    .SelectMany(c => c.conns, (c, connector) => new
                    {
                        element = c.element,
                        connector = connector
                    }).Select(item => new
                    {
                        item = item,
                        dist = point.DistanceTo(item.connector.Origin)
                    })
                        .OrderBy(c => c.dist)
                        .Select(c => c.item.connector);

                    return connList.FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectorSingle(List<Element> elements, XYZ point, bool mostDistant)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Builds a bound line from startPoint to endPoint. For each of the element's connectors
        /// whose origin lies on that segment, it finds the neighbour connector closest to that
        /// origin, disconnects from it and adds its owner to the result. Connectors off the segment
        /// keep their connections.
        /// </summary>
        public static List<Element> DisconnectElements(Element element, XYZ startPoint, XYZ endPoint)
        {
            try
            {
                List<Element> list = new List<Element>();
                Document document = element.Document;

                Line line = LineUtils.NewLineBound(startPoint, endPoint);
                List<Connector> Conns = GetConnectors(element);
                foreach (Connector connect in Conns)
                {
                    //sprawdz czy punkt na rurze
                    if (line.IsOnCurve(connect.Origin))
                    {
                        //pobierz wszystkie polaczone elementy

                        List<Element> temp = GetConnectedElements(connect);
                        //wez z nich najkrotszy/najblizszy, od nich oddzielaj, wstaw je do listy
                        //we will always select first connection as a base. we cannot dowhat is the fastest, because we dont know the direction

                        var firstCon = GetConnectorNearest(temp, connect.Origin);
                        // DisconnectFrom logs its own failure, so the owner is still added to the
                        // result even when the disconnect did not happen.
                        DisconnectFrom(connect, firstCon);
                        list.Add(firstCon.Owner);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" DisconnectElements(Element element, XYZ startPoint, XYZ endPoint)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Chooses the end point for the segment form of DisconnectElements. The element's location
        /// line must tessellate to exactly two points, and each is scored with
        /// VectorUtils.GetDistanceByVector from startPoint along vector. The point with the highest
        /// score becomes endPoint. If the best score is not above 0.001, or the location is not a
        /// two-point line, nothing is disconnected and the method returns null.
        /// </summary>
        public static List<Element> DisconnectElements(XYZ startPoint, XYZ vector, Element element)
        {
            try
            {
                var document = element.Document;
                XYZ endPoint = null;

                var locLines = LocationUtils.GetPointsTessellatedOfLocationLine(element);
                if (locLines == null || locLines.Count != 2)
                {
                    return null;
                }
                else
                {
                    //sprawdz w ktora strone sa endpointy wektora i wyznacz ja

                    var orderedDist = locLines.Select(item => new
                    {
                        item = item,
                        dist = VectorUtils.GetDistanceByVector(startPoint, item, vector)
                    })
                         .OrderByDescending(c => c.dist)
                         .Select(c => new
                         {
                             dist = c.dist,
                             XYZ = c.item
                         });

                    var bigestDist = orderedDist.FirstOrDefault();
                    // The 0.001 threshold stops a zero-length segment from being used when both
                    // ends score about the same as startPoint.
                    if (bigestDist != null && bigestDist.dist > 0.001)
                    {
                        endPoint = bigestDist.XYZ;
                        return DisconnectElements(element, startPoint, endPoint);
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" DisconnectElements(XYZ startPoint, XYZ vector, Element element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Logs a failing DisconnectFrom instead of throwing, so the caller's loop carries on.
        /// </summary>
        private static void DisconnectFrom(Connector c, Connector c1)
        {
            try
            {
                c.DisconnectFrom(c1);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" DisconnectFrom(Connector c, Connector c1)  ", e);
            }
        }

        /// <summary>
        /// Returns the connectors linked through AllRefs that belong to other elements, skipping
        /// any whose owner's runtime type is exactly excludeType. The match uses GetType() ==, so
        /// subclasses of excludeType are not excluded, and a null excludeType excludes nothing.
        /// </summary>
        public static List<Connector> GetConnectedConnector(Connector connector, Type excludeType = null)
        {
            try
            {
                var list = new List<Connector>();
                var owner = connector.Owner;
                foreach (Connector con in connector.AllRefs)
                {
                    var ownerCon = con.Owner;
                    if (owner.UniqueId != ownerCon.UniqueId)
                    {
                        if (ownerCon.GetType() == excludeType)
                        {
                            continue;
                        }

                        list.Add(con);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectedConnector(Connector connector, Type excludeType = null)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Concatenates the connectors of all elements. A null element or one without connectors is
        /// passed over because GetConnectors returns null for it, while a null list throws and
        /// gives null.
        /// </summary>
        public static List<Connector> GetConnectors(List<Element> elements)
        {
            try
            {
                List<Connector> list = new List<Connector>();
                foreach (Element element in elements)
                {
                    List<Connector> conns = GetConnectors(element);
                    if (conns != null && conns.Count > 0)
                    {
                        foreach (Connector conn in conns)
                        {
                            list.Add(conn);
                        }
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectors(Element element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Same exactly-two rule as ConnectAtPoint, taking the point and the document from the
        /// given connector. Its own entry counts toward the two whenever its element is found at
        /// the point.
        /// </summary>
        public static void ConnectAtConnectorOrigin(Connector connector)
        {
            try
            {
                var conns = GetConnectorsAtPoint(connector.Owner.Document, connector.Origin);
                if (conns.Count == 2)
                {
                    conns[0].ConnectTo(conns[1]);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ConnectAtConnectorOrigin(Connector connector)  ", e);
            }
        }

        /// <summary>
        /// Zmienia Connector TransitionFitting, tak aby lapal sie pod rurkami
        /// </summary>
        /// <param name="connector"></param>
        public static void ConnectAtConnectorOriginWithPipeRadius(Connector connector)
        {
            // At a point holding exactly two connectors, one on a Pipe and one on a
            // FamilyInstance, it copies the pipe's radius onto the family instance connector when
            // they differ by more than 0.001, then connects them. Example: pipe radius 0.1 and
            // fitting radius 0.0985 differ by 0.0015, so the fitting is set to 0.1 before
            // connecting. Two pipes, two family instances or any other mix leave both untouched.
            try
            {
                var conns = GetConnectorsAtPoint(connector.Owner.Document, connector.Origin);
                if (conns.Count == 2)
                {
                    Connector pipe = null;
                    Connector fitting = null;
                    // If both connectors are of the same kind, the later one fills the slot, the
                    // other slot stays null, and nothing is connected.
                    foreach (var c in conns)
                    {
                        if (c.Owner is Pipe)
                        {
                            pipe = c;
                        }

                        if (c.Owner is FamilyInstance)
                        {
                            fitting = c;
                        }
                    }

                    if (pipe != null && fitting != null)
                    {
                        if (System.Math.Abs(pipe.Radius - fitting.Radius) > 0.001)
                        {
                            fitting.Radius = pipe.Radius;
                        }

                        pipe.ConnectTo(fitting);
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ConnectAtConnectorOriginWithPipeRadius(Connector connector)  ", e);
            }
        }

        /// <summary>
        /// Automatycznie rozpoznaje reduction rohre, vector znacza w ktora strone sa one zgiete, uzywaj celem obslugi tylko 2 polaczen danej rury
        /// </summary>
        /// <param name="_document"></param>
        /// <param name="point"></param>
        public static FamilyInstance ConnectAtPointWithTransition(Document _document, XYZ point, XYZ vector = null)
        {
            // At a point holding exactly two connectors, it asks FittingUtils.NewTransitionFitting
            // for a fitting between them and returns it. The argument order depends on vector:
            // when conns[0]'s BasisZ is within 0.1 radians (about 5.7 degrees) of vector, conns[1]
            // is passed first. Otherwise, including when vector is null, conns[0] is passed first.
            // Any other count, or a failure, gives null.
            try
            {
                var conns = GetConnectorsAtPoint(_document, point);
                if (conns.Count == 2)
                {
                    //poloz tak, aby oprzerzegnac wektor
                    if (vector != null && System.Math.Abs(conns[0].CoordinateSystem.BasisZ.AngleTo(vector)) < 0.1d)
                    {
                        return FittingUtils.NewTransitionFitting(_document, conns[1], conns[0]);
                    }
                    else
                    {
                        return FittingUtils.NewTransitionFitting(_document, conns[0], conns[1]);
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ConnectAtPointWithTransition(Document _document, XYZ point, XYZ vector = null)  ", e);
            }

            return null;
        }

        public static void ConnectIfNotConnected(Document document, XYZ point)
        {
            try
            {
                // Connects the two connectors at a point only when the first has no ref to another
                // element apart from a PipingSystem.
                var conns = GetConnectorsAtPoint(document, point);
                if (conns != null && conns.Count == 2)
                {
                    // The exact type match means a link to another element counts as a connection,
                    // while a link only to its piping system does not. A null result, from a
                    // failed ref read, skips the connect.
                    var temp = GetConnectedConnector(conns[0], typeof(PipingSystem));
                    if (temp != null && temp.Count == 0)
                    {
                        ConnectTo(conns[0], conns[1]);
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ConnectIfNotConnected(Document document, XYZ point)  ", e);
            }
        }

        /// <summary>
        /// nie polacze rury izolacjnyej
        /// </summary>
        /// <param name="element"></param>
        public static void ConnectIfNotConnected(Element element)
        {
            // Applies the point rule at every connector origin of the element. A connector whose
            // origin cannot be read passes null, which fails inside the point overload and is
            // logged there.
            try
            {
                Document doc = element.Document;
                List<Connector> Conns = GetConnectors(element);
                foreach (Connector connect in Conns)
                {
                    XYZ origin = GetConnectorOrigin(connect);
                    ConnectIfNotConnected(doc, origin);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ConnectIfNotConnected(Element element)  ", e);
            }
        }

        public static void SetDimentionsByMepCurveConnector(FamilyInstance mepElement, Connector connector)
        {
            // Makes every connector of the instance that shares the source connector's shape take
            // its size. Failures are swallowed, including a null connector list, and the boolean
            // result is discarded.
            try
            {
                var connectors = GetConnectors(mepElement);
                SetDimmensionsByMepCurveConnector(connector, connectors);
            }
            catch
            {
            }
        }

        /// <summary>
        ///  Tylko srednice, nie wspolosiowosc, bo moze byc przesuniety, co nie znaczy ze zle polaczony
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="connectors"></param>
        /// <returns></returns>
        public static bool SetDimmensionsByMepCurveConnector(Connector connector, List<Connector> connectors)
        {
            // Copies the size of connector onto each list connector of the same shape: radius for
            // Round, height and width for Rectangular and Oval, and nothing for Invalid. It
            // returns true once any assignment has succeeded. Connectors of another shape are left
            // alone, and an exception ends the loop but keeps the result reached so far.
            var result = false;
            try
            {
                if (connectors != null && connector != null)
                {
                    foreach (var conn in connectors)
                    {
                        // Shapes are compared first, so a round size is never written onto a
                        // rectangular connector or the other way round.
                        if (conn.Shape == connector.Shape)
                        {
                            switch (connector.Shape)
                            {
                                case ConnectorProfileType.Round:
                                    conn.Radius = connector.Radius;
                                    result = true;
                                    break;
                                case ConnectorProfileType.Invalid:
                                    break;
                                case ConnectorProfileType.Rectangular:
                                case ConnectorProfileType.Oval:
                                    conn.Height = connector.Height;
                                    conn.Width = connector.Width;
                                    result = true;
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public static bool AreDimentionsEqualByMepCurveConnector(FamilyInstance mepElement, Connector connector)
        {
            try
            {
                // A failed connector read falls through to return true, so a failure is reported
                // as equal.
                var connectors = GetConnectors(mepElement);
                return AreDimentionsEqualByMepCurveConnector(connector, connectors);
            }
            catch
            {
            }

            return true;
        }

        public static bool AreDimentionsEqualByMepCurveConnector(Connector connector, List<Connector> connectors)
        {
            // Starts from true and turns false when any connector of the same shape differs from
            // connector by IsDoublesEqual: height and width for Rectangular and Oval, radius for
            // Round. Connectors of another shape, Invalid shapes, and an empty or null list leave
            // it true. Example: a Round source of radius 0.1 against a Round 0.1 and a Rectangular
            // 0.2 by 0.1 gives true; adding a Round 0.12 gives false.
            var result = true;
            if (connectors != null && connector != null)
            {
                foreach (var conn in connectors)
                {
                    if (conn.Shape == connector.Shape)
                    {
                        switch (connector.Shape)
                        {
                            case ConnectorProfileType.Rectangular:
                            case ConnectorProfileType.Oval:
                                if (conn.Height.IsDoublesEqual(connector.Height) && conn.Width.IsDoublesEqual(connector.Width))
                                {
                                    // continue here moves to the next connector. The break
                                    // statements below leave only the switch, so the loop also
                                    // goes on after a mismatch.
                                    continue;
                                }
                                else
                                {
                                    result = false;
                                }

                                break;

                            case ConnectorProfileType.Round:
                                if (!(conn.Radius.IsDoublesEqual(connector.Radius)))
                                {
                                    result = false;
                                }

                                break;
                            default:
                                {
                                    continue;
                                }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers the connectors of all given elements and returns the one with the largest
        /// cross-section area; null input or no connectors at all gives null.
        /// </summary>
        public static Connector GetBiggestConnectorForSize(List<Element> connectedElements)
        {
            Connector result = null;
            if (connectedElements != null)
            {
                var allConnectors = new List<Connector>();
                foreach (var element in connectedElements)
                {
                    var con = GetConnectors(element);
                    if (!CollectionUtils.IsNullOrEmptyIList(con))
                    {
                        allConnectors.AddRange(con);
                    }
                }

                if (allConnectors.Count > 0)
                {
                    result = GetBiggestConnectorByArea(allConnectors);
                }
            }

            return result;
        }

        /// <summary>
        /// Same as GetBiggestConnectorForSize but for a list of MEPCurves; each curve binds to
        /// GetConnectors(Element).
        /// </summary>
        public static Connector GetBiggestConnectorForSizeFromMepCurves(List<MEPCurve> connectedMepCurves)
        {
            Connector result = null;
            if (connectedMepCurves != null)
            {
                var allConnectors = new List<Connector>();
                foreach (var element in connectedMepCurves)
                {
                    var con = GetConnectors(element);
                    if (!CollectionUtils.IsNullOrEmptyIList(con))
                    {
                        allConnectors.AddRange(con);
                    }
                }

                if (allConnectors.Count > 0)
                {
                    result = GetBiggestConnectorByArea(allConnectors);
                }
            }

            return result;
        }

        /// <summary>
        /// Linear search for the maximum. CheckIfIsBigger uses strict &gt;, so the first connector
        /// with the largest area wins a tie. A list where every area is 0, such as all Invalid
        /// shapes, returns its first entry.
        /// </summary>
        public static Connector GetBiggestConnectorByArea(List<Connector> allConnectors)
        {
            Connector maxValCon = null;
            try
            {
                if (allConnectors != null && allConnectors.Count > 0)
                {
                    foreach (var conn in allConnectors)
                    {
                        if (maxValCon == null)
                        {
                            maxValCon = conn;
                        }
                        else if (CheckIfIsBigger(conn, maxValCon))
                        {
                            maxValCon = conn;
                        }
                    }
                }
            }
            catch
            {
            }

            return maxValCon;
        }

        /// <summary>
        /// False when either connector is null, when the areas are equal, or when an area read
        /// throws.
        /// </summary>
        public static bool CheckIfIsBigger(Connector connector, Connector connectorToCheckWith)
        {
            var isBigger = false;
            try
            {
                if (connector != null && connectorToCheckWith != null)
                {
                    var area = GetConnectorArea(connector);
                    var area2 = GetConnectorArea(connectorToCheckWith);
                    if (area > area2)
                    {
                        isBigger = true;
                    }
                }
            }
            catch
            {
            }

            return isBigger;
        }

        /// <summary>
        /// Cross-section area from the connector's dimensions. Round uses pi times the radius
        /// squared, Rectangular and Oval both use height times width, and Invalid gives 0. Example:
        /// radius 0.5 gives about 0.785, and a 0.4 by 0.2 rectangle gives 0.08. A failing dimension
        /// read also gives 0.
        /// </summary>
        public static double GetConnectorArea(Connector connector)
        {
            double result = 0;
            try
            {
                if (connector != null)
                {
                    switch (connector.Shape)
                    {
                        case ConnectorProfileType.Round:
                            result = System.Math.PI * System.Math.Pow(connector.Radius, 2);
                            break;
                        case ConnectorProfileType.Invalid:
                            break;
                        case ConnectorProfileType.Rectangular:
                        case ConnectorProfileType.Oval:
                            result = connector.Height * connector.Width;
                            break;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Reads connectors from an MEPCurve or from a family instance's MEPModel and builds a line
        /// only when there are exactly two. A family instance without an MEP model throws, and the
        /// exception is logged as null.
        /// </summary>
        public static Line GetLineBetweenTwoConnector(Element element)
        {
            try
            {
                List<Connector> connectors = null;
                MEPCurve mc = element as MEPCurve;
                if (mc != null)
                {
                    connectors = GetConnectors(mc.ConnectorManager.Connectors);
                }

                FamilyInstance fam = element as FamilyInstance;
                if (fam != null)
                {
                    connectors = GetConnectors(fam.MEPModel.ConnectorManager.Connectors);
                }

                if (!CollectionUtils.IsNullOrEmptyIList(connectors) && connectors.Count == 2)
                {
                    return GetLineBetweenTwoConnector(connectors);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetConnectors(Element element)  ", e);
            }

            return null;
        }

        /// <summary>
        /// Accepts exactly two connectors and keeps their list order, so connectors[0] becomes the
        /// line's start.
        /// </summary>
        public static Line GetLineBetweenTwoConnector(List<Connector> connectors)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(connectors) && connectors.Count == 2)
                {
                    return GetLineBetweenTwoConnector(connectors[0], connectors[1]);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Builds a line from two non-Reference connectors. When LineUtils.IsLineLengthValid
        /// accepts the distance between their origins, it returns a bound line between them.
        /// Otherwise it returns an unbound line through connector1's origin along its BasisZ. A
        /// null or Reference-type connector, or an exception, gives null.
        /// </summary>
        public static Line GetLineBetweenTwoConnector(Connector connector1, Connector connector2)
        {
            try
            {
                if (connector1 != null && connector1.ConnectorType != ConnectorType.Reference && connector1.Origin != null && connector2 != null && connector2.ConnectorType != ConnectorType.Reference && connector2.Origin != null)
                {
                    // The length check uses the document's Application, read through connector1's
                    // owner.
                    if (LineUtils.IsLineLengthValid(connector1.Owner.Document.Application, connector1.Origin.DistanceTo(connector2.Origin)))
                    {
                        return LineUtils.NewLineBound(connector1.Origin, connector2.Origin);
                    }
                    else
                    {
                        return LineUtils.NewLineUnbound(connector1.Origin, connector1.CoordinateSystem.BasisZ);
                    }
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
