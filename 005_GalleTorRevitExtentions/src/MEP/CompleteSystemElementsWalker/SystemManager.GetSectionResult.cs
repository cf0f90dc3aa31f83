/*
 * Holds two read-only values of the nested result type: an element id and a double.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.MEP.CompleteSystemElementsWalker
{
    public partial class SystemManager
    {
        private partial class GetSectionResult
        {
            readonly ElementId lastId;
            readonly double sectionDrop;
        }
    }
}
