using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class ParameterUtils
    {
        /// <summary>
        /// The element's parameter of the first name that it has, of names given in several languages
        /// separated by ';'; null when it has none of them.
        /// </summary>
        public static Parameter GetMultiLanguageParameter(this Element element, string names)
        {
            foreach (string name in names.Split(';'))
            {
                Parameter parameter = GetParameter(element, name.Trim());
                if (parameter != null)
                    return parameter;
            }
            return null;
        }

        /// <summary>
        /// The value of the element's built-in parameter as its storage holds it: a double (internal units), an
        /// int, a string or an ElementId; null when the element has no such parameter or it has no value.
        /// </summary>
        public static object GetParameterValue(Element element, BuiltInParameter parameterId)
        {
            Parameter parameter = GetParameter(element, parameterId);
            if (parameter == null || !parameter.HasValue)
                return null;
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return parameter.AsDouble();
                case StorageType.Integer:
                    return parameter.AsInteger();
                case StorageType.String:
                    return parameter.AsString();
                case StorageType.ElementId:
                    return parameter.AsElementId();
            }
            return null;
        }
    }
}
