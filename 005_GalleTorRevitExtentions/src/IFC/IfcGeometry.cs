/*
 * Recovers the axis end points, section size and section shape of pipe- or duct-like solids from
 * the faces and edges of their geometry. GetInsertElementData picks a routine by face count and
 * face type. Each routine fixes a run direction, sorts edge points onto the two end planes
 * perpendicular to it, and takes the location from those ends and the sizes from edge lengths. The
 * run direction can also come from neighbouring elements found by bounding box. Optional
 * correction subtracts doubled insulation values read from the shared ConstantsIfc parameter set,
 * then rounds to display units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Electrical;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;


namespace GalleTor.Revit.Extentions.IFC
{
	public class IfcGeometry
	{
		/// <summary>
		/// Returns null unless the element is a FamilyInstance or DirectShape whose category
		/// matches category. Four faces are read as a round body when two are cylindrical, or as a
		/// rectangular body when all four are planar; the two tests exclude each other, so if
		/// neither holds the result stays null. Six faces are treated as a box, and any other count
		/// as a faceted round body. Exceptions are logged and give null.
		/// </summary>
		public static InsertElementData GetInsertElementData(Element element, BuiltInCategory category,bool recalculateThickness = false)
		{
			try
			{
                if (element is FamilyInstance)
				{
					var familyInstance = element as FamilyInstance;
					if (familyInstance == null || (element.Category.Id.IntegerValue != (int) category))
					{
						return null;
					}
					InsertElementData result = null;
					var faces = FaceUtils.GetFacesAll(element);
					if (faces.Count == 4)
					{
						var round = faces.Select(item => new {item, cf = item as CylindricalFace}).Where(a => a.cf != null).Select(a => a.item);
						if (round.Count() == 2)
						{
							result = GetShape_Round_Revit(element as FamilyInstance, faces);
						}
						var rectangular = faces.Select(item => new {item, pf = item as PlanarFace}).Where(a => a.pf != null).Select(a => a.item);
						if (rectangular.Count() == 4)
						{
							result = GetShape_Rectangular(element as FamilyInstance, faces);
						}
							
					}
					else if (faces.Count == 6)
					{
						result = GetShape_Rectangular(element as FamilyInstance, faces);
					}
					else
					{
						result = GetShape_Round(element as FamilyInstance, faces);
					}
					// With recalculateThickness the sizes are reduced and rounded before
					// CreatedFrom is set; a null result reaching CorrectThickness throws inside
					// it, and the outer catch turns that into null.
					if (recalculateThickness)
					{
						CorrectThickness(ref result, element.Document);
					}
					if (result != null)
					{
						result.CreatedFrom = element;
					}
					return result;
				}
                // Same classification for DirectShape elements; a category mismatch here, or any
                // other element type, falls through to the final null.
                if (element is DirectShape && element.Category.Id.IntegerValue == (int) category)
				{
					InsertElementData result = null;
					var faces = FaceUtils.GetFacesAll(element);
					if (faces.Count == 4)
					{
						var round = faces.Select(item => new {item, cf = item as CylindricalFace}).Where(a => a.cf != null).Select(a => a.item);
						if (round.Count() == 2)
						{
							result = GetShape_Round_Revit(element, faces);
						}
						var rectangular = faces.Select(item => new { item, pf = item as PlanarFace }).Where(a => a.pf != null).Select(a => a.item);
						if (rectangular.Count() == 4)
						{
							result = GetShape_Rectangular(element, faces);
						}
					}
					else if (faces.Count == 6)
					{
						result = GetShape_Rectangular(element, faces);
					}
					else
					{
						result = GetShape_Round(element, faces);
					}
					if (recalculateThickness)
					{
						CorrectThickness(ref result, element.Document);
					}
					if (result != null)
					{
						result.CreatedFrom = element;
					}
					return result;
				}
			}
			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;
		}

		/// <summary>
		/// Runs the same face-count classification on a family symbol's geometry but returns only
		/// the shape kind. A null symbol, no faces, an unrecognised body or any exception all give
		/// Shape.None.
		/// </summary>
		public static Shape GetShapeForFamilySymbol(FamilySymbol familySymbol)
		{
			if (familySymbol != null)
			{
				try
				{
					var faces = FaceUtils.GetFacesAll(familySymbol);

					if (faces != null && faces.Count > 0)
					{
						InsertElementData result = null;

						if (faces.Count == 4)
						{
							var round = faces.Select(item => new {item, cf = item as CylindricalFace}).Where(a => a.cf != null).Select(a => a.item);
							if (round.Count() == 2)
							{
								result = GetShape_Round_Revit(familySymbol, faces);
							}
							var rectangular = faces.Select(item => new {item, pf = item as PlanarFace}).Where(a => a.pf != null).Select(a => a.item);
							if (rectangular.Count() == 4)
							{
								result = GetShape_Rectangular(familySymbol, faces);
							}
						}
						else if (faces.Count == 6)
						{
							result = GetShape_Rectangular(familySymbol, faces);
						}
						else
						{
							result = GetShape_Round(familySymbol, faces);
						}
						if (result != null)
						{
							return result.Shape;
						}
					}
				}
				catch
				{
				}

			}
			return Shape.None;
		}
		/// <summary>
		/// Undefined, and any value without its own case such as None, maps to Invalid.
		/// </summary>
		public static ConnectorProfileType GetConnectorProfileTypeByIFCShape(Shape shape)
		{
			switch (shape)
			{
				case Shape.Undefined:
					return ConnectorProfileType.Invalid;
				case Shape.Rectangular:
					return ConnectorProfileType.Rectangular;
				case Shape.Round:
					return ConnectorProfileType.Round;
				case Shape.Oval:
					return ConnectorProfileType.Oval;
				default:
					return ConnectorProfileType.Invalid;
			}
		}

		/// <summary>
		/// Subtracts twice the configured insulation thickness, one layer per side, from both
		/// section sizes, then rounds both through RoundDimention. Pipes use one setting; ducts use
		/// the setting for the detected shape. Example: a 0.5 duct size with a round-duct setting
		/// of 0.05 gives 0.5 − 0.1 = 0.4.
		/// </summary>
		private static void CorrectThickness(ref InsertElementData result, Document doc)
		{
			var thikness = 0.0;
			// The shared parameter set is created from this document on first use and reused by
			// later calls.
			if (ConstantsIfc.ParameterSet == null)
			{
				ConstantsIfc.InitDefault(doc);
			}
			if (result.Category == BuiltInCategory.OST_PipeCurves)
			{
				// A lookup that yields the -1 fallback becomes -2, fails the >= 0 test below, and
				// leaves the sizes as measured.
				thikness = ConstantsIfc.ParameterSet.GetValueDouble1(ConstantsIfc.PipeInsulationThickness_ParameterName, -1) * 2;
			}
			else if (result.Category == BuiltInCategory.OST_DuctCurves)
			{
				
				switch (result.Shape)
				{
					case Shape.Rectangular:
						thikness = ConstantsIfc.ParameterSet.GetValueDouble1(ConstantsIfc.DuctInsulationThicknessRectangular_ParameterName, -1) * 2;
						break;
					case Shape.Round:
						thikness = ConstantsIfc.ParameterSet.GetValueDouble1(ConstantsIfc.DuctInsulationThicknessRound_ParameterName, -1) * 2;
						break;
					case Shape.Oval:
						thikness = ConstantsIfc.ParameterSet.GetValueDouble1(ConstantsIfc.DuctInsulationThicknessOval_ParameterName, -1) * 2;
						break;
				}

			}
			// Other categories keep thikness at 0, so only rounding applies. A size is reduced
			// only if more than 0.001 would remain, so a zero Dimention1 of a round result stays
			// zero.
			if (thikness >= 0)
			{
				var dist = result.Dimention0 - thikness;
				if (dist > 0.001)
				{
					result.Dimention0 = dist;
				}
				var dist1 = result.Dimention1 - thikness;
				if (dist1 > 0.001)
				{
					result.Dimention1 = dist1;
				}
			}
			// Rounding runs even when nothing was subtracted.
			result.Dimention0 = RoundDimention(doc, result.Category, result.Dimention0);
			result.Dimention1 = RoundDimention(doc, result.Category, result.Dimention1);
		}

		/// <summary>
		/// Handles faceted round bodies and requires exactly two distinct straight-edge lengths,
		/// one for edges along the run and one for the polygon sides at the ends; otherwise it
		/// returns null. The diameter is the largest distance from the first point on end 0 to any
		/// other point on that end.
		/// </summary>
		private static InsertElementData GetShape_Round(Element element, List<Face> faces)
		{
			try
			{
				var insertPlace = new InsertElementData();
				var planeData = new PlaneData();
				var allPointsPairs = new List<PointsPair>();
				foreach (var face in faces)
				{
					foreach (EdgeArray eadgeArray in face.EdgeLoops)
					{
						foreach (Edge edge in eadgeArray)
						{
							var points = edge.Tessellate().ToList();
							// Curved edges tessellate to more points and are ignored, so only
							// straight edges are measured.
							if (points.Count == 2)
							{
								allPointsPairs.Add(new PointsPair(points[0], points[1]));
							}
						}
					}
				}
				// Distinct GetDistance(3) lengths, longest first; the equality tests below compare
				// against these same values.
				var distances = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).OrderByDescending(a => a.dist).Select(a => a.dist).Distinct().ToList();
				if (distances.Count != 2)
				{
					return null;
				}
				var firstPair = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
					Where(a => a.dist == distances[0]).Select(a => a.item).ToList()[0];
				// The longest edge is tried first as the run axis.
				var vector = (firstPair.Point1 - firstPair.Point0).Normalize();

				// When the longest length is less than twice the next, as with 3.0 and 2.0 (1.0 <
				// 2.0), the longest edge may be a section side. The edges are then split into
				// those collinear with it and the rest, and the first edge of the larger group
				// becomes the axis if its length differs from the longest.
				if (distances[0] - distances[1] < distances[1])
				{
					var largestGroup = allPointsPairs.Select(item => new {item, vect = item.GetVector()}).
						GroupBy(a => VectorUtils.IsCollinearVectors(a.vect, vector, 0.001), a => a.item).
						Select(g => new {first = g.FirstOrDefault(), count = g.Count()}).
						OrderByDescending(a => a.count).FirstOrDefault();
					if (largestGroup != null && largestGroup.first.GetDistance(3) != distances[0])
					{
						firstPair = largestGroup.first;
						vector = (firstPair.Point1 - firstPair.Point0).Normalize();
					}
				}

				// Two planes perpendicular to the axis pass through the axis edge's endpoints. An
				// edge with both endpoints on one plane belongs to that end (index 0 or 1); edges
				// along the run fit neither and are skipped.
				var plane = new Plane(vector, firstPair.Point0);
				var plane1 = new Plane(vector.Negate(), firstPair.Point1);
				foreach (var item in allPointsPairs)
				{
					var pointProj0 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point0);
					var pointProj1 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point1);

					var pointProjAnother0 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point0);
					var pointProjAnother1 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point1);

					if (item.Point0.DistanceTo(pointProj0) < 0.001 && item.Point1.DistanceTo(pointProj1) < 0.001)
					{
						planeData.AddItem(0, plane, item.Point0);
						planeData.AddItem(0, plane, item.Point1);
					}
					else if (item.Point0.DistanceTo(pointProjAnother0) < 0.001 && item.Point1.DistanceTo(pointProjAnother1) < 0.001)
					{
						planeData.AddItem(1, plane1, item.Point0);
						planeData.AddItem(1, plane1, item.Point1);
					}
				}
				// The two points from planeData.GetMidlePoints become the axis ends in
				// LocationPoints.
				var midleDistancesPair = planeData.GetMidlePoints();

				var start = planeData.Items[0].Points[0];
				var endPoints = planeData.Items[0].Points.Select(item => new {item, dist = start.DistanceTo(item)}).
					OrderByDescending(a => a.dist).Select(a => a.item);

				var endPoint = endPoints.First();

				insertPlace.LocationPoints = new PointsPair(midleDistancesPair[0], midleDistancesPair[1]);
				insertPlace.Dimention0 = start.DistanceTo(endPoint);
				insertPlace.Shape = Shape.Round;
				insertPlace.Category = (BuiltInCategory) element.Category.Id.IntegerValue;
				return insertPlace;
			}

			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;
			
		}


		/// <summary>
		/// Handles bodies of two cylindrical faces and two planar faces. The axis is the longest
		/// straight edge on the cylindrical faces. Each curved edge of the planar faces, reduced to
		/// the chord between its first and last tessellated point, supplies points for the end
		/// planes. If there are not exactly two planar faces, the returned object is new but has no
		/// location, size or shape set.
		/// </summary>
		private static InsertElementData GetShape_Round_Revit(Element element, List<Face> faces)
		{
			try
			{
				var insertPlace = new InsertElementData();
				var planeData = new PlaneData();

				{
					PointsPair firstPair = null;

					var round = faces.Select(item => new {item, cf = item as CylindricalFace}).Where(a => a.cf != null).Select(a => a.item);
					if (round.Count() == 2)
					{
						var allPointsPairs = new List<PointsPair>();
						foreach (var face in round)
						{
							foreach (EdgeArray eadgeArray in face.EdgeLoops)
							{
								foreach (Edge edge in eadgeArray)
								{
									var points = edge.Tessellate().ToList();
									if (points.Count == 2)
									{
										allPointsPairs.Add(new PointsPair(points[0], points[1]));
									}
								}
							}
						}
						var allDistances = allPointsPairs.Select(item => new { item, dist = item.GetDistance(3) }).OrderByDescending(a => a.dist).Select(a => a.dist).Distinct().ToList();

						// Only the straight edges of the longest length are kept, and the first of
						// them is the axis.
						allPointsPairs = allPointsPairs.Where(a => a.GetDistance(3) == allDistances[0]).ToList();
						firstPair = allPointsPairs[0];
					}

					var rectangular = faces.Select(item => new {item, pf = item as PlanarFace}).Where(a => a.pf != null).Select(a => a.item);
					if (rectangular.Count() == 2)
					{
						

						var allPointsPairs = new List<PointsPair>();
						foreach (var face in rectangular)
						{
							foreach (EdgeArray eadgeArray in face.EdgeLoops)
							{
								foreach (Edge edge in eadgeArray)
								{
									var points = edge.Tessellate().ToList();
									// Straight edges of the planar faces (two points) are skipped
									// here; only curved ones give a chord.
									if (points.Count > 2)
									{
										allPointsPairs.Add(new PointsPair(points[0], points[points.Count-1]));
									}
								}
							}
						}

						{
							var vector = (firstPair.Point1 - firstPair.Point0).Normalize();

							var plane = new Plane(vector, firstPair.Point0);
							var plane1 = new Plane(vector.Negate(), firstPair.Point1);
							foreach (var item in allPointsPairs)
							{
								var pointProj0 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point0);
								var pointProj1 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point1);

								var pointProjAnother0 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point0);
								var pointProjAnother1 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point1);

								if (item.Point0.DistanceTo(pointProj0) < 0.001 && item.Point1.DistanceTo(pointProj1) < 0.001)
								{
									planeData.AddItem(0, plane, item.Point0);
									planeData.AddItem(0, plane, item.Point1);
								}
								else if (item.Point0.DistanceTo(pointProjAnother0) < 0.001 && item.Point1.DistanceTo(pointProjAnother1) < 0.001)
								{
									planeData.AddItem(1, plane1, item.Point0);
									planeData.AddItem(1, plane1, item.Point1);
								}
							}
							var midleDistancesPair = planeData.GetMidlePoints();

							// The diameter is measured on end 0 as the distance from its first
							// chord endpoint to the farthest one.
							var start = planeData.Items[0].Points[0];
							var endPoints = planeData.Items[0].Points.Select(item => new { item, dist = start.DistanceTo(item) }).
								OrderByDescending(a => a.dist).Select(a => a.item);

							var endPoint = endPoints.First();

							insertPlace.LocationPoints = new PointsPair(midleDistancesPair[0], midleDistancesPair[1]);

							insertPlace.Dimention0 = start.DistanceTo(endPoint);
							insertPlace.Shape = Shape.Round;
							insertPlace.Category = (BuiltInCategory) element.Category.Id.IntegerValue;
						}
					}
				}
				return insertPlace;
			}

			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;

		}

		/// <summary>
		/// Handles boxes. The run direction comes from GetEadgeVector when found, else from the
		/// longest straight edge; that run length is dropped from the distinct lengths, and what is
		/// left gives the section sizes, largest in Dimention0. Example: 10 × 0.5 × 0.3 gives [10,
		/// 0.5, 0.3], then [0.5, 0.3], so 0.5 and 0.3; 10 × 0.4 × 0.4 leaves [0.4] and both sizes
		/// are 0.4. A body with one edge length needs the host-crossing direction; anything else
		/// gives null.
		/// </summary>
		private static InsertElementData GetShape_Rectangular(Element element, List<Face> faces)
		{
			try
			{
				var eadgeVector = GetEadgeVector(element, faces);

				var planeData = new PlaneData();

				var insertPlace = new InsertElementData();
				var allPointsPairs = new List<PointsPair>();
				foreach (var face in faces)
				{
					foreach (EdgeArray eadgeArray in face.EdgeLoops)
					{
						foreach (Edge edge in eadgeArray)
						{
							var points = edge.Tessellate().ToList();
							if (points.Count == 2)
							{
								allPointsPairs.Add(new PointsPair(points[0], points[1]));
							}
						}
					}
				}
				var allDistances = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
					OrderByDescending(a => a.dist).Select(a => a.dist).Distinct().ToList();

				double firstDist = 0;
				double secondDist = 0;
				PointsPair firstPair = null;

				// Two or three distinct lengths cover three different box sides, a square section,
				// or a run equal to one section side.
				if (allDistances.Count == 3 || allDistances.Count == 2)
				{
					firstPair = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
						Where(a => a.dist == allDistances[0]).Select(a => a.item).ToList()[0];
					var vector = (firstPair.Point1 - firstPair.Point0).Normalize();

					if (eadgeVector != null)
					{
						vector = eadgeVector;
						// The first edge parallel to the known direction is taken as the run edge,
						// and its length is removed once from the distinct lengths, unless a
						// section edge shares it, so the remaining ones are the section sizes.
						var dists = allPointsPairs.Select(item => new {item, vect = item.GetVector()}).
							Select(a => new {a, dist = a.item.GetDistance(3)}).
							Where(a => VectorUtils.IsCollinearVectors(vector, a.a.vect, .001)).
							Select(a => new {dist = a.dist, item = a.a.item}).ToList();

						// The first edge parallel to the known direction replaces the longest one,
						// and the vector is rebuilt from that edge; if no edge is parallel,
						// dists[0] throws and the method returns null.
						firstPair = dists[0].item;
						vector = (firstPair.Point1 - firstPair.Point0).Normalize();
						var eadgeDist = dists[0].dist;
						// Example: a run 0.5 long with a 0.5 × 0.3 section gives lengths [0.5,
						// 0.3]. A section edge also measures 0.5, so nothing is removed and the
						// result is 0.5 × 0.3 rather than 0.3 × 0.3.
						var sharedBySection = allPointsPairs.Any(p => Math.Abs(p.GetDistance(3) - eadgeDist) < 0.001 && !VectorUtils.IsCollinearVectors(vector, p.GetVector(), .001));
						foreach (var distance in allDistances)
						{
							if (!sharedBySection && Math.Abs(distance - eadgeDist) < 0.001)
							{
								allDistances.Remove(distance);
								break;
							}
						}
					}
					else
					{
						// Without a known direction the longest length is assumed to be the run.
						allDistances.RemoveAt(0);
					}

					var plane = new Plane(vector, firstPair.Point0);
					var plane1 = new Plane(vector.Negate(), firstPair.Point1);

					// Only edges of the largest remaining length are sorted onto the end planes;
					// run edges of the same length lie on neither plane and are skipped.
					var pointsPairs = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
						Where(a => a.dist == allDistances[0]).Select(a => a.item).ToList();
					// firstDist uses GetDistance() without the argument, unlike the GetDistance(3)
					// values used for grouping.
					firstDist = pointsPairs[0].GetDistance();
					foreach (var item in pointsPairs)
					{
						
						var pointProj0 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point0);
						var pointProj1 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point1);

						var pointProjAnother0 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point0);
						var pointProjAnother1 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point1);

						if (item.Point0.DistanceTo(pointProj0) < 0.001 && item.Point1.DistanceTo(pointProj1) < 0.001)
						{
							planeData.AddItem(0, plane, item.Point0);
							planeData.AddItem(0, plane, item.Point1);
						}
						else if (item.Point0.DistanceTo(pointProjAnother0) < 0.001 && item.Point1.DistanceTo(pointProjAnother1) < 0.001)
						{
							planeData.AddItem(1, plane1, item.Point0);
							planeData.AddItem(1, plane1, item.Point1);
						}
					}
					var midleDistancesPair = planeData.GetMidlePoints();
					// With two lengths left, the second is read from its edges; with one left, the
					// section is square and both sizes are equal.
					if (allDistances.Count == 2)
					{
						var pointsPairs2 = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
							Where(a => a.dist == allDistances[1]).Select(a => a.item).ToList();

						secondDist = pointsPairs2[0].GetDistance();
					}
					else if (firstDist > 0.001)
					{
						secondDist = firstDist;
					}
					else if (secondDist > 0.001)
					{
						firstDist = secondDist;
					}

					insertPlace.LocationPoints = new PointsPair(midleDistancesPair[0], midleDistancesPair[1]);
					insertPlace.Dimention0 = firstDist;
					insertPlace.Dimention1 = secondDist;
					insertPlace.Shape = Shape.Rectangular;
					insertPlace.Category = (BuiltInCategory) element.Category.Id.IntegerValue;
					return insertPlace;
				}
				// Six faces of equal area with all edges of one length form a cube, where lengths
				// cannot pick out the run, so the direction is taken from crossing hosts instead.
				if (allDistances.Count == 1 && faces.Count == 6)
				{
					var area = faces[0].Area;
					if (faces.All(f => DoubleUtilities.IsDoublesEqual(f.Area, area)))
					{
						eadgeVector = GetEadgeVectorByIntersectionWihtAnyHost(element, faces);
						if (eadgeVector != null)
						{
							var dists = allPointsPairs.Select(item => new { item, vect = item.GetVector() }).
								Select(a => new { a, dist = a.item.GetDistance(3) }).
								Where(a => VectorUtils.IsCollinearVectors(eadgeVector, a.a.vect, .001)).
								Select(a => new { dist = a.dist, item = a.a.item }).ToList();

							firstPair = dists[0].item;

							var plane = new Plane(eadgeVector, firstPair.Point0);
							var plane1 = new Plane(eadgeVector.Negate(), firstPair.Point1);

							var pointsPairs = allPointsPairs.Select(item => new {item, dist = item.GetDistance(3)}).
								Where(a => a.dist == allDistances[0]).Select(a => a.item).ToList();
							firstDist = pointsPairs[0].GetDistance();
							// Both section sizes equal the single edge length.
							secondDist = firstDist;
							
							foreach (var item in pointsPairs)
							{
							
								var pointProj0 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point0);
								var pointProj1 = ProjectionUtils.PointProjectionOnPlane(plane, item.Point1);

								var pointProjAnother0 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point0);
								var pointProjAnother1 = ProjectionUtils.PointProjectionOnPlane(plane1, item.Point1);

								if (item.Point0.DistanceTo(pointProj0) < 0.001 && item.Point1.DistanceTo(pointProj1) < 0.001)
								{
									planeData.AddItem(0, plane, item.Point0);
									planeData.AddItem(0, plane, item.Point1);
								}
								else if (item.Point0.DistanceTo(pointProjAnother0) < 0.001 && item.Point1.DistanceTo(pointProjAnother1) < 0.001)
								{
									planeData.AddItem(1, plane1, item.Point0);
									planeData.AddItem(1, plane1, item.Point1);
								}
							}
							var midleDistancesPair = planeData.GetMidlePoints();

							insertPlace.LocationPoints = new PointsPair(midleDistancesPair[0], midleDistancesPair[1]);
							insertPlace.Dimention0 = firstDist;
							insertPlace.Dimention1 = secondDist;
							insertPlace.Shape = Shape.Rectangular;
							insertPlace.Category = (BuiltInCategory)element.Category.Id.IntegerValue;
							return insertPlace;
						}
					}
				}
					
			}

			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;
		}

		/// <summary>
		/// Returns the normal of a box face none of whose edges meets a nearby element of a
		/// predefined host category, provided four or five of the six faces do have such an edge.
		/// For example, a box passing through a host has four side faces with edges crossing it,
		/// which leaves the two end faces, and the first of these gives the run direction. Elements
		/// without a category are dropped. Any other count, no hosts or an exception gives null.
		/// </summary>
		private static XYZ GetEadgeVectorByIntersectionWihtAnyHost(Element element, List<Face> faces)
		{

			try
			{
				if (faces.Count == 6)
				{
					var allElements = CollectorUtils.GetElementsByBoundingBoxXYZ(element, true);

					if (!CollectionUtils.IsNullOrEmptyIList(allElements))
					{
						allElements.RemoveAll(x =>
						{
							if (x.Category != null)
							{
								return !GlobalParametersOpenings.PredefinedHostCategoriesToCut().Any(c => c == x.Category.Id.IntegerValue);
							}
							
							return true;
						});

						if (!CollectionUtils.IsNullOrEmptyIList(allElements))
						{
							// A face is excluded as soon as one of its edges meets any host; the
							// breaks stop checking its other edges and hosts.
							var excludedFaces = new List<Face>();
							foreach (var f in faces)
							{
								var edges = f.GetEdges();
								foreach (var item in edges)
								{
									var eadge = item;
									var intersection = false;
									foreach (var el in allElements)
									{
										var intersections = IntersectionUtils.FindIntersectionsMethod(eadge.AsCurve(), el);
										if (!CollectionUtils.IsNullOrEmptyIList(intersections))
										{
											excludedFaces.Add(f);
											intersection = true;
											break;
										}
									}
									if (intersection)
									{
										break;
									}
								}
							}
							if (excludedFaces.Count == 4 || excludedFaces.Count == 5)
							{
								
								var face = faces.FirstOrDefault(x=>
								{
									return !excludedFaces.Any(ef => ef.Equals(x));
								});
								if (face != null)
								{
									return face.GetNormal();
								}
							}

						}
					}
				}
			}
			catch
			{
			}
			return null;
		}
		/// <summary>
		/// Finds the run direction of a box or a four-faced body. For six faces, it lists the
		/// planar faces whose centre lies on a nearby element, probed with a line of length one
		/// from the centre along the face normal, and returns the first listed normal only if all
		/// listed normals are collinear. For four faces, it takes the cross product of the first
		/// planar normal at a right angle to faces[0]'s normal with that normal. Otherwise, or on
		/// failure, it returns null.
		/// </summary>
		private static XYZ GetEadgeVector(Element element, List<Face> faces)
		{

			try
			{
				if (faces.Count == 6)
				{
					var allElements = CollectorUtils.GetElementsByBoundingBoxXYZ(element, true);
					var listFaces = new List<PlanarFace>(0);

					foreach (var face in faces)
					{
						var planarFace = face as PlanarFace;
						if (planarFace != null)
						{
							var mp = face.GetFaceCenter();
							var normal = planarFace.FaceNormal;


							var sln = LineUtils.NewLineBound(mp, mp + normal*1);
							foreach (var el in allElements)
							{
							
								var intersections = IntersectionUtils.FindIntersectionsMethod(sln, el);
								
								// An intersection within 0.001 of the centre means the element
								// touches that face; a face can be added once for each touching
								// element.
								if (intersections.Select(item => new {item, dist = mp.DistanceTo(item)}).Where(a => a.dist < 0.001).Select(a => a.item).Count() > 0)
								{
									listFaces.Add(planarFace);
								}
							}
						}
					}

					// When no face touches anything, the method falls through and returns null,
					// because the four-face branch does not apply.
					if (listFaces.Count > 0)
					{
						var normal = listFaces[0].FaceNormal;

						foreach (var pf in listFaces)
						{
							// Any normal not collinear with the first makes the direction
							// ambiguous and gives null.
							if (!VectorUtils.IsCollinearVectors(normal, pf.FaceNormal, 0.001))
							{
								return null;
							}
						}
						return normal;
					}
				}

				if (faces.Count == 4)
				{
					var mepCurveFace = faces[0] as PlanarFace;
					if (mepCurveFace != null)
					{
						var mepCurveFaceNorm = mepCurveFace.FaceNormal;
					
						// Keeps planar faces whose normal is at a right angle to faces[0]'s
						// normal, within 0.001 radian.
						var normals = faces.Select(item => new {item, pff = item as PlanarFace}).
							Select(a => new {a, norm = a.pff != null ? a.pff.FaceNormal : null}).
							Select(b => new {b, angle = b.a.pff != null ? mepCurveFaceNorm.AngleTo(b.a.pff.FaceNormal) : 0.0}).
							Where(a => a.b.norm != null && Math.Abs(1.5707963267948966 - a.angle) < 0.001).
							Select(a => new {norm = a.b.norm, item = a.b.a.item}).ToList();

						// Example: normals (1,0,0) and (0,0,1) give (1,0,0) × (0,0,1) = (0,−1,0),
						// a run along Y. If no face is perpendicular, First throws and null is
						// returned.
						return normals.First().norm.CrossProduct(mepCurveFaceNorm);
					}
				}
			}
			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;
		}

		/// <summary>
		/// Rounds a length in internal units to a whole millimetre for metric display or a whole
		/// inch for imperial; for metric ducts the millimetre value goes through
		/// DoubleUtilities.RoundOff with 10 instead. Example: 0.5 ft is 152.4 mm and becomes 152 mm
		/// for a pipe, or 6 in under imperial. A display unit system without a case returns 0.
		/// </summary>
		private static double RoundDimention(Document document, BuiltInCategory category, double value)
		{
			var res = 0.0;
			switch (document.DisplayUnitSystem)
			{
				case DisplayUnit.METRIC:
				{
					var mmValue = MyUnit.CovertFromAPI(DisplayUnitType.DUT_MILLIMETERS, value);
					var mmValue1 = Math.Round(mmValue, 0);
					if (category == BuiltInCategory.OST_DuctCurves)
					{
						mmValue1 = DoubleUtilities.RoundOff(mmValue, 10);
					}
					res = MyUnit.CovertToAPI(mmValue1, DisplayUnitType.DUT_MILLIMETERS);
				}
					break;
				case DisplayUnit.IMPERIAL:
				{
					var footValue = MyUnit.CovertFromAPI(DisplayUnitType.DUT_DECIMAL_INCHES, value);
					var footValue1 = Math.Round(footValue, 0);

					res = MyUnit.CovertToAPI(footValue1, DisplayUnitType.DUT_DECIMAL_INCHES);
				}
					break;
			}
			return res;
		}

		/// <summary>
		/// Writes the pair's length into heigt when its line is vertical or into width when it is
		/// horizontal; otherwise both stay unchanged.
		/// </summary>
		private static void GetWidthHeigt(Document document, ref double width, ref double heigt, PointsPair lbp)
		{
			var line = lbp.ToLine(document);
			var isVertical = line.IsLineVertical();
			if (isVertical == Microsoft.VisualBasic.TriState.True)
			{
				heigt = lbp.GetDistance();
			}
			else if (line.IsHorizontal())
			{
				width = lbp.GetDistance();
			}
		}

		/// <summary>
		///     Checks if IFC Element contains mepCurve with specified BuiltInCategory.
		/// </summary>
		/// <param name="element"> IFC Element </param>
		/// <param name="bic"> BuiltInCategory </param>
		public static bool ContainsMepCurve(FamilyInstance element, BuiltInCategory bic)
		{
			try
			{
				if (element == null)
				{
					return false;
				}

				// Recovers the body without thickness correction, then looks for an MEP curve of
				// the same category whose location-curve midpoint lies within 0.001 of the body's
				// axis midpoint.
				var insertElementData = GetInsertElementData(element, bic);
				if (insertElementData != null)
				{
					// The centre is the middle of the two axis end points.
					var centerPoint = insertElementData.LocationPoints.Point0.GetMiddlePoint(insertElementData.LocationPoints.Point1);

					var collector = FilteredElementCollectorUtils.GetFilteredElementCollectorByPointContains(element.Document, centerPoint);
					foreach (var item in collector)
					{
						if (item is MEPCurve && item.Category.Id.IntegerValue == (int) bic)
						{
							var curve = item.GetLocationCurveCurve();
							var middleCurvePoint = curve.GetMiddlePointOfCurve();

							var dist = centerPoint.DistanceTo(middleCurvePoint);
							if (dist < 0.001)
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				DebugUtils.WriteLine(" aaaa  ", e);
			}
			return false;
		}
	}
}
