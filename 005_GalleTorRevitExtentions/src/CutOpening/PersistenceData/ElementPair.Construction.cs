/*
 * ElementPair links one wrapped cutting element to a wrapped host element and carries the pair's
 * own element link (oElement, GUID, Id), its elevation and shape settings, and its exclusion
 * state. The constructors create one PairGuid and copy it onto the wrapped elements so all of them
 * share a key. Most read-only string properties are for display: each reads the live Revit element
 * when present and otherwise falls back to a stored id or a localized placeholder. The static
 * helpers reshape lists of pairs into nested dictionaries, first by host element id, then by
 * cutting-element category, then by insulation thickness. Other helpers load pairs from an XML
 * file and turn pairs into ElementInfoCS rows, with linked elements marked read-only. Members
 * marked XmlIgnore hold state for the current session only and come back with their defaults after
 * deserialization.
 */
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Revit.Extentions.CutOpening.HelperClasses;
using GalleTor.Revit.Extentions.CutOpening.Interfaces;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Geometry;
using Ac.Mui;
using System.Web.UI;
using System.Xml.Serialization;
using GalleTor.Revit.NetworkLicense;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public partial class ElementPair : IPair
    {
        /// <summary>
        /// Starts at -1, the same value ResetOpening writes back through Id.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// ElevationSystem, ElevationPosition and MarkingValue are public fields without XmlIgnore,
        /// so XmlSerializer writes them and restores them on load.
        /// </summary>
        public CalculationSystem ElevationSystem = CalculationSystem.Project;
        public CalculationType ElevationPosition = CalculationType.Bottom;
        public string MarkingValue = string.Empty;

        /// <summary>
        /// Not persisted, so every pair read back from XML starts again at None.
        /// </summary>
        [XmlIgnore]
        public ElementChangeType PairStateTypeInSession = ElementChangeType.None;

        /// <summary>
        /// Not persisted; after deserialization this is true again, whatever value it held when the
        /// pair was saved.
        /// </summary>
        [XmlIgnore]
        public bool FullIntersect = true;

        /// <summary>
        /// Both shape fields default to Rectangle and are serialized, so a saved pair keeps both
        /// values independently.
        /// </summary>
        public OpeningShape ElementForm = OpeningShape.Rectangle;
        public OpeningShape CurrentElementForm = OpeningShape.Rectangle;



        /// <summary>
        /// Exposes only the first entry of _cuttingElements. The getter returns null when the list
        /// is null or empty. The setter replaces the whole list with a one-item list and drops any
        /// earlier entries. Setting null stores a list holding null, so the getter also returns
        /// null in that case.
        /// </summary>
        [XmlIgnore]
        public CuttingElement CuttingElement
        {
            get
            {
                if (_cuttingElements.IsNullOrEmptyIList())
                    return null;

                return _cuttingElements[0];

            }
            set
            {
                _cuttingElements = new List<CuttingElement> { value };
            }
        }

        /// <summary>
        /// Passes the backing list straight through with no copy, so callers that change the
        /// returned list change this pair's sub-pairs.
        /// </summary>
        public List<ElementPair> SubElementPairs
        {
            get
            {
                return _subPairs;
            }
            set
            {
                _subPairs = value;
            }
        }

        /// <summary>
        /// True only when SubElementPairs is non-null and has at least one item. It has a getter
        /// only, so XmlSerializer does not write it, and it is recomputed from the sub-pairs after
        /// load.
        /// </summary>
        public bool IsJoined
        {
            get
            {
                return !SubElementPairs.IsNullOrEmptyIList();
            }
        }

        /// <summary>
        /// Computed on every read from the current bounding box of oElement. It returns null when
        /// oElement is null, and also when fetching the box or building the outline throws, because
        /// the exception is swallowed.
        /// </summary>
        [XmlIgnore]
        public Outline BBoxOutline
        {
            get
            {
                Outline outline = null;

                try
                {
                    if (oElement != null)
                    {
                        outline = BoundingBoxUtils.GetOutline(BoundingBoxUtils.GetBoundingBox(oElement));
                        return outline;
                    }
                }
                catch (System.Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Each instance gets a fresh GUID string. XmlSerializer needs this parameterless
        /// constructor, and the other constructors chain to it, so PairGuid is already set when
        /// they copy it onto the wrapped elements.
        /// </summary>
        public ElementPair()
        {
            PairGuid = System.Guid.NewGuid().ToString();
        }


        /// <summary>
        /// Resolves in three steps. It first uses the localized name of the cutting element's
        /// category when that category is not None. Next it uses a non-blank stored name. Last it
        /// falls back to the localized text for ElementCategory.None.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementCategoryName
        {
            get
            {
                if (CuttingElement != null && CuttingElement.ElementCategory != ElementCategory.None)
                    return  CuttingElement.ElementCategory.GetMultilanguageString();

                else if (!string.IsNullOrWhiteSpace(_cuttingElementCategoryName))
                    return _cuttingElementCategoryName;

                else
                    return ElementCategory.None.GetMultilanguageString();
            }
            // The stored value is used only when the cutting element is missing or its category is
            // None, because the getter checks that first.
            set
            {
                _cuttingElementCategoryName = value;
            }
        }
        string _cuttingElementCategoryName = "";


        /// <summary>
        /// Both flags must equal NotExcluded. If either one names an exclusion, the pair counts as
        /// excluded.
        /// </summary>
        [XmlIgnore]
        public bool IsNotExcluded
        {
            get
            {
                return _excludeCategory == ExcludeCategory.NotExcluded && (_excludeReason == ExcludeReason.NotExcluded);
            }
        }

        /// <summary>
        /// A plain accessor that is not persisted, so exclusion state has to be worked out again
        /// after a pair is loaded from XML.
        /// </summary>
        [XmlIgnore]
        public ExcludeCategory ExcludeCategory
        {
            get
            {
                return _excludeCategory;
            }
            set
            {
                _excludeCategory = value;
            }
        }



        [XmlIgnore]
        public ExcludeReason ExcludeReason
        {
            get
            {
                return _excludeReason;
            }
            set
            {
                _excludeReason = value;
            }
        }



        /// <summary>
        /// Localized display text for the current ExcludeReason, read each time the property is
        /// accessed.
        /// </summary>
        [XmlIgnore]
        public string ExcludeReasonMui
        {
            get
            {
                return ExcludeReason.GetMultilanguageString();
            }
        }

        /// <summary>
        /// Report HTML is kept in memory only and starts empty.
        /// </summary>
        [XmlIgnore]
        public string HtmlCutElementReportString
        {
            get
            {
                return _htmlCutElementReportString;
            }
            set
            {
                _htmlCutElementReportString = value;
            }
        }

        string _htmlCutElementReportString = "";


        [XmlIgnore]
        public string HtmlHostElementReportString
        {
            get
            {
                return _htmlHostElementReportString;
            }
            set
            {
                _htmlHostElementReportString = value;
            }
        }

        string _htmlHostElementReportString = "";

        /// <summary>
        /// Clears the pair's own element link: oElement becomes null, GUID becomes empty and Id
        /// returns to -1. The cutting and host elements are left unchanged.
        /// </summary>
        public void ResetOpening()
        {
            this.oElement = null;
            this.GUID = "";
            this.Id = -1;
        }




        /// <summary>
        /// Returns the cutting element's RBS_CALCULATED_SIZE parameter as a string. It returns the
        /// localized placeholder caption when there is no cutting element or no live element.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementSize
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return CuttingElement.oElement.GetParameterValueString(BuiltInParameter.RBS_CALCULATED_SIZE);
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }


        /// <summary>
        /// An auto-property that is not serialized, so any message is lost when the pair is saved
        /// and reloaded.
        /// </summary>
        [XmlIgnore]
        public string ExcludeErrorMessage
        {
            get;
            set;
        }


        /// <summary>
        /// Converts the cutting element's stored InsulationThickness from internal API length units
        /// to a display string in the units of that element's document. A live element is needed to
        /// supply the document; without one the placeholder is returned.
        /// </summary>
        [XmlIgnore]
        public string InsulationThicnessValue
        {
            get
            {
                if (CuttingElement != null && CuttingElement.oElement != null)
                {
                    return MyUnit.ConvertFromApiToVisibleStringValue(CuttingElement.InsulationThickness, CuttingElement.oElement.Document, UnitType.UT_Length);
                }

                return Localization.GetString("globalCaptionEmptyPlus");
            }
        }

        /// <summary>
        /// Falls back in order. It uses the live element's integer id, then the wrapper's stored
        /// Id, then the string of InvalidElementId when there is no cutting element.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementId
        {
            get
            {
                if (this.CuttingElement != null)
                {
                    if (CuttingElement.oElement != null)
                    {
                        return CuttingElement.oElement.Id.IntegerValue.ToString();
                    }
                    else
                    {
                        return CuttingElement.Id.ToString();
                    }
                }
                else
                {
                    return ElementId.InvalidElementId.ToString();
                }
            }
        }

        /// <summary>
        /// Joins family and type with " : ", so family "F" and type "T" give "F : T". When the
        /// family name is null or whitespace, only the type name is returned.
        /// </summary>
        [XmlIgnore]
        public string CuttingElementFamilyAndType
        {
            get
            {
                if (this.CuttingElement != null && CuttingElement.oElement != null)
                {
                    var s = CuttingElement.oElement.GetFamilyName();

                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        s += " : " + CuttingElement.oElement.Name;
                    }
                    else
                    {
                        s = CuttingElement.oElement.Name;
                    }

                    return s;

                }
                else
                {
                    return Localization.GetString("globalCaptionEmptyPlus");
                }
            }
        }

        /// <summary>
        /// Uses the same fallback order as CuttingElementId, applied to the host element.
        /// </summary>
        [XmlIgnore]
        public string HostElementId
        {
            get
            {
                if (this.HostElement != null)
                {
                    if (HostElement.oElement != null)
                    {
                        return HostElement.oElement.Id.IntegerValue.ToString();
                    }
                    else
                    {
                        return HostElement.Id.ToString();
                    }
                }
                else
                {
                    return ElementId.InvalidElementId.ToString();
                }
            }
        }

        /// <summary>
        /// Returns GetFamilyName as it is, which may be empty. Unlike CuttingElementFamilyAndType,
        /// the type name is not added here.
        /// </summary>
        [XmlIgnore]
        public string HostFamilyName
        {
            get
            {
                if (this.HostElement != null && HostElement.oElement != null)
                {
                    var s = HostElement.oElement.GetFamilyName();

                    return s;
                }
                else
                {
                    return Localization.GetString("globalCaptionEmptyPlus");
                }
            }
        }


        /// <summary>
        /// The element's Name, which is the type name shown next to HostFamilyName.
        /// </summary>
        [XmlIgnore]
        public string HostTypeName
        {
            get
            {
                if (this.HostElement != null && HostElement.oElement != null)
                {
                    var s = HostElement.oElement.Name;

                    return s;
                }
                else
                {
                    return Localization.GetString("globalCaptionEmptyPlus");
                }
            }
        }

        /// <summary>
        /// Reads Category.Name from the live element, with no null check on Category itself.
        /// </summary>
        [XmlIgnore]
        public string HostCategoryName
        {
            get
            {
                if (this.HostElement != null && HostElement.oElement != null)
                {
                    return HostElement.oElement.Category.Name;
                }
                else
                {
                    return Localization.GetString("globalCaptionEmptyPlus");
                }
            }
        }
        /// <summary>
        /// Wraps both elements and gives them the PairGuid created by the chained constructor.
        /// OriginalId records the host's integer id at construction time, and any failure while
        /// reading it leaves OriginalId unchanged.
        /// </summary>
        public ElementPair(Element pipe, Element host)
            : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;

            HostElement = new HostElement(host);
            HostElement.PairGuid = PairGuid;

            try
            {
                HostElement.OriginalId = host.Id.IntegerValue;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only the cutting side is wrapped. HostElement stays unset, so the host display
        /// properties return placeholders and GroupByHost cannot key this pair.
        /// </summary>
        public ElementPair(Element pipe)
            : this()
        {
            CuttingElement = new CuttingElement(pipe);
            CuttingElement.PairGuid = PairGuid;
        }


        /// <summary>
        /// Keys are host element ids as strings, ordered by string comparison, so "10" sorts before
        /// "9". Every pair needs HostElement and its live element. One pair without them throws,
        /// the exception is swallowed and the whole result is null. An empty input also gives null,
        /// not an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<ElementPair>> GroupByHost(List<ElementPair> elementPairs)
        {
            Dictionary<string, List<ElementPair>> result = null;

            try
            {
                var pairGroupedByHOst = elementPairs.GroupBy(x => //distinct main structure
                {
                    var z = x.HostElement.oElement.Id.ToString();
                    return z;
                }).OrderBy(x =>
                {
                    return x.Key;
                });

                if (pairGroupedByHOst != null && pairGroupedByHOst.Count() > 0)
                {
                    // ToDictionary cannot meet duplicate keys here because GroupBy has already
                    // made each key unique.
                    result = pairGroupedByHOst.ToDictionary(x => x.Key, x => x.ToList());
                }
            }
            catch (System.Exception)
            {

            }

            return result;
        }


        /// <summary>
        /// Re-keys the host groups by the cutting element's ElementCategory while keeping the
        /// host-id keys inside. For example, pairs A and B under host "12" with categories X and Y
        /// end up at result[X]["12"] = [A] and result[Y]["12"] = [B]. Pairs without a cutting
        /// element are dropped. Null or empty input gives an empty dictionary, not null.
        /// </summary>
        public static Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> GroupByElementCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost)
        {
            var result = new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>();

            try
            {
                if (groupedPairsByHost != null && groupedPairsByHost.Count > 0)
                {
                    foreach (var kv in groupedPairsByHost)
                    {
                        if (kv.Value != null)
                        {
                            foreach (var elementPair in kv.Value)
                            {
                                if (elementPair.CuttingElement != null)
                                {
                                    var category = elementPair.CuttingElement.ElementCategory;

                                    // The category bucket has to exist before the host-id check on
                                    // the next step can index into it.
                                    if (!result.ContainsKey(elementPair.CuttingElement.ElementCategory))
                                    {
                                        result.Add(elementPair.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
                                    }

                                    if (!result[category].ContainsKey(kv.Key))
                                    {
                                        result[category].Add(kv.Key, new List<ElementPair>());
                                    }

                                    result[category][kv.Key].Add(elementPair);
                                }
                            }
                        }
                    }
                }


            }
            catch (System.Exception)
            {
            }



            return result;
        }


        /// <summary>
        /// The same regrouping as GroupByElementCategory, but keyed by CategoryInfo. Outer lookups
        /// depend on CategoryInfo's own equality and hash code.
        /// </summary>
        public static Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> GroupByCategory(Dictionary<string, List<ElementPair>> groupedPairsByHost)
        {
            var result = new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>();

            try
            {
                if (groupedPairsByHost != null && groupedPairsByHost.Count > 0)
                {
                    foreach (var kv in groupedPairsByHost)
                    {
                        if (kv.Value != null)
                        {
                            foreach (var elementPair in kv.Value)
                            {
                                if (elementPair.CuttingElement != null)
                                {
                                    var category = elementPair.CuttingElement.Category;

                                    if (!result.ContainsKey(elementPair.CuttingElement.Category))
                                    {
                                        result.Add(elementPair.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
                                    }

                                    if (!result[category].ContainsKey(kv.Key))
                                    {
                                        result[category].Add(kv.Key, new List<ElementPair>());
                                    }

                                    result[category][kv.Key].Add(elementPair);
                                }
                            }
                        }
                    }
                }


            }
            catch (System.Exception)
            {
            }



            return result;
        }

        /// <summary>
        /// Adds an outer level keyed by insulation thickness. Input built by GroupByElementCategory
        /// keeps each outer key equal to the pair's ElementCategory, and the inner add and the
        /// lookups rely on that. Any exception, such as a null JoinerySettings, ends the loop and
        /// returns whatever has been grouped so far.
        /// </summary>
        public static Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost)
        {
            var result = new Dictionary<double, Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>>();

            try
            {
                if (groupedByElementCatgoryAndHost != null && groupedByElementCatgoryAndHost.Count > 0)
                {
                    foreach (var elementCategoryPair in groupedByElementCatgoryAndHost)
                    {
                        if (elementCategoryPair.Value != null)
                        {
                            foreach (var hostPair in elementCategoryPair.Value)
                            {
                                if (hostPair.Value != null)
                                {
                                    foreach (var elementPair in hostPair.Value)
                                    {
                                        if (elementPair.CuttingElement != null)
                                        {
                                            // The thickness from the pair's joinery settings is
                                            // used by default. Only a value equal to zero within
                                            // DoubleUtilities tolerance is replaced.
                                            var insulationThicknessByConfig = elementPair.JoinerySettings.InsulationThicknessByConfig;

                                            // When the configured value is zero, the smallest
                                            // non-zero insulation thickness among the cutting
                                            // elements of the same host group is used. For
                                            // example, thicknesses 0, 0.1 and 0.05 give 0.05. When
                                            // all of them are zero, the value stays 0.
                                            if (GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(insulationThicknessByConfig, 0) && hostPair.Value.Any(x => x.CuttingElement != null && !GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x.CuttingElement.InsulationThickness, 0)))
                                            {
                                                insulationThicknessByConfig = hostPair.Value.Where(x => x.CuttingElement != null && !GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x.CuttingElement.InsulationThickness, 0)).Select(x => x.CuttingElement.InsulationThickness).OrderBy(x => x).FirstOrDefault();
                                            }


                                            // Keys are matched with a tolerance, not exact
                                            // equality. The first value seen therefore stands for
                                            // every thickness within tolerance of it, and later
                                            // values that are close enough share its bucket.
                                            if (!result.Keys.Any(x => GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x, insulationThicknessByConfig)))
                                            {
                                                result.Add(insulationThicknessByConfig, new Dictionary<ElementCategory, Dictionary<string, List<ElementPair>>>());
                                            }

                                            // Scans all keys because the tolerant match cannot use
                                            // a dictionary lookup. More than one key can match
                                            // only if keys lie within tolerance of each other.
                                            foreach (var kv in result)
                                            {
                                                if (GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(kv.Key, insulationThicknessByConfig))
                                                {
                                                    if (!kv.Value.ContainsKey(elementCategoryPair.Key))
                                                    {
                                                        kv.Value.Add(elementPair.CuttingElement.ElementCategory, new Dictionary<string, List<ElementPair>>());
                                                    }

                                                    if (!kv.Value[elementCategoryPair.Key].ContainsKey(hostPair.Key))
                                                    {
                                                        kv.Value[elementCategoryPair.Key].Add(hostPair.Key, new List<ElementPair>());
                                                    }

                                                    kv.Value[elementCategoryPair.Key][hostPair.Key].Add(elementPair);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }

            return result;

        }

        /// <summary>
        /// The CategoryInfo overload of the insulation grouping. It uses the same thickness
        /// selection and tolerant key matching, and it has the same reliance on the outer key
        /// equalling the pair's Category.
        /// </summary>
        public static Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>> GroupByInsulationThincnessElementCategoryAndHost(Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>> groupedByElementCatgoryAndHost)
        {
            var result = new Dictionary<double, Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>>();

            try
            {
                if (groupedByElementCatgoryAndHost != null && groupedByElementCatgoryAndHost.Count > 0)
                {
                    foreach (var elementCategoryPair in groupedByElementCatgoryAndHost)
                    {
                        if (elementCategoryPair.Value != null)
                        {
                            foreach (var hostPair in elementCategoryPair.Value)
                            {
                                if (hostPair.Value != null)
                                {
                                    foreach (var elementPair in hostPair.Value)
                                    {
                                        if (elementPair.CuttingElement != null)
                                        {
                                            var insulationThicknessByConfig = elementPair.JoinerySettings.InsulationThicknessByConfig;

                                            // A zero configured thickness is replaced by the
                                            // smallest non-zero cutting-element insulation
                                            // thickness found in the same host group.
                                            if (GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(insulationThicknessByConfig, 0) && hostPair.Value.Any(x => x.CuttingElement != null && !GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x.CuttingElement.InsulationThickness, 0)))
                                            {
                                                insulationThicknessByConfig = hostPair.Value.Where(x => x.CuttingElement != null && !GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x.CuttingElement.InsulationThickness, 0)).Select(x => x.CuttingElement.InsulationThickness).OrderBy(x => x).FirstOrDefault();
                                            }


                                            if (!result.Keys.Any(x => GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(x, insulationThicknessByConfig)))
                                            {
                                                result.Add(insulationThicknessByConfig, new Dictionary<CategoryInfo, Dictionary<string, List<ElementPair>>>());
                                            }

                                            foreach (var kv in result)
                                            {
                                                if (GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(kv.Key, insulationThicknessByConfig))
                                                {
                                                    if (!kv.Value.ContainsKey(elementCategoryPair.Key))
                                                    {
                                                        kv.Value.Add(elementPair.CuttingElement.Category, new Dictionary<string, List<ElementPair>>());
                                                    }

                                                    if (!kv.Value[elementCategoryPair.Key].ContainsKey(hostPair.Key))
                                                    {
                                                        kv.Value[elementCategoryPair.Key].Add(hostPair.Key, new List<ElementPair>());
                                                    }

                                                    kv.Value[elementCategoryPair.Key][hostPair.Key].Add(elementPair);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }

            return result;

        }




        /// <summary>
        /// Builds a plane through origin spanned by HeightVector and WidthVector, each converted
        /// with GetXYZ. It returns null when origin or either vector is null, or when plane
        /// construction throws.
        /// </summary>
        public Plane GetHostPlane(XYZ origin, bool inverted = true)
        {
            try
            {
                if (origin != null && WidthVector != null && HeightVector != null)
                    return new Plane(HeightVector.GetXYZ(), WidthVector.GetXYZ(), origin);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Deserializes a List&lt;ElementPair&gt; from the file. Read errors, bad XML or a result
        /// of another type all give null, so callers must check for null.
        /// </summary>
        public static List<ElementPair> OpenXmlFile(string filePath)
        {
            try
            {
                return ApplicationData.DeserializeXmlFromPath(typeof(List<ElementPair>), filePath) as List<ElementPair>;
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// Produces up to two entries per pair, host first and then cutting element, so one pair's
        /// rows stay next to each other. Null or empty input returns an empty list, never null.
        /// </summary>
        public static List<ElementInfoCS> ConvertElementPairsToElementInfoCSList(List<ElementPair> elementPairs, Document currentDoc)
        {
            var elementInfocsList = new List<ElementInfoCS>();

            try
            {
                if (!elementPairs.IsNullOrEmpty())
                {
                    foreach (var pair in elementPairs)
                    {
                        if (pair != null)
                        {
                            if (pair.HostElement != null)
                            {
                                try
                                {
                                    var ei = GetPairsHostElementInfo(pair);



                                    if (ei != null)
                                    {
                                        try
                                        {
                                            // When currentDoc is null, linkage is not checked and
                                            // the entry stays editable. A failed check also leaves
                                            // it editable but still adds it.
                                            if (currentDoc != null && ei.Element != null)
                                            {
                                                if (DocumentUtils.IsElementLinked(ei.Element, currentDoc))
                                                {
                                                    ei.ReadOnly = true;
                                                }
                                            }
                                        }
                                        catch (System.Exception)
                                        {
                                        }

                                        elementInfocsList.Add(ei);
                                    }
                                }
                                catch (System.Exception)
                                {

                                }
                            }

                            // The host and cutting sides have separate try blocks, so a failure on
                            // one side does not stop the other side's entry from being added.
                            if (pair.CuttingElement != null)
                            {
                                try
                                {
                                    var ei = GetPairsCuttingElementInfo(pair);

                                    if (ei != null)
                                    {
                                        try
                                        {
                                            if (currentDoc != null && ei.Element != null)
                                            {
                                                if (DocumentUtils.IsElementLinked(ei.Element, currentDoc))
                                                {
                                                    ei.ReadOnly = true;
                                                }
                                            }
                                        }
                                        catch (System.Exception)
                                        {
                                        }

                                        elementInfocsList.Add(ei);
                                    }
                                }
                                catch (System.Exception)
                                {

                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return elementInfocsList;
        }

        /// <summary>
        /// The pair itself must be non-null because it is read outside the try block. The entry is
        /// still returned without Init when there is no live host element, and then it carries only
        /// the pair and wrapper references. It returns null when HostElement is null or when
        /// creating the entry throws.
        /// </summary>
        public static ElementInfoCS GetPairsHostElementInfo(ElementPair pair)
        {
            if (pair.HostElement != null)
            {
                try
                {
                    var elInfo = new ElementInfoCS();

                    if (pair.HostElement.oElement != null)
                    {
                        elInfo.Init(pair.HostElement.oElement, null, true, null);
                    }

                    // AdditionalData and AdditionalElement let the consumer of the entry find the
                    // pair and the wrapper behind the row.
                    elInfo.AdditionalData = pair;
                    elInfo.AdditionalElement = pair.HostElement;

                    return elInfo;

                }
                catch (System.Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no cutting element. Otherwise it initializes the entry from
        /// the pair's own oElement if present, and only if not from the cutting element's live
        /// element. AdditionalElement is still the CuttingElement wrapper in both cases.
        /// </summary>
        public static ElementInfoCS GetPairsCuttingElementInfo(ElementPair pair)
        {
            if (pair.CuttingElement != null)
            {
                try
                {
                    var elInfo = new ElementInfoCS();

                    if (pair.oElement != null)
                    {
                        elInfo.Init(pair.oElement, null, true, null);
                    }
                    else if (pair.CuttingElement.oElement != null)
                    {
                        elInfo.Init(pair.CuttingElement.oElement, null, true, null);
                    }

                    // As on the host side, the entry is returned even when neither element was
                    // available for Init.
                    elInfo.AdditionalData = pair;
                    elInfo.AdditionalElement = pair.CuttingElement;

                    return elInfo;

                }
                catch (System.Exception)
                {
                }
            }

            return null;
        }
    }
}
