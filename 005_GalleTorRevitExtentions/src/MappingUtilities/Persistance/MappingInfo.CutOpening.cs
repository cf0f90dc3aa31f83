using System.Collections.Generic;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.MappingUtilities.Persistance
{
    public partial class MappingInfo
    {
        /// <summary>
        /// Adds to pairsWithoutConfigs each pair whose host has no type for the cutting element's
        /// profile shape, and marks its exclusion reason; pairs with missing parts are skipped, not
        /// reported.
        /// </summary>
        public void CheckElementsForAvailableMapping(List<ElementPair> elementPairs, List<ElementPair> pairsWithoutConfigs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
                {
                    foreach (ElementPair elementPair in elementPairs)
                    {
                        if (elementPair != null && elementPair.CuttingElement != null && elementPair.HostElement != null && elementPair.HostElement.oElement != null)
                        {
                            MappingElementInfo mappedInfoForHost = GetMappedDamperInfoByHostProfileShape(elementPair.HostElement.oElement, elementPair.CuttingElement.ProfileShape);
                            if (mappedInfoForHost == null)
                            {
                                elementPair.ExcludeCategory = ExcludeCategory.MissingConfiguration;
                                elementPair.ExcludeReason = ExcludeReason.NoMappingInfo;
                                pairsWithoutConfigs.Add(elementPair);
                            }

                        }
                    } 
                }
            }
            catch
            { }
        }
    }
}
