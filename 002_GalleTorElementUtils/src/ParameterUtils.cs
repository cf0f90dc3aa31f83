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

        public static Parameter GetParameter(this Element element, string parameterName)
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

        /// <summary>
        /// The element's parameter of this name, else its type's; isInstanceParameter tells which was found.
        /// </summary>
        public static Parameter GetParameter_InstanceOrType(this Element element, string parameterName, ref bool isInstanceParameter)
        {
            Parameter parameter = GetParameter(element, parameterName);
            isInstanceParameter = parameter != null;
            if (parameter == null)
            {
                Element type = element.Document.GetElement(element.GetTypeId());
                if (type != null)
                    parameter = GetParameter(type, parameterName);
            }
            return parameter;
        }

        public static double GetParameterValueAsDoubleNotNullable(Parameter parameter)
        {
            return parameter == null ? 0 : parameter.AsDouble();
        }

        /// <summary>
        /// Sets a number parameter of the element; false when it lacks the parameter or the
        /// parameter is read-only.
        /// </summary>
        public static bool SetParameterValue(this Element element, BuiltInParameter parameterId, double value)
        {
            Parameter parameter = GetParameter(element, parameterId);
            if (parameter == null || parameter.IsReadOnly)
                return false;
            return parameter.Set(value);
        }

        /// <summary>
        /// The value as text: with api, numbers in internal units and ids as numbers; otherwise as
        /// Revit shows them.
        /// </summary>
        public static string GetParameterValueString(Parameter parameter, bool api)
        {
            if (parameter == null)
                return string.Empty;
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.AsString() ?? string.Empty;
                case StorageType.Double:
                    return api ? parameter.AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture) : parameter.AsValueString();
                case StorageType.Integer:
                    return api ? parameter.AsInteger().ToString(System.Globalization.CultureInfo.InvariantCulture) : parameter.AsValueString();
                case StorageType.ElementId:
                    return api ? parameter.AsElementId().IntegerValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : parameter.AsValueString();
            }
            return string.Empty;
        }

        public static bool HasDisplayUnitType(ParameterType parameterType)
        {
            return HelpUtilsForTypeCatalog.HasDisplayUnitType(parameterType);
        }

        /// <summary>
        /// A number parameter whose type is written with a unit.
        /// </summary>
        public static bool HasDisplayUnitType(Parameter parameter)
        {
            return parameter != null && parameter.StorageType == StorageType.Double && HasDisplayUnitType(parameter.Definition.ParameterType);
        }

        /// <summary>
        /// A shared parameter made invisible in its definition file is hidden.
        /// </summary>
        public static bool IsParameterHidden(Definition definition)
        {
            ExternalDefinition externalDefinition = definition as ExternalDefinition;
            return externalDefinition != null && !externalDefinition.Visible;
        }

        public static ParameterSet ParametersSet(Element element)
        {
            return element == null ? null : element.Parameters;
        }

        /// <summary>
        /// The parameter's number, or 0 when the element has no such parameter.
        /// </summary>
        /// <summary>
        /// The number of the element's parameter of this name, else its type's; 0 when neither has it.
        /// </summary>
        public static double GetParameterValueAsDoubleNotNullable(Element element, string parameterName)
        {
            bool isInstanceParameter = false;
            return GetParameterValueAsDoubleNotNullable(GetParameter_InstanceOrType(element, parameterName, ref isInstanceParameter));
        }

        /// <summary>
        /// The element's Mark; null when it has none.
        /// </summary>
        public static string GetMark(Element element)
        {
            return GetParameter(element, BuiltInParameter.ALL_MODEL_MARK)?.AsString();
        }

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
