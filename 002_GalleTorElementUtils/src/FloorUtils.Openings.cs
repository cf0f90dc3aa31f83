using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static partial class FloorUtils
    {
        /// <summary>The floor's thickness (its Thickness parameter); 0 when it has none.</summary>
        public static double GetFloorThickness(Floor floor)
        {
            return ParameterUtils.GetParameterValueAsDoubleNotNullable(floor, BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
        }
    }
}
