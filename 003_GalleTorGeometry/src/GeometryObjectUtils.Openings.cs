using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public partial class GeometryObjectUtils
    {
        /// <summary>
        /// The transform of the first geometry instance of the element's geometry (a family instance's placement);
        /// the identity when the geometry has none.
        /// </summary>
        public static Transform GetTransformFromElementGeometry(Application application, Element element)
        {
            GeometryElement geometry = element.get_Geometry(new Options());
            if (geometry != null)
            {
                foreach (GeometryObject obj in geometry)
                {
                    GeometryInstance instance = obj as GeometryInstance;
                    if (instance != null)
                        return instance.Transform;
                }
            }
            return Transform.Identity;
        }
    }
}
