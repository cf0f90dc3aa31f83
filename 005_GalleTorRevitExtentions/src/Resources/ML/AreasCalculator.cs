/*
 * Holds the string-table keys of the room areas tool's labels and messages. Each value is the
 * constant's name prefixed with "AreasCalculator_", and ML.GetString looks up its text through
 * Localization.
 */
namespace GalleTor.Revit.Extentions.Resources.ML
{
    /// <summary>The text keys of the room opening areas and floor levels tool (Calculate.Areas.AreasCalculator).</summary>
    public static class AreasCalculator
    {
        /// <summary>
        /// Label keys for doors and windows and their materials.
        /// </summary>
        public const string labelDoors = "AreasCalculator_labelDoors";
        public const string labelIncluded = "AreasCalculator_labelIncluded";
        public const string labelDoorsMaterials = "AreasCalculator_labelDoorsMaterials";
        public const string labelWindows = "AreasCalculator_labelWindows";
        public const string labelWindowsMaterial = "AreasCalculator_labelWindowsMaterial";
        public const string labelCommonDoorsWindows = "AreasCalculator_labelCommonDoorsWindows";
        /// <summary>
        /// Label keys for room parameters and excluded room names.
        /// </summary>
        public const string labelRoomParameterArea = "AreasCalculator_labelRoomParameterArea";
        public const string labelExcludeRoomsNames = "AreasCalculator_labelExcludeRoomsNames";
        /// <summary>
        /// Label keys for floors, floor altitude parameters and floor materials.
        /// </summary>
        public const string labelFloors = "AreasCalculator_labelFloors";
        public const string labelRoomParameterFloorAltitude = "AreasCalculator_labelRoomParameterFloorAltitude";
        public const string labelRoomParameterFloorAltitudeRough = "AreasCalculator_labelRoomParameterFloorAltitudeRough";
        public const string labelFloorsMaterial = "AreasCalculator_labelFloorsMaterial";
        /// <summary>
        /// Message keys, known only by number.
        /// </summary>
        public const string message001 = "AreasCalculator_message001";
        public const string message003 = "AreasCalculator_message003";
        public const string message004 = "AreasCalculator_message004";
        public const string message005 = "AreasCalculator_message005";
    }
}
