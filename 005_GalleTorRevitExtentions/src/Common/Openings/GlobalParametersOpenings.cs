/*
 * Holds process-wide settings and lookup tables for the openings feature: mode flags, parameter
 * and file names, and sets of Revit BuiltInCategory ids stored as int. Every member is static, so
 * all callers share one copy, and any change to the public fields or to a returned cached set is
 * seen everywhere. GetExcludeReasonMessage turns an ExcludeReason into localized text through
 * Localization.GetString. Host category sets are either fixed fields or, in
 * PredefinedHostCategoriesToCut, built fresh on each call from the IncludeBeamsAndColumns flag and
 * predefinedColumnCategoriesToCut.
 */
using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Ac.Gui;
using Ac.Mui;
using Ac.Products;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    public static class GlobalParametersOpenings
    {
        public static bool PRO = true;
        public static bool LIGHT = false;
        public static bool AppCutLT = false;
        /// <summary>
        /// Read by PredefinedHostCategoriesToCut on each call, so a change affects the next set it
        /// builds but not sets it has already returned.
        /// </summary>
        public static bool IncludeBeamsAndColumns = true;

        /// <summary>
        /// Maps each reason to one localization key and returns the looked-up text; the result is
        /// never null in this method, because unmapped reasons get string.Empty.
        /// </summary>
        public static string GetExcludeReasonMessage(ExcludeReason excludeReason)
        {
            switch (excludeReason)
            {
                case ExcludeReason.NotSupportedLin:
                    return Localization.GetString("messageNotSupportedHost");
                case ExcludeReason.IntersectionNotFoundForLocationLine:
                    return Localization.GetString("messageIntersectionNotFoundForLocationLine");
                case ExcludeReason.IntersectingCylindrical:
                    return Localization.GetString("messageIntersectingCylindrical");
                case ExcludeReason.ParallelToLocationLine:
                    return Localization.GetString("messageParallelToLocationLine");
                case ExcludeReason.HostIsWallFace:
                    return Localization.GetString("messageHostIsFaceWall");
                case ExcludeReason.IntersectingCutElement_IntersectingRuledFace:
                    return Localization.GetString("messageIntersectingIntersectingRuledFace");
                case ExcludeReason.IntersectingHorizontalHost_NotVertical:
                    return Localization.GetString("messageIntersectingHorizontalHostNotVertical");
                case ExcludeReason.OpeeningIsToSmallByConfiguration:
                    return Localization.GetString("messageOpeingIsToSmallByConfiguration");
                case ExcludeReason.NotSupportedOpeningCuttingElement:
                    return Localization.GetString("messageNotSupportedCuttingElement");
                case ExcludeReason.CutElementOffsetConfigNotFound:
                    return Localization.GetString("messageCutElementOffsetConfigNotFound");
                case ExcludeReason.DoesNotMeetInterferenceRequirements:
                    return Localization.GetString("messageDoesNotMeetInterferenceRequirements");
                case ExcludeReason.OffsetInterferenceJoinOpeningsSettingsNotFound:
                    return Localization.GetString("messageOffsetInterferenceJoinOpeningsSettingsNotFound");
                case ExcludeReason.NoInterferenceSettings:
                    return Localization.GetString("messageNoInterferenceSettings");
                case ExcludeReason.ElementNotFound:
                    return Localization.GetString("messageElementNotFound");
                // These reasons, and any value not listed, break out to the string.Empty return at
                // the end, so callers get no message for them.
                case ExcludeReason.None:
                case ExcludeReason.IntersectingHorizontalHost_NoOpeningDetected:
                case ExcludeReason.NoGeometry:
                case ExcludeReason.Insulation_not_supported:
                case ExcludeReason.Opening_border_have_been_used_in_place_of_intersection_of_opening_with_duct:
                    break;
                // Only the localized text is returned; no exception detail is added here.
                case ExcludeReason.UnexpectedException:
                    return Localization.GetString("messageUnexpectedErrorWithErrorMessage");
                default:
                    break;
            }

            return string.Empty;
        }

        public static string File_T4R_Cut_Opening_SharedParameters = "T4R_Cut_Opening_SharedParameters.txt";

        /// <summary>
        /// Each value packs several language variants of one parameter name, separated by
        /// semicolons; the two Additional Cut Offset names that follow hold only a single name
        /// each.
        /// </summary>
        public static string ParameterName_CutOffset = "Cut Offset;Schnittversatz;Odsunięcie Wycięcia;Зазор;컷 옵셋\t";
        public static string ParameterName_Additional_Top_Cut_Offset = "Additional Top Cut Offset";
        public static string ParameterName_Additional_Bottom_Cut_Offset = "Additional Bottom Cut Offset";
        public static string ParameterName_Depth = "Depth;Tiefe;Głębokość;Глубина;깊이";
        public static string ParameterName_Height = "Height;Höhe;Wysokość;Высота;높이";
        public static string ParameterName_Width = "Width;Breite;Szerokość;Ширина;폭";
        public static string ChangeTypeOpeningFiledName = "ChangeTypeOpening";
        public static string ColumnName_DamperInfoWithChanges = "DamperInfoWithChanges";

        //Default names for diameter and sides
        public static string D_ParameterName = Localization.GetString("D_ParameterName");
        /// <summary>
        /// These two names, and D_ParameterName above, are looked up through Localization once,
        /// when the static fields are initialized, so they keep the language that was active at
        /// that moment.
        /// </summary>
        public static string b_ParameterName = Localization.GetString("b_ParameterName");
        public static string h_ParameterName = Localization.GetString("h_ParameterName");

        /// <summary>
        /// Parameter names for insertion date, configuration and user, each a single English name
        /// with no semicolon list.
        /// </summary>
        public static string ParameterName_DateCreated = "Insertion Date";
        public static string ParameterName_ConfigurationName = "Insertion Configuration";
        public static string ParameterName_InsertedBy = "Inserted By";

        /// <summary>
        /// Extra cutting categories for the LIGHT mode; unlike predefinedColumnCategoriesToCut,
        /// this set also includes OST_Columns.
        /// </summary>
        public static HashSet<int> predefinedAdditionalCategoriesCuttingforLIGHT = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_StructuralFraming,//Structural Framing
            (int)BuiltInCategory.OST_StructuralColumns,//Structural Columns
            (int)BuiltInCategory.OST_Columns,//Columns
        };


        #region Category Cutting

        /// <summary>
        /// Backing fields for the two lazily built properties below; both stay null until their
        /// property is first read.
        /// </summary>
        private static HashSet<int> _predefinedCategoriesCutting = null;
        private static HashSet<int> _predefinedCuttingCategoriesWithInsulations = null;

        #region Category Cutting for PRO

        /// <summary>
        /// The same four MEP categories as predefinedCategoriesCutting, plus OST_DuctAccessory.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCuttingWithDuckAccesories = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_CableTray,//Cable Trays
            (int)BuiltInCategory.OST_DuctCurves,//Ducts
            (int)BuiltInCategory.OST_PipeCurves,//Pipes
            (int)BuiltInCategory.OST_Conduit,//Conduits
            (int)BuiltInCategory.OST_DuctAccessory//Duct Accessories

        };
        /// <summary>
        /// Holds only ducts, the single cutting category kept for dampers.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCuttingForDampers = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_DuctCurves//Ducts

        };
        /// <summary>
        /// A fixed list of the four base host categories; PredefinedHostCategoriesToCut starts from
        /// these same four but can add more.
        /// </summary>
        public static List<int> PredefinedHostCategoriesToCutList = new List<int>()
        {
            (int)BuiltInCategory.OST_Floors,
            (int)BuiltInCategory.OST_Roofs,
            (int)BuiltInCategory.OST_Ceilings,
            (int)BuiltInCategory.OST_Walls
        };
        /// <summary>
        /// Only generic models are counted as opening categories.
        /// </summary>
        public static HashSet<int> openingCategories = new HashSet<int>()
            {
                (int)BuiltInCategory.OST_GenericModel,
			};
        /// <summary>
        /// Windows and doors, separate from openingCategories.
        /// </summary>
        public static HashSet<int> StructuralOpeningCategories = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_Windows,
            (int)BuiltInCategory.OST_Doors,
        };

        /// <summary>
        /// The same duct accessory category that predefinedCategoriesCuttingWithDuckAccesories adds
        /// to the four MEP categories.
        /// </summary>
        public static HashSet<int> DamperCategories = new HashSet<int>()
        {
            (int)BuiltInCategory.OST_DuctAccessory
        };
        #endregion Category Cutting for PRO
        /// <summary>
        /// Built on first read and then cached, so every later read returns the same set instance;
        /// adding to or removing from it changes the result for all callers.
        /// </summary>
        public static HashSet<int> predefinedCategoriesCutting
        {
            get
            {
                if (_predefinedCategoriesCutting == null)
                {
                    _predefinedCategoriesCutting = new HashSet<int>()
                {
                    (int)BuiltInCategory.OST_CableTray,//Cable Trays
                    (int)BuiltInCategory.OST_DuctCurves,//Ducts
                    (int)BuiltInCategory.OST_PipeCurves,//Pipes
                    (int)BuiltInCategory.OST_Conduit//Conduits
                };
                }

                return _predefinedCategoriesCutting;
            }
        }
        /// <summary>
        /// Same lazy caching as predefinedCategoriesCutting; the set holds its four MEP categories
        /// plus duct and pipe insulations, six ids in all.
        /// </summary>
        public static HashSet<int> predefinedCuttingCategoriesWithInsulations
        {
            get
            {
                if (_predefinedCuttingCategoriesWithInsulations == null)
                {
                    _predefinedCuttingCategoriesWithInsulations = new HashSet<int>()
                {
                    (int)BuiltInCategory.OST_CableTray,//Cable Trays
                    (int)BuiltInCategory.OST_DuctCurves,//Ducts
                    (int)BuiltInCategory.OST_PipeCurves,//Pipes
                    (int)BuiltInCategory.OST_Conduit,//Conduits
                    (int)BuiltInCategory.OST_DuctInsulations,
                    (int)BuiltInCategory.OST_PipeInsulations
                };
                }

                return _predefinedCuttingCategoriesWithInsulations;
            }
        }
        /// <summary>
        /// Returns a new set on each call, so callers may change it without affecting others.
        /// Example: with IncludeBeamsAndColumns true it holds floors, roofs, ceilings, walls,
        /// structural framing, structural columns and structural foundation, seven ids; with the
        /// flag false only the first four.
        /// </summary>
        public static HashSet<int> PredefinedHostCategoriesToCut()
        {
            HashSet<int> allHostCategoriesToCut = new HashSet<int>()
                {
                    (int)BuiltInCategory.OST_Floors,
                    (int)BuiltInCategory.OST_Roofs,
                    (int)BuiltInCategory.OST_Ceilings,
                    (int)BuiltInCategory.OST_Walls
                };

            if (GlobalParametersOpenings.IncludeBeamsAndColumns)
            {
                var columnCategoriesToCut = predefinedColumnCategoriesToCut();
                foreach (int columnCategory in columnCategoriesToCut)
                    allHostCategoriesToCut.Add(columnCategory);

                allHostCategoriesToCut.Add((int)BuiltInCategory.OST_StructuralFoundation);
            }

            return allHostCategoriesToCut;
        }
        /// <summary>
        /// Builds a new set on each call with structural framing and structural columns;
        /// OST_Columns is not included here.
        /// </summary>
        public static HashSet<int> predefinedColumnCategoriesToCut()
        {
            HashSet<int> columnCategories = new HashSet<int>()
                {
                    (int)BuiltInCategory.OST_StructuralFraming,
                    (int)BuiltInCategory.OST_StructuralColumns
                };

            return columnCategories;
        }
        /// <summary>
        /// The horizontal subset of the host categories: floors, roofs and ceilings, without walls.
        /// </summary>
        public static HashSet<int> predefinedHorizontalHostCategotries = new HashSet<int>()
            {
                (int)BuiltInCategory.OST_Floors,
                (int)BuiltInCategory.OST_Roofs,
                (int)BuiltInCategory.OST_Ceilings
            };
        #endregion




        /// <summary>
        /// Ten BuiltInParameter values written as raw negative integer ids and cast to the enum; a
        /// C# enum cast does not check that a matching named member exists.
        /// </summary>
        public static List<BuiltInParameter> builtinForReadElements = new List<BuiltInParameter>()
        {
            (BuiltInParameter)(-1001203),
            (BuiltInParameter)(-1114240),
            (BuiltInParameter)(-1140325),
            (BuiltInParameter)(-1140324),
            (BuiltInParameter)(-1140333),
            (BuiltInParameter)(-1001405),
            (BuiltInParameter)(-1002107),
            (BuiltInParameter)(-1150431),
            (BuiltInParameter)(-1150430),
            (BuiltInParameter)(-1012100)

        };



        /// <summary>
        /// Schema name, field name and documentation text used for the cut opening mapping data.
        /// </summary>
        public static string Mapping_SchemaName = "CutOpeningMappingDataSchema";
        public static string Mapping_FieldName = "CutOpeningMappingDataField";
        public static string Mapping_Documentation = "Schema for CutOpening element types mapping";
        /// <summary>
        /// Parsed from its string once, when the class is initialized; Mapping_CodeID below stays a
        /// plain string and is never parsed.
        /// </summary>
        public static Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");
        public static string Mapping_CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";

    }

}
