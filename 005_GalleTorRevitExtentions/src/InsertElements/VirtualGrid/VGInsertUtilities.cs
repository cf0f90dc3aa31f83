/*
 * Finds the face of a wall, among those that have references, onto which a point projects most
 * closely, and returns that face and the projected point through ref parameters.
 */
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.BID.WallJoins;
using GalleTor.Revit.Extentions.ExplodeWall;
using GalleTor.Revit.Extentions.Revit2016Extentions;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
	public static class VGInsertUtilities
	{
		/// <summary>
		/// pInsert and fInsert stay unchanged when hostWall is null or no face projects the point,
		/// so callers should initialise them.
		/// </summary>
		public static void GetWallFaceNearestToPoint(XYZ p, Wall hostWall, ref XYZ pInsert, ref Face fInsert)
		{
			if (hostWall != null)
			{
			    var fList = WallUtilities.GetWallFaces(hostWall);
			    fList = NewWallInformation.GetFacesWithReferences(hostWall, fList, null);
				// Starting at MaxValue lets the first face that projects the point win.
				var minDist = double.MaxValue;
				foreach (var f in fList)
				{
					if (f != null)
					{
						try
						{
							if (hostWall != null)
							{
								var l = LineUtils.NewLineUnbound(p, hostWall.Orientation);
								var points = IntersectionUtils.FindIntersectionsMethod(l, hostWall);
								var pCount = points.Count;
							}
						}
						catch
						{
						}

						var ip = ProjectionUtils.GetPointProjected(f, p);
						if (ip != null)
						{
							var d = ip.DistanceTo(p);
							// Strict less-than means that on equal distances the earlier face in
							// the list is kept.
							if (d < minDist)
							{
								minDist = d;
								fInsert = f;
								pInsert = ProjectionUtils.GetPointProjected(f, p);
							}
						}
					}
				}
			}
		}

	}
}
