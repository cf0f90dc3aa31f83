/*
 * Maps ElementChangeType values to localized captions, yes/no change checks, text colors, tree
 * node styles and grid grouping colors for opening and damper results. Each mapping is an
 * independent switch, so a change type can be red in one view and black in another, for example
 * INVALID in GetColor versus GetTreeViewNodeStyle. Damper captions use their own switch and fall
 * back to GetName for any type they do not handle. The two caption sets are filled once, from
 * localization, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalleTor.Revit.Extentions.CutOpening;
using System.Drawing;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// ElementChangeType utilities.
    /// </summary>
    public static class ElementChangeTypeUtils
    {
        /// <summary>
        /// These are the captions GetName returns for Delete, Add, ChangePosition, ChangeDimension,
        /// ChangeForm, ChangeHost, ChangeCutOffset, ChangeInsulationThickness and Unjoin, plus the
        /// literal "INVALID". They are read once, so a later change of language does not update
        /// them.
        /// </summary>
        public static HashSet<string> NodesWithChanges = new HashSet<string>
        {
            Localization.GetString("globalCaptionDelete"),
            Localization.GetString("globalCaptionCreateNew"),
            Localization.GetString("globalCaptionChangePosition"),
            Localization.GetString("globalCaptionChangeDimension"),
            Localization.GetString("globalCaptionChangeShape"),
            Localization.GetString("globalCaptionChangeHost"),
            Localization.GetString("globalCaptionChangeCutOffset"),
            Localization.GetString("globalCaptionChangeInsulThick"),
            Localization.GetString("globalCaptionUnjoin"),
            "INVALID"
        };

        /// <summary>
        /// These match the damper captions for Add and ChangedType, and the shared GetName captions
        /// for ChangePosition and ChangeDimension, plus GetName's general "create new" caption.
        /// </summary>
        public static HashSet<string> NodesWithChangesForDampers = new HashSet<string>
        {
            Localization.GetString("globalCaptionCreateNew"),
            Localization.GetString("globalCaptionCreateNewDamper"),
            Localization.GetString("globalCaptionChangePosition"),
            Localization.GetString("globalCaptionChangeDimension"),
            Localization.GetString("globalCaptionChangedType")
        };

        /// <summary>
        /// Get the name of the changeType value.
        /// </summary>
        /// <param name="changeType">ElementChangeType</param>
        /// <returns>changeType name.</returns>
        public static string GetName(ElementChangeType changeType)
        {
            // NotFound and NotFoundInReadFile share one caption; any type not listed returns its
            // enum name, so ChangedType gives "ChangedType".
            switch (changeType)
            {
                case ElementChangeType.None:
                    return Localization.GetString("globalCaptionCreated");
                case ElementChangeType.Delete:
                    return Localization.GetString("globalCaptionDelete");
                case ElementChangeType.Add:
                    return Localization.GetString("globalCaptionCreateNew");
                case ElementChangeType.ChangePosition:
                    return Localization.GetString("globalCaptionChangePosition");
                case ElementChangeType.ChangeDimension:
                    return Localization.GetString("globalCaptionChangeDimension");
                case ElementChangeType.NotFound:
                case ElementChangeType.NotFoundInReadFile:
                    return Localization.GetString("globalCaptionNotFoundInXml");
                case ElementChangeType.ChangeForm:
                    return Localization.GetString("globalCaptionChangeShape");
                case ElementChangeType.ChangeHost:
                    return Localization.GetString("globalCaptionChangeHost");
                case ElementChangeType.ChangeCutOffset:
                    return Localization.GetString("globalCaptionChangeCutOffset");
                case ElementChangeType.ChangeInsulationThickness:
                    return Localization.GetString("globalCaptionChangeInsulThick");
                case ElementChangeType.Unjoin:
                    return Localization.GetString("globalCaptionUnjoin");
                case ElementChangeType.ChangePositionType:
                    return Localization.GetString("globalCaptionChangePositionAndType");
                case ElementChangeType.ChangePositionSize:
                    return Localization.GetString("globalCaptionChangePositionAndSize");
                case ElementChangeType.DeletedLinkedWindow:
                    return Localization.GetString("globalCaptionLinkedWindowDeleted");
                case ElementChangeType.DeletedLinkedFileInstance:
                    return Localization.GetString("globalCaptionLinkedFileInstanceNotFound");
                default:
                    return changeType + "";
            }
        }

        /// <summary>
        /// Get the name of the changeType value.
        /// </summary>
        /// <param name="changeType">ElementChangeType</param>
        /// <returns>changeType name.</returns>
        public static string GetNameForDamper(ElementChangeType changeType)
        {
            // The damper wording covers these types only; any other value, such as ChangePosition,
            // gets the general caption from GetName.
            switch (changeType)
            {
                case ElementChangeType.INVALID: return Localization.GetString("globalCaptionInvalid");
                case ElementChangeType.None: return Localization.GetString("globalCaptionCreatedDamper");
                case ElementChangeType.ChangedType: return Localization.GetString("globalCaptionChangedType");
                case ElementChangeType.Deleted: return Localization.GetString("globalCaptionDeleted");
                case ElementChangeType.Add: return Localization.GetString("globalCaptionCreateNewDamper");
                case ElementChangeType.NotConnected: return Localization.GetString("globalCaptionNotConnected");
                case ElementChangeType.InvalidChangeType: return Localization.GetString("globalCaptionInvalidChangeType");
                // If the key is missing, the literal text "Changed MEP curves" is used.
                case ElementChangeType.ChangedConnectedElements: return Localization.GetString("globalCaptionChangedConnectedMEPCurves", "Changed MEP curves");
                case ElementChangeType.NotFoundStructuralHost: return Localization.GetString("globalCaptionNotFoundHost");
                default:
                    return GetName(changeType);
            }
        }

        /// <summary>
        /// Method to get change made on damper in string that 
        /// can be shown under "Changes" column.
        /// </summary>
        /// <param name="changes"></param>
        /// <returns></returns>
        internal static string GetNameForDamper(List<ElementChangeType> changes)
        {
            // Builds "Change" followed by comma-separated parts. For example, [ChangedType,
            // ChangePosition] with English captions gives "Change Position, Type," and then
            // "Change Position, Type" after the trailing comma is removed.
            string changeForString = Localization.GetString("globalCaptionChange");
            if (changes.Count > 0)
            {
                // Position is always listed first, whatever its place in the list.
                if (changes.Contains(ElementChangeType.ChangePosition))
                    changeForString = changeForString + " " + Localization.GetString("globalCaptionPosition") + ",";
                // Size and Type are appended in list order, and a duplicate is appended twice;
                // types with no case here, such as Add, add nothing, so [Add] returns just
                // "Change".
                foreach (var changeType in changes)
                {
                    if (changeType != ElementChangeType.ChangePosition)
                    {
                        switch (changeType)
                        {
                            case ElementChangeType.INVALID:
                                // Error states end the loop early and return only their own
                                // caption, dropping any text built so far.
                                return Localization.GetString("globalCaptionInvalid");
                            case ElementChangeType.ChangeDimension:
                                changeForString = changeForString + " " + Localization.GetString("globalCaptionSize") + ",";
                                break;
                            case ElementChangeType.ChangedType:
                                changeForString = changeForString + " " + Localization.GetString("globalCaptionType") + ",";
                                break;
                            case ElementChangeType.NotConnected:
                                return Localization.GetString("globalCaptionNotConnected");
                            case ElementChangeType.InvalidChangeType:
                                return Localization.GetString("globalCaptionInvalidChangeType");
                            case ElementChangeType.NotFoundStructuralHost:
                                return Localization.GetString("globalCaptionNotFoundHost");
                        }
                    }
                }
            }
            else
            {
                // An empty list means the damper was newly created; a null list throws.
                return Localization.GetString("globalCaptionCreatedDamper");
            }
            // Removes only the single comma added after the last part.
            if(changeForString.EndsWith(","))
                changeForString = changeForString.Substring(0,changeForString.Length-1);
            return changeForString;
        }

        /// <summary>
        /// Method to check if the change type is changed change type.
        /// </summary>
        /// <param name="changeType"></param>
        /// <returns></returns>
        public static bool IsChangedChangeType(ElementChangeType changeType)
        {
            try
            {
                // Only INVALID, None and NotFound count as unchanged; every other value, including
                // NotFoundInReadFile and any type added to the enum later, returns true.
                switch (changeType)
                {
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                    case ElementChangeType.NotFound:
                        return false;

                }
                return true;
            }
            catch
            {

            }
            return false;
        }

        //ElementChangeType.Add added to support dampers since when we have joined curves , then add dampers will fail.
        public static bool IsChangedChangeTypeJoined(ElementChangeType changeType)
        {
            try
            {
                // Same as IsChangedChangeType except that Add also counts as unchanged.
                switch (changeType)
                {
                    case ElementChangeType.INVALID:
                    case ElementChangeType.None:
                    case ElementChangeType.NotFound:
                    case ElementChangeType.Add:
                        return false;
                }
                return true;
            }
            catch
            {

            }
            return false;
        }

        public static System.Drawing.Color GetColor(ElementChangeType changeType)
        {
            // None and any unlisted type are black; deletions are red, Add is green, position and
            // unjoin are orange, and size or type changes are blue.
            switch (changeType)
            {
                case ElementChangeType.None:
                    return System.Drawing.Color.Black;
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.DeletedLinkedWindow:
                case ElementChangeType.DeletedLinkedFileInstance:
                    return System.Drawing.Color.Red;
                case ElementChangeType.Add:
                    return System.Drawing.Color.Green;
                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin:
                    return System.Drawing.Color.Orange;
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                    return System.Drawing.Color.Blue;
                default:
                    return System.Drawing.Color.Black;
            }
        }
       
       
        public static GalleTor.Revit.Extentions.CutOpening.TreeViewNodeStyle GetTreeViewNodeStyle(ElementChangeType changeType)
        {
            // A new style is built on each call, so callers can change it without affecting other
            // nodes.
            GalleTor.Revit.Extentions.CutOpening.TreeViewNodeStyle N = new GalleTor.Revit.Extentions.CutOpening.TreeViewNodeStyle();
            switch (changeType)
            {
                // Error states are red here, unlike in GetColor, where INVALID is black.
                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                    N.TextColor = Color.Red;
                    break;
                // Only None is bold.
                case ElementChangeType.None:
                    N.Bold = true;
                    N.TextColor = Color.Black;
                    break;
                case ElementChangeType.Add:
                    N.TextColor = Color.Green;
                    break;
                case ElementChangeType.ChangePosition:
                case ElementChangeType.Unjoin:
                    N.TextColor = Color.Orange;
                    break;
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                    N.TextColor = Color.Blue;
                    break;
            }
            // Types not listed, such as ChangeHost or DeletedLinkedWindow, return the style with
            // its default values.
            return N;
        }
        /// <summary>
        /// DataGridView Grouping color.
        /// </summary>
        /// <param name="changeType"></param>
        /// <returns></returns>
        public static System.Drawing.Color GetDataGridViewGroupingColor(ElementChangeType changeType)
        {
            switch (changeType)
            {
                case ElementChangeType.INVALID:
                case ElementChangeType.Delete:
                case ElementChangeType.Deleted:
                case ElementChangeType.NotConnected:
                case ElementChangeType.InvalidChangeType:
                case ElementChangeType.NotFoundStructuralHost:
                case ElementChangeType.DeletedLinkedWindow:
                case ElementChangeType.DeletedLinkedFileInstance:
                    // Deletions, missing links and error states share the red grouping color.
                    return GlobalColorValues.Red;
                case ElementChangeType.None:
                    return GlobalColorValues.ResultColor;
                case ElementChangeType.Add:
                    return GlobalColorValues.VirtualRowColor;
                case ElementChangeType.ChangePosition:
                    return GlobalColorValues.Changed;
                case ElementChangeType.ChangeDimension:
                case ElementChangeType.ChangedType:
                // ChangeCutOffset is grouped with size and type changes here, while GetColor
                // leaves it black.
                case ElementChangeType.ChangeCutOffset:
                    return GlobalColorValues.SoftBlue;
                default:
                    // Unlisted types, such as Unjoin or ChangeHost, share the color used for Add.
                    return GlobalColorValues.VirtualRowColor;
            }
        }
    }
}
