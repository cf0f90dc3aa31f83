/*
 * Holds the list of mapping entries. Each source entry's mappedTo list names the targets it maps
 * to. Lookups find a source entry by an ElementInfoCS or by a host element's "Family : Type" name,
 * then pick the target whose connector profile type matches. GetFamilySymbolByConfig resolves that
 * target's unique id to a FamilySymbol in a document. CheckElementsForAvailableMapping sorts out
 * element pairs that have no such target. Each lookup swallows exceptions and returns null.
 */
using System.Collections.Generic;
using System.Linq;
using GalleTor.ElementExtentions;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.ElementUtils;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.MappingUtilities.Persistance
{
    public class MappingInfo
    {
        private List<MappingElementInfo> _mappingElementsInfo;

        #region ==== Properties ====
        /// <summary>
        /// The getter creates an empty list on first use or after a null assignment, so callers
        /// reading the property never get null.
        /// </summary>
        public List<MappingElementInfo> MappingElementsInfo
        {
            get
            {
                if (_mappingElementsInfo == null)
                {
                    _mappingElementsInfo = new List<MappingElementInfo>();
                }
                return _mappingElementsInfo;
            }
            set { _mappingElementsInfo = value; }
        }
        #endregion

        #region ==== Constructors ====
        public MappingInfo()
        {
        }
        public MappingInfo(List<MappingElementInfo> mappingElementsInfo)
        {
            MappingElementsInfo = mappingElementsInfo;
        }
        #endregion

        #region ==== Methods ====

        /// <summary>
        /// Returns the mappedTo list of the first entry matching through isEquals. It gives null
        /// when there are no entries, no match, or the match has no targets.
        /// </summary>
        public List<MappingElementInfo> GetInfoForElement(ElementInfoCS elementInfoCS)
        {
            List<MappingElementInfo> infoAfterMapping = null;

            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_mappingElementsInfo))
                {
                    MappingElementInfo mappingElementInfo =
                        _mappingElementsInfo.Where(mI => mI.isEquals(elementInfoCS)).FirstOrDefault();
                    if (mappingElementInfo != null)
                    {
                        infoAfterMapping = mappingElementInfo.mappedTo;
                    }
                }
            }
            catch
            { }

            return infoAfterMapping;
        }

        /// <summary>
        /// Compares each entry's FamilyAndType with ElementInfoUtils.GetFamilyAndTypeName, so that
        /// helper must produce the same "Family : Type" text. The first match wins.
        /// </summary>
        public MappingElementInfo GetMappedInfoForByHost(Element oHostElement)
        {
            MappingElementInfo mappedInfoForHost = null;
            try
            {
                string familyAndTypeName = ElementInfoUtils.GetFamilyAndTypeName(oHostElement);
                mappedInfoForHost =
                    MappingElementsInfo.Where(mI => mI.FamilyAndType == familyAndTypeName).FirstOrDefault();
            }
            catch
            { }
            return mappedInfoForHost;
        }

        /// <summary>
        /// Returns the first target whose connectorProfileType equals profileType. A null host
        /// entry throws inside the try, so the result is null.
        /// </summary>
        public MappingElementInfo GetMappedDamperInfoByProfileShape(MappingElementInfo mappedInfoForHost, int profileType)
        {
            MappingElementInfo mappedDamperInfo = null;
            
            try
            {
                if (mappedInfoForHost.mappedTo != null && mappedInfoForHost.mappedTo.Count > 0)
                {
                    mappedDamperInfo = mappedInfoForHost.mappedTo.Where(mI => mI.connectorProfileType == profileType).FirstOrDefault();
                }

            }
            catch
            { }
            return mappedDamperInfo;
        }

        /// <summary>
        /// Combines the two lookups. For example, a host named "Wall : W1" with profileType 1 finds
        /// the "Wall : W1" entry and then its first target stored with profile type 1.
        /// </summary>
        public MappingElementInfo GetMappedDamperInfoByHostProfileShape(Element oHostElement, int profileType)
        {
            MappingElementInfo mappedDamperInfo = null;

            try
            {
                string familyAndTypeName = ElementInfoUtils.GetFamilyAndTypeName(oHostElement);
                MappingElementInfo mappedInfoForHost =
                    MappingElementsInfo.Where(mI => mI.FamilyAndType == familyAndTypeName).FirstOrDefault();
                if (mappedInfoForHost != null)
                {
                    mappedDamperInfo = GetMappedDamperInfoByProfileShape(mappedInfoForHost, profileType);
                }
            }
            catch
            { }
            return mappedDamperInfo;
        }

        /// <summary>
        /// Returns null when no target matches, its UniqueId is blank, or the element found in doc
        /// is not a FamilySymbol.
        /// </summary>
        public FamilySymbol GetFamilySymbolByConfig(Document doc, Element hostElement, int profileShape)
        {
            MappingElementInfo mappedDamperInfo;
            try
            {
                mappedDamperInfo = GetMappedDamperInfoByHostProfileShape(hostElement, profileShape);
                if (mappedDamperInfo != null && !string.IsNullOrWhiteSpace(mappedDamperInfo.UniqueId))
                {
                    var fs = CollectorUtils.GetElement(doc, mappedDamperInfo.UniqueId) as FamilySymbol;

                    return fs;
                }
            }
            catch
            { }

            return null;
        }

        /// <summary>
        /// A pair whose host has no target for the cutting element's profile shape is tagged
        /// MissingConfiguration / NoMappingInfo and appended to pairsWithoutConfigs. Pairs with
        /// missing parts are passed over without tagging. The try wraps the whole loop, so an
        /// exception quietly ends the pass and leaves later pairs unchecked.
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
        #endregion
    }
}
