using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Geometry;

namespace GalleTor.Revit.Extentions.BID.ModifyElementsMenuItems
{
    /// <summary>
    /// The area of elements for a bill of quantities: the area of an element's largest face, which is a wall's
    /// side, a floor's, ceiling's or roof's top and a door's or window's opening.
    /// </summary>
    public class CalculateAreas
    {
        private readonly Document _document;

        public CalculateAreas(UIApplication uiApp)
        {
            _document = uiApp.ActiveUIDocument.Document;
        }

        /// <summary>
        /// Each element of the document with faces and its area in square feet; the others are left out.
        /// </summary>
        public List<ElementAndObject> Calculate(List<Element> elements)
        {
            List<ElementAndObject> result = new List<ElementAndObject>();
            foreach (Element element in elements.Where(e => e != null && e.Document == _document))
            {
                List<Face> faces = SolidUtilities.GetSolids(element).SelectMany(s => s.Faces.Cast<Face>()).ToList();
                if (faces.Count > 0)
                {
                    result.Add(new ElementAndObject(element, faces.Max(f => f.Area)));
                }
            }
            return result;
        }
    }
}
