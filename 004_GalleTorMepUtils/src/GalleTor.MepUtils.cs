/*
 * Turns a family instance about its own location point so that one of its directions lines up with
 * the direction of a related element's straight location curve. The direction comes from the
 * largest group of collinear connectors, or from the facing orientation if no group is found or
 * connector lookup throws. Inner failures are swallowed and outer ones are logged, so callers get
 * no exception.
 */
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace GalleTor.MepUtils
{
    public class TransformUtils
    {
        public static void RotateFamilyInstanceAlongConnectors(ExternalCommandData commandData, Element relatedElement, FamilyInstance familyInstance)
        {
            try
            {
                // A location curve that is not a Line, such as an arc, yields null here and the
                // method does nothing.
                Autodesk.Revit.DB.Line line = LocationUtils.GetLocationCurveCurve(relatedElement) as Line;
                if (line != null)
                {
                    XYZ locationPointPoint = LocationUtils.GetLocationPointPoint(familyInstance);
                    Line horizontalLineFromStartPoint = LineUtils.GetHorizontalLineFromStartPoint(line);
                    XYZ vectorOfCurve = VectorUtils.GetVectorOfCurve(horizontalLineFromStartPoint);
                    XYZ familyInstanceCrossProduct = VectorUtils.GetFamilyInstanceCrossProduct(familyInstance);
                    double num = 0.0;
                    // Records whether a connector direction was found, so the facing orientation
                    // is used only as a fallback.
                    bool flag = false;
                    try
                    {
                        List<List<Connector>> connectorsCollinear = ConnectorUtils.GetConnectorsCollinear(familyInstance);
                        // Picks the group with the most connectors. For groups of sizes 2 and 3,
                        // the group of 3 wins. On a tie, the earlier group is kept because the
                        // ordering is stable.
                        List<Connector> list = (from c in (from item in connectorsCollinear
                                                           select new
                                                           {
                                                               item = item,
                                                               count = item.Count<Connector>()
                                                           })
                                                orderby c.count descending
                                                select c.item).FirstOrDefault<List<Connector>>();
                        if (list != null && list.Count > 0)
                        {
                            flag = true;
                            // AngleOnPlaneTo measures from the curve direction to the connector's
                            // Z axis in the plane normal to the cross-product vector, giving a
                            // value from 0 up to 2π.
                            num = vectorOfCurve.AngleOnPlaneTo(list[0].CoordinateSystem.BasisZ, familyInstanceCrossProduct);
                        }
                    }
                    catch
                    {
                    }
                    if (!flag)
                    {
                        num = vectorOfCurve.AngleOnPlaneTo(familyInstance.FacingOrientation, familyInstanceCrossProduct);
                    }
                    try
                    {
                        // Angles of 0.001 radian or less are treated as already aligned, so no
                        // rotation is made.
                        if (Math.Abs(num) > 0.001)
                        {
                            // Negating the axis makes the rotation run opposite to the measured
                            // angle, which turns the chosen direction back onto the curve
                            // direction.
                            Line axis = LineUtils.NewLineUnbound(locationPointPoint, familyInstanceCrossProduct * -1.0);
                            TransformationUtils.RotateElement(commandData.Application.ActiveUIDocument.Document, familyInstance.Id, axis, num, true);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the two inner try blocks reach this log.
                DebugUtils.WriteLine("  RotateFamilyInstanceAlongConnectors  ", ex);
            }
        }
    }
}
