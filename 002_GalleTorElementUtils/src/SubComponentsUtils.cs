using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public static class SubComponentsUtils
    {
        /// <summary>The instances nested in the instance; null when it has none.</summary>
        public static List<Element> GetSubComponents(FamilyInstance familyInstance)
        {
            List<Element> subComponents = familyInstance.GetSubComponents().Select(id => familyInstance.Document.GetElement(id)).Where(e => e != null).ToList();
            return subComponents.Count > 0 ? subComponents : null;
        }

        /// <summary>The topmost instance the instance is nested in; the instance itself when it is not nested.</summary>
        public static FamilyInstance GetSuperComponentFromElement(FamilyInstance familyInstance)
        {
            FamilyInstance superComponent = familyInstance;
            while (superComponent != null && superComponent.SuperComponent is FamilyInstance)
                superComponent = (FamilyInstance)superComponent.SuperComponent;
            return superComponent;
        }

        /// <summary>
        /// Adds the instances nested in the instance, at any depth, that have none nested in them; with
        /// addSuperComponents the instances in between are added too.
        /// </summary>
        public static void GetAllLowestLevelSubcomonents(FamilyInstance familyInstance, ref List<Element> subComponents, bool addSuperComponents)
        {
            foreach (Element subComponent in GetSubComponents(familyInstance) ?? new List<Element>())
            {
                FamilyInstance nested = subComponent as FamilyInstance;
                if (nested != null && GetSubComponents(nested) != null)
                {
                    if (addSuperComponents)
                        subComponents.Add(nested);
                    GetAllLowestLevelSubcomonents(nested, ref subComponents, addSuperComponents);
                }
                else
                    subComponents.Add(subComponent);
            }
        }

        /// <summary>For each element the lowest instances nested in it, or the element itself when nothing is nested in it.</summary>
        public static List<Element> GetAllLowestLevelSubcomonents(List<Element> elements)
        {
            List<Element> result = new List<Element>();
            foreach (Element element in elements)
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                if (familyInstance != null && GetSubComponents(familyInstance) != null)
                    GetAllLowestLevelSubcomonents(familyInstance, ref result, false);
                else
                    result.Add(element);
            }
            return result;
        }

        /// <summary>The panels and the mullions of the curtain grid.</summary>
        public static List<Element> GetAllCurtainGridPanelsAndMullions(Document document, CurtainGrid curtainGrid)
        {
            return curtainGrid.GetPanelIds().Concat(curtainGrid.GetMullionIds()).Select(id => document.GetElement(id)).Where(e => e != null).ToList();
        }
    }
}
