using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.InsertElements.InsertElements;

namespace GalleTor.Revit.Extentions.MEP.DuctAccesories
{
    /// <summary>Placing a duct accessory (a damper) on a duct: its position, its turn and the room the duct keeps.</summary>
    public static class Utilities
    {
        /// <summary>
        /// True when the duct line still reaches beyond the accessory's end after the accessory is moved to the
        /// point: the point the given length ahead in the direction lies inside the duct, short of its ends.
        /// </summary>
        public static bool CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(Line mepCurveLine, XYZ point, XYZ direction, double accessoryLength)
        {
            XYZ end = point + direction.Normalize() * accessoryLength;
            XYZ start = mepCurveLine.GetEndPoint(0);
            double along = (end - start).DotProduct(mepCurveLine.Direction);
            double off = (start + mepCurveLine.Direction * along).DistanceTo(end);
            const double tolerance = 0.00256;
            return off < tolerance && along > tolerance && along < mepCurveLine.Length - tolerance;
        }

        /// <summary>Moves the accessory so that its location point is at the point.</summary>
        public static void CorrectPosition(Document doc, FamilyInstance accessory, XYZ point)
        {
            XYZ location = (accessory.Location as LocationPoint)?.Point;
            if (location != null && !location.IsAlmostEqualTo(point))
                ElementTransformUtils.MoveElement(doc, accessory.Id, point - location);
        }

        /// <summary>
        /// Turns the accessory about the point so that its connectors run along the direction and its section's
        /// width lies along the MEP curve's width vector.
        /// </summary>
        public static void RotateAccesoryByMepCurveVectors(Document doc, FamilyInstance accessory, XYZ point, MepCurveWHVectors vectors, XYZ direction)
        {
            List<Connector> connectors = ConnectorUtils.GetConnectors(accessory);
            if (connectors.Count == 0)
                return;
            XYZ axis = connectors[0].CoordinateSystem.BasisZ;
            Rotate(doc, accessory, point, axis, direction.Normalize());
            doc.Regenerate();
            if (vectors != null && vectors.WidthVector != null)
            {
                XYZ width = ConnectorUtils.GetConnectors(accessory)[0].CoordinateSystem.BasisX;
                Rotate(doc, accessory, point, width, vectors.WidthVector.Normalize());
            }
        }

        // Turns the element about the point by the angle from one vector to the other (either way along a line).
        static void Rotate(Document doc, Element element, XYZ point, XYZ from, XYZ to)
        {
            if (from.CrossProduct(to).GetLength() < 1e-9)
                return;
            XYZ normal = from.CrossProduct(to).Normalize();
            double angle = from.AngleTo(to);
            if (angle > Math.PI / 2)
                angle -= Math.PI;
            ElementTransformUtils.RotateElement(doc, element.Id, Line.CreateUnbound(point, normal), angle);
        }
    }
}
