using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.IFC
{
    public static class IFC_Finder
    {
        /// <summary>
        /// The IFC placeholders of the documents: family instances and direct shapes in the Pipes and Ducts
        /// categories that carry an IFC GUID.
        /// </summary>
        public static List<Element> GetIfcElements(List<Document> documents)
        {
            List<Element> elements = new List<Element>();
            List<BuiltInCategory> categories = new List<BuiltInCategory> { BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_DuctCurves };
            foreach (Document document in documents)
            {
                foreach (Element element in new FilteredElementCollector(document).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType())
                {
                    if (!(element is FamilyInstance || element is DirectShape))
                        continue;
                    Parameter guid = element.get_Parameter(BuiltInParameter.IFC_GUID);
                    if (guid != null && !string.IsNullOrEmpty(guid.AsString()))
                        elements.Add(element);
                }
            }
            return elements;
        }
    }
}
