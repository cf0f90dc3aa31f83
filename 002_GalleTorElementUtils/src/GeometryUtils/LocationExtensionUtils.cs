/*
 * Works with location curves: it computes adjusted curves for generic models and structural
 * framing, copies, relocates and splits curve-based elements, and checks family hosting. The copy,
 * move and split methods change the document, so they must run inside an open transaction.
 * Failures are logged through DebugUtils and give null, except ChangeLocationLine, which only
 * logs.
 */
using System;
using GalleTor.DebugUtilities;
using GalleTor.Geometry;
using Autodesk.Revit.DB;
using Line = Autodesk.Revit.DB.Line;

namespace GalleTor.ElementUtils.GeometryUtils
{
    public static class LocationExtensionUtils
    {
        /// <summary>
        /// For a generic model, both ends are raised by the value of
        /// INSTANCE_FREE_HOST_OFFSET_PARAM. For example, ends at Z 10 and 12 with an offset of 2
        /// become Z 12 and 14. For structural framing, each endpoint is recomputed by
        /// BeamUtils.RecalculateBeamPoint. Other categories get the plain location curve, and a
        /// null category gives null.
        /// </summary>
        public static Curve GetLocationCurveCurveRecalculated(this Element element)
        {
            try
            {
                if (element.Category == null)
                    return null;
                var curve = element.GetLocationCurveCurve();
                // If the offset step throws, control falls through to the category check below. A
                // generic model is not structural framing, so it then gets the unadjusted curve.
                if (element.Category.Id.IntegerValue == GlobalConstantsCategories.GenericModel)
                    try
                    {
                        var elevationAdd = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);

                        var start = curve.GetEndPoint(0);
                        var end = curve.GetEndPoint(1);
                        var elemeceOffsetCurve =
                            LineUtils.NewLineBound(start.GetXYZWithZ(start.Z + elevationAdd),
                                end.GetXYZWithZ(end.Z + elevationAdd));
                        return elemeceOffsetCurve;
                    }
                    catch
                    {
                    }

                if (element.Category.Id.IntegerValue != GlobalConstantsCategories.StructuralFraming) return curve;
                var pt1 = BeamUtils.RecalculateBeamPoint(element, curve.GetEndPoint(0));
                var pt2 = BeamUtils.RecalculateBeamPoint(element, curve.GetEndPoint(1));
                return LineUtils.NewLineBound(pt1, pt2);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetLocationCurveCurveRecalculated(Element element)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Follows the same rules as GetLocationCurveCurveRecalculated, except that framing
        /// endpoints go through RecalculateBeamPointToBottomFace. It is a plain static method
        /// rather than an extension method.
        /// </summary>
        public static Curve GetLocationCurveCurveRecalculatedToBottom(Element element)
        {
            try
            {
                if (element.Category == null)
                    return null;
                var curve = element.GetLocationCurveCurve();
                if (element.Category.Id.IntegerValue == GlobalConstantsCategories.GenericModel)
                    try
                    {
                        var elevationAdd = element.GetParameterValueAsDoubleNotNullable(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);

                        var start = curve.GetEndPoint(0);
                        var end = curve.GetEndPoint(1);
                        var elemeceOffsetCurve =
                            LineUtils.NewLineBound(start.GetXYZWithZ(start.Z + elevationAdd),
                                end.GetXYZWithZ(end.Z + elevationAdd));
                        return elemeceOffsetCurve;
                    }
                    catch
                    {
                    }

                if (element.Category.Id.IntegerValue != GlobalConstantsCategories.StructuralFraming) return curve;
                var pt1 = BeamUtils.RecalculateBeamPointToBottomFace(element, curve.GetEndPoint(0));
                var pt2 = BeamUtils.RecalculateBeamPointToBottomFace(element, curve.GetEndPoint(1));
                return LineUtils.NewLineBound(pt1, pt2);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetLocationCurveCurveRecalculated(Element element)  ", ex);
            }

            return null;
        }


        /// <summary>
        /// The element is copied with a translation of point1 minus its location line's start, and
        /// the copy's location curve is then set to the line from point1 to point2. For example, a
        /// start at (0,0,0) and point1 at (5,0,0) gives a shift of (5,0,0). If the location curve
        /// is not a Line, line is null, the exception is logged, and the method returns null.
        /// </summary>
        public static Element CopyElementOfLocationLine(Element pipe, XYZ point1, XYZ point2)
        {
            try
            {
                Element newELement = null;
                var doc = pipe.Document;
                var line = pipe.GetLocationCurveCurve() as Line;
                var origin = line.GetEndPoint(0);
                var secondOrigin = point1 - origin;
                newELement = pipe.CopyElement(secondOrigin);
                if (newELement != null)
                {
                    var pipe2Curve = newELement.GetLocationCurve();
                    var line2 = LineUtils.NewLineBound(point1, point2);
                    pipe2Curve.Curve = line2;
                }

                doc.RegenerateWithRefreshActiveView();
                return newELement;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" CopyElementOfLocationLine(Element pipe, XYZ point1, XYZ point2)  ", ex);
            }

            return null;
        }

