using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// What identifies a parameter across elements and sessions: its name, its built-in or
    /// shared identity, its group, type and storage.
    /// </summary>
    public partial class ParameterInfoBase
    {
        protected int _parameterId = -1;

        public string Name { get; set; }
        public BuiltInParameter BuiltinParam { get; set; } = BuiltInParameter.INVALID;
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;
        public ParameterType ParameterType { get; set; } = ParameterType.Invalid;
        public StorageType StorageType { get; set; }
        public bool Instance { get; set; }
        public string SharedGUID { get; set; } = "";
        public string SharedGroupOwner { get; set; }
        public string SharedParametersFilePath { get; set; }
        public string mlCode { get; set; }

        public int ParameterId
        {
            get { return _parameterId; }
            set { _parameterId = value; }
        }

        public bool IsBuiltinParameter
        {
            get { return BuiltinParam != BuiltInParameter.INVALID; }
        }

        /// <summary>The element's parameter as ParameterInfo.GetParameter finds it; null when there is none.</summary>
        public static Parameter GetParameter(Element element, ParameterInfoBase parameterInfo)
        {
            return ParameterInfo.GetParameter(element, parameterInfo as ParameterInfo ?? new ParameterInfo(parameterInfo));
        }
    }
}
