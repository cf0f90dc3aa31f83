using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Controls.DataReader
{
    public static class UnitTypeEnumerator
    {
        /// <summary>
        /// The unit type whose display unit a parameter type's values show in; UT_Undefined for
        /// types without one.
        /// </summary>
        public static UnitType GetUnitType(ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Length: return UnitType.UT_Length;
                case ParameterType.Area: return UnitType.UT_Area;
                case ParameterType.Volume: return UnitType.UT_Volume;
                case ParameterType.Angle: return UnitType.UT_Angle;
                case ParameterType.PipeSize: return UnitType.UT_PipeSize;
                case ParameterType.Number: return UnitType.UT_Number;
                default: return UnitType.UT_Undefined;
            }
        }
    }
}
