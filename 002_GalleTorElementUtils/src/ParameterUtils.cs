using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System;

namespace GalleTor.ElementUtils
{
    public static class ParameterUtils
    {
        /// <summary>
        /// Null when the element lacks the parameter or on failure.
        /// </summary>
        public static Parameter GetParameter(Element element, BuiltInParameter parameterId)
        {
            try
            {
                return element.get_Parameter(parameterId);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetParameter(Element element, BuiltInParameter parameterId) ", e);
            }
            return null;
        }

        public static Parameter GetParameter(Element element, string parameterName)
        {
            try
            {
                return element.LookupParameter(parameterName);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetParameter(Element element, string parameterName) ", e);
            }
            return null;
        }

        public static ParameterSet ParametersSet(Element element)
        {
            return element == null ? null : element.Parameters;
        }

        /// <summary>
        /// The parameter's number, or 0 when the element has no such parameter.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(this Element element, BuiltInParameter parameterId)
        {
            Parameter parameter = GetParameter(element, parameterId);
            return parameter == null ? 0 : parameter.AsDouble();
        }

        /// <summary>
        /// True for a yes/no parameter that is set; false when the element has no such parameter.
        /// </summary>
        public static bool GetParameterValueAsBooleanNotNullable(this Element element, BuiltInParameter parameterId)
        {
            Parameter parameter = GetParameter(element, parameterId);
            return parameter != null && parameter.AsInteger() != 0;
        }
    }
}
