using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// The extension forms of the DocumentUtils, HostObjectUtilities and CompoundStructureLayerUtils
    /// helpers, each handing on to the static method.
    /// </summary>
    public static class ElementUtilsExtensions
    {
        public static GeometryObject GetFaceForOpeningAnalysis(this HostObject hostObject) => HostObjectUtilities.GetFaceForOpeningAnalysis(hostObject);
        public static HostObjAttributes GetHostObjectType(this HostObject host) => CompoundStructureLayerUtils.GetHostObjectType(host);
    }
}
