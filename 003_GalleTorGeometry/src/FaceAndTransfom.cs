using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
  /// <summary>
  /// Contains Face with it's Transform
  /// </summary>
  public class FaceAndTransfom
  {
    /// <summary>
    /// Transform T places Face and Edges in model coordinates. Edges starts empty and is not filled
    /// by either constructor.
    /// </summary>
    public Face Face; // link or other component Transform
    public Transform T;
    public List<Edge> Edges = new List<Edge>();

    public FaceAndTransfom()
    {
    }

    public FaceAndTransfom(Face face, Transform t)
    {
      Face = face;
      T = t;
    }
  }

  /// <summary>
  /// Pairs an edge with the transform of the link or instance that holds it.
  /// </summary>
  public class EdgeAndTransfom
  {
    public Edge Edge;
    public Transform T;

    public EdgeAndTransfom()
    {
    }

    public EdgeAndTransfom(Edge edge, Transform t)
    {
      Edge = edge;
      T = t;
    }

    /// <summary>
    /// Returns edges curve in model coordinate.
    /// </summary>
    /// <returns>null if something is invalid</returns>
    public Curve GetCurveInModelCoordinates()
    {
      try
      {
        if(Edge != null)
        {
          Curve c = Edge.AsCurve();
          if(c != null)
          {
            if(T != null)
            {
              // CreateTransformed returns a new curve, so the edge's own geometry is not changed.
              c = c.CreateTransformed(T);
            }
            return c;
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
