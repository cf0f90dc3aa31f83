/*
 * Repositions one dimension relative to another and finds linear dimension types.
 * ChangeDimensionOffsetFromAnotherDimension asks GetRealOffset for a move vector. That vector is
 * built from the target's start point, its type's snap distance and the plane of the dimension
 * being moved. The element is then moved and the document regenerated. The remaining helpers read
 * dimension curves, snap distances and type parameters, returning 0, an empty list or false when
 * something throws.
 */
using GalleTor.Geometry;

using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public static class DimensionUtils
    {
        /// <summary>
        /// Needs an open transaction on the dimension's document because it moves the element. When
        /// count is above 1 the same vector is applied a second time, and no more than two moves
        /// happen whatever the count.
        /// </summary>
        public static void ChangeDimensionOffsetFromAnotherDimension(
            Dimension dimensionToShift,
            Dimension dimensionToShiftTo,
            XYZ defaultPush,
            int count,
            int viewScale,
            XYZ viewDirection)
        {
            try
            {
                var realOffset = GetRealOffset(dimensionToShift, dimensionToShiftTo, defaultPush, viewDirection, viewScale);
                ElementTransformUtils.MoveElement(
                   dimensionToShift.Document,
                   dimensionToShift.Id,
                   realOffset._shiftVec);
                if (count > 1)
                {
                    ElementTransformUtils.MoveElement(dimensionToShift.Document, dimensionToShift.Id, realOffset._shiftVec);
                }
                DocumentRefreshUtils.RegenerateDocument(dimensionToShift.Document);

            }
            catch
            {

            }
        }


        /// <summary>
        /// Example with a unit defaultPush parallel to the offset, a real distance of 10, a snap
        /// distance of 0.03 and viewScale 20: the wanted gap is 0.6. The move is 9.4 toward the
        /// target when the dimension is on the defaultPush side, or 10.6 when it is on the other
        /// side. Either way it ends 0.6 from the target on the defaultPush side.
        /// </summary>
        private static ShiftDimensionLineItem GetRealOffset(
         Dimension dimensionToShift,
         Dimension dimensionToShiftTo,
         XYZ defaultPush,
         XYZ viewDirection,
         int viewScale = 20)
        {
            // When Location is null, an unset item is returned.
            if (dimensionToShift.Location != null)
            {
                double dimensionToShiftToSnapDist = GetDimensionSnapDistance(dimensionToShiftTo);
                XYZ dimensionToShiftStartPointXYZ = GetDimensionStartPoint(dimensionToShiftTo);
                List<double> distanceBetweenDimensions = new List<double>();

                XYZ ViewDirection = XYZ.BasisZ;
                var dimensionToShiftDirectionVec = GetDimensionDirectionVec(dimensionToShift);

                ViewDirection = viewDirection;

                // The plane contains the dimension line and the view direction. Its normal is
                // their cross product and its origin is the curve's point at parameter 0.
                Plane dimensionToShiftPlane = new Plane(
                        dimensionToShiftDirectionVec.CrossProduct(ViewDirection),
                        dimensionToShift.Curve.Evaluate(0, false));

                // Projecting the target's start point onto this plane gives the perpendicular gap
                // between the two dimension lines.
                XYZ shiftToPointOnDimToShiftPlane = GalleTor.Geometry.ProjectionUtils.PointProjectionOnPlane(
                        dimensionToShiftPlane.Normal,
                        dimensionToShiftPlane.Origin,
                        dimensionToShiftStartPointXYZ);


                //I AM PROJECTING THE POINT AND THEN DOING THE DISTANCE
                distanceBetweenDimensions.Add(dimensionToShiftStartPointXYZ.DistanceTo(shiftToPointOnDimToShiftPlane));

                ShiftDimensionLineItem shiftDimensionLineItem = new ShiftDimensionLineItem();
                shiftDimensionLineItem._dimPlane = dimensionToShiftPlane;
                // The list holds a single distance, so Min returns it.
                shiftDimensionLineItem._realOffset = distanceBetweenDimensions.Min();
                // This is the unit vector from the target's start point toward the plane of the
                // dimension being moved.
                shiftDimensionLineItem._elementToDimVec = shiftToPointOnDimToShiftPlane.Subtract(dimensionToShiftStartPointXYZ).Normalize();
                shiftDimensionLineItem._neededOffset = dimensionToShiftToSnapDist;

                shiftDimensionLineItem._distanceToShift = shiftDimensionLineItem._realOffset - (shiftDimensionLineItem._neededOffset * viewScale);

                // A zero vector means the target already lies on the plane, so defaultPush
                // supplies the direction.
                if (shiftDimensionLineItem._elementToDimVec.IsAlmostEqualTo(XYZ.Zero))
                {
                    shiftDimensionLineItem._elementToDimVec = defaultPush;
                }

                // When the offset direction is not defaultPush, the gap is added so the dimension
                // crosses to the defaultPush side of the target.
                if (!shiftDimensionLineItem._elementToDimVec.IsAlmostEqualTo(defaultPush))
                {
                    shiftDimensionLineItem._distanceToShift = shiftDimensionLineItem._realOffset + (shiftDimensionLineItem._neededOffset * viewScale);
                }

                // A positive distance moves the dimension back toward the target. Otherwise it
                // moves away by the absolute value.
                if (shiftDimensionLineItem._distanceToShift > 0)
                {
                    shiftDimensionLineItem._shiftVec = shiftDimensionLineItem._elementToDimVec.Negate() *
                        shiftDimensionLineItem._distanceToShift;
                }

                else
                {
                    shiftDimensionLineItem._shiftVec = shiftDimensionLineItem._elementToDimVec *
                        Math.Abs(shiftDimensionLineItem._distanceToShift);
                }

                return shiftDimensionLineItem;
            }
            return new ShiftDimensionLineItem();

        }

        public static XYZ GetDimensionDirectionVec(Dimension dimension)
        {
            // Unit vector from the point at parameter 0.5 back to the point at parameter 0, so it
            // runs along the line toward its start.
            return dimension.Curve.Evaluate(0, false)
                .Subtract(dimension.Curve.Evaluate(0.5, false)).Normalize();
        }

        public static double GetDimensionSnapDistance(Dimension dimensionToShiftTo)
        {
            try
            {
                if (dimensionToShiftTo != null)
                {
                    return GetDimensionSnapDistance(dimensionToShiftTo.DimensionType);
                }

            }
            catch
            {

            }
            return 0;
        }


        /// <summary>
        /// Returns snap distance parameter of a dimension type
        /// </summary>
        public static double GetDimensionSnapDistance(DimensionType dt)
        {
            try
            {
                // Any failure, including a missing parameter, returns 0.
                Parameter p = ParameterUtils.GetParameter(dt, BuiltInParameter.DIM_SNAP_DISTANCE);
                return p.AsDouble();
            }
            catch
            {

            }
            return 0;
        }

        public static XYZ GetDimensionStartPoint(Dimension dimension)
        {
            // An unbound curve has no end points, so its point at raw parameter 0 is used instead.
            if (dimension.Curve.IsBound)
            {
                return CurveUtils.GetEndPoint(dimension.Curve, 0);
            }
            else
            {
                return dimension.Curve.Evaluate(0, false);
            }

        }

        public static List<DimensionType> GetLinearDimensionTypesInProject(Document doc)
        {

            List<Element> dimTypes = CollectorUtils.GetElementTypesOfClass(doc, typeof(DimensionType));
            List<DimensionType> dims = new List<DimensionType>();
            if (dimTypes != null && dimTypes.Count > 0)
            {
                try
                {
                    // If any collected element is not a DimensionType, the cast throws and the
                    // empty list is returned.
                    dims = dimTypes.Cast<DimensionType>().ToList();
                    // Linear and diameter styles are kept and spot dimension types excluded. The
                    // next filter keeps only types that expose the linear-symbol-visible
                    // parameter.
                    dims = dims.FindAll(x => x != null && (x.StyleType == DimensionStyleType.Linear || x.StyleType == DimensionStyleType.Diameter) && !(x is SpotDimensionType)).ToList();
                    dims = dims.FindAll(x => HasLinearParameterVisible(ParameterUtils.ParametersSet(x))).ToList();
                }
                catch
                {

                }
            }
            return dims;
        }



        public static bool HasLinearParameterVisible(ParameterSet ps)
        {
            try
            {
                foreach (Parameter p in ps)
                {
                    // A parameter whose definition is not an InternalDefinition throws here, and
                    // the method returns false even if a later parameter would match.
                    if ((p.Definition as InternalDefinition).BuiltInParameter == BuiltInParameter.DIM_LINEAR_SYMBOL_VISIBLE)
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
