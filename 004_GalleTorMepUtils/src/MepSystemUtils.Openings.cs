using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace GalleTor.MepUtils
{
    public static partial class MepSystemUtils
    {
        /// <summary>The kind of the pipe's system type (its classification); UndefinedSystemType for others.</summary>
        public static PipeSystemType GetPipeSystemType(Element element)
        {
            Parameter parameter = element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            MEPSystemType systemType = parameter == null ? null : element.Document.GetElement(parameter.AsElementId()) as MEPSystemType;
            PipeSystemType result;
            // The classification is matched to PipeSystemType by enum name. A name PipeSystemType
            // lacks falls back to UndefinedSystemType, as does a missing parameter.
            if (systemType != null && Enum.TryParse(systemType.SystemClassification.ToString(), out result))
                return result;
            return PipeSystemType.UndefinedSystemType;
        }
    }
}
