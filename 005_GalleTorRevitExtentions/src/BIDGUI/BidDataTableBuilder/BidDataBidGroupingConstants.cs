using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder
{
    /// <summary>
    /// The grid's predefined columns that the elements are grouped by (GlobalConstantsBid.BidGroupingParameters),
    /// as read-only text parameters of the group "BID Grouping": the element's own data (common), its room
    /// (architectural), its host, its system and space (mechanical) and its assembly. A column that is a
    /// parameter of the element itself carries the built-in parameter, also as its ParameterId; mlCode is the
    /// key of the column's caption where one exists. Each call gives new objects.
    /// </summary>
    public static class BidDataBidGroupingConstants
    {
        public static List<ParameterInfo> GetBidGroupingCommonParameterInfos()
        {
            // Eight columns. Type_Mark carries no caption key and no built-in parameter.
            return new List<ParameterInfo>
            {
                New(GlobalConstantsBid.ColumnName_Type, "globalCaptionType", BuiltInParameter.ELEM_TYPE_PARAM),
                New(GlobalConstantsBid.ColumnName_Document, "globalCaptionDocument"),
                New(GlobalConstantsBid.ColumnName_Id, "globalCaptionId", BuiltInParameter.ID_PARAM),
                New(GlobalConstantsBid.ColumnName_Category, "globalCaptionCategory"),
                New(GlobalConstantsBid.ColumnName_Phase, "globalCaptionPhase", BuiltInParameter.PHASE_CREATED),
                New(GlobalConstantsBid.ColumnName_Family, "globalCaptionFamily", BuiltInParameter.ELEM_FAMILY_PARAM),
                New(GlobalConstantsBid.ColumnName_Type_Mark, null),
                New(GlobalConstantsBid.ColumnName_Level, "globalCaptionLevel", BuiltInParameter.FAMILY_LEVEL_PARAM)
            };
        }

        public static List<ParameterInfo> GetBidGroupingMechanicalParameterInfos()
        {
            // These five columns come between the host and assembly columns in the full list.
            return new List<ParameterInfo>
            {
                New(GlobalConstantsBid.ColumnName_System_Name, "globalCaptionSystemName", BuiltInParameter.RBS_SYSTEM_NAME_PARAM),
                New(GlobalConstantsBid.ColumnName_System_Type, "globalCaptionSystemType"),
                New(GlobalConstantsBid.ColumnName_Space_Name, "globalCaptionSpaceName"),
                New(GlobalConstantsBid.ColumnName_Space_Number, "globalCaptionSpaceNumber"),
                New(GlobalConstantsBid.ColumnName_Zone_Name, "globalCaptionZoneName")
            };
        }

        /// <summary>
        /// The common columns; with addBidGroupingParameters also the room, host, mechanical and assembly
        /// columns, all in the order of GlobalConstantsBid.BidGroupingParameters.
        /// </summary>
        public static List<ParameterInfo> GetBidGroupingParameterInfos(bool addBidGroupingParameters)
        {
            // A new list each call, so the additions below never change what the common method
            // returns.
            List<ParameterInfo> parameters = GetBidGroupingCommonParameterInfos();
            // false gives the 8 common columns. true gives 8 + 17 room/host + 5 mechanical + 5
            // assembly = 35.
            if (addBidGroupingParameters)
            {
                parameters.Add(New(GlobalConstantsBid.ColumnName_Department, "globalCaptionDepartment"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Room_Name, "globalCaptionRoomName"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Room_Number, "globalCaptionRoomNumber"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Functionality, "globalCaptionFunctionality"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Category, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Family, "globalCaptionHostFamily"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type, "globalCaptionHostType"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Mark, "globalCaptionHostMark"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_Mark, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Keynote, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Comments, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_ID, "globalCaptionHostID"));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_Description, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_FireRating, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_AssemblyCode, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_AssemblyDescription, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Host_Type_Manufacturer, null));
                // Inserted here to keep the order of GlobalConstantsBid.BidGroupingParameters.
                // Moving it changes the column order.
                parameters.AddRange(GetBidGroupingMechanicalParameterInfos());
                parameters.Add(New(GlobalConstantsBid.ColumnName_Assembly_Category, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Assembly_ID, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Assembly_Mark, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Assembly_Family, null));
                parameters.Add(New(GlobalConstantsBid.ColumnName_Assembly_Type, null));
            }
            return parameters;
        }

        /// <summary>The grouping columns, and the BID keynote and phase of the element.</summary>
        public static List<ParameterInfo> GetInfiniBimParameters(bool addBidGroupingParameters)
        {
            // Keynote and phase follow the grouping columns in both cases: 8 + 2 = 10 or 35 + 2 =
            // 37.
            List<ParameterInfo> parameters = GetBidGroupingParameterInfos(addBidGroupingParameters);
            parameters.Add(New(GlobalConstantsBid.ColumnName_BID_Keynote, "globalCaptionBID_Keynote"));
            parameters.Add(New(GlobalConstantsBid.ColumnName_BID_Phase, "globalCaptionBID_Phase"));
            return parameters;
        }

        private static ParameterInfo New(string name, string mlCode, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
        {
            // Every grouping column is a read-only string, whatever the type of the underlying
            // value.
            var parameter = new ParameterInfo(name, StorageType.String, mlCode) { IsReadOnly = true };
            // Without a built-in parameter, BuiltinParam and ParameterId keep ParameterInfo's
            // defaults. Code that resolves a column by ParameterId only finds those with a
            // built-in.
            if (builtInParameter != BuiltInParameter.INVALID)
            {
                parameter.BuiltinParam = builtInParameter;
                // The enum's own integer value, so the id and the built-in always name the same
                // parameter.
                parameter.ParameterId = (int)builtInParameter;
            }
            return parameter;
        }
    }
}
