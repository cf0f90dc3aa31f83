/*
 * Interference-run contract: each call collects intersecting elements into a by-reference list,
 * using an element-to-space map and a space-to-element-ids map. The sprinkler variant also takes a
 * default radius.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable
{
    public interface  I_InterferenceRun
    {
        void RunInterferenceCheckForSelectedSprinkler(Element element, ref List<Element> intersectingElements, double defaultRadius, Dictionary<int, int> elementSpaceDictionary, Dictionary<int, List<ElementId>> spaceElementsDictionary);

        void RunInterferenceCheckForElement(Element element, ref List<Element> intersectingElements, Dictionary<int, int> elementSpaceDictionary, Dictionary<int, List<ElementId>> spaceElementsDictionary);
    }
}
