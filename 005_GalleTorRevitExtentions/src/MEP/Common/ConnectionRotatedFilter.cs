/*
 * Decides which elements a user may pick when working with rotated MEP connections. It accepts MEP
 * curves other than duct linings and generic models that have a location curve. Other elements
 * pass if they carry an angle-typed connection-rotated parameter, found on the instance or the
 * type. When that parameter check is turned off, only structural connections can pass, through the
 * smart-hanger test. References are always rejected, and any exception is logged and counts as
 * rejection.
 */
namespace GalleTor.Revit.Extentions.MEP.Common
{
    using GalleTor.DebugUtilities;
    using GalleTor.ElementUtils;
    using GalleTor.ElementUtils.GeometryUtils;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;
    using System;
    public class ConnectionRotatedFilter : ISelectionFilter
    {
        protected BuiltInCategory[] _allowedCategories;

        protected bool _checkIfElementIsInstance = false;

        /// <summary>
        /// When true, non-curve, non-generic elements are judged only by the angle parameter, and
        /// the structural connection branch is never reached.
        /// </summary>
        private bool _checkConnectionRotatedParameter = true;

        private bool _checkIfIsSmatHanger = true;
        public ConnectionRotatedFilter(bool checkConnectionRotatedParameter = true)
        {
            _checkConnectionRotatedParameter = checkConnectionRotatedParameter;
        }
        public virtual bool AllowElement(Element element)
        {
            try
            {
                if (element is MEPCurve)
                {
                    // Duct linings are MEP curves too, so they are excluded by category here.
                    return element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_DuctLinings;
                }
                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                {
                    // A generic model without a recalculated location curve falls through to
                    // false.
                    if (element.GetLocationCurveCurveRecalculated() != null)
                    {
                        return true;
                    }
                }
                else
                {
                    if (_checkConnectionRotatedParameter)
                    {
                        bool isInstanceParameter = false;
                        var parameter = element.GetParameter_InstanceOrType(HangersManager.ConnectionRotated_ParameterName, ref isInstanceParameter);
                        // A parameter with the matching name but another storage or parameter type
                        // is not enough.
                        if (parameter != null
                            && parameter.StorageType == StorageType.Double
                            && parameter.Definition.ParameterType == ParameterType.Angle)
                        {
                            return true;
                        }
                    }
                    else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructConnections)
                    {
                        if (_checkIfIsSmatHanger)
                        {
                            return IsSmartHanger(element);
                        }
                        else return true;
                    }
                }
            }
            catch (Exception exc) { DebugUtils.WriteLine(" AllowElement(Element element)  ", exc); }
            return false;
        }

        /// <summary>
        /// Treats an element as a smart hanger when it has either the distance-to-wall or the
        /// distance-to-deck parameter.
        /// </summary>
        private bool IsSmartHanger(Element element)
        {
            try
            {
                if (element != null)
                {
                    if (element.GetParameter(HangersManager.DistanceToWall_ParameterName) != null)
                    {
                        return true;
                    }
                    if (element.GetParameter(HangersManager.DistanceToDeck_ParameterName) != null)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            // Always false, so picks that work through references, such as faces or edges, are
            // refused.
            return false;
        }
    }
}
