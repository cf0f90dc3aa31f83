/*
 * Restricts interactive element picking to elements whose category is in a fixed list of roofs,
 * floors, structural foundations, structural framing and CLines. A category filter does the first
 * pass, and two categories then get a further type check. Reference picking is always refused, so
 * only whole elements can be picked.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using GalleTor.ElementUtils.SelectionFilter;
using ElementCategoryFilter = GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter;

namespace GalleTor.Revit.Extentions.MEP.Common
{
    public class HangerAttachesToFilter : ISelectionFilter
    {
        /// <summary>
        /// Handed to the category filter in the constructor. GetCategoryListAsString keeps its own
        /// fixed text, so a change here must be repeated there.
        /// </summary>
        public static BuiltInCategory[] _allowedCategories = new BuiltInCategory[] 
        { 
                BuiltInCategory.OST_Roofs,
                BuiltInCategory.OST_Floors,
                BuiltInCategory.OST_StructuralFoundation,
                BuiltInCategory.OST_StructuralFraming,
                BuiltInCategory.OST_CLines
        };
        ElementCategoryFilter _categoryFilter;

        public HangerAttachesToFilter()
        {
            _categoryFilter = new ElementCategoryFilter(_allowedCategories, false, null);
        }

        public bool AllowElement(Element elem)
        {
            // Any exception thrown while checking is swallowed, and the method falls through to
            // false, so the element simply cannot be picked.
            try
            {
                if (_categoryFilter.AllowElement(elem))
                {
                    // An element in the foundation category passes only if it is a Floor whose
                    // type is a foundation slab. Every other foundation element is refused here.
                    if ((Int32)elem.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_StructuralFoundation)
                    {
                        Floor floor = elem as Floor;
                        if (floor != null && floor.FloorType != null && floor.FloorType.IsFoundationSlab)
                        {
                            return true;
                        }
                        return false;
                    }

                    // In the CLines category only ReferencePlane elements pass. Other elements of
                    // that category are rejected.
                    if ((Int32)elem.Category.Id.IntegerValue == (Int32)BuiltInCategory.OST_CLines)
                    {
                        if (!(elem is ReferencePlane))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
            catch
            {}

            return false;
        }

        /// <summary>
        /// Always false, so picking faces, edges or points through a Reference never succeeds with
        /// this filter.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }

        /// <summary>
        /// Returns fixed text for showing the user which categories can be picked. It is not built
        /// from _allowedCategories.
        /// </summary>
        public string GetCategoryListAsString()
        {
            string strSelectionFilterMessage = "Roofs, Floors, Structural Foundations, Structural Framing, RefrecePlane";
            return strSelectionFilterMessage;
        }
    }
}
