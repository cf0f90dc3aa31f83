/*
 * Gathers shared string constants for file-dialog filters, table column names, parameter names,
 * grouping labels, configuration file names and prefixes, plus four public static lists. The const
 * members are compile-time values, so assemblies that use them embed the text and must be rebuilt
 * to see a change. The lists are ordinary mutable List instances shared by every caller, so adding
 * or removing an entry changes what all other callers see.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System.Reflection;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using GalleTor.MepUtils;
using GalleTor.DebugUtilities;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions
{
    public class GlobalConstantsBid
    {
        /// <summary>
        /// Filters follow the FileDialog.Filter format of description|pattern pairs, with several
        /// patterns in one pair separated by semicolons.
        /// </summary>
        public const string Filter_XML = "XML files (*.xml)|*.xml";
        public const string Filter_TXT = "TXT files (*.txt)|*.txt";
        public const string Filter_XLS = "Excel files (*.xls;*.xlsx;)|*.xls;*xlsx;";
        /// <summary>
        /// Holds three pairs, so a dialog using it offers three entries and FilterIndex runs from 1
        /// to 3. The final * pattern matches any file name.
        /// </summary>
        public const string Filter_HTML_HTM = "HTML|*.html|HTM|*.htm|All Files|*";
        public const string Filter_HTML = "HTML|*.html";
        public const string Filter_DXF = "DXF|*.dxf";

        /// <summary>
        /// Joining two caption parts through it, such as A and B, gives A - B with one space on
        /// each side of the dash.
        /// </summary>
        public const string FormCaptionSeparator = " - ";
        /// <summary>
        /// Relative folder names written with a backslash; the second is nested inside the first.
        /// </summary>
        public const string Folder_MultiConfigurationController2 = @"BEMC01";
        public const string Folder_MultiConfigurationController2_SFS = @"BEMC01\_SFS";
        public const string BidBrowserField_ParameterInfoList = "ParameterInfoList";
        public const string BidBrowserField_ZALTEZAElementHid = "ZALTEZAElementHid";
        /// <summary>
        /// These three share the prefix ZALTEZAElementHID and differ after it, while
        /// BidBrowserField_ZALTEZAElementHid differs from that prefix in letter case.
        /// </summary>
        public const string ZALTEZAElementHIDParameters_ParameterName = "ZALTEZAElementHIDParameters";
        public const string ZALTEZAElementHIDParameters_ReadParameterNames = "ZALTEZAElementHIDReadParameters";
        public const string ZALTEZAElementHID_All_Parameters_ParameterName = "ZALTEZAElementHIDAllParameters";
        public const string FamilyHostingBehavior_ParameterName = "FamilyHostingBehavior";
        public const string Global_Normatives = "Normatives";

        public const string ZALTEZARowVisible_ParameterName = "ZALTEZARowVisible";

        /// <summary>
        /// VIRTUAL_ROW and ColumnName_IS_VIRTUAL_ROW carry the same text, so either one matches the
        /// same column or key.
        /// </summary>
        public const string VIRTUAL_ROW = "IS_VIRTUAL_ROW";

        public const string FullPath_ColumnName = "FullPath";
        public const string Default_Global = "Default";
        /// <summary>
        /// Ends with a dot, so appending a field name such as Level gives the key
        /// AppConfig.InsertElementsSelectedFields.Level.
        /// </summary>
        public const string InsertElementsSelectedFields_Global = "AppConfig.InsertElementsSelectedFields.";
        /// <summary>
        /// Lower-case text. In .NET, bool.ToString() gives True and False, so comparing with these
        /// needs a case-insensitive comparison or a lowered value.
        /// </summary>
        public const string Bool_true = "true";
        public const string Bool_false = "false";
        public const string ColumnName_CategoryElement = "CategoryElement";
        public const string ColumnName_Category = "Category";
        public const string ColumnName_OpeningInfo = "OpeningInfo";

        /// <summary>
        /// The column-name constants below are plain strings, and several contain spaces; a
        /// DataTable RowFilter or column expression would need such names in brackets, as in [Room
        /// Name].
        /// </summary>
        public const string ColumnName_Id = "Id";
        public const string ColumnName_Element = "Element";
        public const string ColumnName_ElementID = "ElementID";

        public const string ColumnName_Host_ID = "Host ID";
        /// <summary>
        /// ColumnName_UNIQUE_ID and ColumnName_UNIQUEIDStatic hold the same text, UNIQUE_ID, while
        /// ColumnName_Unique_ID differs by case and a space.
        /// </summary>
        public const string ColumnName_UNIQUE_ID = "UNIQUE_ID";
        public const string ColumnName_Unique_ID = "Unique ID";
        public const string ColumnName_UNIQUEIDStatic = "UNIQUE_ID";
        public const string ColumnName_PelreLiaHasWHParam = "PelreLiaHasWHParam";
        
        


        public const string ColumnName_COPseudoUID = "COPseudoUID";

        

        public const string ColumnName_Selected = "Selected";
        public const string ColumnName_PelreLiaElementPair = "PelreLiaElementPair";
        public const string ColumnName_PelreLiaCutOut = "PelreLiaCutOut";

        public const string ColumnName_OpeningCutsUID = "OpeningCutsUID";

        public const string ColumnName_Parameter_Name = "Parameter Name";
        public const string ColumnName_Parameter = "Parameter";
        public const string ColumnName_Description = "Description";
        public const string ColumnName_Zone = "Zone";
        public const string ColumnName_GAPDISTANCE = "GAPDISTANCE";

        public const string ColumnName_IS_VIRTUAL_ROW = "IS_VIRTUAL_ROW";
       public const string ColumnName_JoinsToElementID = "JoinsToElementID";

        public const string ColumnName_Compliance = "Compliance";

        public const string ColumnName_Equipment = "Equipment";


        public const string ColumnName_Type = "Type";



        public const string ColumnName_Document = "Document";
        public const string ColumnName_Phase = "Phase";
        public const string ColumnName_Family = "Family";
        public const string ColumnName_Level = "Level";
        public const string ColumnName_Department = "Department";
        public const string ColumnName_Room_Name = "Room Name";
        public const string ColumnName_Room_Number = "Room Number";
        public const string ColumnName_Functionality = "Functionality";
        public const string ColumnName_Host_Category = "Host Category";
        public const string ColumnName_Host_Family = "Host Family";
        public const string ColumnName_Host_Type = "Host Type";
        public const string ColumnName_Host_Mark = "Host Mark";
        public const string ColumnName_Family_Type = "Family Type";

        public const string ColumnName_Host_Type_Description = "Host Type Description";
        public const string ColumnName_Host_Type_FireRating = "Host Type Fire Rating";
        public const string ColumnName_Host_Type_AssemblyCode = "Host Type Assembly Code";
        public const string ColumnName_Host_Type_AssemblyDescription = "Host Type Assembly Description";
        public const string ColumnName_Host_Type_Manufacturer = "Host Type Manufacturer";

        public const string ColumnName_System_Name = "System Name";
        public const string ColumnName_System_Type = "System Type";
        public const string ColumnName_Space_Name = "Space Name";
        public const string ColumnName_Space_Number = "Space Number";
        public const string ColumnName_Zone_Name = "Zone Name";
        public const string ColumnName_Assembly_Category = "Assembly Category";
        public const string ColumnName_Assembly_ID = "Assembly ID";
        public const string ColumnName_Assembly_Mark = "Assembly Mark";
        public const string ColumnName_Group_ID = "Group ID";
        public const string ColumnName_Group_Name = "Group Name";
        public const string ColumnName_Assembly_Family = "Assembly Family";
        public const string ColumnName_Assembly_Type = "Assembly Type";
        public const string ColumnName_BID_Keynote = "BID_Keynote";
        /// <summary>
        /// BID_Keynote and BID_Phase use underscores where most other column names use spaces, so
        /// they must be matched exactly as written.
        /// </summary>
        public const string ColumnName_BID_Phase = "BID_Phase";
        public const string ColumnName_NestLevel = "NestLevel";
        public const string ColumnName_Type_Mark = "Type Mark";
        public const string ColumnName_Host_Type_Mark = "Host Type Mark";
        public const string ColumnName_Host_Keynote = "Host Keynote";
        public const string ColumnName_Host_Comments = "Host Comments";
        /// <summary>
        /// ElementUID, WindowUID and OpeningUID are distinct texts; GroupingParameter_OpeningUID
        /// repeats the OpeningUID text.
        /// </summary>
        public const string ColumnName_ElementUID = "ElementUID";
        public const string ColumnName_WindowUID = "WindowUID";
        public const string ColumnName_OpeningUID = "OpeningUID";
        public const string ColumnName_ChangeTypeWindow = "ChangeTypeWindow";
        public const string ColumnName_globalCaptionParameterGroup = "globalCaptionParameterGroup";

        /// <summary>
        /// The ParameterName constants largely repeat the text of the matching ColumnName constants
        /// (Level appears in both, for example), but they are separate constants, so editing one
        /// does not change the other.
        /// </summary>
        public const string ParameterName_Id = "Id";
        public const string ParameterName_Family = "Family";
        public const string ParameterName_Name = "Name";
        public const string ParameterName_Document = "Document";
        public const string ParameterName_Category = "Category";
        public const string ParameterName_Phase = "Phase";
        public const string ParameterName_Level = "Level";
        public const string ParameterName_Department = "Department";
        public const string ParameterName_Room_Name = "Room Name";
        public const string ParameterName_Room_Number = "Room Number";
        public const string ParameterName_Functionality = "Functionality";
        public const string ParameterName_Host_Category = "Host Category";
        public const string ParameterName_Host_Family = "Host Family";
        public const string ParameterName_Host_Type = "Host Type";
        public const string ParameterName_Host_Mark = "Host Mark";
        public const string ParameterName_Host_ID = "Host ID";
        public const string ParameterName_System_Name = "System Name";
        public const string ParameterName_System_Type = "System Type";
        public const string ParameterName_Space_Name = "Space Name";
        public const string ParameterName_Space_Number = "Space Number";
        public const string ParameterName_Assembly_Category = "Assembly Category";
        public const string ParameterName_Assembly_ID = "Assembly ID";

        public const string ParameterName_Assembly_Mark = "Assembly Mark";
        public const string ParameterName_Assembly_Family = "Assembly Family";
        public const string ParameterName_Assembly_Type = "Assembly Type";
        public const string ParameterName_NestLevel = "NestLevel";
        public const string ParameterName_Type_Mark = "Type Mark";
        public const string ParameterName_Host_Type_Mark = "Host Type Mark";
        public const string ParameterName_Host_Keynote = "Host Keynote";
        public const string ParameterName_Host_Comments = "Host Comments";

        public const string ParameterName_Group_ID = "Group ID";
        public const string ParameterName_Group_Name = "Group Name";

        public const string ParameterName_RES_QUANTITY = "RES_QUANTITY";



        /// <summary>
        /// Names of two Revit family files with the .rfa extension.
        /// </summary>
        public const string File_M_FormulaCheckFamily = "M_FormulaCheckFamily.rfa";
        public const string File_I_FormulaCheckFamily = "I_FormulaCheckFamily.rfa";

        /// <summary>
        /// Like InsertElementsSelectedFields_Global, it ends with a dot, so appended names form
        /// dotted keys.
        /// </summary>
        public const string InsertElementsSelectedForm_Global = "AppConfig.InsertElementsSelectedForm.";
        /// <summary>
        /// Cost and Costs, and Room and Room Number, are distinct strings, so a lookup on one does
        /// not match the other.
        /// </summary>
        public const string GroupingCategory_Architectural = "Architectural";
        public const string GroupingCategory_Common = "Common";
        public const string GroupingCategory_Mechanical = "Mechanical";
        public const string GroupingCategory_Structural = "Structural";
        public const string GroupingCategory_Assembly = "Assembly";
        public const string GroupingCategory_Group = "Group";
        public const string GroupingCategory_Host = "Host";
        public const string GroupingCategory_Cost = "Cost";
        public const string GroupingCategory_Costs = "Costs";
        public const string GroupingCategory_Selected_Parameters = "Selected Parameters";
        public const string GroupingCategory_Space = "Space";
        public const string GroupingCategory_Room = "Room";
        public const string GroupingCategory_RoomNumber = "Room Number";

        /// <summary>
        /// Several of these labels share text with ColumnName constants, such as Level and Space
        /// Name.
        /// </summary>
        public const string GroupingParameter_Level = "Level";
        public const string GroupingParameter_Category = "Category";
        public const string GroupingParameter_Family = "Family";
        public const string GroupingParameter_Type = "Type";
        public const string GroupingParameter_SpaceName = "Space Name";
        public const string GroupingParameter_RoomName = "Room Name";
        public const string GroupingParameter_OpeningUID = "OpeningUID";
        public const string GroupingParameter_DamperUID = "DamperUID";

        /// <summary>
        /// File_sp_Default and File_grouping_Default equal Prefix_sp_ and Prefix_Grouping joined to
        /// File_Default; for example, sp_ plus Default.xml gives sp_Default.xml.
        /// </summary>
        public const string Prefix_TypeNaming_ = "TypeNamingConfiguration__";
        public const string File_TypeNaming_Default = "TypeNamingConfiguration_Default.xml";
        public const string File_sp_Default = "sp_Default.xml";
        public const string File_Default = "Default.xml";
        public const string File_grouping_Default = "grouping_Default.xml";
        
        public const string File_SelectedParameters = "SelectedParameters.xml";
        public const string File_CreateSharedParametersOptionsFile = "CreateSharedParametersSettings.xml";
        /// <summary>
        /// Prefix_SelectedParameters and Prefix_sp_ both hold sp_, so file names built with either
        /// prefix share one pattern.
        /// </summary>
        public const string Prefix_SelectedParameters = "sp_";
        public const string Prefix_sp_ = "sp_";
        public const string Prefix_sg_ = "sg_";
        public const string Prefix_Grouping = "grouping_";
        public const string Prefix_PV_M = "PV_M_";
        public const string Prefix_CCSSpace = "CCSSpace";
        public const string Prefix_CCS = "CCSSpace";
        public const string TreeNode_New_Opening = "New Opening";
        public const string TreeNode_New_Window_Opening = "New Window Opening";
        public const string TreeNode_New_Damper = "New Damper";

        /// <summary>
        /// The static constructor body runs after all static field initializers, so
        /// BidGroupingParameters already holds its 35 entries when these three lists are built. All
        /// of this happens once, before the first access to a static field of the class; reading a
        /// const does not trigger it.
        /// </summary>
        static GlobalConstantsBid()
        {
            // Three negative integer values. A Contains test matches by exact value, and because
            // the list is public and mutable its contents can change at run time.
            ScheduleNoFiltersparameters = new List<int> { -1002051, -1002052, -1002050 };

            // Four one-character separators; splitting a;b on the ; entry gives two items, a and
            // b.
            Acceptable_List_Separators = new List<string>()
                                             {
                                                 ",", ";", ":", "|"
                                         };
            // Thirteen one-character strings, where the literal written with two backslashes is a
            // single backslash. The list includes :, | and ; from the separator list but not the
            // comma, so the comma is the one acceptable separator a name can contain without
            // matching an entry here.
            Invalid_Name_Symbols = new List<string>()
                {
                    "\\", ":", "{", "}","[","]","|",";","<",">","?","'","~"
                };

        }

        /// <summary>
        /// Assigned in the static constructor rather than inline. They are public non-readonly
        /// fields, so callers can also replace a whole list.
        /// </summary>
        public static List<int> ScheduleNoFiltersparameters;
        public static List<string> Acceptable_List_Separators;
        public static List<string> Invalid_Name_Symbols;

        /// <summary>
        /// Thirty-five column names kept in this order, with the const values copied into the list
        /// when the class initializes. Group ID, Group Name, NestLevel, BID_Keynote and BID_Phase
        /// are not in it, so a membership test on those returns false.
        /// </summary>
        public static List<string> BidGroupingParameters = new List<string>
                                                               {
                                                                   ColumnName_Type,
                                                                   ColumnName_Document,
                                                                   ColumnName_Id,
                                                                   ColumnName_Category,
                                                                   ColumnName_Phase,
                                                                   ColumnName_Family,
                                                                   ColumnName_Type_Mark,
                                                                   ColumnName_Level,
                                                                   ColumnName_Department,
                                                                   ColumnName_Room_Name,
                                                                   ColumnName_Room_Number,
                                                                   ColumnName_Functionality,
                                                                   ColumnName_Host_Category,
                                                                   ColumnName_Host_Family,
                                                                   ColumnName_Host_Type,
                                                                   ColumnName_Host_Mark,
                                                                   ColumnName_Host_Type_Mark,
                                                                   ColumnName_Host_Keynote,
                                                                   ColumnName_Host_Comments,
                                                                   ColumnName_Host_ID,
                                                                   ColumnName_Host_Type_Description,
                                                                   ColumnName_Host_Type_FireRating,
                                                                   ColumnName_Host_Type_AssemblyCode,
                                                                   ColumnName_Host_Type_AssemblyDescription,
                                                                   ColumnName_Host_Type_Manufacturer,
                                                                   ColumnName_System_Name,
                                                                   ColumnName_System_Type,
                                                                   ColumnName_Space_Name,
                                                                   ColumnName_Space_Number,
                                                                   ColumnName_Zone_Name,
                                                                   ColumnName_Assembly_Category,
                                                                   ColumnName_Assembly_ID,
                                                                   ColumnName_Assembly_Mark,
                                                                   ColumnName_Assembly_Family, 
																   ColumnName_Assembly_Type																   
                                                                   
                                                               };

    }
}
