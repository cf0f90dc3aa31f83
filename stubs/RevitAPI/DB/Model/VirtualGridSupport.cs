// Stand-in for the Revit API (FamilyInstance.SuperComponent, CanFlipFacing, CanFlipWorkPlane, IsWorkPlaneFlipped;
// ElementIntersectsSolidFilter): a nested instance's super component is the instance it belongs to; an instance
// can flip its facing when it is hosted by a wall, its work plane when it is on a face; two solids intersect when
// an edge of one crosses a face of the other or one holds a vertex of the other.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        internal bool workPlaneFlipped;

        public Element SuperComponent => Document?.GetElement(superId);

        public bool CanFlipFacing => Host is Wall;

        public bool CanFlipWorkPlane => hostFace != null;

        public bool IsWorkPlaneFlipped
        {
            get => workPlaneFlipped;
            set
            {
                if (!CanFlipWorkPlane) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The instance has no work plane to flip.");
                Document?.CheckModifiable();
                workPlaneFlipped = value;
            }
        }
    }

    public class ElementIntersectsSolidFilter : ElementFilter
    {
        readonly Solid solid;

        public ElementIntersectsSolidFilter(Solid solid) : this(solid, false) { }

        public ElementIntersectsSolidFilter(Solid solid, bool inverted) : base(inverted)
        {
            this.solid = solid ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("solid");
        }

        public Solid GetSolid() => solid;

        internal override bool Passes(Element element)
        {
            var geometry = element.get_Geometry(new Options());
            if (geometry == null) return false;
            foreach (var other in geometry.Solids().Where(s => s.Volume > 0))
                if (Intersects(solid, other)) return true;
            return false;
        }

        static bool Intersects(Solid a, Solid b) =>
            EdgesCross(a, b) || EdgesCross(b, a) || Holds(a, FirstVertex(b)) || Holds(b, FirstVertex(a));

        static bool EdgesCross(Solid edgesOf, Solid facesOf)
        {
            foreach (Edge edge in edgesOf.Edges)
                foreach (Face face in facesOf.Faces)
                    if (face.Intersect(edge.AsCurve()) == SetComparisonResult.Overlap) return true;
            return false;
        }

        static XYZ FirstVertex(Solid s)
        {
            foreach (Edge edge in s.Edges) return edge.AsCurve().GetEndPoint(0);
            return null;
        }

        // A ray from the point in a slanted direction crosses the faces an odd number of times when inside.
        static bool Holds(Solid s, XYZ point)
        {
            if (point == null) return false;
            var ray = Line.CreateBound(point, point + new XYZ(0.5773, 0.6133, 0.5391) * 1e4);
            int crossings = 0;
            foreach (Face face in s.Faces)
                if (face.Intersect(ray, out IntersectionResultArray results) == SetComparisonResult.Overlap)
                    crossings += results.Size;
            return crossings % 2 == 1;
        }
    }
}
