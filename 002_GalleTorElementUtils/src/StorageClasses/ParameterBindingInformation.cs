using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>A binding of the document's parameters with the definition it binds.</summary>
    public class ParameterBindingInformation
    {
        public Binding BindingType;
        public Definition DefinitionInfo;

        public ParameterBindingInformation(Binding binding, Definition definition)
        {
            BindingType = binding;
            DefinitionInfo = definition;
        }
    }
}
