/*
 * Holds shared string constants for shared-parameter file names, Revit category name filters, a
 * parameter name and spreadsheet column headers, plus a small holder that groups a parameter type
 * with its unit and display unit.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using System.Windows.Controls;

namespace GalleTor.Revit.Extentions.Common.Controls.DataReader
{
    public class RoomSpaceGlobalParameters
    {
        #region Parameters File names for Displaying the Room Parameters
        /// <summary>
        /// These are static fields rather than constants, so assigning one changes the value seen
        /// everywhere in the process.
        /// </summary>
        public static string ProjectSharedParametersFile = "ProjectParametes.txt";
        public static string ProjectSharedParametersGroupName = "GeneralParameter";
        public static string tools4RevitSharedFile = "T4R_SharedParameters.txt";
        #endregion

        #region Mechanic Word filters
        /// <summary>
        /// These strings match the Revit BuiltInCategory names for spaces and rooms; wordOST is the
        /// prefix those names share.
        /// </summary>
        public static string wordMEPSpaces = "OST_MEPSpaces";
        public static string wordRooms = "OST_Rooms";
        public static string wordOST = "OST_"; 
        #endregion

        #region HvacParameters
        public static string parameterName_HVACId = "HVAC ID";
        #endregion
    }

    /// <summary>
    /// Reade the Excelsheet
    /// </summary>
    public class DataReaderGlobalParameters
    {
        public static string columnName_Name = "Name";
        public static string columnName_Type = "Type";
        public static string columnName_Guid = "guid";
        public static string header_ID = "ID";
    }

    /// <summary>
    /// Spreadsheet entry to compare with Revit Parameters
    /// </summary>
    public class DataReaderParameterInfo
    {
        /// <summary>
        /// The fields are typed as object, so any value, null included, is accepted, and readers
        /// must cast them back.
        /// </summary>
        public object parameterType;
        public object unitType;
        public object displayUnitType;

        /// <summary>
        /// Leaves all three fields null until they are set.
        /// </summary>
        public DataReaderParameterInfo() { }

        public DataReaderParameterInfo(object parameterType, object unitType, object displayUnitType)
        {
            this.parameterType = parameterType;
            this.unitType = unitType;
            this.displayUnitType = displayUnitType;
        }
    } 
}
