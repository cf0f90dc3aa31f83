/*
 * Tells a stud from a plate, which joint classification uses to pick the stud side.
 */
namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses
{
    public static class CNCElementTypeUtils
    {
        public static bool IsStud(this CNCElementType memberType)
        {
            // Only STUD_MIDDLE counts as a stud; PLATE gives false.
            return memberType == CNCElementType.STUD_MIDDLE;
        }
    }
}
