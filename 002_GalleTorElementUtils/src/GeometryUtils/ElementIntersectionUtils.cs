/*
 * Tests Revit elements for intersection with ElementIntersectsElementFilter, either by filtering a
 * list of beams against one beam or by checking a pair of elements. Any exception gives an empty
 * list or false.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.GeometryUtils
{
    public class ElementIntersectionUtils
    {
        /// <summary>
        /// Builds one filter from the given beam and keeps the members of allBeams that pass it,
        /// returning a new list. A null beam or any exception gives an empty list.
        /// </summary>
        public static List<FamilyInstance> GetBeamsIntersectingBem(Document doc, FamilyInstance beam,
            List<FamilyInstance> allBeams)
        {
            var intersectedBeams = new List<FamilyInstance>();
            try
            {
                if (beam != null)
                {
                    var filter = new ElementIntersectsElementFilter(beam);
                    intersectedBeams = allBeams.FindAll(x => filter.PassesFilter(x));
                }
            }
            catch
            {
            }

            return intersectedBeams;
        }

        /// <summary>
        ///     for example check if beam intersect wall
        ///     from two sides , so if passes filter A-B or b-A
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public static bool CheckIfElementIntersectsElementByElementIntersectionFilter(Element element1,
            Element element2)
        {
            // The filter is tried in both directions because each filter is built from one
            // element's geometry. The second filter is built only when the first test fails.
            var isIntersecting = false;
            try
            {
                var filter1 = new ElementIntersectsElementFilter(element1);
                if (filter1.PassesFilter(element2))
                    isIntersecting = true;
                else
                {
                    var filter2 = new ElementIntersectsElementFilter(element2);
                    if (filter2.PassesFilter(element1))
                        isIntersecting = true;
                }
            }
            catch
            {
                isIntersecting = false;
            }

            return isIntersecting;
        }
    }
}
