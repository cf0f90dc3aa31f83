using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// The width and height directions of an MEP curve's section, read from one of its end connectors.
    /// </summary>
    public class MepCurveWHVectors
    {
        public XYZ WidthVector;
        public XYZ HeigthVector;
        public Connector Connector;
    }

    public static class MepCurveWidthHeightVectors
    {
        /// <summary>The section vectors at the connector nearest the curve's end.</summary>
        public static MepCurveWHVectors GetMepCurveWHVectors(MEPCurve mepCurve)
        {
            return GetVectorsAtEnd(mepCurve, 1);
        }

        /// <summary>The section vectors at the connector nearest the curve's start.</summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByConnectorOnStartPoint(MEPCurve mepCurve)
        {
            return GetVectorsAtEnd(mepCurve, 0);
        }

        /// <summary>
        /// The section vectors of an MEP curve, each turned so that its largest coordinate is positive; null for
        /// other elements.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByPositiveDirection(Element element)
        {
            var vectors = GetMepCurveWHVectors(element as MEPCurve);
            if (vectors == null)
                return null;
            vectors.WidthVector = Positive(vectors.WidthVector);
            vectors.HeigthVector = Positive(vectors.HeigthVector);
            return vectors;
        }

        static XYZ Positive(XYZ v)
        {
            var largest = new[] { v.X, v.Y, v.Z }.OrderByDescending(System.Math.Abs).First();
            return largest < 0 ? v.Negate() : v;
        }

        static MepCurveWHVectors GetVectorsAtEnd(MEPCurve mepCurve, int end)
        {
            if (mepCurve == null)
                return null;
            var curve = (mepCurve.Location as LocationCurve)?.Curve;
            if (curve == null)
                return null;
            var point = curve.GetEndPoint(end);
            Connector nearest = null;
            foreach (Connector connector in mepCurve.ConnectorManager.Connectors)
            {
                if (connector.ConnectorType != ConnectorType.End)
                    continue;
                if (nearest == null || connector.Origin.DistanceTo(point) < nearest.Origin.DistanceTo(point))
                    nearest = connector;
            }
            if (nearest == null)
                return null;
            var cs = nearest.CoordinateSystem;
            return new MepCurveWHVectors { WidthVector = cs.BasisX, HeigthVector = cs.BasisY, Connector = nearest };
        }
    }
}
