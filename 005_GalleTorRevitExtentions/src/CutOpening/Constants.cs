/*
 * Holds the shared names, lists and lookups for the cut-opening and damper forms. Column, form,
 * file and menu-command names are fixed strings, while the tree-view captions are fetched from
 * localization once, when the class is first used. The command-order methods put the form's own
 * commands ahead of the list that GlobalConstants supplies. The default-grouping and
 * default-parameter methods build a new collection on every call. The category methods classify
 * the cutting element of an ElementPair by its type or category id, and the resulting
 * ElementCategory then decides which opening shapes are offered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Ac;
using GalleTor.Revit.Extentions.BIDGUI;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Controls;
using Autodesk.Revit.DB.Mechanical;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;

namespace GalleTor.Revit.Extentions.CutOpening
{
    public class Constants
    {
        /// <summary>
        /// Column identifiers for the extra opening columns; AdditionalHtmlOpeningColumns,
        /// AdditionalModelOpeningColumns and ReadOnlyModelOpeningColumns combine them into lists,
        /// so a renamed value changes every list that uses it.
        /// </summary>
        public const string ColumnName_CutOffset= "globalCaptionCutOffset";
        public const string ColumnName_AdditionalTopCutOffset = "globalCaptionAdditionalTopCutOffset";
        public const string ColumnName_AdditionalBottomCutOffset = "globalCaptionAdditionalBottomCutOffset";
        public const string ColumnName_Marking = "globalCaptionMarking";
        public const string ColumnName_ElevationCalculationSystem = "globalElevationCalculationType";
        public const string ColumnName_ElevationCalculationPosition = "globalElevationCalculationPosition";
        public const string ColumnName_CalculatedElevation = "globalCalculatedElevation";
        public const string ColumnName_OpeningShape = "globalCaptionOpeningShape";
        
        /// <summary>
        /// The static fields below are public and not readonly, so any caller can reassign them,
        /// and the new value is seen everywhere for the rest of the session.
        /// </summary>
        public static string CutOpeningXMLVersion = "1.0";
        public static bool ShowOpeninghostByDefault = true;

        /// <summary>
        /// Family names for face openings in M_ and I_ variants, followed by the same names without
        /// a prefix.
        /// </summary>
        public static string M_Rectangular_Face_Opening_RFA = "M_Rectangular Face Opening";
        public static string M_Round_Face_Opening_RFA = "M_Round Face Opening";
        public static string I_Rectangular_Face_Opening_RFA = "I_Rectangular Face Opening";
        public static string I_Round_Face_Opening_RFA = "I_Round Face Opening";

        public static string Rectangular_Face_Opening = "Rectangular Face Opening";
        public static string Round_Face_Opening = "Round Face Opening";

        public static string FormName_ReadElementsModless = "FormHtmlReader";
        public static string FormName_InsertModifyOpenings = "FormInsertModifyOpenings";
        public static string FormName_InsertModifyStructuralOpenings = "FormInsertModifyStructuralOpenings";
        public static string FormName_DampersConfiguration = "FormDampersConfiguration";
        public static string FormName_InsertModifyDampers = "FormInsertModifyDampers";

        /// <summary>
        /// XML file names, one sp_ and one grouping_ file for each of the four forms named above.
        /// </summary>
        public static string File_sp_ParameterInsertModifyOpenings = "sp_InsertModifyOpenings.xml";
        public static string File_grouping_InsertModifyOpenings = "grouping_InsertModifyOpenings.xml";
        public static string File_sp_StructuralOpenings = "sp_StructuralOpenings.xml";
        public static string File_grouping_StructuralOpenings = "grouping_StructuralOpenings.xml";
        public static string File_sp_ParameterDampersConfiguration = "sp_DampersConfiguration.xml";
        public static string File_grouping_DampersConfiguration = "grouping_DampersConfiguration.xml";
        public static string File_sp_ParameterInsertModifyDampers = "sp_InsertModifyDampers.xml";
        public static string File_grouping_InsertModifyDampers = "grouping_InsertModifyDampers.xml";

        /// <summary>
        /// Menu command identifiers used by the command-order methods; the join and unjoin commands
        /// appear only in the non-structural opening order.
        /// </summary>
        public static string menuItemJoinOpenings = "commandJoinOpenings";
        public static string menuItemUnjoinOpenings = "commandUnjoinOpenings";
        public static string menuItemInsertUpdate = "menuItemInsertUpdate";
        public static string menuItemRecheckChanges = "menuItemRecheckChanges";

        public static string ColumnName_PairGuid = "columnPairGuid";

        /// <summary>
        /// Static initializers run once per type, so these captions keep the language that was
        /// active on first use of Constants.
        /// </summary>
        public static string TreeViewElement_Opening = Ac.Mui.Localization.GetString("treeViewElementOpening");
        public static string TreeViewElement_New_Opening = Ac.Mui.Localization.GetString("treeViewElementNewOpening");
        public static string TreeViewElement_New_Window_Opening = Ac.Mui.Localization.GetString("treeViewElementNewWindowOpening");
        public static string TreeViewElement_Damper = Ac.Mui.Localization.GetString("treeViewElementDamper");
        public static string TreeViewElement_New_Damper = Ac.Mui.Localization.GetString("treeViewElementNewDamper");

        /// <summary>
        /// A single shared list: a caller that adds to or removes from it changes it for every
        /// later reader. Apart from ALL_MODEL_MARK, the built-in parameters are given by raw
        /// numeric id.
        /// </summary>
        public static List<BuiltInParameter> ReadElementsPredefinedParameters = new List<BuiltInParameter>() {    
                                                                                BuiltInParameter.ALL_MODEL_MARK,
                                                                                (BuiltInParameter)(-1114240),
                                                                                (BuiltInParameter)(-1140325),
                                                                                (BuiltInParameter)(-1140324),
                                                                                (BuiltInParameter)(-1140333),
                                                                                (BuiltInParameter)(-1001405),
                                                                                (BuiltInParameter)(-1002107),
                                                                                (BuiltInParameter)(-1150431),
                                                                                (BuiltInParameter)(-1150430),
                                                                                (BuiltInParameter)(-1012100),};

        public static string ParameterName_Slope = "Slope";
        public static string ParameterName_Rotate = "Rotate";

        /// <summary>
        /// The result is the insert/modify opening commands followed by whatever GlobalConstants
        /// returns. For example, if the global list is null, the result has just the six entries
        /// from GetInsertModifyOpeningCommandOrder.
        /// </summary>
        public static List<string> GetMainElementCommandsOrderWithElementViewControl()
        {
            List<string> comandsOrder = GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            // A null global order is replaced by an empty list, so the InsertRange below always
            // has a target.
            if (comandsOrder == null) comandsOrder = new List<string>();

            // Inserting at index 0 puts the opening commands, ending with a separator, ahead of
            // all the global commands.
            comandsOrder.InsertRange(0, GetInsertModifyOpeningCommandOrder());

            return comandsOrder;
        }

        /// <summary>
        /// Same as the method above, but the prefix is the structural order: insert/update,
        /// separator, recheck changes, separator.
        /// </summary>
        public static List<string> GetMainElementCommandsOrderForStructuralOpeningsWithElementViewControl()
        {
            List<string> comandsOrder = GlobalConstants.GetMainElementCommandsOrderWithElementViewControl();
            if (comandsOrder == null) comandsOrder = new List<string>();

            comandsOrder.InsertRange(0, GetInsertModifyStructuralOpeningCommandOrder());

            return comandsOrder;
        }

        /// <summary>
        /// The order here is: insert/update, separator, recheck changes, separator. The final
        /// separator divides these commands from any commands appended after them.
        /// </summary>
        public static List<string> GetInsertModifyStructuralOpeningCommandOrder()
        {
            List<string> comandsOrder = new List<string>();

            comandsOrder.Add(menuItemInsertUpdate);

            comandsOrder.Add(GlobalConstants.menuItem_Separator);

            comandsOrder.Add(menuItemRecheckChanges);

            comandsOrder.Add(GlobalConstants.menuItem_Separator);

            return comandsOrder;
        }

        /// <summary>
        /// The order is: agree and undo changes, separator, join and unjoin openings, separator.
        /// That makes six entries, two of which are separators.
        /// </summary>
        public static List<string> GetInsertModifyOpeningCommandOrder()
        {
            List<string> comandsOrder = new List<string>();

            comandsOrder.Add(GlobalConstants.menuItemAgreeWithChanges4TreeView);
            comandsOrder.Add(GlobalConstants.menuItemUndoChanges4TreeView);

            comandsOrder.Add(GlobalConstants.menuItem_Separator);

            comandsOrder.Add(menuItemJoinOpenings);
            comandsOrder.Add(menuItemUnjoinOpenings);

            comandsOrder.Add(GlobalConstants.menuItem_Separator);

            return comandsOrder;
        }

        /// <summary>
        /// Seven columns are returned in display order; shape comes right after cut offset, not in
        /// the order the constants are declared.
        /// </summary>
        public static List<string> AdditionalHtmlOpeningColumns()
        {
            List<string> list = new List<string>();

            list.Add(ColumnName_CutOffset);
            list.Add(ColumnName_OpeningShape);
            list.Add(ColumnName_AdditionalTopCutOffset);
            list.Add(ColumnName_AdditionalBottomCutOffset);
            list.Add(ColumnName_Marking);
            list.Add(ColumnName_ElevationCalculationSystem);
            list.Add(ColumnName_ElevationCalculationPosition);

            return list;
        }

        /// <summary>
        /// Builds on a fresh list from AdditionalHtmlOpeningColumns, so appending here never
        /// changes the HTML list. The model list therefore has eight columns, with calculated
        /// elevation last.
        /// </summary>
        public static List<string> AdditionalModelOpeningColumns()
        {
            List<string> list = AdditionalHtmlOpeningColumns();
            list.Add(ColumnName_CalculatedElevation);
            return list;
        }

        /// <summary>
        /// Shape, elevation system, elevation position and calculated elevation are read-only. Cut
        /// offset, the top and bottom offsets and marking are left out, so they stay editable.
        /// </summary>
        public static List<string> ReadOnlyModelOpeningColumns()
        {
            List<string> list = new List<string>();

            list.Add(ColumnName_OpeningShape);
            list.Add(ColumnName_ElevationCalculationSystem);
            list.Add(ColumnName_ElevationCalculationPosition);
            list.Add(ColumnName_CalculatedElevation);

            return list;
        }
        /// <summary>
        /// One group, "Common", with Category, Level, Family and Type in that order. A new
        /// dictionary is built on each call, so callers may change it freely.
        /// </summary>
        public static Dictionary<string, List<string>> DefaultInitialGrouping()
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            dictionary.Add("Common", new List<string>());
            dictionary["Common"].Add("Category");
            dictionary["Common"].Add("Level");
            dictionary["Common"].Add("Family");
            dictionary["Common"].Add("Type");

            return dictionary;
        }

        /// <summary>
        /// Same keys as DefaultInitialGrouping, but Level comes before Category, so structural
        /// openings are grouped by level first.
        /// </summary>
        public static Dictionary<string, List<string>> DefaultInitialStructuralGrouping()
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            dictionary.Add("Common", new List<string>());
            dictionary["Common"].Add("Level");
            dictionary["Common"].Add("Category");
            dictionary["Common"].Add("Family");
            dictionary["Common"].Add("Type");

            return dictionary;
        }

        /// <summary>
        /// Returns two parameter descriptors, the first with Double storage and the second with
        /// String storage, both placed in the same built-in parameter group.
        /// </summary>
        public static List<ParameterInfo> DefaultInitialOpeningsParameters()
        {
            List<ParameterInfo> parameterInfo = new List<ParameterInfo>();
            ParameterInfo par0 = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1150431)), StorageType.Double);
            par0.ParameterId = -1150431;
            par0.BuiltinParam = (BuiltInParameter)(-1150431);
            par0.ParameterGroup = (BuiltInParameterGroup)(-5000188);

            // If the group label lookup throws, Group stays unset, but the parameter is still
            // added to the list.
            try
            {
                par0.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            }
            catch { }
            parameterInfo.Add(par0);

            // Built the same way as par0, but with String storage and a different built-in
            // parameter id.
            ParameterInfo par1 = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1150430)), StorageType.String);
            par1.ParameterId = -1150430;
            par1.BuiltinParam = (BuiltInParameter)(-1150430);
            par1.ParameterGroup = (BuiltInParameterGroup)(-5000188);
            try
            {
                par1.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            }
            catch { }
            parameterInfo.Add(par1);

            return parameterInfo;
        }

        /// <summary>
        /// Structural openings start with only the mark parameter, as supplied by
        /// ParameterInfo.GetMarkParameterInfo.
        /// </summary>
        public static List<ParameterInfo> DefaultInitialStructuralOpeningsParameters()
        {
            List<ParameterInfo> parameterInfo = new List<ParameterInfo>();
            parameterInfo.Add(ParameterInfo.GetMarkParameterInfo());
            return parameterInfo;
        }

        /// <summary>
        /// A single String parameter. Here the group label is set but ParameterGroup is not, and
        /// the label lookup is not inside a try/catch.
        /// </summary>
        public static List<ParameterInfo> DefaultInitialDampersParameters()
        {
            List<ParameterInfo> parameterInfo = new List<ParameterInfo>();
            ParameterInfo par0 = new ParameterInfo((LabelUtils.GetLabelFor((BuiltInParameter)(-1150434))), StorageType.String);
            par0.ParameterId = -1150434;
            par0.BuiltinParam = (BuiltInParameter)(-1150434);
            par0.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup)(-5000188));
            parameterInfo.Add(par0);

            return parameterInfo;
        }

        /// <summary>
        /// Damper configuration is grouped by Category, Family and Type, with no Level.
        /// </summary>
        public static Dictionary<string, List<string>> DefaultInitialDampersConfigurationGrouping()
        {
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            dictionary.Add("Common", new List<string>());
            dictionary["Common"].Add("Category");
            dictionary["Common"].Add("Family");
            dictionary["Common"].Add("Type");

            return dictionary;
        }

        /// <summary>
        /// One String parameter whose group label comes from PG_CONSTRAINTS rather than from a
        /// numeric group id.
        /// </summary>
        public static List<ParameterInfo> DefaultInitialDampersConfigurationParameters()
        {
            List<ParameterInfo> parameterInfo = new List<ParameterInfo>();
            ParameterInfo par0 = new ParameterInfo(LabelUtils.GetLabelFor((BuiltInParameter)(-1001206)), StorageType.String);
            par0.BuiltinParam = (BuiltInParameter)(-1001206);
            par0.ParameterId = -1001206;
            par0.Group = LabelUtils.GetLabelFor((BuiltInParameterGroup.PG_CONSTRAINTS));
            parameterInfo.Add(par0);
            return parameterInfo;
        }

        /// <summary>
        /// Maps a pipe system type onto the opening categories. For example, Vent gives
        /// PipesSanitary and FireProtectDry gives PipesFireProtection; any value not listed gives
        /// ElementCategory.None.
        /// </summary>
        public static ElementCategory GetElementCategoryEnumByPipingSystemType(Autodesk.Revit.DB.Plumbing.PipeSystemType pipeSystemType)
        {
            switch (pipeSystemType)
            {
                case PipeSystemType.UndefinedSystemType:
                case PipeSystemType.OtherPipe:
                case PipeSystemType.Fitting:
                case PipeSystemType.Global:
                    return ElementCategory.PipesOther;

                case PipeSystemType.SupplyHydronic:
                case PipeSystemType.ReturnHydronic:
                    return ElementCategory.PipesHydronic;

                case PipeSystemType.Sanitary:
                case PipeSystemType.Vent:
                    return ElementCategory.PipesSanitary;

                case PipeSystemType.DomesticHotWater:
                case PipeSystemType.DomesticColdWater:
                    return ElementCategory.PipesPlumbing;

                case PipeSystemType.FireProtectWet:
                case PipeSystemType.FireProtectDry:
                case PipeSystemType.FireProtectPreaction:
                case PipeSystemType.FireProtectOther:
                    return ElementCategory.PipesFireProtection;
            }

            return ElementCategory.None;
        }

        /// <summary>
        /// Classifies the cutting element by its .NET type or, failing that, by its category id.
        /// Pipes are further split by system type and ducts by profile shape. A null element, or
        /// one that matches none of the branches, gives None.
        /// </summary>
        public static ElementCategory GetElementCategoryEnumByPelreLiaCutElement(ElementPair element)
        {
            if (element.CuttingElement.oElement != null)
            {
                // -1 means "category unknown": if reading Category throws, only the type checks
                // below can match.
                int elementCategoryId = -1;
                try
                {
                    elementCategoryId = element.CuttingElement.oElement.Category.Id.IntegerValue;
                }
                catch { }

                // Pipes are classified through their system type, so two pipes can map to
                // different categories.
                if (element.CuttingElement.oElement is Pipe || elementCategoryId == -2008044)
                {
                    Autodesk.Revit.DB.Plumbing.PipeSystemType pipeSystemType = MepSystemUtils.GetPipeSystemType(element.CuttingElement.oElement);

                    return GetElementCategoryEnumByPipingSystemType(pipeSystemType);
                }
                else
                    if (element.CuttingElement.oElement is Duct || elementCategoryId == -2008000)
                    {
                        try
                        {
                            // ProfileShape is cast to ConnectorProfileType. Round, Rectangular and
                            // Oval each map to their own duct category, and any other valid shape
                            // counts as rectangular.
                            ConnectorProfileType shape = (ConnectorProfileType)element.CuttingElement.ProfileShape;
                            if (shape != ConnectorProfileType.Invalid)
                            {
                                switch (shape)
                                {
                                    case ConnectorProfileType.Round:
                                        return ElementCategory.RoundDuct;

                                    case ConnectorProfileType.Rectangular:
                                        return ElementCategory.RectangularDuct;

                                    case ConnectorProfileType.Oval:
                                        return ElementCategory.OvalDuct;

                                    default:
                                        return ElementCategory.RectangularDuct;
                                }
                            }
                        }
                        catch { }

                        // Reached when the profile is Invalid or reading it throws; the pair's
                        // ElementForm decides, with Rectangle giving RectangularDuct and any other
                        // form giving RoundDuct.
                        if (element.ElementForm == OpeningShape.Rectangle)
                        {
                            return ElementCategory.RectangularDuct;
                        }
                        else
                        {
                            return ElementCategory.RoundDuct;
                        }
                    }
                else
                    if (element.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray || elementCategoryId == -2008130)
                    {
                        return ElementCategory.CableTrays;
                    }
                    else
                        if (element.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.Conduit || elementCategoryId == -2008132)
                        {
                            return ElementCategory.Conduits;
                        }
            }

            return ElementCategory.None;
        }

        /// <summary>
        /// Returns a new list each call. Cable trays and every category not listed below allow
        /// Rectangle only. The listed conduit, duct and pipe categories allow Round first, then
        /// Rectangle. For example, PipesSanitary falls to the default and gets only Rectangle.
        /// </summary>
        public static List<OpeningShape> GetAvailableShapesForElementCategory(ElementCategory category)
        {
            try
            {
                switch (category)
                {
                    case ElementCategory.CableTrays:
                        List<OpeningShape> list4 = new List<OpeningShape>();
                        list4.Add(OpeningShape.Rectangle);
                        return list4;

                    case ElementCategory.Conduits:
                    case ElementCategory.Ducts:
                    case ElementCategory.RoundDuct:
                    case ElementCategory.RectangularDuct:
                    case ElementCategory.OvalDuct:
                    case ElementCategory.PipesIn:
                    case ElementCategory.PipesHydronic:
                    case ElementCategory.PipesFireProtection:
                        List<OpeningShape> list = new List<OpeningShape>();
                        list.Add(OpeningShape.Round);
                        list.Add(OpeningShape.Rectangle);
                        return list;

                    default:
                        List<OpeningShape> list3 = new List<OpeningShape>();
                        list3.Add(OpeningShape.Rectangle);
                        return list3;
                }
            }
            catch { }

            // Rectangle-only result, the same as the switch default.
            List<OpeningShape> list1 = new List<OpeningShape>();
            list1.Add(OpeningShape.Rectangle);
            return list1;
        }

        /// <summary>
        /// Four legend entries, each pairing a row color with a localized caption: add, delete,
        /// position change and dimension change. The third argument is always an empty string.
        /// </summary>
        public static List<ColorValue> LegendColorValues()
        {
            List<ColorValue> list = new List<ColorValue>();
            list.Add(new ColorValue(GlobalColorValues.VirtualRowColor, Ac.Mui.Localization.GetString("buttonAdd"), ""));
            list.Add(new ColorValue(GlobalColorValues.Red, Ac.Mui.Localization.GetString("globalCaptionDelete"), ""));
            list.Add(new ColorValue(GlobalColorValues.Changed, Ac.Mui.Localization.GetString("globalCaptionChangePosition"), ""));
            list.Add(new ColorValue(GlobalColorValues.SoftBlue, Ac.Mui.Localization.GetString("globalCaptionChangeDimension"), ""));

            return list;
        }

        /// <summary>
        /// Chooses an opening shape from the connector profile that HangersManager reports. Only
        /// Round gives a round opening; Oval and every other profile give Rectangle.
        /// </summary>
        public static OpeningShape GetMepCurveOpeningShape(Element element)
        {
            ConnectorProfileType shape = MEP.Common.HangersManager.GetShape(element);
            switch (shape)
            {
                case ConnectorProfileType.Round:
                    return OpeningShape.Round;

                case ConnectorProfileType.Rectangular:
                case ConnectorProfileType.Oval:
                    return OpeningShape.Rectangle;

                default:
                    return OpeningShape.Rectangle;
            }
        }
    }
}
