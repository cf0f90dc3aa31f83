using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using System.Collections.Generic;

namespace GalleTor.MepUtils
{
    /// <summary>
    /// The extension forms of the MEP helpers, each handing on to the static method.
    /// </summary>
    public static class MepExtensions
    {
        public static List<Connector> GetConnectors(this Element element) => ConnectorUtils.GetConnectors(element);
        public static List<Element> GetConnectedElements(this Element element) => ConnectorUtils.GetConnectedElements(element);
        public static List<Element> GetElementsByPointConnectorElement(this Element element) => ConnectorUtils.GetElementsByPointConnectorElement(element);
        public static JunctionType GetPreferredJunctionType(this MEPCurveType mepCurveType) => MepCurveUtils.GetPreferredJunctionType(mepCurveType);
    }

    public static class PartTypeUtils
    {
        /// <summary>
        /// The part type set in the family.
        /// </summary>
        public static PartType GetPartType(Family family)
        {
            Parameter parameter = family == null ? null : family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            return parameter == null ? PartType.Undefined : (PartType)parameter.AsInteger();
        }

        /// <summary>
        /// The part type of a fitting or accessory instance; Undefined for other elements.
        /// </summary>
        public static PartType GetPartType(Element element)
        {
            FamilyInstance instance = element as FamilyInstance;
            if (instance == null)
                return PartType.Undefined;
            MechanicalFitting fitting = instance.MEPModel as MechanicalFitting;
            return fitting != null ? fitting.PartType : GetPartType(instance.Symbol.Family);
        }
    }

    public static partial class MepSystemUtils
    {
        public static ElementId GetSystemTypeId(Pipe pipe)
        {
            Parameter parameter = pipe.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            return parameter == null ? ElementId.InvalidElementId : parameter.AsElementId();
        }
    }
}
