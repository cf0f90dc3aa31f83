/*
 * Builds the fixed set of extra parameters each SMConfig offers beside the elements' own; each
 * field holds one SMParameter made once in the constructor. Most are computed values made through
 * Calculated, with one type for both storage and display. The mark and the two structural enums
 * are built directly, and the enums store integers but display strings. SMConfig draws on this set
 * when it lists what can group, number, sort or appear in a mark. It does not serialize the set,
 * so every configuration, one read back from XML included, gets a fresh copy from this
 * constructor.
 */
using System;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    /// <summary>
    /// The parameters Sort &amp; Mark offers besides the elements' own: the mark it writes, the numbers it
    /// computes, the structural enums and the values read from the model (room, level, position, host).
    /// The computed ones exist for every element; the others are confirmed by SMParameterAnalizer.
    /// </summary>
    [Serializable]
    public class SMPredefinedParameters
    {
        /// <summary>
        /// SMConfig's category constructor replaces the default internal name with the parameter
        /// name it is given.
        /// </summary>
        public SMParameter ParameterSortMark;
        /// <summary>
        /// A new configuration's default mark is this number alone, and it always comes first among
        /// the parameters offered for a mark.
        /// </summary>
        public SMParameter ParameterSortMarkNumber;
        /// <summary>
        /// Offered for the mark only while sub-numbering is enabled.
        /// </summary>
        public SMParameter ParameterSortMarkSubNumber;

        /// <summary>
        /// These two are what GetBuildInParameters returns. An enum mark applies to one of them
        /// only while enums are on and Enums holds its ID.
        /// </summary>
        public SMParameter ParameterStructuralMaterialType;
        public SMParameter ParameterStructuralUsage;

        public SMParameter ParameterRoomNumber;
        public SMParameter ParameterRoomName;
        public SMParameter ParameterRoomId;
        public SMParameter ParameterFromRoomNumber;
        public SMParameter ParameterFromRoomName;
        public SMParameter ParameterToRoomNumber;
        public SMParameter ParameterToRoomName;

        /// <summary>
        /// The six positions are offered for sorting only, not for grouping or numbering.
        /// ByModelLines joins them only after sorting by lines is switched on.
        /// </summary>
        public SMParameter ParameterPositionX;
        public SMParameter ParameterPositionY;
        public SMParameter ParameterPositionZ;
        public SMParameter ParameterPositionMinusX;
        public SMParameter ParameterPositionMinusY;
        public SMParameter ParameterPositionMinusZ;
        public SMParameter ParameterByModelLines;

        /// <summary>
        /// The host level and the three level values are offered for grouping, and from there for
        /// numbering, sorting and marks too.
        /// </summary>
        public SMParameter ParameterHostLevel;
        public SMParameter ParameterLevelName;
        public SMParameter ParameterLevelNumber;
        public SMParameter ParameterLevelElevation;
        /// <summary>
        /// Offered from numbering onwards. A new configuration numbers by it, so each element gets
        /// a number of its own.
        /// </summary>
        public SMParameter ParameterElementUniqueId;

        public SMPredefinedParameters()
        {
            // The mark's internal name is the parameter the user writes to; the repository sets it.
            ParameterSortMark = new SMParameter(SMParameter.ParameterType.Parameter, SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.String, SMParameter.ParameterStorageType.String, "Mark", Localization.GetString("SortMark_Parameter_SortMark", "Sort Mark"), false);
            ParameterSortMarkNumber = Calculated(SMParameter.ParameterStorageType.Integer, "BID_SortMark:Number", "SortMark_Parameter_Number", "Number");
            ParameterSortMarkSubNumber = Calculated(SMParameter.ParameterStorageType.Integer, "BID_SortMark:SubNumber", "SortMark_Parameter_SubNumber", "Sub Number");

            // Enum values are stored as integers and shown as their configured marks.
            ParameterStructuralMaterialType = new SMParameter(SMParameter.ParameterType.BuildInParameter, SMParameter.ParameterSource.Family, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.String, "FAMILY_STRUCT_MATERIAL_TYPE", Localization.GetString("SortMark_Parameter_StructuralMaterialType", "Structural Material Type"), false);
            ParameterStructuralUsage = new SMParameter(SMParameter.ParameterType.BuildInParameter, SMParameter.ParameterSource.Instance, SMParameter.ParameterStorageType.Integer, SMParameter.ParameterStorageType.String, "INSTANCE_STRUCT_USAGE_PARAM", Localization.GetString("SortMark_Parameter_StructuralUsage", "Structural Usage"), false);

            // The room values are all strings, the id included, so the toleration never applies to
            // them.
            ParameterRoomNumber = Calculated(SMParameter.ParameterStorageType.String, "BID_Room:Number", "SortMark_Parameter_RoomNumber", "Room Number");
            ParameterRoomName = Calculated(SMParameter.ParameterStorageType.String, "BID_Room:Name", "SortMark_Parameter_RoomName", "Room Name");
            ParameterRoomId = Calculated(SMParameter.ParameterStorageType.String, "BID_Room:Id", "SortMark_Parameter_RoomId", "Room Id");
            ParameterFromRoomNumber = Calculated(SMParameter.ParameterStorageType.String, "BID_FromRoom:Number", "SortMark_Parameter_FromRoomNumber", "From Room: Number");
            ParameterFromRoomName = Calculated(SMParameter.ParameterStorageType.String, "BID_FromRoom:Name", "SortMark_Parameter_FromRoomName", "From Room: Name");
            ParameterToRoomNumber = Calculated(SMParameter.ParameterStorageType.String, "BID_ToRoom:Number", "SortMark_Parameter_ToRoomNumber", "To Room: Number");
            ParameterToRoomName = Calculated(SMParameter.ParameterStorageType.String, "BID_ToRoom:Name", "SortMark_Parameter_ToRoomName", "To Room: Name");

            // CorrectTableData snaps Double sort values like these when a toleration is set. With
            // a toleration of 0.05, the values 1.00, 1.04 and 1.09 become 1.00, 1.00 and 1.09:
            // 1.04 lies within 0.05 of its run's start, and 1.09 does not.
            ParameterPositionX = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:X", "SortMark_Parameter_PositionX", "Position X");
            ParameterPositionY = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:Y", "SortMark_Parameter_PositionY", "Position Y");
            ParameterPositionZ = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:Z", "SortMark_Parameter_PositionZ", "Position Z");
            ParameterPositionMinusX = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:-X", "SortMark_Parameter_PositionMinusX", "Position -X");
            ParameterPositionMinusY = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:-Y", "SortMark_Parameter_PositionMinusY", "Position -Y");
            ParameterPositionMinusZ = Calculated(SMParameter.ParameterStorageType.Double, "BID_Position:-Z", "SortMark_Parameter_PositionMinusZ", "Position -Z");
            // Stored as a double, like the distance that GetPickSortCurvesDataMark computes and
            // rounds to five decimals.
            ParameterByModelLines = Calculated(SMParameter.ParameterStorageType.Double, "BID_ByModelLines", "SortMark_Parameter_ByModelLines", "By Model Lines");

            ParameterHostLevel = Calculated(SMParameter.ParameterStorageType.String, "BID_Host:Level", "SortMark_Parameter_HostLevel", "Host Level");
            ParameterLevelName = Calculated(SMParameter.ParameterStorageType.String, "BID_Level:Name", "SortMark_Parameter_LevelName", "Level Name");
            // The level number is an Integer, so unlike the elevation below it, the toleration
            // never snaps it.
            ParameterLevelNumber = Calculated(SMParameter.ParameterStorageType.Integer, "BID_Level:Number", "SortMark_Parameter_LevelNumber", "Level Number");
            ParameterLevelElevation = Calculated(SMParameter.ParameterStorageType.Double, "BID_Level:Elevation", "SortMark_Parameter_LevelElevation", "Level Elevation");
            ParameterElementUniqueId = Calculated(SMParameter.ParameterStorageType.String, "BID_Element:UniqueId", "SortMark_Parameter_ElementUniqueId", "Element Unique Id");
        }

        /// <summary>
        /// A value SMParameterReader works out for every element, so it always exists.
        /// </summary>
        private static SMParameter Calculated(SMParameter.ParameterStorageType storageType, string internalName, string captionKey, string caption)
        {
            // Storage and display types are the same here, so a Double computed value also counts
            // as Double in CorrectTableData's DisplayType test.
            return new SMParameter(SMParameter.ParameterType.Calculated, SMParameter.ParameterSource.Instance, storageType, storageType, internalName, Localization.GetString(captionKey, caption), true);
        }
    }
}
