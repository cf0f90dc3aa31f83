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
    }
}