        public static void ChangeLocationLine(Element element, XYZ point1, XYZ point2)
        {
            try
            {
                // If Location is not a LocationCurve, the cast yields null and the assignment
                // throws. That exception is logged, and the element is left unchanged.
                var line = (element.Location as LocationCurve);
                var line2 = LineUtils.NewLineBound(point1, point2);
                line.Curve = line2;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// The split happens only if the point lies within 0.001 of its projection and the
        /// projection is more than 0.001 from both ends. Otherwise the element is untouched and
        /// null is returned. For example, splitting (0,0,0)-(10,0,0) at (4,0,0) shortens the
        /// original to 0-4. It then copies the element shifted by (4,0,0) and sets the copy to
        /// 4-10.
        /// </summary>
        public static Element SplitElement(Element element, XYZ point)
        {
            try
            {
                Element newELement = null;

                var doc = element.Document;

                var curve = element.GetLocationCurveCurve();
                var curveStart = curve.GetEndPoint(0);
                var curveEnd = curve.GetEndPoint(1);
                var proj = curve.GetPointProjected(point);
                if (proj.DistanceTo(point) < 0.001 && proj.DistanceTo(curveStart) > 0.001 &&
                    proj.DistanceTo(curveEnd) > 0.001)
                {
                    var line = element.GetLocationCurveCurve() as Line;
                    var pipeCurve = element.GetLocationCurve();
                    if (line != null)
                    {
                        var line2 = LineUtils.NewLineBound(curveStart, proj);

                        pipeCurve.Curve = line2;

                        // Regenerates after shortening and before copying, so the copy is made
                        // from the updated original.
                        doc.RegenerateDocument();

                        var vector = (line2.GetEndPoint(1) - line2.GetEndPoint(0));
                        newELement = element.CopyElement(vector);
                        if (newELement != null)
                        {
                            var pipe2Curve = newELement.GetLocationCurve();

                            var line3 = LineUtils.NewLineBound(proj, curveEnd);
                            pipe2Curve.Curve = line3;
                        }
                        doc.RegenerateDocument();
                    }
                }

                return newELement;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SplitElement(Element element, XYZ point)  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Only a FamilySymbol whose family has hosting behavior None counts as point-based. Any
        /// other element, a null family, or an exception gives false.
        /// </summary>
        public static bool CheckIfFamilyIsPointBased(Element symbol)
        {
            var isPointBased = false;

            try
            {
                var symbolFamily = symbol as FamilySymbol;
                if (symbolFamily != null)
                    if (symbolFamily.Family != null)
                    {
                        var hostingBehavior = symbolFamily.Family.GetFamilyHostingBehavior();
                        if (hostingBehavior == FamilyHostingBehavior.None)
                            isPointBased = true;
                    }
            }
            catch
            {
            }

            return isPointBased;
        }
    }
}
