using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.Geometry.Comparers
{
    /// <summary>
    /// Orders points by how far they lie along a direction.
    /// </summary>
    public class XYZ_ByDirectionComparer : IComparer<XYZ>
    {
        private const double Tolerance = 1.0e-9;
        private readonly XYZ _direction;

        public XYZ_ByDirectionComparer(XYZ direction)
        {
            _direction = direction;
        }

        public int Compare(XYZ x, XYZ y)
        {
            double difference = x.DotProduct(_direction) - y.DotProduct(_direction);
            return difference > Tolerance ? 1 : difference < -Tolerance ? -1 : 0;
        }
    }

    /// <summary>
    /// Orders points along the first direction, then along the second and the third where the
    /// earlier ones tie; a null direction is skipped.
    /// </summary>
    public class XYZ_ByMultipleDirectionComparer : IComparer<XYZ>
    {
        private readonly List<XYZ_ByDirectionComparer> _comparers = new List<XYZ_ByDirectionComparer>();

        public XYZ_ByMultipleDirectionComparer(XYZ primaryDirection, XYZ secondaryDirection, XYZ thirdDirection)
        {
            foreach (XYZ direction in new[] { primaryDirection, secondaryDirection, thirdDirection })
                if (direction != null)
                    _comparers.Add(new XYZ_ByDirectionComparer(direction));
        }

        public int Compare(XYZ x, XYZ y)
        {
            foreach (XYZ_ByDirectionComparer comparer in _comparers)
            {
                int result = comparer.Compare(x, y);
                if (result != 0)
                    return result;
            }
            return 0;
        }
    }

    /// <summary>
    /// Orders points along three directions in turn.
    /// </summary>
    public class XYZ_ByTripleDirectionComparer : XYZ_ByMultipleDirectionComparer
    {
        public XYZ_ByTripleDirectionComparer(XYZ primaryDirection, XYZ secondaryDirection, XYZ thirdDirection)
            : base(primaryDirection, secondaryDirection, thirdDirection)
        {
        }
    }

    /// <summary>
    /// Orders curves by where their middle points lie along a direction.
    /// </summary>
    public class CurveByDirectionComparer : IComparer<Curve>
    {
        private readonly XYZ_ByDirectionComparer _comparer;

        public CurveByDirectionComparer(XYZ direction)
        {
            _comparer = new XYZ_ByDirectionComparer(direction);
        }

        public int Compare(Curve x, Curve y)
        {
            return _comparer.Compare(CurveUtils.GetMiddlePointOfCurve(x), CurveUtils.GetMiddlePointOfCurve(y));
        }
    }
}
