/*
 * Static helpers that derive geometry and flags for Revit host objects (walls, floors, ceilings
 * and roofs): normals, origins, in-plane directions, planes, thickness, structural state and face
 * lists by layer. Most methods check the runtime subtype and forward to helper classes such as
 * LocationUtils, FloorUtils, CeilingUtils and HostObjectUtils. Roofs are handled here by picking
 * their largest planar top face. Composite results are built from the simpler ones:
 * GetHostObjectPlane pairs normal with origin, and the floor and ceiling bottom-to-top vector
 * crosses start-to-end direction with the normal. Most methods swallow exceptions and return null,
 * false or zero, so callers must check results.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Geometry;
using GalleTor.Utilities;

namespace GalleTor.ElementUtils
{
	public class HostObjectUtilities
	{
		/// <summary>
		/// Read only by the IsCurtainWall(HostObjAttributes) overload; while false, that overload
		/// reports false for every type. It is public, static and writable, so changing it affects
		/// every caller in the process.
		/// </summary>
		public static bool CURTAIN_WALLS = true;

		#region Get Face

		/// <summary>
		/// Yields null when the location curve is not an Arc, because the failed cast passes null
		/// on, or when anything throws.
		/// </summary>
		public static CylindricalFace GetCylindricalFaceOnLocationLine(HostObject hostObject)
		{
			CylindricalFace cylindrical_face = null;

			try
			{
				Arc arc = LocationUtils.GetLocationCurveCurve(hostObject) as Arc;
				cylindrical_face = GetCylindricalFaceOnArc(arc);
			}
			catch { }

			return cylindrical_face;
		}

		/// <summary>
		/// Builds a thin temporary solid around the arc and returns the cylindrical face whose arc
		/// edge coincides with the shifted copy of the input arc. Returns null for a null arc, on
		/// any exception, or when no edge matches. If several faces match, the last one examined is
		/// kept, because the break only leaves the inner loop.
		/// </summary>
		public static CylindricalFace GetCylindricalFaceOnArc(Arc arc)
		{
			CylindricalFace cylindrical_face = null;

			try
			{
				if (arc != null)
				{
					// Width of the temporary band, in Revit internal units (feet).
					double thickness = 0.03;
					XYZ direction = XYZ.BasisZ;

					Arc arc_copy = arc.Clone() as Arc;

					// Shifting down 100 and extruding 200 along +Z makes the solid span from 100
					// below to 100 above the original arc's plane.
					arc_copy = arc_copy.CreateTransformed(Transform.CreateTranslation(direction.Negate() * 100)) as Arc;

					// The offset and the thicken together turn the open arc into a closed loop of
					// width 0.03 that can be extruded.
					Curve offseted_curve = arc_copy.CreateOffset(thickness / 2, direction);
					CurveLoop thickened_curve_loop = CurveLoop.CreateViaThicken(offseted_curve, thickness, direction);

					List<CurveLoop> loops = new List<CurveLoop>() { thickened_curve_loop };

					Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(
						loops, XYZ.BasisZ, 200.0);

					// Get its faces.

					var cylindricalFaces = SolidUtilities.GetSolidFaces(solid).Where(x => x is CylindricalFace);

					// Iterate all cylindrical faces.

					foreach (Face cylindricalFace in cylindricalFaces)
					{
						// Only arc edges can coincide with the arc copy; straight edges are
						// skipped.
						var arcs = FaceUtils.GetEdgesAsCurves(cylindricalFace)
							.Where(edgeCurve => edgeCurve is Arc);

						// Iterate all edges in this face to find arc.

						foreach (Curve curve in arcs)
						{
							// Equal means this edge lies on the shifted arc, which marks the face
							// that follows the location line.
							var intersection = arc_copy.Intersect(curve);
							if (intersection == SetComparisonResult.Equal)
							{
								cylindrical_face = cylindricalFace as CylindricalFace;
								break;
							}
						}
					}
				}
			}
			catch { }

			return cylindrical_face;
		}

		#endregion

		#region Get Direction

		/// <summary>
		/// Arc walls take a vector from VectorUtils for the location curve, crossed with Z and
		/// negated, and reversed again when flipped. Other walls use Orientation, with curtain
		/// walls handled on their own. Returns null if the location curve cannot be read.
		/// </summary>
		public static XYZ GetWallNormal(Wall wall)
		{
			try
			{
				Curve locationCurve = LocationUtils.GetLocationCurveCurve(wall);

				if (locationCurve is Arc)
				{
					XYZ hostNormal = VectorUtils.GetVectorOfCurve(locationCurve).CrossProduct(XYZ.BasisZ).Negate();
					if (wall.Flipped)
					{
						hostNormal = hostNormal.Negate();
					}
					return hostNormal;
				}

				// For curtain walls the two negations cancel when the wall is flipped, so a
				// flipped curtain wall returns Orientation unchanged.
				if (wall.WallType.Kind == WallKind.Curtain)
				{
					// The normal of a Curtain Wall is opposed to required.
					XYZ hostNormal = wall.Orientation.Negate();
					if (wall.Flipped)
					{
						hostNormal = hostNormal.Negate();
					}
					return hostNormal;
				}
				else
				{
					return wall.Orientation;
				}
			}
			catch { }

			return null;
		}

		/// <summary>
		/// Walls, floors and ceilings delegate. Roofs return the normal of their largest planar top
		/// face. Any other type, or a roof with no planar top face, gives null.
		/// </summary>
		public static XYZ GetHostObjectNormal(HostObject hostObject)
		{
			try
			{
				if (hostObject != null)
				{
					if (hostObject is Wall)
					{
						return GetWallNormal(hostObject as Wall);
					}
					else if (hostObject is Floor)
					{
						return FloorUtils.GetFloorNormal(hostObject as Floor);
					}
					else if (hostObject is RoofBase)
					{
						IList<Reference> faceReferences = HostObjectUtils.GetTopFaces(hostObject);

						if (faceReferences != null && faceReferences.Count > 0)
						{
							PlanarFace planarFaceLargest = null;
							// Starting at double.MinValue lets the first planar face always win;
							// on equal areas the earlier face is kept.
							double faceMaxArea = double.MinValue;

							foreach (Reference faceReference in faceReferences)
							{
								GeometryObject go = hostObject.GetGeometryObjectFromReference(faceReference);

								if (go != null && go is PlanarFace && (go as PlanarFace).Area > faceMaxArea)
								{
									planarFaceLargest = go as PlanarFace;
									faceMaxArea = planarFaceLargest.Area;
								}
							}

							if (planarFaceLargest != null)
							{
								return planarFaceLargest.FaceNormal;
							}
						}
					}
					else if (hostObject is Ceiling)
					{
						return CeilingUtils.GetNormal(hostObject as Ceiling);
					}
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Walls always point up. Floors and ceilings negate start-to-end × normal, so with
		/// start-to-end (1,0,0) and normal (0,0,1) the cross product is (0,-1,0) and the result is
		/// (0,1,0). Roofs use the YVector of the largest planar top face. If either sub-result is
		/// null, CrossProduct throws and the catch returns null.
		/// </summary>
		public static XYZ GetHostObjectBottomToTopVector(HostObject hostObject)
		{
			try
			{
				if (hostObject != null)
				{
					if (hostObject is Wall)
					{
						return XYZ.BasisZ;
					}
					else if (hostObject is Floor)
					{
						return (GetHostObjectStartToEndDirection(hostObject)
							.CrossProduct(GetHostObjectNormal(hostObject))).Negate();
					}
					else if (hostObject is Ceiling)
					{
						return (GetHostObjectStartToEndDirection(hostObject)
							.CrossProduct(GetHostObjectNormal(hostObject))).Negate();
					}
					else if (hostObject is RoofBase)
					{
						IList<Reference> faceReferences = HostObjectUtils.GetTopFaces(hostObject);

						if (faceReferences != null && faceReferences.Count > 0)
						{
							PlanarFace planarFaceLargest = null;
							double faceMaxArea = double.MinValue;

							foreach (Reference faceReference in faceReferences)
							{
								GeometryObject go = hostObject.GetGeometryObjectFromReference(faceReference);

								if (go != null && go is PlanarFace && (go as PlanarFace).Area > faceMaxArea)
								{
									planarFaceLargest = go as PlanarFace;
									faceMaxArea = planarFaceLargest.Area;
								}
							}

							if (planarFaceLargest != null)
							{
								return planarFaceLargest.YVector;
							}
						}
					}
				}
			}
			catch { }
			return null;
		}

		#endregion

		/// <summary>
		/// Pairs GetHostObjectNormal with GetHostObjectOrigin; returns null if building the plane
		/// throws.
		/// </summary>
		public static Plane GetHostObjectPlane(HostObject frameHost)
		{
			Plane hostObjPlane = null;

			try
			{
				XYZ normal = HostObjectUtilities.GetHostObjectNormal(frameHost);
				XYZ origin = HostObjectUtilities.GetHostObjectOrigin(frameHost);

				return new Plane(normal, origin);
			}
			catch { }

			return hostObjPlane;
		}

		/// <summary>
		/// Walls give the start point (index 0) of their location curve, floors and ceilings
		/// delegate, and roofs use the top/bottom planar-face origin. Other types give null.
		/// </summary>
		public static XYZ GetHostObjectOrigin(HostObject frameHost)
		{
			try
			{
				if (frameHost is Wall)
				{
					Wall wall = frameHost as Wall;
					return CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wall), 0);
				}
				else if (frameHost is Floor)
				{
					Floor floor = frameHost as Floor;
					return FloorUtils.GetFloorOrigin(floor);
				}
				else if (frameHost is Ceiling)
				{
					return CeilingUtils.GetOrigin(frameHost as Ceiling);
				}
				else if (frameHost is RoofBase)
				{
					return GetHostObjectOriginIncludingCeiling(frameHost);
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// For ceilings and roofs, the origin of the first planar top face is used, falling back to
		/// bottom faces when no top face is planar.
		/// </summary>
		public static XYZ GetHostObjectOriginIncludingCeiling(HostObject hostObject)
		{
			try
			{
				if (hostObject is Wall)
				{
					Wall wall = hostObject as Wall;
					return CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wall), 0);
				}
				else if (hostObject is Floor)
				{
					Floor floor = hostObject as Floor;
					return FloorUtils.GetFloorOrigin(floor);
				}
				else if (hostObject is Ceiling || hostObject is RoofBase)
				{
					List<PlanarFace> planarFaces = GetPlanarFaces(hostObject, LayerType.Top);
					if (planarFaces == null || planarFaces.Count == 0)
					{
						planarFaces = GetPlanarFaces(hostObject, LayerType.Bottom);
					}

					if (planarFaces != null && planarFaces.Count > 0)
					{
						return planarFaces[0].Origin;
					}
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Every type other than Wall, Ceiling or RoofBase ends up in the floor branch; a non-floor
		/// reaches FloorUtils as null.
		/// </summary>
		public static XYZ GetHostObjectStartToEndDirection(HostObject frameHost)
		{
			try
			{
				if (frameHost is Wall)
				{
					return LocationUtils.GetVectorOfElementLocationLine(frameHost as Wall);
				}
				else if (frameHost is Ceiling)
				{
					return CeilingUtils.GetStartToEndDirection(frameHost as Ceiling);
				}
				else if (frameHost is RoofBase)
				{
					return GetHostObjectStartToEndDirectionFraming(frameHost);
				}
				else
				{
					return FloorUtils.GetFloorStartToEndDirection(frameHost as Floor);
				}
			}
			catch { }

			return null;
		}

		/// <summary>
		/// For walls the direction is normal × Z negated: with normal (0,1,0), (0,1,0)×(0,0,1) =
		/// (1,0,0), giving (-1,0,0). Roofs use the XVector of their largest planar top face.
		/// </summary>
		public static XYZ GetHostObjectStartToEndDirectionFraming(HostObject frameHost)
		{
			try
			{
				if (frameHost is Wall)
				{
					Wall wall = frameHost as Wall;
					return GetWallNormal(wall).CrossProduct(XYZ.BasisZ).Negate();
				}
				else if (frameHost is RoofBase)
				{
					IList<Reference> faceReferences = HostObjectUtils.GetTopFaces(frameHost);

					if (faceReferences != null && faceReferences.Count > 0)
					{
						PlanarFace planarFaceLargest = null;
						double faceMaxArea = double.MinValue;

						foreach (Reference faceReference in faceReferences)
						{
							GeometryObject go = frameHost.GetGeometryObjectFromReference(faceReference);

							if (go != null && go is PlanarFace && (go as PlanarFace).Area > faceMaxArea)
							{
								planarFaceLargest = go as PlanarFace;
								faceMaxArea = planarFaceLargest.Area;
							}
						}

						if (planarFaceLargest != null)
						{
							return planarFaceLargest.XVector;
						}
					}
				}
				else if (frameHost is Floor)
				{
					return FloorUtils.GetFloorStartToEndDirection((frameHost as Floor));
				}
				else if (frameHost is Ceiling)
				{
					return CeilingUtils.GetStartToEndDirection(frameHost as Ceiling);
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Only walls (bearing structural usage) and floors (structural parameter) can return true;
		/// other types, and failures, give false.
		/// </summary>
		public static bool IsBearing(HostObject frameHost)
		{
			try
			{
				if (frameHost is Wall)
				{
					Wall wall = frameHost as Wall;
					return (wall.StructuralUsage == StructuralWallUsage.Bearing);
				}
				else if (frameHost is Floor)
				{
					Floor floor = frameHost as Floor;
					return floor.GetParameterValueAsBooleanNotNullable(Autodesk.Revit.DB.BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Ceilings, other types and failures all yield 0; values are in internal units.
		/// </summary>
		public static double GetThickness(HostObject frameHost)
		{
			double thickness = 0;

			try
			{
				if (frameHost is Wall)
				{
					thickness = (frameHost as Wall).Width;
				}
				else if (frameHost is Floor)
				{
					thickness = frameHost.GetParameterValueAsDoubleNotNullable(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
				}
				else if (frameHost is RoofBase)
				{
					thickness = frameHost.GetParameterValueAsDoubleNotNullable(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM);
				}
			}
			catch { }
			return thickness;
		}

		#region get Face/Faces

		/// <summary>
		/// Has no try block, so exceptions from the normal lookup or FaceUtils reach the caller.
		/// </summary>
		public static GeometryObject GetFaceForOpeningAnalysis(HostObject hostObject)
		{
			return FaceUtils.GetBiggestFaceByDirection(hostObject, GetHostObjectNormal(hostObject));
		}

		/// <summary>
		/// Null means references could not be obtained or something threw. An empty list means
		/// references were found but none resolved to a PlanarFace.
		/// </summary>
		public static List<Face> GetFaces(HostObject ho, LayerType layerType)
		{
			List<Face> faces = null;
			try
			{
				IList<Reference> faceReferences = GetFaceReferences(ho, layerType);
				if (faceReferences != null)
				{
					faces = new List<Face>();
					foreach (Reference faceReference in faceReferences)
					{
						GeometryObject go = ho.GetGeometryObjectFromReference(faceReference);
						if (go is PlanarFace)
						{
							faces.Add(go as Face);
						}
					}
				}
			}
			catch { faces = null; }

			return faces;
		}

		/// <summary>
		/// Returns null, not an empty list, when GetFaces yields null or nothing.
		/// </summary>
		public static List<PlanarFace> GetPlanarFaces(HostObject ho, LayerType layerType)
		{
			List<PlanarFace> planarFaces = null;
			try
			{
				List<Face> faces = GetFaces(ho, layerType);
				if (!faces.IsNullOrEmptyIList())
				{
					planarFaces = faces.Where(f => f != null && f is PlanarFace).Select(f => ((PlanarFace)f)).ToList();
				}
			}
			catch { planarFaces = null; }

			return planarFaces;
		}

		/// <summary>
		/// Side faces are computed as all faces minus the top and bottom references. Matching uses
		/// stable representation strings rather than comparing Reference objects.
		/// </summary>
		public static IList<Reference> GetFaceReferences(HostObject ho, LayerType layerType)
		{
			IList<Reference> faceReferences = null;
			try
			{
				switch (layerType)
				{
					case LayerType.Top:
						faceReferences = HostObjectUtils.GetTopFaces(ho);
						break;
					case LayerType.Bottom:
						faceReferences = HostObjectUtils.GetBottomFaces(ho);
						break;
					case LayerType.Interior:
						faceReferences = HostObjectUtils.GetSideFaces(ho, ShellLayerType.Interior);
						break;
					case LayerType.Exterior:
						faceReferences = HostObjectUtils.GetSideFaces(ho, ShellLayerType.Exterior);
						break;
					case LayerType.Side:
						List<Face> g = FaceUtils.GetFacesAll(ho);
						if (!g.IsNullOrEmptyIList())
						{
							Predicate<Face> p_x = null;
							Predicate<Face> p_y = null;

							var faceReferencesTop = HostObjectUtils.GetTopFaces(ho);
							if (!faceReferencesTop.IsEmptyIList())
							{
								g.RemoveAll(p_x ?? (p_x = x => x.Reference != null && faceReferencesTop.Any(fRT =>
								fRT.ConvertToStableRepresentation(ho.Document) == x.Reference.ConvertToStableRepresentation(ho.Document))));
							}
							var faceReferencesBottom = HostObjectUtils.GetBottomFaces(ho);
							if (!faceReferencesBottom.IsEmptyIList())
							{
								g.RemoveAll(p_y ?? (p_y = x => x.Reference != null && faceReferencesBottom.Any(fRT =>
								fRT.ConvertToStableRepresentation(ho.Document) == x.Reference.ConvertToStableRepresentation(ho.Document))));
							}
						}

						if (!g.IsNullOrEmptyIList())
						{
							// Faces without a Reference are dropped; if none remain, the result
							// stays null.
							faceReferences = g.Where(x => x.Reference != null).Select(x => x.Reference).ToList();
						}
						break;
				}
			}
			catch { }
			return faceReferences;
		}

		#endregion

		/// <summary>
		/// For arc location curves, the arc normal at the projected point is flipped if needed to
		/// face the same side as the overall normal. Non-arcs and failures fall back to
		/// GetHostObjectNormal.
		/// </summary>
		public static XYZ GetHostObjectNormalAtPoint(HostObject hostObject, XYZ pointOnLocationCurve)
		{
			try
			{
				Arc arc = LocationUtils.GetLocationCurveCurve(hostObject) as Arc;
				if (arc != null)
				{
					XYZ normal_on_hoe_location_curve = CurveUtils.GetArcNormalAtPoint(arc,
						ProjectionUtils.GetPointProjected(arc, pointOnLocationCurve));

					XYZ normal_wall = GetHostObjectNormal(hostObject);
					if (!normal_on_hoe_location_curve.IsVectorPointingToSide(normal_wall))
					{
						normal_on_hoe_location_curve = normal_on_hoe_location_curve.Negate();
					}

					return normal_on_hoe_location_curve;
				}
			}
			catch { }
			return HostObjectUtilities.GetHostObjectNormal(hostObject);
		}

		/// <summary>
		/// True only for a Wall whose type kind is Curtain; unlike the type overload, this ignores
		/// CURTAIN_WALLS.
		/// </summary>
		public static bool IsCurtainWall(HostObject hostObject)
		{
			try
			{
				if (hostObject != null)
				{
					Wall wall = hostObject as Wall;

					return wall != null && wall.WallType != null && wall.WallType.Kind == WallKind.Curtain;
				}
			}
			catch { }

			return false;
		}

		public static bool IsCurtainWall(HostObjAttributes hostObjectType)
		{
			if (CURTAIN_WALLS && hostObjectType is WallType)
			{
				WallType wallType = hostObjectType as WallType;

				if (wallType.Kind == WallKind.Curtain)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps exact Wall, Floor and Ceiling types to categories and skips the rest, so subclasses
		/// and roofs add nothing. Duplicates are kept once, in first-seen order.
		/// </summary>
		public static ICollection<BuiltInCategory> GetBuiltInCategoriesFromHostObjectType(List<Type> frameHostTypes)
		{
			List<BuiltInCategory> bics = new List<BuiltInCategory>();
			try
			{
				BuiltInCategory bic;
				foreach (Type frameHost in frameHostTypes)
				{
					bic = BuiltInCategory.INVALID;
					if (frameHost == typeof(Wall))
					{
						bic = BuiltInCategory.OST_Walls;
					}
					else if (frameHost == typeof(Floor))
					{
						bic = BuiltInCategory.OST_Floors;
					}
					else if (frameHost == typeof(Ceiling))
					{
						bic = BuiltInCategory.OST_Ceilings;
					}

					if (bic != BuiltInCategory.INVALID && !bics.Contains(bic))
					{
						bics.Add(bic);
					}
				}
			}
			catch { }
			return bics;
		}

		/// <summary>
		/// CeilingAndFloor elements read the floor structural flag. Every other type, roofs
		/// included, reads the wall structural flag; null input gives false.
		/// </summary>
		public static bool IsStructural(HostObject frameHost)
		{
			try
			{
				if (frameHost != null)
				{
					if (frameHost is Autodesk.Revit.DB.CeilingAndFloor)
					{
						return frameHost.GetParameterValueAsBooleanNotNullable(Autodesk.Revit.DB.BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
					}
					else
					{
						return frameHost.GetParameterValueAsBooleanNotNullable(Autodesk.Revit.DB.BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
					}
				}
			}
			catch { }

			return false;
		}
	}
}
