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
        public static Parameter GetParameter(this Element element, BuiltInParameter parameterId)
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

        /// <summary>
        /// Sets the value by the parameter's storage: numbers in internal units (text is read as a
        /// number), text, or an id; false when the parameter is missing, read-only or refuses it.
        /// </summary>
        public static bool SetParameterValue(Parameter parameter, object value)
        {
            if (parameter == null || parameter.IsReadOnly)
                return false;
            try
            {
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                switch (parameter.StorageType)
                {
                    case StorageType.Double:
                        return parameter.Set(value is string text ? double.Parse(text, culture) : Convert.ToDouble(value, culture));
                    case StorageType.Integer:
                        return parameter.Set(value is string number ? int.Parse(number, culture) : (int)Math.Round(Convert.ToDouble(value, culture)));
                    case StorageType.String:
                        return parameter.Set(value == null ? null : Convert.ToString(value, culture));
                    case StorageType.ElementId:
                        return value is ElementId id && parameter.Set(id);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" SetParameterValue(Parameter parameter, object value) ", e);
            }
            return false;
        }

        public static FamilyParameter GetParameter(FamilyManager familyManager, string parameterName)
        {
            return familyManager.get_Parameter(parameterName);
        }

        /// <summary>
        /// A new family parameter; null when the family already has one of that name or refuses it.
        /// </summary>
        public static FamilyParameter AddParameter(FamilyManager familyManager, string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            try
            {
                return familyManager.AddParameter(parameterName, parameterGroup, parameterType, isInstance);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" AddParameter(FamilyManager familyManager, string parameterName, ...) ", e);
            }
            return null;
        }

        /// <summary>
        /// Sets a number of the current family type; an integer parameter takes it rounded.
        /// </summary>
        public static void Set(FamilyManager familyManager, FamilyParameter familyParameter, double value)
        {
            if (familyParameter.StorageType == StorageType.Integer)
                familyManager.Set(familyParameter, (int)Math.Round(value));
            else
                familyManager.Set(familyParameter, value);
        }

        /// <summary>
        /// Sets the value of the current family type from its text: a text parameter takes it as it
        /// is, a number is read in its display unit.
        /// </summary>
        public static void SetValueString(FamilyManager familyManager, FamilyParameter familyParameter, string value)
        {
            if (familyParameter.StorageType == StorageType.String)
                familyManager.Set(familyParameter, value);
            else
                familyManager.SetValueString(familyParameter, value);
        }
    }
}
