using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalleTor.ElementUtils
{
    public static partial class ParameterUtils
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

        /// <summary>The element's parameter of the definition; null when it has none.</summary>
        public static Parameter GetParameter(this Element element, Definition definition)
        {
            foreach (Parameter parameter in element.Parameters)
            {
                if (parameter.Definition != null && parameter.Definition.Name == definition.Name)
                    return parameter;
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

        public static double GetParameterValueAsDoubleNotNullable(this Parameter parameter)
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
        public static string GetParameterValueString(this Parameter parameter, bool api = false)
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

        public static ParameterSet ParametersSet(this Element element)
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
        public static bool SetParameterValue(this Parameter parameter, object value)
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

        /// <summary>The built-in parameter of the element, else of its type; null when neither has it.</summary>
        public static Parameter GetParameter_InstanceOrType(this Element element, BuiltInParameter builtInParameter)
        {
            Parameter parameter = element.get_Parameter(builtInParameter);
            if (parameter == null)
            {
                Element type = element.Document.GetElement(element.GetTypeId());
                parameter = type?.get_Parameter(builtInParameter);
            }
            return parameter;
        }

        public static Parameter GetParameter_InstanceOrType(this Element element, string parameterName)
        {
            bool isInstanceParameter = false;
            return GetParameter_InstanceOrType(element, parameterName, ref isInstanceParameter);
        }

        /// <summary>
        /// Sets the element's parameter of this name as SetParameterValue(Parameter, object) does.
        /// </summary>
        public static bool SetParameterValue(this Element element, string parameterName, object value)
        {
            return SetParameterValue(GetParameter(element, parameterName), value);
        }

        /// <summary>
        /// Sets a yes/no parameter of the element; false when it lacks the parameter or the
        /// parameter is read-only.
        /// </summary>
        public static bool SetParameterValue(this Element element, BuiltInParameter parameterId, bool value)
        {
            Parameter parameter = GetParameter(element, parameterId);
            if (parameter == null || parameter.IsReadOnly)
                return false;
            return parameter.Set(value ? 1 : 0);
        }

        public static bool IsParameterValid(Parameter parameter)
        {
            return parameter != null && parameter.Definition != null;
        }

        /// <summary>
        /// True when one of the names is, for one of the elements, a parameter of its type rather than
        /// of the element itself.
        /// </summary>
        public static bool ContainsTypeParameter(List<string> parameterNames, List<Element> elements)
        {
            foreach (Element element in elements)
            {
                foreach (string parameterName in parameterNames)
                {
                    bool isInstanceParameter = false;
                    if (GetParameter_InstanceOrType(element, parameterName, ref isInstanceParameter) != null && !isInstanceParameter)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the value as the user writes it: a number in the project's display units, optionally
        /// with a unit symbol (for example 1200 or 1.2 m), a yes/no as true, false, yes, no, 1 or 0, text as
        /// it is. False when the parameter is missing, read-only, an id, or the value cannot be read.
        /// </summary>
        public static bool SetParameterValueNonApi(Document document, Parameter parameter, object value)
        {
            if (parameter == null || parameter.IsReadOnly)
                return false;
            string text = value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture).Trim();
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.Set(text);
                case StorageType.Double:
                    double number;
                    UnitType unitType = parameter.Definition.UnitType;
                    if (!UnitFormatUtils.TryParse(document.GetUnits(), unitType, text, out number))
                    {
                        if (!text.TryParse(out number))
                            return false;
                        number = UnitUtils.ConvertToInternalUnits(number, document.GetUnits().GetFormatOptions(unitType).DisplayUnits);
                    }
                    return parameter.Set(number);
                case StorageType.Integer:
                    int integer;
                    if (value is bool yes)
                        integer = yes ? 1 : 0;
                    else if (text.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase) || text.Equals("Yes", StringComparison.OrdinalIgnoreCase))
                        integer = 1;
                    else if (text.Equals(bool.FalseString, StringComparison.OrdinalIgnoreCase) || text.Equals("No", StringComparison.OrdinalIgnoreCase))
                        integer = 0;
                    else if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out integer))
                        return false;
                    return parameter.Set(integer);
            }
            return false;
        }

        /// <summary>
        /// Copies the value of the source element's parameter (its own, else its type's) into the
        /// element's parameter of parameterName (its own, else its type's). The same storage copies the
        /// value as it is, another storage takes the source's value as Revit shows it. False when
        /// either parameter is missing or the target does not take the value.
        /// </summary>
        public static bool CopyParameterInstanceOrType(Element element, string parameterName, Element sourceElement, string sourceParameterName)
        {
            Parameter target = GetParameter_InstanceOrType(element, parameterName);
            Parameter source = GetParameter_InstanceOrType(sourceElement, sourceParameterName);
            if (target == null || source == null || target.IsReadOnly)
                return false;
            if (target.StorageType != source.StorageType)
                return SetParameterValueNonApi(element.Document, target, GetParameterValueString(source, false));
            switch (source.StorageType)
            {
                case StorageType.Double:
                    return target.Set(source.AsDouble());
                case StorageType.Integer:
                    return target.Set(source.AsInteger());
                case StorageType.ElementId:
                    return target.Set(source.AsElementId());
                default:
                    return target.Set(source.AsString());
            }
        }

        /// <summary>
        /// Copies, on the one element, the value of sourceParameterName into parameterName.
        /// </summary>
        public static bool CopyParameterInstanceOrType(Element element, string sourceParameterName, string parameterName)
        {
            return CopyParameterInstanceOrType(element, parameterName, element, sourceParameterName);
        }

        /// <summary>
        /// The integer value of the built-in parameter; the default when the element lacks it or it holds no
        /// integer.
        /// </summary>
        public static int GetParameterValueAsInteger(this Element element, BuiltInParameter builtInParameter, int defaultValue)
        {
            Parameter parameter = element != null ? element.get_Parameter(builtInParameter) : null;
            if (parameter == null || parameter.StorageType != StorageType.Integer)
                return defaultValue;
            return parameter.AsInteger();
        }

        /// <summary>The value of the element's built-in parameter as Revit shows it; empty when it has none.</summary>
        public static string GetParameterValueString(this Element element, BuiltInParameter builtInParameter)
        {
            return GetParameterValueString(element.get_Parameter(builtInParameter));
        }

        /// <summary>The value of a number parameter; null for no parameter or one that holds no number.</summary>
        public static double? GetParameterValueAsDoubleNullable(Parameter parameter)
        {
            if (parameter == null || parameter.StorageType != StorageType.Double)
                return null;
            return parameter.AsDouble();
        }
    }
}
