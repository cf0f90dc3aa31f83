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

        public ParameterInformation(Parameter parameter)
        {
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
    }
}
