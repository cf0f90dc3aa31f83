/*
 * Extracts and builds Revit solids. GetSolids gathers the solids at an element's top level and one
 * level inside each GeometryInstance, and ComputeCentroid uses that list. The edge and transform
 * routines walk the same two levels. Other methods test whether an element is cut, read a family
 * instance's unmodified geometry in model coordinates, list faces and edges, and extrude profiles
 * into prisms and cylinders. Most methods log or swallow exceptions and return null or an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using GalleTor.Utilities;
using GalleTor.DebugUtilities;

namespace GalleTor.Geometry
{
	public class SolidUtilities {

        /// <summary>
        /// The representative is the solid with the largest surface area, not volume. A null
        /// element or no solids gives null, and an exception from Solid.ComputeCentroid reaches the
        /// caller.
        /// </summary>
        public static XYZ ComputeCentroid(Element element) {
            if (element != null) {
                List<Solid> list = SolidUtilities.GetSolids(element);
                if (list != null && list.Count > 0) {
                    Solid maxSolid = list.OrderByDescending(delegate (Solid x) {
                        return x.SurfaceArea;
                    }).First<Solid>();
                    return maxSolid.ComputeCentroid();
                }
            }
            return null;
        }

        public static bool IsElementCutted(Element element) {
            try {
                ICollection<ElementId> coppingIds = null;
                // Coping ids are read only for a FamilyInstance; any other element is judged by
                // its cutting solids alone.
                if (element != null && element is FamilyInstance) {
	                coppingIds = (element as FamilyInstance).GetCopingIds();
                }
                ICollection<ElementId> collection = SolidSolidCutUtils.GetCuttingSolids(element);
                // Returns true when either set is non-empty; an exception from either query yields
                // false.
                return !CollectionUtils.IsNullOrEmpty<ElementId>(coppingIds) || !CollectionUtils.IsNullOrEmpty<ElementId>(collection);
            }
            catch {  }
            return false;
        }
          
		public static List<Solid> GetOriginalGeometryForFamilyInstance(FamilyInstance inst) {
            try {
                if (inst != null) {
					// The options use Fine detail and include hidden objects, so invisible solids
					// of the family are collected too.
					Options opt = new Options
					{
						DetailLevel = ViewDetailLevel.Fine,
						IncludeNonVisibleObjects = true
					};
					// GetOriginalGeometry gives the family geometry before joins, cuts or coping,
					// in family coordinates. GetTransformed places it in the model with the
					// instance transform.
					GeometryElement geometryElement = inst.GetOriginalGeometry(opt);
					geometryElement = geometryElement.GetTransformed(inst.GetTransform());
					return SolidUtilities.GetSolids(geometryElement);
				}
			}
			catch { }
			return null;
		}

		public static List<Solid> GetSolids(Element oElement)
		{
			// Fine-detail geometry goes to the GeometryElement overload, which always returns a
			// list.
			GeometryElement oGeometry = GeometryObjectUtils.GetGeometryElement(oElement, null, true, false, ViewDetailLevel.Fine);

            return GetSolids(oGeometry);
		}

        /// <summary>
        /// gets all solids for element
        /// </summary>
		public static List<Solid> GetSolids(GeometryElement oGeometry)
		{
			List<Solid> list = new List<Solid>();
            try
            {
                if (oGeometry != null)
                {
                    foreach (GeometryObject geometryObject in oGeometry)
                    {
                        if (geometryObject != null && geometryObject is Solid)
                        {
                            list.Add(geometryObject as Solid);
                        }

                        if (geometryObject != null && geometryObject is GeometryInstance)
                        {
                            GeometryElement instanceGeometryElementFromGeometryInstance = GeometryObjectUtils.GetInstanceGeometryElementFromGeometryInstance(geometryObject);
                            if (instanceGeometryElementFromGeometryInstance != null)
                            {
                                foreach (GeometryObject geometryObject2 in instanceGeometryElementFromGeometryInstance)
                                {
                                    if (geometryObject2 != null && geometryObject2 is Solid)
                                    {
                                        Solid solid = geometryObject2 as Solid;
                                        if (solid != null)
                                        {
                                            list.Add(solid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return list;
		}

        public static Solid CreateSolidByExtrusionGeometry(List<Curve> curvesList, double extrusionDist)
        {
            try {
                // The curves are grouped into loops and extruded up along +Z by extrusionDist. Any
                // failure is logged and gives null.
                List<CurveLoop> curveLoopList = CurveArrayUtils.GetCurveLoopList(curvesList);
                Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoopList, XYZ.BasisZ, extrusionDist);

                return solid;
            }
            catch(Exception ex) {
                DebugUtils.WriteLine(" CreateSolidByExtrusionGeometry  ", ex);
            }
            return null;
        }

        /// <summary>
        ///  gets the faces for solids
        /// </summary>
        public static List<Face> GetSolidFaces(Solid solid)
        {
            // Returns an empty list for a null solid, and the faces gathered so far when an
            // exception occurs.
            List<Face> faces = new List<Face>();
            try {
                if(solid != null) {
                    foreach (Face face in solid.Faces)
                    {
                        if (face != null)
                        {
                            faces.Add(face);
                        }
                    }
                }
            }
            catch(Exception ex) {
                DebugUtils.WriteLine("  GetSolidFaces(Solid solid)  ", ex);
                return faces;
            }
            return faces;
        }

        public static List<Line> GetEadgesLinesAll(UIApplication uiApp, Element element)
        {
			List<Line> list = new List<Line>();
			// uiApp supplies the Create factory to the geometry helper. With no try here, helper
			// or tessellation exceptions reach the caller.
			GeometryElement geometryElement = GeometryObjectUtils.GetGeometryElement(element, uiApp.Application.Create, null, true, false, ViewDetailLevel.Fine);
			if (geometryElement != null)
			{
				foreach (GeometryObject geometryObject in geometryElement)
				{
					if (geometryObject != null && geometryObject is Solid)
					{
						Solid solid = geometryObject as Solid;
						if (solid != null && solid.Edges != null)
						{
							EdgeArrayIterator edgeArrayIterator = solid.Edges.ForwardIterator();
							while (edgeArrayIterator.MoveNext())
							{
								if (edgeArrayIterator.Current is Edge)
								{
									Edge edge = edgeArrayIterator.Current as Edge;
									// Only the first two tessellation points form the line. A
									// straight edge yields its two ends, while a curved edge keeps
									// only its first chord.
									IList<XYZ> list2 = edge.Tessellate();
									Line line = LineUtils.NewLine(list2.ElementAt(0), list2.ElementAt(1), true);
									list.Add(line);
								}
							}
						}
					}
					// Solids inside a GeometryInstance get the same edge treatment, one level
					// deep.
					if (geometryObject != null && geometryObject is GeometryInstance)
					{
						GeometryElement instanceGeometryElementFromGeometryInstance = GeometryObjectUtils.GetInstanceGeometryElementFromGeometryInstance(geometryObject);
						if (instanceGeometryElementFromGeometryInstance != null)
						{
							foreach (GeometryObject geometryObject2 in instanceGeometryElementFromGeometryInstance)
							{
								if (geometryObject2 != null && geometryObject2 is Solid)
								{
									Solid solid2 = geometryObject2 as Solid;
									if (solid2.Edges != null)
									{
										EdgeArrayIterator edgeArrayIterator2 = solid2.Edges.ForwardIterator();
										while (edgeArrayIterator2.MoveNext())
										{
											if (edgeArrayIterator2.Current is Edge)
											{
												Edge edge2 = edgeArrayIterator2.Current as Edge;
												IList<XYZ> list3 = edge2.Tessellate();
												Line line2 = LineUtils.NewLine(list3.ElementAt(0), list3.ElementAt(1), true);
												list.Add(line2);
											}
										}
									}
								}
							}
						}
					}
				}
				return list;
			}
			return list;

		}

		public static List<Edge> GetSolidEdges(Solid solid)
		{
			List<Edge> list = new List<Edge>();
            try {
                if (solid != null)
                {
                    // Returns an empty list for a null solid or when EdgeUtils throws; the
                    // exception is logged.
                    list = EdgeUtils.GetEgdesFromEdgeArray(solid.Edges);
                    return list;
                }
                return list;
            }
            catch(Exception ex) {
                DebugUtils.WriteLine("  GetSolidFaces(Solid solid)  ", ex);
            }
            return list;

		}

		public static Solid CreateCylinder(Document doc, XYZ centerPoint, double height, double elevation, double radius, XYZ directionVector = null, bool useElevation = true, double offset = 0)
        {
            try {
                CurveLoop curveLoop = new CurveLoop();
				// The profile Z is elevation (or the center's own Z when useElevation is false)
				// plus offset. Example: center (1,2,5), elevation 10 and offset 0.5 give 10.5, or
				// 5.5 without elevation.
				XYZ xYZ = new XYZ(centerPoint.X, centerPoint.Y, (useElevation ? elevation : centerPoint.Z) + offset);
				// Two half arcs in the XY plane, 0 to π and π to 2π, meet end to end to close the
				// circular profile.
				Arc curve = CurveUtils.NewArc(xYZ, radius, 0.0, 3.1415926535897931, XYZ.BasisX, XYZ.BasisY);
				Arc curve2 = CurveUtils.NewArc(xYZ, radius, 3.1415926535897931, 6.2831853071795862, XYZ.BasisX, XYZ.BasisY);
				curveLoop.Append(curve);
				curveLoop.Append(curve2);
				List<CurveLoop> curveLoopList = new List<CurveLoop>
				{
					curveLoop
				};
				// The profile stays horizontal whatever directionVector is; failure is logged and
				// null returned.
				Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoopList, (directionVector != null ? directionVector : XYZ.BasisZ), height);
				return solid;
			}
            catch(Exception ex) {
                DebugUtils.WriteLine("public static void aa(Document doc, XYZ centerPoint, double height, double elevation)", ex);
            }
			return null;
		}

        public static List<Tuple<Transform, Solid>> GetSolidsAndTransforms(Element oElement, Options opt = null)
        {
            List<Tuple<Transform, Solid>> result = new List<Tuple<Transform, Solid>>();

            // Default options compute references at Fine detail, and options passed in are used as
            // given. oElement has no null check.
            if (opt == null)
            {
                opt = oElement.Document.Application.Create.NewGeometryOptions();
                opt.ComputeReferences = true;
                opt.DetailLevel = ViewDetailLevel.Fine;
            }


            GeometryElement geomElem = oElement.get_Geometry(opt);

            if (geomElem != null)
            {
                foreach (GeometryObject geomObj in geomElem)
                {
                    if (geomObj is Solid)
                    {
                        // Top-level solids are already in model coordinates, so they pair with the
                        // identity transform.
                        result.Add(new Tuple<Transform, Solid>(Transform.Identity, geomObj as Solid));
                    }

                    if (geomObj is GeometryInstance)
                    {
                        GeometryInstance gInst = (GeometryInstance)geomObj;
                        // Symbol geometry is in family coordinates, so each solid is paired with
                        // the instance Transform to let callers map it into the model.
                        GeometryElement gElem = gInst.GetSymbolGeometry();

                        if (gElem != null)
                        {
                            foreach (GeometryObject gObj in gElem)
                            {
                                if (gObj is Solid)
                                {
                                    Solid solid = (Solid)gObj;
                                    result.Add(new Tuple<Transform, Solid>(gInst.Transform, solid));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
