using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions
{
    public partial class DocumentContainer
    {
        /// <summary>The element of the project document with this id; null when there is none.</summary>
        public Element GetElement(int id)
        {
            return CurrentProjectDocument.GetElement(new ElementId(id));
        }
    }
}
