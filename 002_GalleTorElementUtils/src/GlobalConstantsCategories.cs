/*
 * Holds Revit category id values as integers, which LocationExtensionUtils compares with
 * Category.Id.IntegerValue.
 */
namespace GalleTor.ElementUtils
{
    public class GlobalConstantsCategories
    {
        public GlobalConstantsCategories()
        {
        }

        /// <summary>
        /// The fields are static but not readonly, so any code can reassign them.
        /// </summary>
        public static int GenericModel = -2000151;
        public static int Lines = -2000051;

        public static int PipeCurves = -2008044;
        public static int PipeFitting = -2008049;

        public static int Sprinklers = -2008099;
        public static int StructuralFraming = -2001320;


        public static int StructuralConnections = -2009030;
    }
}
