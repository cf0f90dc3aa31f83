/*
 * Helpers for Revit MEP networks: pair a connector with its element, find damper types, look
 * through two-connector fittings to the curves beyond them, and create tee, cross, elbow,
 * transition, union and takeoff fittings. AddFittings is the entry point that counts the
 * connectors meeting at a point and picks which creator to call, regenerating the document after
 * each fitting it makes. Most methods catch every exception and return an empty list or null
 * instead of throwing, so callers must check the result. The creators change the model, so they
 * must run inside an open Revit transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;


namespace GalleTor.MepUtils
{
    /// <summary>
    /// Holds a connector, its owning element and a cached origin, so a position is still available
    /// when the live connector cannot give one.
    /// </summary>
    public class PointConnectorElement
    {
        public Connector connector;
        public Element element;
        /// <summary>
        /// Filled by the two-argument constructor only for non-logical connectors; it stays null
        /// otherwise, including after the parameterless constructor, unless a caller sets it
        /// directly.
        /// </summary>
        public  XYZ _origin;
        /// <summary>
        /// Prefers the live origin of a non-logical connector and falls back to the cached _origin
        /// when the connector is null or logical, or when reading its origin throws.
        /// </summary>
        public XYZ Origin
        {
            get
            {
                var retResult = _origin;
                try
                {
                    if (connector != null && connector.ConnectorType != ConnectorType.Logical)
                      retResult =  connector.Origin;
                }
                catch
                {
                    retResult = _origin;
                }
                return retResult;
            }
        }

        /// <summary>
        /// Leaves every field null, so Origin returns null until _origin or connector is assigned.
        /// </summary>
        public PointConnectorElement(){}

        public PointConnectorElement(Connector elementConnector, Element element)
        {
            connector = elementConnector;
            // A failure reading the origin only leaves _origin null; the element below is still
            // stored.
            try
            {
                if (elementConnector.ConnectorType != ConnectorType.Logical)
                 _origin = elementConnector.Origin;   
            }
            catch{}

            this.element = element;
        } 
    }
    public class DamperUtils
    {
        /// <summary>
        /// Collects duct accessory family symbols whose family part type is Damper. Any failure
        /// returns whatever was gathered so far, possibly an empty list.
        /// </summary>
        public static List<Element> GetDamperElementTypes(Document doc)
        {
            var damper = new List<Element>();
            try
            {
                // The or-filter over the duct accessory category filters limits the type collector
                // to that category.
                ElementFilter catFilter = new LogicalOrFilter(ElementFilterUtils.GetCategoryFilter(new List<int>() { (int)BuiltInCategory.OST_DuctAccessory }));
                var elFilter = CollectorUtils.GetElementTypes(doc, catFilter);
                if(elFilter != null && elFilter.Count >0)
                    foreach (var element in elFilter)
                        if (element is FamilySymbol)
                        {
                            var fs = element as FamilySymbol;
                            if(fs != null && fs.Family != null)
                            {
                                var type = PartTypeUtils.GetPartType(fs.Family);
                                if (type == PartType.Damper)
                                    damper.Add(element);
                            }
                        }
                // The filter is released once the type list has been read.
                catFilter.Dispose();
                
            }
            catch
            {
                
            }
            return damper;
        }

        /// <summary>
        /// Buckets damper types by connector profile shape, keeping input order inside each bucket.
        /// Example: two round types and one rectangular give two keys, with two elements under the
        /// round one. Nulls and elements that are not family symbols are skipped, and null or empty
        /// input gives an empty dictionary.
        /// </summary>
        public static Dictionary<ConnectorProfileType, List<Element>> GroupDampersByShape(List<Element> damperTypes)
        {
            var result = new Dictionary<ConnectorProfileType, List<Element>>();
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(damperTypes))
                {
                    foreach (var element in damperTypes)
                    {
                        if (element != null && element is FamilySymbol)
                        {
                            var shape = ConnectorUtils.GetShape(element as FamilySymbol);
                            // A bucket is created the first time its shape appears, so no key ever
                            // holds an empty list.
                            if (!result.ContainsKey(shape))
                                result.Add(shape, new List<Element>());
                            result[shape].Add(element);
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
        /// Reads the element's connected elements and hands them to the overload below. An invalid
        /// id, no connections or an error all give an empty list.
        /// </summary>
        public static List<MEPCurve> GetStartAndEndMepCurvesForElementWith2Connectors(Element element)
        {
            var result = new List<MEPCurve>();
            try
            {
                if (element != null && element.Id != ElementId.InvalidElementId)
                {
                    var connectedElements = element.GetConnectedElements();
                    if(!CollectionUtils.IsNullOrEmptyIList(connectedElements))
                        return GetStartAndEndMepCurvesForElementWith2Connectors(element, connectedElements);
                }
            }
            catch
            {
                
            }
            return result;
        }
        /// <summary>
        /// Gathers the curves around an element. A directly connected MEPCurve is added as it is. A
        /// connected family instance with exactly two connectors, such as an inline fitting, is
        /// looked through, and the first MEPCurve beyond it is added. Other neighbours are ignored.
        /// Despite the name the list is not capped at two and may hold fewer.
        /// </summary>
        public static List<MEPCurve> GetStartAndEndMepCurvesForElementWith2Connectors(Element element, List<Element> connectedElements)
        {
            var result = new List<MEPCurve>();
            try
            {
                if (element != null && element.Id != ElementId.InvalidElementId && !CollectionUtils.IsNullOrEmptyIList(connectedElements))
                {
                    foreach (var connetedElement in connectedElements)
                    {
                        if (connetedElement is MEPCurve)
                            result.Add(connetedElement as MEPCurve);
                        else if (connetedElement is FamilyInstance)
                        {
                            var connectors = connetedElement.GetConnectors();
                            if (connectors != null && connectors.Count == 2)
                            {
                                var newConnectedElemnet = connetedElement.GetConnectedElements();
                                if (!CollectionUtils.IsNullOrEmptyIList(newConnectedElemnet))
                                {
                                    // Find returns only the first MEPCurve in list order, so a
                                    // fitting touching several curves contributes just one.
                                    var nex = newConnectedElemnet.Find(x => x != null && x is MEPCurve);
                                    if (nex != null && nex is MEPCurve)
                                    {
                                        result.Add(nex as MEPCurve);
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
            return result;
        }
        
        /// <summary>
        /// Steps outward from one connector. It goes on only when exactly one element other than
        /// the owner is attached. That element is always added; if it is a two-connector family
        /// instance, the element on its far side is added too when it is an MEPCurve. Possible
        /// results are empty, [curve], [fitting] or [fitting, curve].
        /// </summary>
        public static List<Element> GetMepCurveAndIntermediateFittingForConnector(Connector connector)
        {
            var result = new List<Element>();
            try
            {
                // The owner's UniqueId is passed as the exclusion set so the connector's own
                // element is not counted as a neighbour.
                var connectedElements = ConnectorUtils.GetConnectedElements(connector, new HashSet<string>() { connector.Owner.UniqueId });
                if (!CollectionUtils.IsNullOrEmptyIList(connectedElements) && connectedElements.Count == 1)
                {
                    result.Add(connectedElements.First());
                    if (connectedElements.First() is FamilyInstance)
                    {
                        var connectors = ConnectorUtils.GetConnectors(connectedElements.First());
                        if (connectors != null && connectors.Count == 2)
                        {
                            var conEles = connectedElements.First().GetElementsByPointConnectorElement();
                            if (!CollectionUtils.IsNullOrEmptyIList(conEles))
                            {
                                // Takes the first neighbour of the fitting that is not the
                                // original owner; if that one is not an MEPCurve nothing more is
                                // added, even when a later neighbour would be.
                                var secElement = conEles.Find(x => x != null && x.UniqueId != connector.Owner.UniqueId);
                                if(secElement !=null && secElement is MEPCurve)
                                    result.Add(secElement);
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
    }

    public class ElbowUtils
    {
        /// <summary>
        /// True only when the instance's MEPModel is a MechanicalFitting with part type Elbow; null
        /// input, any other model or a thrown exception gives false.
        /// </summary>
        public static bool IsElbow(FamilyInstance fi)
        {
            try
            {
                if(fi != null)
                {
                    var mec = fi.MEPModel as MechanicalFitting;
                    if (mec != null && mec.PartType == PartType.Elbow)
                        return true;
                }
                
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return false;
        }
    }

    public class FittingUtils
    {

        /// <summary>
        /// Slides a newly inserted fitting along c's direction so that it sits correctly against
        /// origin. The distance comes from the fitting connector facing opposite c. Example: if
        /// that connector lies 0.5 ft from origin, the fitting moves 0.5 ft along c's BasisZ. The
        /// move always follows c's BasisZ and never the reverse.
        /// </summary>
        public static void MoveInsertedFittingByOriginDistanceToConnector(Document document, Connector c, XYZ origin, FamilyInstance fittingInstance, List<Connector> fittingConnectors)
        {
            if (fittingConnectors!=null && fittingConnectors.Count > 0)
            {
                double distance = 0;
                foreach (Connector fittingConnector in fittingConnectors)
                {
                    // Facing opposite means the fitting connector's Z axis almost equals the
                    // negated Z axis of c; the first such connector decides the distance.
                    if (fittingConnector != null && fittingConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(-c.CoordinateSystem.BasisZ))
                    {
                        distance = fittingConnector.Origin.DistanceTo(origin);
                        break;
                    }
                }
                // With no opposing connector the distance stays 0, and gaps of 0.001 ft or less
                // count as already in place, so no move happens.
                if (distance > 0.001)
                    ElementTransformUtils.MoveElement(document, fittingInstance.Id, c.CoordinateSystem.BasisZ * distance);
            }
        }

        /// <summary>
        /// Creates a union between c2 and every connector of the pipe lying more than 0.001 ft from
        /// c1. The pipe end at c1 is thus skipped. An error ends the loop silently, and any unions
        /// already made stay in the model.
        /// </summary>
        public static void ConnectUnionTest(Pipe pipe, Connector c1, Connector c2, Document doc)
        {
            if (pipe != null && c1 != null && c2 != null && doc != null)
            {
                try
                {
                    foreach (Connector connector in pipe.ConnectorManager.Connectors)
                    {
                        if (connector != null)
                        {
                            var distance = connector.Origin.DistanceTo(c1.Origin);
                            if(distance > 0.001)
                            {
                                doc.Create.NewUnionFitting(connector, c2);
                            }
                        }
                    }

                }
                catch
                {

                }
            }
            

        }


        /// <summary>
        /// Orders three connectors so the two whose owners' location curves are collinear form the
        /// run and the third becomes the branch, the order in which Revit's NewTeeFitting expects
        /// them. Example: if only the owners of connector2 and connector3 are collinear, the call
        /// gets (connector2, connector3, connector1). If no pair is collinear, the input order is
        /// used as is.
        /// </summary>
        public static FamilyInstance NewTeeFitting(Document document, Connector connector1, Connector connector2, Connector connector3)
        {
            try
            {
                Connector mainConnector = connector1;
                Connector branchConnector = connector2;
                Connector branchConnector2 = connector3;

                // This branch matches the defaults; it exists so a collinear 1–2 pair wins over
                // the later checks.
                if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector2.Owner))
                {
                    mainConnector = connector1;
                    branchConnector = connector2;
                    branchConnector2 = connector3;
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector3.Owner))
                {
                    mainConnector = connector1;
                    branchConnector = connector3;
                    branchConnector2 = connector2;
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector2.Owner, connector3.Owner))
                {
                    mainConnector = connector2;
                    branchConnector = connector3;
                    branchConnector2 = connector1;
                }

                return document.Create.NewTeeFitting(mainConnector, branchConnector, branchConnector2);
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" NewTeeFitting(Document document, Connector connector1, Connector connector2, Connector connector3)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Puts a pipe-owned connector first. When connector1's owner is not a Pipe the two are
        /// swapped, so if neither owner is a pipe, connector2 goes first.
        /// </summary>
        public static FamilyInstance NewTransitionFitting(Document document, Connector connector1, Connector connector2)
        {
            try
            {

                Connector mainConnector = connector1;
                Connector branchConnector = connector2;
                if (!(connector1.Owner is Pipe))
                {
                    mainConnector = connector2;
                    branchConnector = connector1;
                }

                return document.Create.NewTransitionFitting(
                    mainConnector, branchConnector);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

        public static FamilyInstance NewUnionFitting(Document document, Connector connector1, Connector connector2, XYZ vector)
        {
            try
            {
                // An MEPCurve-owned connector is passed first; the two are swapped only when
                // connector1's owner is not an MEPCurve.
                Connector mainConnector = connector1;
                Connector uni = connector2;

                if (!(connector1.Owner is MEPCurve))
                {
                    mainConnector = connector2;
                    uni = connector1;
                }

                return document.Create.NewUnionFitting(mainConnector, uni);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }
        /// <summary>
        /// Direct call to Revit's elbow creation; any error is logged and null returned.
        /// </summary>
        public static FamilyInstance  NewElbowFitting(Document document, Connector connector1, Connector connector2)
        {
            try
            {
                return document.Create.NewElbowFitting(connector1, connector2);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

		/// <summary>
		/// Finds which of connectors 2, 3 and 4 has an owner collinear with connector1's owner.
		/// That pair goes first and second, and the other two follow in their input order. Example:
		/// collinear 1 and 3 gives (1, 3, 2, 4). If no owner is collinear with connector1's, all
		/// four stay null and are passed as such.
		/// </summary>
		public static FamilyInstance NewCrossFitting(Document document, Connector connector1, Connector connector2, Connector connector3, Connector connector4)
		{
			try
			{
                Connector mainConnector = null;
                Connector c2 = null;
                Connector c3 = null;
				Connector c4 = null;

                if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector2.Owner))
				{
                    mainConnector = connector1;
                    c2 = connector2;
					c3 = connector3;
					c4 = connector4;
				}
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector3.Owner))
				{
                    mainConnector = connector1;
                    c2 = connector3;
					c3 = connector2;
					c4 = connector4;
				}
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector4.Owner))
				{
                    mainConnector = connector1;
                    c2 = connector4;
					c3 = connector2;
					c4 = connector3;
				}

                return document.Create.NewCrossFitting(mainConnector, c2, c3, c4);
			}
			catch (Exception ex)
			{
                DebugUtils.WriteLine(" aaaa  ", ex);
			}
			return null;
		}


        /// <summary>
        /// Creates a takeoff from the main pipe that owns connector onto the branch pipe. When the
        /// main's type does not prefer a tee junction, the main temporarily takes the branch's pipe
        /// type. A branch narrower than the main is widened to the main's diameter, and that change
        /// is kept. Example: a 0.2 ft branch on a 0.33 ft main becomes 0.33 ft. Errors are logged
        /// and null returned.
        /// </summary>
        public static FamilyInstance NewTakeoffFitting(Connector connector, Pipe pipe)
        {
            try
            {
                PipeType oldType = null;
                Pipe pi = connector.Owner as Pipe;
                // When the owner is not a Pipe, neither the type swap nor the diameter change
                // happens, and the takeoff is attempted directly.
                if (pi != null)
                {
                    var junctionType = pi.PipeType.GetPreferredJunctionType();
                    if (junctionType != JunctionType.Tee)
                    {
                        // Only a type that was actually replaced is remembered, so the finally
                        // block restores nothing in the tee-preferring case.
                        oldType = pi.PipeType;
                        pi.PipeType = pipe.PipeType;
                        // Each change is followed by a zero-length move of the changed element.
                        pi.MoveElement(XYZ.Zero);
                    }

                    // Not undone in the finally block, so the branch keeps the larger diameter
                    // whether or not the takeoff succeeds.
                    if (pipe.Diameter < pi.Diameter)
                    {
                        pipe.SetParameterValue(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, pi.Diameter);
                        pipe.MoveElement(XYZ.Zero);
                    }
                }
                    
                try
                {
                    return pipe.Document.Create.NewTakeoffFitting(connector, pipe);
                }
                finally
                {
                    // The main gets its own type back even when the takeoff fails.
                    if (oldType != null)
                    {
                        pi.PipeType = oldType;
                        pi.MoveElement(XYZ.Zero);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }


        /// <summary>
        /// Pairs the connectors the same way as the four-connector overload, then decides which
        /// pair is the main run. If the preferred junction type of c1's owner type equals the given
        /// one, the c1–c2 pair is main. Otherwise c3–c4 becomes main and c1–c2 secondary. Example:
        /// passing Tee when c1's pipe type prefers Tee keeps c1–c2 as main.
        /// </summary>
        public static FamilyInstance NewCrossFitting(Document document, Connector connector1, Connector connector2, Connector connector3, Connector connector4, JunctionType preferedJunctionType)
        {
            try
            {
                Connector c1 = null;
                Connector c2 = null;
                Connector c3 = null;
                Connector c4 = null;

                if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector2.Owner))
                {
                    c1 = connector1;
                    c2 = connector2;
                    c3 = connector3;
                    c4 = connector4;
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector3.Owner))
                {
                    c1 = connector1;
                    c2 = connector3;
                    c3 = connector2;
                    c4 = connector4;
                }
                else if (LocationUtils.IsCollinearLocationCurveCurves(connector1.Owner, connector4.Owner))
                {
                    c1 = connector1;
                    c2 = connector4;
                    c3 = connector2;
                    c4 = connector3;
                }

                Connector mainCon1 = null;
                Connector mainCon2 = null;
                Connector secCon1 = null;
                Connector secCon2 = null;

                // Only c1's owner is consulted; the second pair's type plays no part in the
                // choice.
                var mepCurveType =  c1.Owner.GetObjectTypeAsElementType() as MEPCurveType;
                var junctionType = mepCurveType.GetPreferredJunctionType();
                if (junctionType == preferedJunctionType)
                {
                    mainCon1 = c1;
                    mainCon2 = c2;
                    secCon1 = c3;
                    secCon2 = c4;
                }
                else
                {
                    mainCon1 = c3;
                    mainCon2 = c4;
                    secCon1 = c1;
                    secCon2 = c2;
                }

                return document.Create.NewCrossFitting(mainCon1, mainCon2, secCon1, secCon2);
            }
            catch(Exception x)
            {
                DebugUtils.WriteLine(" NewCrossFitting(Document document, Connector connector1, Connector connector2, Connector connector3,  ", x);
            }
            return null;
        }

        /// <summary>
        /// Puts a fitting where connectors meet at a point, chosen by how many connectors are found
        /// there. Three give a tee. Four give a cross, but only when they split into two collinear
        /// pairs. Two give a transition or an elbow depending on the owners and geometry. Any other
        /// count, or an unmatched case, leaves fi null. The document is regenerated after each
        /// creation so later queries see the new fitting.
        /// </summary>
        public static void AddFittings(Document _document, XYZ pdPoint, ref FamilyInstance fi, XYZ mainVector = null)
        {
            try
            {
                // Cleared first, so a caller sees null whenever nothing is created or an error is
                // caught.
                fi = null;
                var connectors = ConnectorUtils.GetConnectorsAtPoint(_document, pdPoint);
                if (connectors != null)
                {
                    if (connectors.Count == 3)
                    {
                        fi = NewTeeFitting(_document, connectors[0], connectors[1], connectors[2]);
                        DocumentRefreshUtils.RegenerateDocument(_document);
   
                    }
                    else if (connectors.Count == 4)
                    {
                        // Set when the four owners form two collinear pairs under any of the three
                        // possible pairings; a lone collinear pair is not enough.
                        bool test = false;
                        if (LocationUtils.IsCollinearLocationCurveCurves(connectors[0].Owner, connectors[1].Owner) &&
                            LocationUtils.IsCollinearLocationCurveCurves(connectors[2].Owner, connectors[3].Owner))
                        {
                            test = true;
                        }
                        else if (LocationUtils.IsCollinearLocationCurveCurves(connectors[0].Owner, connectors[2].Owner) &&
                            LocationUtils.IsCollinearLocationCurveCurves(connectors[1].Owner, connectors[3].Owner))
                        {
                            test = true;
                        }
                        else if (LocationUtils.IsCollinearLocationCurveCurves(connectors[0].Owner, connectors[3].Owner) &&
                            LocationUtils.IsCollinearLocationCurveCurves(connectors[1].Owner, connectors[2].Owner))
                        {
                            test = true;
                        }

                        if (test)
                        {
                            var isSame = false;
                            // When mainVector is given and connector 0's direction is not
                            // collinear with it within 0.001, connectors 2 and 3 are passed first,
                            // so their pair is tried as the main run.
                            if (mainVector != null && !mainVector.IsCollinearVectors(connectors[0].CoordinateSystem.BasisZ, 0.001))
                            {
                                fi = NewCrossFitting(_document, connectors[2], connectors[3], connectors[0], connectors[1]);
                                isSame = true;
                            }
                            if (!isSame)
                            {
                                fi =  NewCrossFitting(_document, connectors[0], connectors[1], connectors[2], connectors[3]);
                            }
                            DocumentRefreshUtils.RegenerateDocument(_document);
                        }
                    }
                    else if (connectors.Count == 2)
                    {
                        // The owners of both connectors are sorted into a family instance list and
                        // a pipe list, and the counts of these lists select the case below.
                        var doo = new List<FamilyInstance>();
                        var ssc = new List<Pipe>();
                        MepCurveUtils.QualifyElement(connectors[0].Owner, ref doo, ref ssc);
                        MepCurveUtils.QualifyElement(connectors[1].Owner, ref doo, ref ssc);

                        // One of each, such as a pipe meeting a fitting, gets a transition.
                        if (doo.Count == 1 && ssc.Count == 1)
                        {
                            fi = NewTransitionFitting(_document, connectors[0], connectors[1]);
                            DocumentRefreshUtils.RegenerateDocument(_document);
                        }
                        else if (ssc.Count == 2)
                        {
                            var curver1 = ssc[0].GetLocationCurveCurve();
                            var curver2 = ssc[1].GetLocationCurveCurve();

                            var virj1 = curver1.GetVectorOfCurve();
                            var virj2 = curver2.GetVectorOfCurve();

                            var angle = virj1.AngleTo(virj2);
                            // An elbow is made only for pipes within 0.01 rad of a right angle.
                            // Example: 1.5650 rad differs from 1.5708 by 0.0058, so it qualifies,
                            // while a 45° meeting gets no elbow.
                            if (Math.Abs(Math.PI / 2 - angle) < 0.01)
                            {
                                fi = NewElbowFitting(_document, connectors[0], connectors[1]);
                                DocumentRefreshUtils.RegenerateDocument(_document);
                            }
                            else
                            {

                                var preasek1 = ssc[0].GetParameterValueAsDoubleNotNullable(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                                var preasek2 = ssc[1].GetParameterValueAsDoubleNotNullable(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                                // Parallel or opposite pipes, with an angle under 0.001 rad or
                                // within 0.001 of π, get a transition only when their diameters
                                // differ by more than 0.001; equal diameters and other angles
                                // create nothing.
                                if ((angle < 0.001 || Math.PI - angle < 0.001) && Math.Abs(preasek1 - preasek2) > 0.001)
                                {
                                    fi = NewTransitionFitting(_document, connectors[0], connectors[1]);
                                    DocumentRefreshUtils.RegenerateDocument(_document);

                                }

                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Lists what is attached to each connector of the element. Each MEPCurve or cap met
        /// directly gets an entry whose ComponentConnector sits on the neighbour and whose
        /// ParentConnector sits on the element. A neighbouring family instance with exactly two
        /// connectors that is not a cap is looked through: each MEPCurve or cap beyond it gets an
        /// entry with a ChildNode holding the far connectors. The intermediate fitting is never
        /// listed alone, and an error returns the entries gathered so far.
        /// </summary>
        public static List<StorageClasses.ConnectorsAndElement> GetConnectedMepCurvesOrCap(Element element)
        {
            var retResult = new List<StorageClasses.ConnectorsAndElement>();
            try
            {
                if (element != null && element.Id != ElementId.InvalidElementId)
                {
                    var connectors = element.GetConnectors();
                    if (!CollectionUtils.IsNullOrEmptyIList(connectors))
                    {
                        foreach (var connector in connectors)
                        {
                            foreach (Connector c in connector.AllRefs)
                            {
                                // AllRefs can lead back to the element itself, and those
                                // references are skipped.
                                if (element.UniqueId != c.Owner.UniqueId)
                                {
                                    if (c.Owner is MEPCurve)
                                        retResult.Add(new StorageClasses.ConnectorsAndElement { ComponentConnector = c, ParentConnector = connector });    
                                    else if (c.Owner is FamilyInstance)
                                    {
                                        if (PartTypeUtils.GetPartType(c.Owner) == PartType.Cap)
                                            retResult.Add(new StorageClasses.ConnectorsAndElement { ComponentConnector = c, ParentConnector = connector });    
                                        else
                                        {
                                            var connector2 = c.Owner.GetConnectors();
                                            if (connector2 != null && connector2.Count == 2)
                                            {
                                                foreach (var con in connector2)
                                                {
                                                    foreach (Connector co in con.AllRefs)
                                                    {
                                                        // Both the starting element and the intermediate
                                                        // fitting are excluded, so neither the fitting's own
                                                        // connectors nor the path back to the element
                                                        // produce entries.
                                                        if (element.UniqueId != co.Owner.UniqueId && c.Owner.UniqueId != co.Owner.UniqueId)
                                                        {
                                                            if (co.Owner is MEPCurve || PartTypeUtils.GetPartType(co.Owner) == PartType.Cap)
                                                                retResult.Add(new StorageClasses.ConnectorsAndElement { ComponentConnector = c, ParentConnector = connector, ChildNode = new StorageClasses.ConnectorsAndElement{ ComponentConnector = co, ParentConnector =  con}});
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch{}
            return retResult;
        }

    }
}
