/*
 * Converts a family to a face-hosted family through FamilyUtils, and does nothing when FamilyUtils
 * reports that the family cannot be converted.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.WallBasedToFaceBased
{
    public class WallBasedToFaceBased
    {
        public static void ConvertToFaceBased(Document document, Family family)
        {
            ElementId famId = family.Id;

            if (FamilyUtils.FamilyCanConvertToFaceHostBased(document, famId))
            {
                FamilyUtils.ConvertFamilyToFaceHostBased(document, famId);
            }
        }
    }
}
