namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Why a clash pair gets no opening.
    /// </summary>
    public enum ExcludeReason
    {
        None,
        NotExcluded,
        Unknown,
        UnexpectedException,
        ElementNotFound,
        HostElementNotFound,
        CuttingElementNotFound,
        HostElementNotSupportedInHtmlRead,
        CuttingElementNotSupportedInHtmlRead,
        LinledCuttingElementNotSupported,
        NoGeometry,
        NoMappingInfo,
        NotSupportedHost,
        NotSupportedLin,
        NotSupportedCuttingElement,
        NotSupportedOpeningCuttingElement,
        HostIsWallFace,
        HostIsFaceWall,
        IntersectionNotFoundForLocationLine,
        IntersectingCylindrical,
        IntersectingRuledFace,
        IntersectingCutElement_IntersectingRuledFace,
        IntersectingHorizontalHostNotVertical,
        IntersectingHorizontalHost_NotVertical,
        IntersectingHorizontalHost_NoOpeningDetected,
        ParallelToLocationLine,
        OpeeningIsToSmallByConfiguration,
        CutElementOffsetConfigNotFound,
        DoesNotMeetInterferenceRequirements,
        OffsetInterferenceJoinOpeningsSettingsNotFound,
        NoInterferenceSettings,
        Insulation_not_supported,
        Opening_border_have_been_used_in_place_of_intersection_of_opening_with_duct
    }
}
