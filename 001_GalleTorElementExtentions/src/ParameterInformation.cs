using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// The value of a parameter, kept so it can be written back after its element is replaced.
    /// </summary>
    public class ParameterInformation
    {
        private readonly StorageType _storageType;
        private readonly object _value;
        private readonly string _valueString;

        /// <summary>The name of the parameter the value was read from.</summary>
        public string Name { get; }

        public ParameterInformation(Parameter parameter)
        {
            Name = parameter.Definition.Name;
            _storageType = parameter.StorageType;
            _valueString = parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
            switch (_storageType)
            {
                case StorageType.Double: _value = parameter.AsDouble(); break;
                case StorageType.Integer: _value = parameter.AsInteger(); break;
                case StorageType.ElementId: _value = parameter.AsElementId(); break;
                default: _value = parameter.AsString(); break;
            }
        }

        /// <summary>
        /// Writes the kept value into parameter; a text parameter takes the value as text.
        /// </summary>
        public void RestoreParameter(Element element, Parameter parameter)
        {
            if (parameter.StorageType == StorageType.String)
                parameter.Set(_valueString ?? string.Empty);
            else if (parameter.StorageType == _storageType)
            {
                switch (_storageType)
                {
                    case StorageType.Double: parameter.Set((double)_value); break;
                    case StorageType.Integer: parameter.Set((int)_value); break;
                    case StorageType.ElementId: parameter.Set((ElementId)_value); break;
                }
            }
        }

        /// <summary>
        /// The values of the element's own writable parameters of these names; names it lacks are skipped.
        /// </summary>
        public static List<ParameterInformation> SaveParameters(Element element, List<string> parameterNames)
        {
            var result = new List<ParameterInformation>();
            foreach (string name in parameterNames ?? new List<string>())
            {
                Parameter parameter = element.LookupParameter(name);
                if (parameter != null && !parameter.IsReadOnly)
                    result.Add(new ParameterInformation(parameter));
            }
            return result;
        }

        /// <summary>
        /// Writes the kept values back into the element's writable parameters of the same names.
        /// </summary>
        public static void RestoreParameterByName(Element element, List<ParameterInformation> parameters)
        {
            foreach (ParameterInformation information in parameters ?? new List<ParameterInformation>())
            {
                Parameter parameter = element.LookupParameter(information.Name);
                if (parameter != null && !parameter.IsReadOnly)
                    information.RestoreParameter(element, parameter);
            }
        }
    }
}
