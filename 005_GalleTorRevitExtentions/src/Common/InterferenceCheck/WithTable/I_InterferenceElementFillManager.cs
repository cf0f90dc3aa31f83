/*
 * Contract that fills a by-reference selected element list and element-to-space map from
 * categorised elements and spatial elements, with an optional document.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable
{
    public interface I_InterferenceElementFillManager
    {
        void FillSpatialElementCategoriesList(Dictionary<int, Dictionary<int, List<Element>>>  spatialCategoryElements, Dictionary<int, SpatialElement> spatialElementsDictionary, ref List<Element> selectedElements, ref Dictionary<int, int> elementSpaceDictionary, Document doc = null);
    }
}
