/*
 * Reasons an item can be excluded, each tagged with a localization key and a fallback caption for
 * display. Values are implicit from 0 with None first, so inserting a member renumbers every later
 * one. NotExcluded and Other close the list.
 */
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    public enum ExcludeCategory
    {
        [Localized("globalCaptptionNone", "None")] None,
        [Localized("globalCaptionRejectedByConfig", "Rejected by configuration")] RejectedByConfiguration,
        [Localized("globalCaptionMissingConfigurations", "Missing configurations")] MissingConfiguration,
        [Localized("globalCaptionNotFoundInModel", "Not found elements")] NotFoundInModel,
        [Localized("globalCaptionInvalidIntersection", "Invalid intersections")] NotSupportedIntersection,
        [Localized("globalCaptionNotSupportedElements", "Not supported elements")] NotSupportedElement,
        [Localized("globalCaptionInvalidReport", "Pairs with errors")] Invalid,
        [Localized("globalCaptionNotExcluded", "Not excluded")] NotExcluded,
        [Localized("globalCaptionOther", "Other")] Other
    }
}
