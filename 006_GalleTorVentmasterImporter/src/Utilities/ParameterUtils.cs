/*
 * Helpers for Revit parameters. They find a parameter on an element or else its type, and write a
 * value to a family parameter or a connector parameter by converting it to that parameter's
 * StorageType. They also link a connector parameter to a family parameter.
 */
using Autodesk.Revit.DB;
using System;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class ParameterUtils
    {
        /// <summary>
        /// The parameter of the element, or else of its type; null when neither has it.
        /// </summary>
        public static Parameter GetParameter_InstanceOrType(Element element, string parameterName)
        {
            // Any exception during lookup is swallowed and yields null, the same result as a
            // parameter that is not found.
            try
            {
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter == null)
                {
                    // The type is consulted only when the instance lacks the name, so an instance
                    // parameter wins over a type parameter of the same name.
                    Element type = ElementInfoUtils.GetObjectTypeAsElement(element);
                    if (type != null)
                        parameter = type.LookupParameter(parameterName);
                }
                return parameter;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Sets the family parameter of the current type; a parameter the family lacks is skipped.
        /// </summary>
        public static void SetParameterValue(FamilyManager familyManager, string parameterName, object value)
        {
            FamilyParameter familyParameter = familyManager.get_Parameter(parameterName);
            // A null value is ignored rather than clearing the parameter.
            if (familyParameter == null || value == null)
                return;

            // Convert turns the string "2.5" into 2.5 for a Double, using the current culture, and
            // 2.6 into 3 for an Integer, since ToInt32 rounds. ElementId storage is left
            // untouched.
            switch (familyParameter.StorageType)
            {
                case StorageType.Double:
                    familyManager.Set(familyParameter, Convert.ToDouble(value));
                    break;
                case StorageType.Integer:
                    familyManager.Set(familyParameter, Convert.ToInt32(value));
                    break;
                case StorageType.String:
                    familyManager.Set(familyParameter, value.ToString());
                    break;
            }
        }

        public static void SetParameterValue(ConnectorElement connector, BuiltInParameter parameterId, object value)
        {
            Parameter parameter = connector == null ? null : connector.get_Parameter(parameterId);
            // A null connector, a missing or read-only parameter, or a null value all return
            // without writing or raising an error.
            if (parameter == null || parameter.IsReadOnly || value == null)
                return;

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    parameter.Set(Convert.ToDouble(value));
                    break;
                case StorageType.Integer:
                    parameter.Set(Convert.ToInt32(value));
                    break;
                case StorageType.String:
                    parameter.Set(value.ToString());
                    break;
            }
        }

        public static void AssociateFamilyParameter(FamilyManager familyManager, string parameterName, ConnectorElement connector, BuiltInParameter parameterId)
        {
            FamilyParameter familyParameter = familyManager.get_Parameter(parameterName);
            Parameter parameter = connector == null ? null : connector.get_Parameter(parameterId);
            // When either side is missing, nothing is associated and no error is raised.
            if (familyParameter != null && parameter != null)
                familyManager.AssociateElementParameterToFamilyParameter(parameter, familyParameter);
        }
    }
}
