/*
 * Analyzes pairs of a cutting element and a host element in a Revit model so that openings (and
 * damper cuts) can be placed, and keeps those pairs in step with what the project document stores.
 * Stored pairs are read from the document into InsertedPairs. Pairs whose element is gone are
 * pruned, and the stored data is rewritten through TaskExecutor inside a DocManager transaction.
 * Pairs read from an HTML or XML file go into ReadPairs, and the Filter methods reconcile the two
 * lists. GetModelData or GetModelDataForReport then resolve each read pair's cutting element,
 * compute its line in project coordinates, its size and shape, and test how it crosses the host,
 * either dropping failed pairs or sorting them into caller-supplied report lists. All model access
 * goes through the CutDocumentManager in DocManager, and _readPairs and _itemsNotInModel are
 * shared between parsing, analysis and reporting, so ReadHtmlAndExtractElementPairs must run
 * before AnalyzeHtmlData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;


using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.CutOpening.HelperClasses;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair
{
    public class ModelDataAnalyzer
    {
        #region Private Filelds

        /// <summary>
        /// Passed as the domain argument to every TaskExecutor.ExecuteTaskModalOrModless call in
        /// this class, which run the persistence rewrites after stale pairs are pruned. It is a
        /// public field, so a caller can change it before those calls.
        /// </summary>
        public string ModelessDomainName = "FE6C0A37-F059-4377-94BF-753AECBDC713";
        /// <summary>
        /// Backing list for ReadPairs. The HTML parser fills it through a ref argument, so the list
        /// instance itself can be replaced. GetModelData, the cleaning steps and the Filter methods
        /// then shrink it in place. Unlike the other three lists, its property has no null fallback
        /// and returns whatever was last assigned.
        /// </summary>
        List<ElementPair> _readPairs = new List<ElementPair>();
        /// <summary>
        /// Pairs already present in the model, filled from document persistence or by
        /// ExtractStructuralPairs. The Filter methods compare ReadPairs against it, and
        /// UpdateInsertedElementPairs merges session changes into it.
        /// </summary>
        List<ElementPair> _insertedPairs = new List<ElementPair>();
        /// <summary>
        /// This list and the next are reached here only through their properties, whose getters
        /// recreate them when null.
        /// </summary>
        List<ElementPair> _missingConfigs = new List<ElementPair>();
        List<ElementPair> _excludedByConfig = new List<ElementPair>();

        #endregion

        #region Properties

        public List<ElementPair> ReadPairs
        {
            get { return _readPairs; }
            set { _readPairs = value; }
        }
        public List<ElementPair> InsertedPairs
        {
            get
            {
                // A null value, whether assigned through the setter or not, is replaced by a new
                // empty list on the next read, so callers can enumerate or add without a null
                // check. MissingConfigs and ExcludedByConfig behave the same way.
                if (_insertedPairs == null)
                    _insertedPairs = new List<ElementPair>();
                return _insertedPairs;
            }
            set { _insertedPairs = value; }
        }
        public List<ElementPair> MissingConfigs
        {
            get
            {
                if (_missingConfigs == null)
                    _missingConfigs = new List<ElementPair>();
                return _missingConfigs;
            }
            set { _missingConfigs = value; }
        }
        public List<ElementPair> ExcludedByConfig
        {
            get
            {
                if (_excludedByConfig == null)
                    _excludedByConfig = new List<ElementPair>();
                return _excludedByConfig;
            }
            set { _excludedByConfig = value; }
        }
        #endregion

        public List<DocumentInfo> SelectedLinkedDocumentInformationData;

        private CutDocumentManager _docManager;            // класс-оболочка основных действий с элементами модели
        public CutDocumentManager DocManager
        {
            get { return _docManager; }
            set { _docManager = value; }
        }

        // класс-оболочка основных действий с элементами модели
        public ModelDataAnalyzer(UIApplication uiApp, bool includeDocumentInstances)
        {
            // Every other member reaches the document, transactions and element lookups through
            // this manager, so it is created before anything else. includeDocumentInstances is
            // only passed through to it.
            DocManager = new CutDocumentManager(uiApp, includeDocumentInstances);
        }

        #region Damper
        /// <summary>
        /// Collects pairs, or sub-openings of joined pairs, whose cutting element could not be
        /// found during GetModelData. GetModelData only appends to it. AnalyzeHtmlData reports its
        /// count, removes these pairs from _readPairs and then assigns a fresh list. Calling
        /// GetModelData twice without AnalyzeHtmlData in between therefore accumulates entries from
        /// both runs.
        /// </summary>
        public List<ElementPair> _itemsNotInModel = new List<ElementPair>();
        /// <summary>
        /// ANALYZE ONLY
        /// extractes existing pairs from the model and updates Persistance
        /// </summary>
        public void ExtractExistingDampersFromDocument()
        {
            // Reads the stored damper pairs of the current project document. The returned list is
            // pruned in place, written back if anything was removed, and then becomes
            // InsertedPairs.
            var exisitingPairs = DampersCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
            {
                // Drops each pair whose damper no longer resolves through DocManager.GetDamper.
                // Example: 5 stored pairs of which 2 dampers were deleted give count 2 and leave 3
                // pairs.
                int count = exisitingPairs.RemoveAll(x => DocManager.GetDamper(x) == null);
                if (count > 0)
                {
                    // Persistence is rewritten only when something was removed, and the lambda
                    // writes the already pruned list. With the example above the document then
                    // stores 3 pairs. If every damper is gone, an empty list is written.
                    TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        UpdateDampersPersistance(exisitingPairs);
                    }, ModelessDomainName);
                }
                // InsertedPairs is replaced only when pairs remain. If all were removed, or
                // nothing was stored, InsertedPairs keeps its previous content.
                if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
                    InsertedPairs = exisitingPairs;
            }
        }
        /// <summary>
        /// it marks list of pairs in the document persistance, if there is anything changed meanwhile
        /// </summary>
        /// <param name="pairs"></param>
        public void UpdateDampersPersistance(List<ElementPair> pairs)
        {
            // Writes the given pairs as the damper data of the current project document inside one
            // DocManager transaction, committed with false as its argument. Any exception from the
            // transaction or the save is caught and dropped, so the caller gets no sign of whether
            // the data was written.
            try
            {
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
                DampersCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Delegates element resolution for damper pairs to DocManager. Any exception is caught and
        /// dropped, and the method returns normally.
        /// </summary>
        public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                DocManager.CollectElementsForDamperElementPairs(elementPairs);
            }
            catch (Exception ex)
            {
            }
        }
       /// <summary>
       /// рачиуем список пересечения дампера с системой
       /// </summary>
       /// <param name="elementPairs"></param>
        public void CollectCuttingElementsForInsertedDampers(List<ElementPair> elementPairs)
        {
            // For each damper pair with a resolved element, rebuilds its cutting elements from the
            // MEP curves found on the damper's two connectors. Null or empty input, null pairs,
            // pairs without oElement, and dampers with no curves found are left untouched.
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
            {
                foreach (var pair in elementPairs)
                {
                    if (pair != null && pair.oElement != null)
                    {
                        var mepCurvesList = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(pair.oElement);
                        if (!CollectionUtils.IsNullOrEmptyIList(mepCurvesList))
                        {
                            // Keeps only the first cutting element and drops the rest before the
                            // curves are added, so calling this again replaces the previous curves
                            // instead of adding more. Example: 3 entries and 2 curves give
                            // RemoveRange(1, 2), which leaves 1 entry, and then 2 are added for 3
                            // in total. The list must hold at least one entry, because with zero
                            // RemoveRange(1, -1) throws and nothing here catches it.
                            pair.CuttingElements.RemoveRange(1, pair.CuttingElements.Count - 1);

                            foreach (var mepElement in mepCurvesList)
                            {
                                var cElement = new CuttingElement(mepElement);
                                // Each new cutting element gets its location line extracted before
                                // it is added to the pair, so later geometry steps can read it.
                                cElement.ExtractLocationLine();

                                pair.CuttingElements.Add(cElement);
                            }
                        }
                    }
                }
            }

        }
        #endregion Damper

        #region Opening

        /// <summary>
        /// ANALYZE ONLY
        /// extractes existing pairs from the model and updates Persistance
        /// </summary>
        public void ExtractExistingPairsFromDocument()
        {
            // Works like the damper version but for opening pairs. It reads the stored pairs and
            // drops those whose opening no longer resolves through DocManager.GetOpening. It
            // rewrites persistence only if something was dropped, and makes the remaining pairs
            // InsertedPairs when any remain.
            var exisitingPairs = ElementPairCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
            {
                int count = exisitingPairs.RemoveAll(x => DocManager.GetOpening(x) == null);
                if (count > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        UpdateOpeningPersistance(exisitingPairs);
                    }, ModelessDomainName);
                }
                if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
                     InsertedPairs = exisitingPairs;
            }
        }
        /// <summary>
        /// it marks list of pairs in the document persistance, if there is anything changed meanwhile
        /// </summary>
        /// <param name="pairs"></param>
        public void UpdateOpeningPersistance(List<ElementPair> pairs)
        {
            try
            {
                // Saves the pairs as the document's opening data in one transaction. As in the
                // damper version, exceptions are caught and not reported.
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
                ElementPairCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Overload that passes null for the not-found and not-supported lists and returns the
        /// parser's success flag, which the local holds under the name elementPairsToAnalyze.
        /// </summary>
        public bool ReadHtmlAndExtractElementPairs(string filePath)
        {
            List<ElementPair> notFoundElements = null;
            List<ElementPair> notSupportedElements = null;

            var elementPairsToAnalyze = this.ReadHtmlAndExtractElementPairs(filePath, ref notFoundElements, ref notSupportedElements);
            return elementPairsToAnalyze;
        }
        public bool ReadHtmlAndExtractElementPairs(string filePath, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            var mepParser = new HtmlParser.MepHtmlParser(DocManager);
            // MepHtmlParser receives DocManager and fills _readPairs through ref, so _readPairs
            // may refer to a new list afterwards. The method returns the parser's result
            // unchanged.
            if (mepParser.ReadHtml(ref _readPairs, filePath, ref notFoundElements, ref notSupportedElements))
                return true;

            return false;
        }

        public void FilterReadPairsByAlreadyInsertedForHtmRead()
        {
            // Nothing happens unless both lists are non-empty. The first pass keeps in
            // InsertedPairs only pairs that some read pair equals or contains as a sub-opening.
            // The second pass removes from ReadPairs every read pair matched by a remaining
            // inserted pair. Example: InsertedPairs {A, B} and ReadPairs {A', C}, where A' matches
            // A, give InsertedPairs {A} and ReadPairs {C}.
            if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
            {
                InsertedPairs.RemoveAll(x => !ReadPairs.Any(i => ElementPair.IsEqualOrSubOpening(i, x)));
                // If the first pass emptied InsertedPairs, no read pair can match, so ReadPairs is
                // left whole and every read pair is treated as new.
                if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
                    ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPair.IsEqualOrSubOpening(x, i)));
            }
        }

        /// <summary>
        /// Unlike the HTML variant, inserted pairs that the file no longer contains are kept and
        /// only flagged. Each inserted pair gets state None, then NotFoundInReadFile if no read
        /// pair equals it or contains it as a sub-opening. Read pairs matched by an inserted pair
        /// are then removed. Example: InsertedPairs {A, B} and ReadPairs {A', C} leave A as None,
        /// mark B NotFoundInReadFile, and leave ReadPairs as {C}.
        /// </summary>
        public void FilterReadPairsByAlreadyInsertedForXMLRead()
        {
            if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
            {
                // Every flag is reset first, so a pair flagged by an earlier call loses that flag
                // when the new file contains it again.
                InsertedPairs.ForEach(x => x.PairStateTypeInSession = ElementChangeType.None);
                InsertedPairs.ForEach(x =>
                {
                    if (!ReadPairs.Any(i => ElementPair.IsEqualOrSubOpening(i, x)))
                    {
                        x.PairStateTypeInSession = ElementChangeType.NotFoundInReadFile;
                    }
                });
                if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
                    ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPair.IsEqualOrSubOpening(x, i)));
            }
        }

        /// <summary>
        /// Runs the HTML analysis on _readPairs in a fixed order: resolve and check each pair, drop
        /// duplicates and pairs hosted by non-floor structural foundations, show the read log,
        /// report and remove pairs missing from the model, then show the exclusion report. Returns
        /// false when nothing was read, nothing survived GetModelData, or the read log returned
        /// false, and true otherwise.
        /// </summary>
        public bool AnalyzeHtmlData()
        {
            if (!CollectionUtils.IsNullOrEmpty(_readPairs))
            {
                // GetModelData removes pairs that failed a check or are unsupported. Pairs whose
                // cutting element was not found only go into _itemsNotInModel and stay in
                // _readPairs until the missing-element step below.
                GetModelData(ref _readPairs);

                if (CollectionUtils.IsNullOrEmpty(_readPairs))
                    return false;

                bool notSupportedHostElements = false;

                // notSupportedHostElements becomes true only when every remaining pair was hosted
                // by a non-floor structural foundation. Those pairs are removed either way.
                CleanCutElementsFromDublicatesAndNotSupportedElements(_readPairs, ref notSupportedHostElements);

                // The log receives the count left after cleaning and the host flag. A false result
                // ends the analysis with false before any missing-element message is shown.
                if (!CutOpeningLogUtility.ShowLoggerFromReadHTML(null, _readPairs.Count, notSupportedHostElements, ConfigAppDomain.GetComponentName()))
                    return false;

                if (!CollectionUtils.IsNullOrEmpty(_itemsNotInModel))
                {
                    string message = "";
                    // The comparison uses the pairs left after cleaning. Example: 10 pairs left
                    // and 10 not found give the all-missing warning, while 10 left and 3 not found
                    // give the information message with 3. The missing pairs are then removed, and
                    // the list is reset for the next run.
                    if (_itemsNotInModel.Count == _readPairs.Count)
                    {
                        message = Localization.GetString("messageAllHtmlElementsMissing");
                        MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        message = String.Format(Localization.GetString("messageSomeElementsMissing"), _itemsNotInModel.Count);
                        MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    RemoveElements(_readPairs, _itemsNotInModel);
                    _itemsNotInModel = new List<ElementPair>();
                }

                // The exclusion report is shown only when Common.Logger has entries. Otherwise the
                // analysis ends with true and no further dialog.
                if (Common.Logger.HasEntries())
                {
                    CutOpeningLogUtility.ShowLogger(null, Localization.GetString("messageExcludedElemenetsFoundReport"), ConfigAppDomain.GetComponentName());
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// заполняем данные по ElementPair
        /// сначала проверяем есть ли элементы верхнего уровня, если есть анализируем и их и их подчиненных элементов
        /// если элемент состоит из других элементов верхнего уровня, оставляем подчиненные елемементы
        /// </summary>
        /// <param name="elementPairsToAnalyze"></param>
        public void GetModelData(ref List<ElementPair> elementPairsToAnalyze)
        {
            // Resolves every pair against the model and fills its geometry, removing failures from
            // the given list. Joined openings are analyzed through their lowest-level
            // sub-openings. Cutting elements that are not found go to _itemsNotInModel and stay in
            // the list. Unsupported or IFC-typed elements and null pairs go to notSuppotedPairs,
            // and pairs that fail the intersection check go to notFoundedPairs.
            var notSuppotedPairs = new List<ElementPair>();
            var notFoundedPairs = new List<ElementPair>();
            
            // Fetched lazily at most once per call, the first time an IFC pair cannot be resolved
            // directly, and reused for every later IFC pair.
            List<Element> ifcElements = null;

            foreach (var elementPair in elementPairsToAnalyze)
            {
                // Declared once per top-level pair, so its value carries from one sub-opening to
                // the next unless a CheckIntersections call reassigns it.
                bool isPairAnalyzed = true;
                if (elementPair != null)
                {
                    var elementPairsInModelAnalyze = new List<ElementPair>() { elementPair };

                    // A joined opening is replaced by its lowest-level sub-openings when there are
                    // any. Otherwise the pair is analyzed on its own.
                    if (ElementPair.IsOpeningJoined(elementPair))
                    {
                        var subLowelLevelElements = ElementPair.GetLowestLevelOpenings(elementPair);
                        if (!CollectionUtils.IsNullOrEmpty(subLowelLevelElements))
                        {
                            elementPairsInModelAnalyze = subLowelLevelElements;
                        }
                    }
                    foreach (var elementPairInModelf in elementPairsInModelAnalyze)
                    {
                        Element elementToCut = null;

                        // Lookup order is the element already attached to the pair, then
                        // DocManager.GetPipe, then a search by IFC GUID for IFC pairs.
                        if (elementPairInModelf.CuttingElement.oElement != null)
                        {
                            elementToCut = elementPairInModelf.CuttingElement.oElement;
                        }
                        else
                        {
                            elementToCut = DocManager.GetPipe(elementPairInModelf);
                        }

                        if (elementToCut == null && elementPairInModelf.CuttingElement.IsIFCElement)
                        {
                            if (ifcElements == null)
                                ifcElements = DocManager.GetIfcElements();

                            try
                            {
                                // First throws when no element carries the pair's IFC_GUID value,
                                // or when the list is null. The catch turns both cases into a null
                                // element, which then lands in _itemsNotInModel. If several
                                // elements match, the first in the list wins.
                                elementToCut = ifcElements.First(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPairInModelf.CuttingElement.IFC_GUID);
                            }
                            catch { }
                        }

                        if (elementToCut == null)
                        {
                            _itemsNotInModel.Add(elementPairInModelf);
                        }
                        else
                        {
                            // Unsupported types are passed to WriteLineIfNeeded with
                            // NotSupportedCuttingElement and get no geometry work.
                            if (!ElementChecker.IsTypeSupported(elementToCut))
                            {
                                notSuppotedPairs.Add(elementPairInModelf);
                                CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, elementToCut);
                            }
                            else
                            {
                                if (elementPairInModelf.CuttingElement.oElement == null)
                                {
                                    elementPairInModelf.CuttingElement.oElement = elementToCut;
                                }

                                // GUID is always rewritten with the resolved element's UniqueId,
                                // even when oElement was already set.
                                elementPairInModelf.CuttingElement.GUID = elementToCut.UniqueId;

                                // Pairs for which ElementPair.IsElementIFCElement returns true are
                                // logged and excluded the same way as unsupported types, so they
                                // never reach the geometry steps below.
                                var isCuttingIFC = ElementPair.IsElementIFCElement(elementToCut, elementPairInModelf);
                                if (isCuttingIFC)
                                {
                                    CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, elementToCut);

                                    notSuppotedPairs.Add(elementPairInModelf);
                                }
                                else
                                {
                                    try
                                    {
                                        // If reading the insulation thickness throws,
                                        // InsulationThickness keeps whatever value it had.
                                        double insulationThicknessApi = 0;
                                        CommonOpening.GetInsullationThicknessApiUnits(elementToCut, out insulationThicknessApi);
                                        elementPairInModelf.CuttingElement.InsulationThickness = insulationThicknessApi;
                                    }
                                    catch { }

                                    var excludeReason = ExcludeReason.NotExcluded;

                                    // Only a straight Line goes through CheckIntersections and
                                    // FillDimmensionsAndElementForm. A HermiteSpline gets spline
                                    // data but no intersection check. A location that is not a
                                    // LocationCurve, or any other curve type, gets nothing, and
                                    // the pair stays in the list unless isPairAnalyzed is already
                                    // false.
                                    if (elementPairInModelf.CuttingElement.IsIFCElement == false)
                                    {
                                        if (elementToCut.Location != null && elementToCut.Location is LocationCurve)
                                        {
                                            var lc = (LocationCurve)elementToCut.Location;
                                            if (lc.Curve != null)
                                            {
                                                if (lc.Curve is Line)
                                                {
                                                    AddData4LocationCurveLine(lc.Curve as Line, elementPairInModelf);
                                                    isPairAnalyzed = CheckIntersections(elementPairInModelf, ref excludeReason);
                                                    if (isPairAnalyzed)
                                                    {
                                                        FillDimmensionsAndElementForm(elementPairInModelf);
                                                    }
                                                    CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, elementToCut);
                                                }
                                                else if (lc.Curve is HermiteSpline)
                                                {
                                                    var hLine = (HermiteSpline)lc.Curve;
                                                    AddData4LocationCurveHermiteSpline(hLine, elementPairInModelf);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // IFC pairs have no Revit location curve, so the line is
                                        // rebuilt from the stored IFC location points. When no
                                        // line can be built, the pair gets no geometry and is
                                        // added to notFoundedPairs only if isPairAnalyzed is
                                        // already false.
                                        var ifcLine = elementPairInModelf.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ(DocManager.CurrentProjectDocument);
                                        if (ifcLine != null)
                                        {
                                            AddData4LocationCurveLine(ifcLine, elementPairInModelf);
                                            isPairAnalyzed = CheckIntersections(elementPairInModelf, ref excludeReason);
                                            if (isPairAnalyzed)
                                            {
                                                FillDimmensionsAndElementForm(elementPairInModelf);
                                            }
                                            CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, elementToCut);
                                        }
                                    }

                                    // Failed intersection checks are gathered here and removed
                                    // from the input list after the loop.
                                    if (!isPairAnalyzed)
                                    {
                                        notFoundedPairs.Add(elementPairInModelf);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    notSuppotedPairs.Add(elementPair);
                }
            }

            // Both removals run after the loop, so the list is not modified while it is being
            // enumerated.
            RemoveElements(elementPairsToAnalyze, notFoundedPairs);
            RemoveElements(elementPairsToAnalyze, notSuppotedPairs);
        }
        /// <summary>
        /// Report variant of AnalyzeHtmlData: nothing is shown and no failing pair is removed. Each
        /// problem is recorded on the pair, which is added to one of the four caller lists. These
        /// lists must not be null, because GetModelDataForReport and
        /// CheckIntersectionForElementPair call Add on them without a check. Only null pairs and
        /// duplicates by cutting and host Id are removed from _readPairs.
        /// </summary>
        public void AnalyzeHtmlDataForReport(ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements, 
            ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {
            if (!CollectionUtils.IsNullOrEmpty(_readPairs))
            {
                GetModelDataForReport(ref _readPairs, ref notFoundElements, ref notSupportedElements, ref notSupportedIntersection, ref intersectionNotFound);

                CleanDublicates(_readPairs);
            }
        }
        /// <summary>
        /// заполняем данные по ElementPair
        /// сначала проверяем есть ли элементы верхнего уровня, если есть анализируем и их и их подчиненных элементов
        /// если элемент состоит из других элементов верхнего уровня, оставляем подчиненные елемементы
        /// </summary>
        /// <param name="elementPairsToAnalyze"></param>
        public void GetModelDataForReport(ref List<ElementPair> elementPairsToAnalyze, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements,
            ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {

            // Follows the same resolution steps as GetModelData, with three differences. Failures
            // are classified by ExcludeCategory and ExcludeReason into the caller's lists instead
            // of being removed. The host is checked first for being missing, a face wall, or a
            // structural foundation that is not a Floor. A HermiteSpline is accepted only for flex
            // ducts. Classified pairs stay in elementPairsToAnalyze, and only null pairs are
            // removed.
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsToAnalyze))
            {
                var notSuppotedPairs = new List<ElementPair>();

                List<Element> ifcElements = null;

                foreach (var elementPair in elementPairsToAnalyze)
                {
                    if (elementPair != null)
                    {
                        var elementPairsInModelAnalyze = new List<ElementPair>() { elementPair };

                        if (ElementPair.IsOpeningJoined(elementPair))
                        {
                            var subLowelLevelElements = ElementPair.GetLowestLevelOpenings(elementPair);
                            if (!CollectionUtils.IsNullOrEmpty(subLowelLevelElements))
                            {
                                elementPairsInModelAnalyze = subLowelLevelElements;
                            }
                        }
                        foreach (var elementPairInModelf in elementPairsInModelAnalyze)
                        {
                            Element elementToCut = null;

                            if (elementPairInModelf.CuttingElement.oElement != null)
                            {
                                elementToCut = elementPairInModelf.CuttingElement.oElement;
                            }
                            else
                            {
                                elementToCut = DocManager.GetPipe(elementPairInModelf);
                            }

                            if (elementToCut == null && elementPairInModelf.CuttingElement.IsIFCElement)
                            {
                                // Unlike GetModelData, the IFC element list is fetched again
                                // whenever it is null or empty, so with no IFC elements in the
                                // model the query repeats for each unresolved IFC pair.
                                // FirstOrDefault returns null instead of throwing when nothing
                                // matches.
                                if (CollectionUtils.IsNullOrEmptyIList(ifcElements))
                                    ifcElements = DocManager.GetIfcElements();

                                try
                                {
                                    if (!CollectionUtils.IsNullOrEmptyIList(ifcElements))
                                    {
                                        elementToCut = ifcElements.FirstOrDefault(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPairInModelf.CuttingElement.IFC_GUID);
                                    }
                                }
                                catch { }
                            }

                            // Each pair is added to at most one of the caller's lists, because
                            // every branch that adds a pair also ends its processing.
                            if (elementToCut == null)
                            {
                                elementPairInModelf.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                elementPairInModelf.ExcludeReason = ExcludeReason.CuttingElementNotFound;
                                notFoundElements.Add(elementPairInModelf);
                            }
                            else
                            {
                                if (!ElementChecker.IsTypeSupported(elementToCut))
                                {
                                    elementPairInModelf.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                    elementPairInModelf.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                    notSupportedElements.Add(elementPairInModelf);
                                }
                                else
                                {
                                    if (elementPairInModelf.CuttingElement.oElement == null)
                                    {
                                        elementPairInModelf.CuttingElement.oElement = elementToCut;
                                    }
                                    elementPairInModelf.CuttingElement.GUID = elementToCut.UniqueId;

                                    var isCuttingIFC = ElementPair.IsElementIFCElement(elementToCut, elementPairInModelf);
                                    if (isCuttingIFC)
                                    {
                                        elementPairInModelf.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                        elementPairInModelf.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                        notSupportedElements.Add(elementPairInModelf);
                                    }
                                    else
                                    {
                                        // The host is looked up only after the cutting element
                                        // passed the type checks, so every host-related exclusion
                                        // below comes with a resolved cutting element and its GUID
                                        // set.
                                        var hostElement = DocManager.GetHost(elementPairInModelf);
                                        if (hostElement == null)
                                        {
                                            // Insulation thickness is filled even for pairs
                                            // excluded because of their host, so their report
                                            // entries carry it too.
                                            FillInsulationThicness(elementPairInModelf, elementToCut);

                                            elementPairInModelf.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                            elementPairInModelf.ExcludeReason = ExcludeReason.HostElementNotFound;
                                            notFoundElements.Add(elementPairInModelf);
                                        }
                                        else
                                        {
                                            if (hostElement is FaceWall)
                                            {
                                                FillInsulationThicness(elementPairInModelf, elementToCut);

                                                elementPairInModelf.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                                elementPairInModelf.ExcludeReason = ExcludeReason.HostIsFaceWall;
                                                notSupportedElements.Add(elementPairInModelf);
                                            }
                                            else
                                            {

                                                // A host in the structural foundation category is
                                                // refused unless it is a Floor instance. The same
                                                // test removes such pairs in
                                                // CleanCutElementsFromDublicatesAndNotSupportedElements.
                                                if (hostElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation
                                                    && !(hostElement is Floor))
                                                {
                                                    FillInsulationThicness(elementPairInModelf, elementToCut);

                                                    elementPairInModelf.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                                    elementPairInModelf.ExcludeReason = ExcludeReason.NotSupportedHost;
                                                    notSupportedElements.Add(elementPairInModelf);
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        double insulationThicknessApi = 0;
                                                        CommonOpening.GetInsullationThicknessApiUnits(elementToCut, out insulationThicknessApi);
                                                        elementPairInModelf.CuttingElement.InsulationThickness = insulationThicknessApi;
                                                    }
                                                    catch { }

                                                    // Here the result only decides whether dimensions
                                                    // and shape are filled. A failing pair has already
                                                    // been added to a report list by
                                                    // CheckIntersectionForElementPair.
                                                    bool isPairAnalyzed = true;

                                                    if (elementPairInModelf.CuttingElement.IsIFCElement == false)
                                                    {
                                                        if (elementToCut.Location != null && elementToCut.Location is LocationCurve)
                                                        {
                                                            var lc = elementToCut.Location as LocationCurve;
                                                            if (lc.Curve != null)
                                                            {
                                                                if (lc.Curve is Line)
                                                                {
                                                                    AddData4LocationCurveLine(lc.Curve as Line, elementPairInModelf);
                                                                    isPairAnalyzed = CheckIntersectionForElementPair(elementPairInModelf, hostElement, ref notSupportedIntersection, ref intersectionNotFound);
                                                                    if (isPairAnalyzed)
                                                                    {
                                                                        FillDimmensionsAndElementForm(elementPairInModelf);
                                                                    }
                                                                }
                                                                else if (lc.Curve is HermiteSpline)
                                                                {
                                                                    // Splines from any category other than flex ducts
                                                                    // are classified as unsupported cutting elements.
                                                                    // Flex-duct splines get spline data but no
                                                                    // intersection check.
                                                                    if (elementPairInModelf.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
                                                                    {
                                                                        var hLine = (HermiteSpline)lc.Curve;
                                                                        AddData4LocationCurveHermiteSpline(hLine, elementPairInModelf);
                                                                    }
                                                                    else
                                                                    {
                                                                        elementPairInModelf.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                                                        elementPairInModelf.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                                                        notSupportedElements.Add(elementPairInModelf);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var ifcLine = elementPairInModelf.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ(DocManager.CurrentProjectDocument);
                                                        if (ifcLine != null)
                                                        {
                                                            AddData4LocationCurveLine(ifcLine, elementPairInModelf);
                                                            isPairAnalyzed = CheckIntersectionForElementPair(elementPairInModelf, hostElement, ref notSupportedIntersection, ref intersectionNotFound);
                                                            if (isPairAnalyzed)
                                                            {
                                                                FillDimmensionsAndElementForm(elementPairInModelf);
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
                    }
                    else
                    {
                        notSuppotedPairs.Add(elementPair);
                    }
                }
                RemoveElements(elementPairsToAnalyze, notSuppotedPairs);
            }
        }
        /// <summary>
        /// Static helper used by the report path. It reads the cutting element's insulation
        /// thickness in API units into the pair and leaves the old value when the read throws.
        /// </summary>
        internal static void FillInsulationThicness(ElementPair elementPair, Element oElement)
        {
            try
            {
                double insulationThicknessApi = 0;
                CommonOpening.GetInsullationThicknessApiUnits(oElement, out insulationThicknessApi);
                elementPair.CuttingElement.InsulationThickness = insulationThicknessApi;
            }
            catch { }
        }

        public void RemoveElementsFromReadPairs(List<ElementPair> deletePairs)
        {
            RemoveElements(ReadPairs, deletePairs);
        }
        /// <summary>
        /// Removes each non-null entry of deletePairs from elementPairs with List.Remove, which
        /// removes only the first match per entry. Example: [A, A, B] with deletePairs [A] gives
        /// [A, B]. Null or empty lists make it a no-op. Any exception is caught, and removals done
        /// before it are kept.
        /// </summary>
        public void RemoveElements(List<ElementPair> elementPairs, List<ElementPair> deletePairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementPairs) &&
                   !CollectionUtils.IsNullOrEmptyIList(deletePairs))
                {
                    foreach (var deletePair in deletePairs)
                    {
                        if (deletePair != null)
                            elementPairs.Remove(deletePair);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the cutting element's line in the pair and, for MEP curves, its width and height
        /// vectors, after moving both between the coordinate systems of linked documents.
        /// CuttingElement.oElement must be set, because its Document is read without a null check.
        /// </summary>
        public void AddData4LocationCurveLine(Line oLine, ElementPair oElementPair)
        {
            // Both transforms stay null unless a matching link instance is found below. In that
            // case the end points are used exactly as read from the line.
            Transform tHost = null;

            Transform tLinked = null;

            //для хостов и для труб
            XYZ a1 = LineUtils.GetEndPoint(oLine, 0);
            XYZ a2 = LineUtils.GetEndPoint(oLine, 1);

            //преобразования точек для хоста
            if (DocManager.CurrentProjectDocument != null)
            {
                Instance instance = null;

                // The link search runs only when the document list is known and the cutting
                // element's document has a non-blank title, because the match below is by title.
                if (DocManager.AllDocumentsInfo != null
                    && oElementPair.CuttingElement.oElement.Document != null
                    && !string.IsNullOrWhiteSpace(oElementPair.CuttingElement.oElement.Document.Title))
                {
                    foreach (var item in DocManager.AllDocumentsInfo)
                    {
                        // tHost is taken from the first link instance of the host's own document;
                        // a host in the current project has none. Once tHost is set, this check is
                        // skipped for the rest of the documents.
                        if (oElementPair.HostElement != null && !string.IsNullOrEmpty(oElementPair.HostElement.RvtFileName) && item.document != null && tHost == null)
                        {
                            var h = CollectorUtils.GetElement(item.document, oElementPair.HostElement.Id);
                            // A link counts for the host only if the host Id resolves in the
                            // link's document and that document equals the host element's own
                            // document. The first such link supplies tHost.
                            if (h != null && item.instance != null && item.document.Equals(oElementPair.HostElement.oElement?.Document))
                            {
                                tHost = item.instance.GetTransform();
                            }
                        }
                        // The cutting element's link is found by document title, compared
                        // case-insensitively. The loop stops at the first match, so tHost is
                        // looked for only among the documents up to and including that one.
                        if (item.instance != null &&
                            oElementPair.CuttingElement.oElement.Document.Title.ToLower() == item.documentTitle.ToLower())
                        {
                            instance = item.instance;
                            break;
                        }
                    }
                }

                if (instance != null)
                {
                    var tform = instance.GetTransform();
                    // A transform without an origin is ignored, which leaves tLinked null and the
                    // points unchanged by it.
                    if (tform != null && tform.Origin != null)
                    {
                        tLinked = tform;
                    }
                }
            }

            //преобразования точек для хоста
            if (tHost != null)
            {
                // The inverse host transform is applied first, then the cutting element's link
                // transform. Example: a cutting element in a link moved by (10, 0, 0) with its
                // host in the current project has no tHost, so an end point at (0, 0, 0) becomes
                // (10, 0, 0).
                a1 = tHost.Inverse.OfPoint(a1);
                a2 = tHost.Inverse.OfPoint(a2);
            }

            //преобразования точек для труб
            if (tLinked != null)
            {
                a1 = tLinked.OfPoint(a1);
                a2 = tLinked.OfPoint(a2);
            }


            // Overwrites any earlier location line. CheckIntersections and
            // CheckIntersectionForElementPair read their end points from here.
            oElementPair.CuttingElement.LocationLine = new LinePoints(a1, a2);

            //vectors for openning

            if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.oElement is MEPCurve)
            {
                // Starts with vectors taken from the curve's positive direction. For floor,
                // ceiling or roof hosts, these are replaced by the vectors taken at the connector
                // on the start point, but only when both of those vectors exist.
                var mepVectors = InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(oElementPair.CuttingElement.oElement);
                try
                {
                    // A missing host element throws here, and the catch keeps the
                    // positive-direction vectors.
                    if (oElementPair.HostElement.oElement is CeilingAndFloor
                    || oElementPair.HostElement.oElement is Floor
                    || oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings
                    || oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                    {
                        var mepVectorsByConnectors = InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByConnectorOnStartPoint(oElementPair.CuttingElement.oElement as MEPCurve);
                        if (mepVectorsByConnectors != null && mepVectorsByConnectors.WidthVector != null && mepVectorsByConnectors.HeigthVector != null)
                        {
                            mepVectors = mepVectorsByConnectors;
                        }
                    }
                }
                catch { }


                if (mepVectors != null && mepVectors.WidthVector != null && mepVectors.HeigthVector != null)
                {
                    if (tHost != null)
                    {
                        // The vectors go through the same two transforms in the same order as the
                        // points. OfVector ignores translation, so link offsets do not shift them.
                        mepVectors.WidthVector = tHost.Inverse.OfVector(mepVectors.WidthVector);
                        mepVectors.HeigthVector = tHost.Inverse.OfVector(mepVectors.HeigthVector);
                    }
                    if (tLinked != null)
                    {
                        mepVectors.WidthVector = tLinked.OfVector(mepVectors.WidthVector);
                        mepVectors.HeigthVector = tLinked.OfVector(mepVectors.HeigthVector);
                    }
                    oElementPair.WidthVector = new XYZPoint(mepVectors.WidthVector);
                    oElementPair.HeightVector = new XYZPoint(mepVectors.HeigthVector);
                }
            }
        }
        /// <summary>
        /// Fills Dimentions and the opening shape from the cutting element's parameters, or from
        /// stored IFC data for IFC pairs. Values are read with an as double? cast, so a missing
        /// parameter or a non-double value becomes null.
        /// </summary>
        private void FillDimmensionsAndElementForm(ElementPair oElementPair)
        {
            if (oElementPair.CuttingElement.IsIFCElement == false)
            {
                double? width = null;
                double? height = null;
                double? offset = null;

                // For pipes, width comes from the diameter parameter and the outer diameter is
                // kept in offset, to be stored as DimOD below. Other categories take width from
                // CutDocumentManager.GetPipeOuterDiameter. Height is the inner diameter for every
                // category.
                if (oElementPair.CuttingElement.Category.Id == (int)BuiltInCategory.OST_PipeCurves)
                {
                    width = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) as double? ;
                    offset = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER) as double?;
                }
                else
                {
                    width = CutDocumentManager.GetPipeOuterDiameter(oElementPair.CuttingElement.oElement, false);
                }
                height = CutDocumentManager.GetPipeInnerDiameter(oElementPair.CuttingElement.oElement);

                // When no round size is found, the code falls back to duct width and height, then
                // to cable-tray width and height for a CableTray with neither duct value.
                // Dimentions is set only when width, height and offset all exist, or for a cable
                // tray with width and height, whose offset is then 0. Otherwise the pair keeps its
                // previous Dimentions.
                if (!width.HasValue)
                {
                    width = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_DUCT_WIDTH_PARAM) as double?;
                    height = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_DUCT_HEIGHT_PARAM) as double?;
                    if (!width.HasValue && !height.HasValue && oElementPair.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray)
                    {
                        width = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM) as double?;
                        height = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM) as double?;
                    }
                    offset = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_OFFSET_PARAM) as double?;

                    if (width.HasValue && height.HasValue && offset.HasValue)
                    {
                        oElementPair.Dimentions = new DimensionsInfo(width, height, offset);
                    }
                    else if (width.HasValue && height.HasValue && oElementPair.CuttingElement.oElement is Autodesk.Revit.DB.Electrical.CableTray)
                    {
                        oElementPair.Dimentions = new DimensionsInfo(width, height, 0);
                    }
                }
                else
                {
                    double offst = 0; 
                    if (height.HasValue)
                    {
                        // Round elements store half the difference of width and inner diameter as
                        // the offset. Example: width 0.5 and inner diameter 0.45 give 0.025.
                        // Without an inner diameter, height and offset are both 0.
                        offst = ((width.Value - height.Value)/2);
                    }
                    else
                    {
                        height = 0;
                    }
                    oElementPair.Dimentions = new DimensionsInfo(width, height, offst);
                    if (offset.HasValue)
                    {
                        // For pipes this puts the outer diameter parameter value into DimOD. For
                        // other round elements offset is never read, so DimOD is not set here.
                        oElementPair.Dimentions.DimOD = offset.Value;
                    }
                }

                // The shape comes from the element itself, and CurrentElementForm starts equal to
                // it.
                oElementPair.ElementForm = Constants.GetMepCurveOpeningShape(oElementPair.CuttingElement.oElement);

                oElementPair.CurrentElementForm = oElementPair.ElementForm;
            }
            else
            {
                // IFC data with a rectangular shape gives Rectangle, and any other shape value
                // gives Round.
                oElementPair.ElementForm = oElementPair.CuttingElement.IFCElementData.Shape == Common.StorageClasses.Shape.Rectangular ? OpeningShape.Rectangle : OpeningShape.Round;

                oElementPair.CurrentElementForm = oElementPair.ElementForm;

                
                oElementPair.Dimentions = DimensionsInfo.InitDimentions(oElementPair.CuttingElement.IFCElementData);
            }
        }
        /// <summary>
        /// Only flex ducts are handled, and any other category leaves the pair unchanged. A known
        /// outer diameter makes the pair round, with that diameter and zero height and offset.
        /// Otherwise duct width, height and offset, when all three exist, make it rectangular; if
        /// any is missing, Dimentions is left as it was. Only Round switches to Rectangle and only
        /// Rectangle to Round; any other form is kept.
        /// </summary>
        private void AddData4LocationCurveHermiteSpline(HermiteSpline oHermiteSpline, ElementPair oElementPair)
        {
            if (oElementPair.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
            {
                oElementPair.CuttingElement.HermiteSpline = new HermiteSplineLine(oHermiteSpline);

                if (oElementPair.CuttingElement.oElement.Category != null)
                {
                    oElementPair.CuttingElement.Category = new CategoryInfo(oElementPair.CuttingElement.oElement);
                }


                double? d = null;

                d = CutDocumentManager.GetPipeOuterDiameter(oElementPair.CuttingElement.oElement, false);

                if (!d.HasValue)
                {
                    d = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_DUCT_WIDTH_PARAM) as double?;
                    double? h = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_DUCT_HEIGHT_PARAM) as double?;
                    double? o = ParameterUtils.GetParameterValue(oElementPair.CuttingElement.oElement, BuiltInParameter.RBS_OFFSET_PARAM) as double?;

                    if (d.HasValue && h.HasValue && o.HasValue)
                    {
                        if (oElementPair.ElementForm == OpeningShape.Round)
                        {
                            oElementPair.ElementForm = OpeningShape.Rectangle;
                        }
                        oElementPair.Dimentions = new DimensionsInfo(d, h, o);
                    }
                }
                else
                {
                    if (oElementPair.ElementForm == OpeningShape.Rectangle)
                    {
                        oElementPair.ElementForm = OpeningShape.Round;
                    }

                    oElementPair.Dimentions = new DimensionsInfo(d, 0, 0);
                }
            }
        }
        /// <summary>
        /// проверка пересечения в процессе анализа
        /// если пересеения нет, запоняем причину, возвращаем ложь
        /// если есть, до помечаем как допустимый вариант
        /// </summary>
        /// <param name="oElementPair"></param>
        /// <returns></returns>
        private bool CheckIntersections(ElementPair oElementPair, ref ExcludeReason excludeReason)
        {
            // Checks whether the pair's line can cut its host, in order: no host, a horizontal
            // host with a non-vertical line, a face wall, a line parallel to the host's location
            // curve within 0.1, checks specific to column categories and walls, then non-planar
            // faces. The first failure sets excludeReason and returns false. When the line crosses
            // only one host face, the stored location line is lengthened.
            bool res = true;

            List<Face> intersectingFaces = null;

            var p0 = oElementPair.CuttingElement.LocationLine.P0.XYZ;
            var p1 = oElementPair.CuttingElement.LocationLine.P1.XYZ;
            Line thisLine = LineUtils.NewLine(p0, p1, true);

            Element host = DocManager.GetHost(oElementPair);

            bool checkLinesForHostWallWithoutElevations = true;

            if (host != null)
            {
                if (ElementChecker.IsHostHorizontalCategory(host)
                    && !VectorUtils.IsVertical(VectorUtils.GetVectorOfCurve(thisLine)))
                {
                    excludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;
                    return false;
                }


                var line = thisLine;
                var curve = LocationUtils.GetLocationCurveCurve(host);

                // Parallelism is computed before the face-wall test but reported after it, so a
                // face wall that is also parallel gets HostIsFaceWall.
                res = !CurveUtils.AreParallel(line, curve, 0.1);
                if (host is FaceWall)
                {
                    excludeReason = ExcludeReason.HostIsFaceWall;
                    return false;
                }

                if (!res)
                {
                    excludeReason = ExcludeReason.ParallelToLocationLine;
                    return false;
                }

                bool foundErrorIntersection = false;

                // intersectingFaces is filled by this call and by later intersection calls. The
                // final non-planar test reads it as the last of those calls left it.
                var faceIntersections = Common.Openings.FindIntersection.FindIntersectionsMethod(line, host, ref intersectingFaces, DocManager.UiApp);


                // Exactly one hit on a host outside the predefined column categories means the
                // line crosses only one face. A copy of the ends, lengthened by 100 on each side,
                // is intersected again. With two hits, the stored line is extended at both ends by
                // their distance plus 2, and FullIntersect is cleared. Example: hits 0.8 apart
                // extend each end by 2.8.
                if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue)
                    && faceIntersections != null && faceIntersections.Count == 1)
                {
                    if (checkLinesForHostWallWithoutElevations)
                    {
                        LineUtils.LengthenLine(ref p0, ref p1, 100, 100);

                        line = LineUtils.NewLine(p0, p1, true);

                        faceIntersections = Common.Openings.FindIntersection.FindIntersectionsMethod(line, host, ref intersectingFaces, DocManager.UiApp);
                        if (faceIntersections != null && faceIntersections.Count == 2)
                        {
                            var p1p = faceIntersections[0];
                            var p2p = faceIntersections[1];

                            var lengthen = p1p.DistanceTo(p2p) + 2;

                            p0 = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                            p1 = oElementPair.CuttingElement.LocationLine.P1.XYZ;

                            LineUtils.LengthenLine(ref p0, ref p1, lengthen, lengthen);

                            oElementPair.CuttingElement.LocationLine.P0 = new XYZPoint(p0);

                            oElementPair.CuttingElement.LocationLine.P1 = new XYZPoint(p1);

                            oElementPair.FullIntersect = false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }


                // Any exception in the host-specific checks is caught, and the method returns res.
                // res is true at that point because the parallel test already passed, so the pair
                // counts as analyzed.
                try
                {
                    var p0_intersect = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                    var p1_intersect = oElementPair.CuttingElement.LocationLine.P1.XYZ;
                    // Built from p0 and p1, which by now are the original end points, the copies
                    // lengthened by 100 when the retry did not find two hits, or the newly stored
                    // extended end points.
                    Line intersectingLine = LineUtils.NewLine(p0, p1, true);

                    // A host in the predefined column categories is rejected when the line is
                    // colinear with its location line. It must also yield exactly two outer
                    // intersection points with two transforms. A non-planar face among them gives
                    // IntersectingCylindrical, and any other count gives
                    // IntersectionNotFoundForLocationLine.
                    if (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue))
                    {

                        if (BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(intersectingLine, host))
                        {
                           excludeReason = ExcludeReason.ParallelToLocationLine;
                           return false;

                        }
                        else if (!checkLinesForHostWallWithoutElevations)
                        {
                            Transform tFormBeam = null;
                            List<Face> beamFaces = null;

                            var locationLinesIntersects = Geometry.IntersectionUtils.FindIntersectionsMethodEPP(intersectingLine, host,
                                ref beamFaces, DocManager.UiApp.Application, out tFormBeam);

                            if (CollectionUtils.IsNullOrEmptyIList(locationLinesIntersects))
                            {
                                var intersectionFaces = FaceUtils.GetFacesAll(host);
                                if (intersectionFaces != null && intersectionFaces.Count > 1)
                                {
                                    var intersectionFacesData = Common.Openings.CommonForPROandSimple.GetIntersectingFaces(intersectingLine, intersectionFaces);
                                    if (CollectionUtils.IsNullOrEmptyIList(intersectionFacesData) || intersectionFacesData.Count == 1)
                                    {
                                        excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                                        return false;
                                    }
                                }

                            }
                        }

                        var ifcPositionPoints = new List<XYZ>();
                        var ifcTransforms = new List<Tuple<Face, Transform>>();
                        List<PointAndFace> valid = null;
                        Common.Openings.CommonForPROandSimple.GetOuterIntersectionDataFromBeamByColumn(DocManager.UiApp, host,
                            intersectingLine, ref ifcPositionPoints, ref ifcTransforms, ref valid);
                        if (ifcPositionPoints != null && ifcPositionPoints.Count == 2 && ifcTransforms != null && ifcTransforms.Count == 2)
                        {
                            foreach (var ft in ifcTransforms)
                            {
                                if (ft.Item1 != null && !(ft.Item1 is PlanarFace))
                                {
                                    excludeReason = ExcludeReason.IntersectingCylindrical;
                                    return false;
                                }
                            }
                        }
                        else if (!foundErrorIntersection)
                        {
                            excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                            return false;
                        }
                    }
                    else if (host is Autodesk.Revit.DB.Wall)
                    {

                        // Wall hosts repeat the parallel test with line, which may be the
                        // lengthened copy, and search the faces again. When fewer than two points
                        // come back, they fall back to plane intersection along p0 to p1. In this
                        // branch only the parallel test can reject the pair.
                        var lineIntersec = line;
                        var curveIntersec = LocationUtils.GetLocationCurveCurve(host);

                        res = !CurveUtils.AreParallel(lineIntersec, curveIntersec, 0.1);

                        if (!res)
                        {
                            excludeReason = ExcludeReason.ParallelToLocationLine;
                            return false;
                        }
                        var ff = Common.Openings.FindIntersection.FindIntersectionsMethod(line, host, ref intersectingFaces, DocManager.UiApp);
                        if (ff == null || ff != null && (ff.Count == 0 || ff.Count == 1))
                        {
                            Common.Openings.CommonForPROandSimple.FindIntersectionDataByPlanes(host, ref intersectingFaces,
                                LineUtils.NewLine(p0, p1, true), ref ff);
                        }
                        if (ff != null && ff.Count == 2)
                        {

                            var wallIntersect = host as Wall;
                            var wallThickness = 0.0;

                            var wallCs = wallIntersect.WallType.GetCompoundStructure();
                            var wclayers = wallCs.GetLayers();

                            foreach (var l in wclayers)
                            {
                                if (l != null)
                                {
                                    wallThickness = wallThickness + l.Width;
                                }
                            }

                            var fff0 = new XYZ(ff[0].X, ff[0].Y, 0);
                            var fff1 = new XYZ(ff[1].X, ff[1].Y, 0);

                            var intersectValue = fff0.DistanceTo(fff1);


                            var ffp0 = new XYZ(0, 0, ff[0].Z);
                            var ffp1 = new XYZ(0, 0, ff[1].Z);

                            var delta = ffp0.DistanceTo(ffp1);


                            if (intersectValue - wallThickness > 0.01)
                            {
                                var supposedWallThickness = Math.Sqrt(Math.Pow(intersectValue, 2.0) - Math.Pow(wallThickness, 2.0));
                            }
                        }
                        else if (!foundErrorIntersection)
                        {
                            res = !CurveUtils.AreParallel(lineIntersec, curveIntersec, 0.1);
                            if (!res)
                            {
                                excludeReason = ExcludeReason.ParallelToLocationLine;
                                return false;
                            }
                        }
                    }

                    // For hosts outside the predefined column categories, any non-planar face in
                    // intersectingFaces rejects the pair as IntersectingRuledFace, whatever the
                    // face's actual type. An exception in this test is ignored.
                    try
                    {
                        if (!GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue)
                            && intersectingFaces != null && intersectingFaces.Count > 0
                            && intersectingFaces.Any(x => !(x is PlanarFace)))
                        {
                            excludeReason = ExcludeReason.IntersectingRuledFace;
                            return false;
                        }
                    }
                    catch { }
                }
                catch
                { }

            }
            else
            {
                // With no host found, the pair is not analyzed and its reason is NotSupportedHost.
                excludeReason = ExcludeReason.NotSupportedHost;
                res = false;
            }
            return res;
        }
        /// <summary>
        /// Report variant of CheckIntersections. The same kinds of failure set ExcludeCategory
        /// NotSupportedIntersection and a reason on the pair, which is added to
        /// notSupportedIntersection or intersectionNotFound, and the stored location line is never
        /// lengthened. A null pair, cutting element or host returns false without classifying
        /// anything. Returns true only with at least two intersection points and no non-planar
        /// face.
        /// </summary>
        private bool CheckIntersectionForElementPair(ElementPair oElementPair, Element host, ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {
            if (oElementPair != null && oElementPair.CuttingElement != null && host != null)
            {
                List<Face> intersectingFaces = new List<Face>();

                var ifcPositionPoints = new List<XYZ>();
                
                var p0 = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                var p1 = oElementPair.CuttingElement.LocationLine.P1.XYZ;
                var intersectingLine = LineUtils.NewLine(p0, p1, true);


                if (ElementChecker.IsHostHorizontalCategory(host) && !VectorUtils.IsVertical(VectorUtils.GetVectorOfCurve(intersectingLine)))
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;
                    notSupportedIntersection.Add(oElementPair);
                    return false;
                }



                // A line parallel to the host's location curve within 0.1, or colinear with the
                // location line of a host in the predefined column categories, is rejected as
                // ParallelToLocationLine.
                if (CurveUtils.AreParallel(intersectingLine, LocationUtils.GetLocationCurveCurve(host), 0.1)
                    || (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue) && BeamUtils.CheckLocationLineColinearityWithBeamLocationLine(intersectingLine, host)))
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.ParallelToLocationLine;
                    notSupportedIntersection.Add(oElementPair);
                    return false;
                }

                if (GlobalParametersOpenings.predefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue))
                {
                    var ifcTransforms = new List<Tuple<Face, Transform>>();
                    List<PointAndFace> valid = null;
                    Common.Openings.CommonForPROandSimple.GetOuterIntersectionDataFromBeamByColumn(DocManager.UiApp, host, intersectingLine, ref ifcPositionPoints, ref ifcTransforms, ref valid);
                    if (ifcPositionPoints != null && ifcPositionPoints.Count == 2 && ifcTransforms != null && ifcTransforms.Count == 2)
                    {

                        foreach (var ft in ifcTransforms)
                        {
                            intersectingFaces.Add(ft.Item1);
                        }

                        // Both outer points must lie on the line itself for a full intersection.
                        // If either is off the line, FullIntersect is cleared, but the pair is
                        // still accepted.
                        if (!CurveUtils.IsOnCurve(intersectingLine, ifcPositionPoints[0]) || !CurveUtils.IsOnCurve(intersectingLine, ifcPositionPoints[1]))
                        {
                            oElementPair.FullIntersect = false;
                        }
                    }
                }
                else
                {
                    ifcPositionPoints = Common.Openings.FindIntersection.FindIntersectionsMethod(intersectingLine, host, ref intersectingFaces, DocManager.UiApp);
                    if (ifcPositionPoints == null || ifcPositionPoints.Count == 0 || ifcPositionPoints.Count == 1)
                    {
                        // With fewer than two hits, plane intersection is retried on a line
                        // lengthened at both ends by twice the host thickness, or by 1 when the
                        // thickness is zero. Example: thickness 0.25 lengthens each end by 0.5.
                        // FullIntersect is cleared whatever the retry finds.
                        var lengthen = oElementPair.GetHostThickness(DocManager.UiApp) * 2;
                        if (DoubleUtilities.IsDoublesEqual(0, lengthen))
                        {
                            lengthen = 1;
                        }

                        Common.Openings.CommonForPROandSimple.FindIntersectionDataByPlanes(host, ref intersectingFaces,
                                LineUtils.LengthenLine(LineUtils.NewLine(p0, p1, true), lengthen, lengthen), ref ifcPositionPoints);
                        oElementPair.FullIntersect = false;
                    }
                }



                if (ifcPositionPoints == null || ifcPositionPoints.Count == 0 || ifcPositionPoints.Count == 1)
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                    intersectionNotFound.Add(oElementPair);
                    return false;
                }

                if (!CollectionUtils.IsNullOrEmptyIList(intersectingFaces))
                {
                    // The first non-planar face rejects the pair. Cylindrical and ruled faces get
                    // their own reasons, and any other non-planar type keeps the pair's previous
                    // ExcludeReason. Null faces, which can come from the column transforms, are
                    // skipped.
                    foreach (var face in intersectingFaces)
                    {
                        if (face != null && (!(face is PlanarFace)))
                        {
                            oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                            if (face is CylindricalFace)
                            {
                                oElementPair.ExcludeReason = ExcludeReason.IntersectingCylindrical;
                            }
                            else if (face is RuledFace)
                            {
                                oElementPair.ExcludeReason = ExcludeReason.IntersectingRuledFace;
                            }
                            notSupportedIntersection.Add(oElementPair);
                            return false;
                        }
                    }
                }

                return true;
            }
            return false;

        }

        /// <summary>
        /// Removes duplicate cutting and host pairs, then every pair whose host is in the
        /// structural foundation category but is not a Floor. notSupportedHostElements is only ever
        /// set to true, when all remaining pairs are such pairs; otherwise it keeps the caller's
        /// value. Example: 4 pairs all on foundations give true and an empty list, while 3 of 4
        /// leave the flag as passed and 1 pair.
        /// </summary>
        public void CleanCutElementsFromDublicatesAndNotSupportedElements(List<ElementPair> elementPairsForCheck, ref bool notSupportedHostElements)
        {            
            CleanDublicates(elementPairsForCheck);

            var floorPairs = new List<ElementPair>();
            foreach (var elementPair in elementPairsForCheck)
            {
                var host = DocManager.GetHost(elementPair);
                try
                {
                    // If a host's category cannot be read, the code throws and the catch skips
                    // only that pair, so the pair is kept.
                    if (host != null && host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && !(host is Floor))
                    {
                        floorPairs.Add(elementPair);
                    }
                }
                catch { }
            }

            if (floorPairs.Count != 0 && elementPairsForCheck.Count != 0
                && floorPairs.Count == elementPairsForCheck.Count)
            {
                notSupportedHostElements = true;
            }

            RemoveElements(elementPairsForCheck, floorPairs);
        }
        /// <summary>
        /// Keeps the first pair for each combination of cutting element Id and host element Id and
        /// removes later repeats. Example: cutting and host Ids (5, 10), (5, 11), (5, 10) lose only
        /// the third pair. A null pair, or a missing cutting or host element, throws before the
        /// removal, and the catch then leaves the list unchanged.
        /// </summary>
        private void CleanDublicates(List<ElementPair> elementPairsForCheck)
        {
            try
            {
                Dictionary<int, List<int>> checkedIOOld2 = new Dictionary<int, List<int>>();
                List<ElementPair> deletingElements = new List<ElementPair>();
                foreach (var elementPair in elementPairsForCheck)
                {
                    if (!checkedIOOld2.ContainsKey(elementPair.CuttingElement.Id))
                    {
                        checkedIOOld2.Add(elementPair.CuttingElement.Id, new List<int>() { elementPair.HostElement.Id });
                    }
                    else
                    {
                        var addToList = true;

                        foreach (var hId in checkedIOOld2[elementPair.CuttingElement.Id])
                        {
                            if (hId == elementPair.HostElement.Id)
                            {
                                deletingElements.Add(elementPair);
                                addToList = false;
                                break;
                            }
                        }

                        if (addToList)
                        {
                            checkedIOOld2[elementPair.CuttingElement.Id].Add(elementPair.HostElement.Id);
                        }
                    }
                }
                RemoveElements(elementPairsForCheck, deletingElements);
            }
            catch
            {
            }
        }

        #endregion Opening

        #region Excel Read

        /// <summary>
        /// заполняет данные в словарь.
        /// ключ - имя файла, значение - список данных
        /// </summary>
        /// <returns></returns>
        public List<ElementInfoCS> AnalyzeReadPairsFromXML(ref List<ParameterInfo> exportedParameters)
        {
            // Resolves the read pairs' model elements, then builds two ElementInfoCS entries for
            // each pair with a resolved host: the cutting element first, then the host. Both point
            // back to the pair through AdditionalData. Pairs without a host element are skipped.
            // An exception stops the loop and returns what was built so far.
            List<ElementInfoCS> ol = new List<ElementInfoCS>();

            try
            {

                if (!CollectionUtils.IsNullOrEmpty(ReadPairs))
                {
                    CollectElementsForElementPairs(ReadPairs);

                    foreach (var elementPair in ReadPairs)
                    {
                        if (elementPair.HostElement != null && elementPair.HostElement.oElement != null)
                        {
                            var oImcomingWall = new ElementInfoCS(elementPair.HostElement.oElement, true);
                            oImcomingWall.AdditionalData = elementPair;
                            oImcomingWall.AdditionalElement = elementPair.HostElement;

                            // An unresolved cutting element gets an empty ElementInfoCS filled
                            // from the pair's grouping parameters. Its export parameters are
                            // merged into exportedParameters, skipping any that IsEqual an
                            // existing entry, so exportedParameters must be non-null when this
                            // happens.
                            var oImcoming = elementPair.CuttingElement.oElement == null ? new ElementInfoCS() : new ElementInfoCS(elementPair.CuttingElement.oElement, true);

                            if (elementPair.CuttingElement.oElement == null)
                            {
                                elementPair.CuttingElement.AssignBidGroupingParametersForElementInfoCS(oImcoming);
                                if (!CollectionUtils.IsNullOrEmpty(elementPair.CuttingElement.ExportParameters))
                                {
                                    foreach (var exportedPI in elementPair.CuttingElement.ExportParameters)
                                    {
                                        if (!exportedParameters.Any(pI => pI.IsEqual(exportedPI)))
                                            exportedParameters.Add(exportedPI);
                                    }
                                }
                            }

                            //пробрасываем в переменных главной формы путь до параметров для связки
                            if (elementPair.MarkingParameter != null)
                                if (!InputOutputUtilities.FileExists(elementPair.MarkingParameter.SharedParametersFilePath))
                                    elementPair.MarkingParameter.SharedParametersFilePath = ApplicationData.GetFileName(GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters,
                                        ApplicationData.FileExistsAction.None);

                            // Each of the three parameters follows the same rule: a path to a
                            // shared parameter file that does not exist is replaced by the
                            // application's cut-opening shared parameters file path, and an
                            // existing path is kept.
                            if (elementPair.ElevationParameter != null)
                                if (!InputOutputUtilities.FileExists(elementPair.ElevationParameter.SharedParametersFilePath))
                                    elementPair.ElevationParameter.SharedParametersFilePath = ApplicationData.GetFileName(GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters,
                                        ApplicationData.FileExistsAction.None);

                            if (elementPair.ShapeParameter != null)
                                if (!InputOutputUtilities.FileExists(elementPair.ShapeParameter.SharedParametersFilePath))
                                    elementPair.ShapeParameter.SharedParametersFilePath = ApplicationData.GetFileName(GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters,
                                        ApplicationData.FileExistsAction.None);

                            oImcoming.AdditionalData = elementPair;
                            oImcoming.AdditionalElement = elementPair.CuttingElement;

                            ol.Add(oImcoming);
                            ol.Add(oImcomingWall);

                        }

                    }
                }

            }
            catch { }

            return ol;
        }


        /// <summary>
        /// Delegates element resolution for opening pairs to DocManager. Exceptions are caught and
        /// dropped, and the method returns normally.
        /// </summary>
        public void CollectElementsForElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                DocManager.CollectElementsForOpeningElementPairs(elementPairs);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// it marks list of pairs in the presented session with type - Add or Delete
        /// </summary>
        /// <param name="elementPairs"></param>
        public void DefineElementChanges(List<ElementPair> elementPairs, bool revision = false)
        {
            // Asks each pair to compare itself with the model through DocManager, passing the
            // revision flag through. Null or empty input does nothing.
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                elementPairs.ForEach(x =>
                {
                    x.FindChanges(this.DocManager, revision);
                });
            }
        }
        /// <summary>
        /// updates list of element pair after operations and changes stored in DockManagre.Watcher
        /// </summary>
        /// <param name="updatedPairs"></param>
        public void UpdateInsertedElementPairs(List<ElementPair> updatedPairs)
        {
            try
            {
                // A property cannot be passed by ref, so the list is copied into a local, updated,
                // and assigned back. The getter ensures it is never null here.
                var pairs = InsertedPairs;
                UpdateElementPairEntries(updatedPairs, ref pairs);
                InsertedPairs = pairs;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Applies session changes to existingPairs, matching by PairGuid case-insensitively.
        /// Delete removes every match. None replaces the first match or appends the pair, then
        /// removes entries equal to any of its sub-pairs. Other states are ignored. Example:
        /// existing [g1, g2] with changes [g2 Delete, g3 None with sub-pair g1] gives [g3].
        /// </summary>
        public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                // With no existing list, the incoming list itself becomes it rather than a copy,
                // so later changes to one show in the other.
                if (existingPairs == null)
                {
                    existingPairs = elementPairs;
                    return;
                }

                foreach (var pair in elementPairs)
                {
                    if (pair.PairStateType == ElementChangeType.Delete)
                    {
                        existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                    }
                    else if (pair.PairStateType == ElementChangeType.None)
                    {
                        var index = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                        if (index > -1)
                        {
                            existingPairs[index] = pair;
                        }
                        else
                        {
                            existingPairs.Add(pair);
                        }

                        if (!CollectionUtils.IsNullOrEmpty(pair.SubElementPairs))
                        {
                            existingPairs.RemoveAll(x => pair.SubElementPairs.Any(subP => ElementPair.IsEqual(x, subP)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list holding pairs marked Delete and pairs whose element still has a valid
        /// Id. Other pairs with no element are dropped. When reading a pair throws, that pair is
        /// dropped too, and with markAsAdd it is marked Add unless it is a Delete pair.
        /// </summary>
        public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck, bool markAsAdd = false)
        {
            var checkedPairs = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
            {
                foreach (var pair in elementPairsForCheck)
                {
                    try
                    {
                        if (pair != null)
                        {
                            if (pair.PairStateType == ElementChangeType.Delete
                                || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId))
                            {
                                checkedPairs.Add(pair);
                            }
                        }
                    }
                    catch
                    {
                        if (markAsAdd && pair.PairStateType != ElementChangeType.Delete)
                        {
                            pair.PairStateType = ElementChangeType.Add;
                        }
                    }
                }
            }
            return checkedPairs;
        }

        /// <summary>
        /// Overload for callers that do not need the failures, which are collected into a list that
        /// is then discarded.
        /// </summary>
        public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs)
        {
            List<ElementPair> insertionPointNotFoundPairs = new List<ElementPair>();
            CalculateInitialInsertionPoints(elementPairs, ref insertionPointNotFoundPairs);
        }
        /// <summary>
        /// Sets each pair's CalculatedInsertPoint to the midpoint of the two points where the
        /// cutting element's location curve meets the host's faces. Example: (0, 0, 0) and (0, 0.5,
        /// 0) give (0, 0.25, 0). Any other point count classifies the pair as
        /// IntersectionNotFoundForLocationLine when a list is given. A null location curve skips
        /// the pair silently, and one exception ends the loop for all remaining pairs.
        /// </summary>
        public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs, ref List<ElementPair> insertionPointNotFoundPairs)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
            {
                try
                {
                    foreach (var pair in elementPairs)
                    {
                        var cuttingElementLocationLine = _docManager.GetLocationCurveForCuttingElement(pair.CuttingElement.oElement);

                        if (cuttingElementLocationLine != null)
                        {
                            var facePoints = new List<XYZ>();
                            Common.Openings.CommonForPROandSimple.FindIntersectionDataByPlanes(_docManager.UiApp, pair.HostElement.oElement, cuttingElementLocationLine, ref facePoints);


                            if (!CollectionUtils.IsNullOrEmptyIList(facePoints) && facePoints.Count == 2)
                            {
                                var middlePoint = (facePoints[0] + facePoints[1]) / 2;

                                pair.CalculatedInsertPoint = new XYZPoint(middlePoint);
                            }
                            else if (insertionPointNotFoundPairs != null)
                            {
                                pair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                                pair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                                insertionPointNotFoundPairs.Add(pair);
                            }
                        }
                    }
                }
                catch { }
            }


        }
        #endregion Excel Read

        #region Structural

        /// <summary>
        /// Moves pairs whose cutting element lives in a linked document out of _readPairs and into
        /// notSupportedElements as LinledCuttingElementNotSupported. The removal predicate also
        /// returns true for pairs without a resolved cutting element. Once at least one linked pair
        /// exists, those pairs are removed too without being reported.
        /// </summary>
        public void FilterLinkedCuttingElements(ref List<ElementPair> notSupportedElements)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_readPairs))
                {
                    List<ElementPair> linkedElements = _readPairs.FindAll(x =>
                    {
                        if (x != null && x.CuttingElement != null && x.CuttingElement.oElement != null)
                        {
                            return DocumentUtils.IsElementLinked(x.CuttingElement.oElement, _docManager.CurrentProjectDocument);
                        }
                        return false;
                    });
                    if (linkedElements != null && linkedElements.Count() > 0)
                    {
                        foreach (var pair in linkedElements)
                        {
                            pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                            pair.ExcludeReason = ExcludeReason.LinledCuttingElementNotSupported;
                            notSupportedElements.Add(pair);
                        }

                        _readPairs.RemoveAll(x =>
                        {
                            if (x != null && x.CuttingElement != null && x.CuttingElement.oElement != null)
                            {
                                return DocumentUtils.IsElementLinked(x.CuttingElement.oElement, _docManager.CurrentProjectDocument);
                            }
                            return true;
                        });
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Moves pairs whose cutting element category is missing, or not in
        /// supportedCuttingCategoryIds, out of _readPairs. Pairs that are equal under
        /// CuttingElementPairComparer are reported once, but all of them are removed. An exception
        /// while finding the pairs is caught before anything is removed.
        /// </summary>
        public void FilterCuttingElementsByCategory(ref List<ElementPair> notSupportedElements, List<int> supportedCuttingCategoryIds)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_readPairs))
                {
                    List<ElementPair> notSupportedCuttingElements = _readPairs.FindAll(x =>
                    {
                        if (x.CuttingElement.Category != null)
                        {
                            return !supportedCuttingCategoryIds.Any(c => c == x.CuttingElement.Category.Id);
                        }
                        return true;
                    });

                    if (notSupportedCuttingElements != null && notSupportedCuttingElements.Count() > 0)
                    {
                        notSupportedCuttingElements = notSupportedCuttingElements.Distinct(new CuttingElementPairComparer()).ToList();
                        foreach (var pair in notSupportedCuttingElements)
                        {
                            pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                            pair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                            notSupportedElements.Add(pair);
                        }

                        _readPairs.RemoveAll(x =>
                        {
                            if (x.CuttingElement.Category != null)
                            {
                                return !supportedCuttingCategoryIds.Any(c => c == x.CuttingElement.Category.Id);
                            }
                            return true;
                        });
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// ANALYZE ONLY
        /// Показывает диалог выбора семейства проема пользователю
        /// </summary>
        public static FamilySymbol PromptToSelectFamilySymbolForStructuralOpening(UIApplication uiApp)
        {
            // Shows a family type picker limited to the windows category. Any exception returns
            // null.
            FamilySymbol openingFamilySymbol;
            try
            {
                var cbc = new CategoryBrowserController();
                openingFamilySymbol =
                    FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbolOpening(uiApp,
                        BuiltInCategory.OST_Windows, Localization.GetString("globalCaptionSelectOpeningType"), cbc);
            }
            catch { return null; }

            return openingFamilySymbol;
        }

        /// <summary>
        /// Builds the full structural opening list: stored pairs that still resolve, plus new pairs
        /// for windows and doors from CutDocumentManager.GetAllProjectNotNestedWindowsAndDoors that
        /// have no stored opening yet. The result becomes InsertedPairs, and the method returns
        /// true only when at least one pair exists. Otherwise, or on any exception, InsertedPairs
        /// is left as it was and false is returned.
        /// </summary>
        public bool ExtractStructuralPairs()
        {
            try
            {
                var existingOpenings = ExtractExistingStructuralPairsFromDocument();
                // The stored list may be null, so an empty list is put in its place to allow
                // AddRange below.
                if (CollectionUtils.IsNullOrEmptyIList(existingOpenings))
                {
                    existingOpenings = new List<ElementPair>();
                }

                if (!CollectionUtils.IsNullOrEmptyIList(existingOpenings))
                    _docManager.CollectElementsForStructuralOpeningElementPairs(existingOpenings);


                // Windows and doors are collected across AllDocumentsInfo, so linked models
                // contribute as well.
                var windowsAndDoorsForAutoTask = CutDocumentManager.GetAllProjectNotNestedWindowsAndDoors(_docManager.AllDocumentsInfo);

                if (!CollectionUtils.IsNullOrEmptyIList(windowsAndDoorsForAutoTask))
                {
                    //нужно проверить, что если уже есть расставленные проемы, то не вычислять вторично на них
                    if (!CollectionUtils.IsNullOrEmptyIList(windowsAndDoorsForAutoTask) && !CollectionUtils.IsNullOrEmptyIList(existingOpenings))
                        windowsAndDoorsForAutoTask = FilterOutExistingOpeningInfo(windowsAndDoorsForAutoTask, existingOpenings);

                    //ну тут уже что осталось, по этому генерируем
                    if (!CollectionUtils.IsNullOrEmptyIList(windowsAndDoorsForAutoTask))
                    {
                        // New pairs are appended after the stored ones.
                        var openingPairs = ExtractNonExistingStructuralOpeningPairs(windowsAndDoorsForAutoTask);

                        if (!CollectionUtils.IsNullOrEmptyIList(openingPairs))
                            existingOpenings.AddRange(openingPairs);
                    }
                }

                if (!CollectionUtils.IsNullOrEmptyIList(existingOpenings))
                {
                    InsertedPairs = existingOpenings;
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// ANALYZE ONLY
        /// extractes existing pairs from the model and updates Persistance
        /// </summary>
        public List<ElementPair> ExtractExistingStructuralPairsFromDocument()
        {
            // Prunes the same way as the opening and damper versions, using
            // DocManager.GetWindowDoor. The list is returned, possibly null or empty, instead of
            // being stored in InsertedPairs.
            var existingOpenings = StructuralElementPairCollection.ReadElementPairCollectionForDocument(_docManager.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(existingOpenings))
            {
                int count = existingOpenings.RemoveAll(x => DocManager.GetWindowDoor(x) == null);
                if (count > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        UpdateStructuralOpeningPersistance(existingOpenings);
                    }, ModelessDomainName);
                }
            }
            return existingOpenings;
        }
        /// <summary>
        /// it marks list of pairs in the document persistance, if there is anything changed meanwhile
        /// </summary>
        /// <param name="pairs"></param>
        public void UpdateStructuralOpeningPersistance(List<ElementPair> pairs)
        {
            try
            {
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"));
                StructuralElementPairCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// ANALYZE ONLY
        /// Получает все элемента типа FamilyInstance (Окно или Дверь) на модели и по связанным, для которых не загружено семейство проема
        /// </summary>
        public List<ElementPair> ExtractNonExistingStructuralOpeningPairs(List<ElementAndDocumentInformation> doorsWindows)
        {
            // Creates one pair per valid wall found around each window or door for which
            // CommonOpening.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck returns true.
            // For an element from a link, the link instance's UniqueId is stored, which
            // FilterOutExistingOpeningInfo later compares. An exception for one window or door is
            // logged and the loop continues, while an exception for a single wall is ignored.
            var openingPairs = new List<ElementPair>();

            if (!CollectionUtils.IsNullOrEmptyIList(doorsWindows))
            {
                foreach (var doorWindow in doorsWindows)
                {
                    try
                    {
                        if (doorWindow != null && doorWindow.oElement != null && doorWindow.DocInfo != null)
                        {
                            if (CommonOpening.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(doorWindow.oElement))
                            {
                                var validElements = FindValidWallsForCuttingWindow(this.DocManager.CurrentProjectDocument, doorWindow.oElement, doorWindow.DocInfo.instance);
                                if (!CollectionUtils.IsNullOrEmptyIList(validElements))
                                {
                                    foreach (var oHostWallInfo in validElements)
                                    {
                                        try
                                        {
                                            ElementPair oElementPair = new ElementPair(doorWindow.oElement, oHostWallInfo.Element);

                                            if (doorWindow.DocInfo.instance != null)
                                            {
                                                oElementPair.CuttingElement.LinkedDocInstancesGUID = ((Element)doorWindow.DocInfo.instance).UniqueId;
                                            }

                                            openingPairs.Add(oElementPair);
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugUtils.WriteLine(ex);
                    }
                }
            }
            return openingPairs;
        }

        /// <summary>
        /// In Step 2 Transaction we can have faulty rule '1D :: Луч не пересекся в стеной'
        /// if cuutting element is wall it checks if there have nested windows or doors
        /// if there are, cutting is forbidden
        /// </summary>
        /// <returns></returns>
        public static List<PointAndElement> FindValidWallsForCuttingWindow(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance)
        {
            // Finds walls of the current document that the window or door could cut, returning one
            // PointAndElement per accepted wall. The element's bounding box and location point are
            // moved into the current document through the link transform when there is one. An
            // exception at any step returns the walls found so far.
            var list = new List<PointAndElement>();
            try
            {
                if (currentDocument != null && cuttingWindow != null)
                {
                    var bBoxWindow = cuttingWindow.get_BoundingBox(null);

                    if (bBoxWindow != null)
                    {
                        var vCenter = cuttingWindow.GetLocationPointPoint();

                        if (vCenter != null)
                        {
                            Transform instanceTransform = null;
                            if (cuttingWindowDocInstance != null)
                            {
                                instanceTransform = cuttingWindowDocInstance.GetTransform();
                            }

                            // minPoint holds the transformed location point of the window, not a
                            // bounding box corner. It is the point later projected onto each wall
                            // and stored with it.
                            XYZ minPoint = instanceTransform != null ? instanceTransform.OfPoint(vCenter) : vCenter;
                        
                            XYZ pMin = instanceTransform != null ? instanceTransform.OfPoint(bBoxWindow.Min) : bBoxWindow.Min;
                            XYZ pMax = instanceTransform != null ? instanceTransform.OfPoint(bBoxWindow.Max) : bBoxWindow.Max;
                            // Transforming Min and Max through a rotated link can leave Min above
                            // Max on some axis, so FixBBoxMinMax is applied before the Outline is
                            // built.
                            BoundingBoxUtils.FixBBoxMinMax(ref pMin, ref pMax);

                            XYZ facingOrientation = null;
                            if (cuttingWindow is FamilyInstance)
                            {
                                facingOrientation = (cuttingWindow as FamilyInstance).FacingOrientation;
                            }

                            var outline = new Outline(pMin, pMax);

                            // Windows with a known facing, but not doors, get their box expanded
                            // along the negated facing direction through
                            // BoundingBoxUtils.ExpandBBoxTwoTimes. Doors keep the plain box.
                            if (cuttingWindow.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Doors && (facingOrientation != null))
                            {
                                facingOrientation = facingOrientation.Negate();
                                BoundingBoxUtils.ExpandBBoxTwoTimes(ref outline, facingOrientation, cuttingWindowDocInstance);
                            }

                            var bBoxFilter = new BoundingBoxIntersectsFilter(outline);

                            var wallCollector = new FilteredElementCollector(currentDocument);

                            List<Wall> resultElements = wallCollector
                                .OfCategory(BuiltInCategory.OST_Walls)
                                .WhereElementIsNotElementType()
                                .WherePasses(bBoxFilter)
                                .Cast<Wall>()
                                .ToList();

                            if (!CollectionUtils.IsNullOrEmptyIList(resultElements))
                            {
                                // Candidate walls are filtered differently for a window in the
                                // current document and for one in a link.
                                if (cuttingWindowDocInstance == null)
                                    resultElements = CommonOpening.GetValidWallsForLocalWindow(resultElements, cuttingWindow);
                                else
                                {
                                    resultElements = CommonOpening.GetValidWallsForLinkedWindow(resultElements, cuttingWindowDocInstance, cuttingWindow);
                                }
                                if (!CollectionUtils.IsNullOrEmpty(resultElements))
                                {
                                    // Windows and doors inside the same box are handed to
                                    // CheckIfExistsGoodOpening below. Walls for which it returns
                                    // true are skipped.
                                    var wdCollector = new FilteredElementCollector(currentDocument);
                                    var windowsDoorsIntersectionFilter = wdCollector
                                        .WherePasses(new ElementMulticategoryFilter(new List<BuiltInCategory> { BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors }))
                                        .WherePasses(bBoxFilter).ToList();

                                    XYZ midPoint = null;
                                    Line line = null;

                                    // Only a window in the current document gets a ray test: an
                                    // unbounded line from its box centre along the facing
                                    // direction must hit a face of the wall, or that wall is
                                    // skipped. Linked windows skip this test.
                                    if (cuttingWindowDocInstance == null)
                                    {
                                        midPoint = BoundingBoxUtils.GetBoundingBoxMidPoint(bBoxWindow);
                                        line = LineUtils.NewLineUnbound(midPoint, (cuttingWindow as FamilyInstance).FacingOrientation);
                                    }

                                    foreach (var wall in resultElements)
                                    {
                                        if (CommonOpening.IsWallValid(wall))
                                        {
                                            if (midPoint != null)
                                            {
                                                var faceIntersections = Geometry.IntersectionUtils.FindIntersectionsMethod(line, wall);
                                                if (faceIntersections.Count == 0)
                                                    continue;
                                            }

                                            if (!CommonOpening.CheckIfExistsGoodOpening(cuttingWindow, wall, windowsDoorsIntersectionFilter))
                                            {
                                                var curve = wall.GetLocationCurve();

                                                // The result point is the window centre (in the
                                                // host's coordinates) projected onto the wall's
                                                // location curve.
                                                var pointOnCurve = curve.Curve.Project(minPoint);

                                                if ( pointOnCurve != null && pointOnCurve.XYZPoint != null)
                                                {
                                                    list.Add(new PointAndElement(pointOnCurve.XYZPoint, wall, minPoint));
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
            catch { }

            return list;
        }
        
        /// <summary>
        /// ANALYZE ONLY
        /// фильтрация list локальных файлов DocumentInformation.
        /// true - оставляем все
        /// false - исключает совпавший
        /// по элементу разбирает идентификаторы OpeningsInformation в сущности документа
        /// </summary>
        /// <param name="localFileWindowsDoors"></param>
        /// <param name="existing"></param>
        /// <returns></returns>
        public static List<ElementAndDocumentInformation> FilterOutExistingOpeningInfo(List<ElementAndDocumentInformation> localFileWindowsDoors, List<ElementPair> existing)
        {
            // Returns the windows and doors that have no stored pair yet. With no existing pairs,
            // the input list itself is returned. Otherwise a new list holds only matching windows
            // and doors, so null entries and other categories are dropped.
            var list = new List<ElementAndDocumentInformation>();

            if (CollectionUtils.IsNullOrEmptyIList(existing))
            {
                return localFileWindowsDoors;
            }

            foreach (var el in localFileWindowsDoors)
            {
                if (el != null && el.oElement != null && el.oElement.Category != null)
                {
                    if (el.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows
                        || el.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                    {
                        if (!CollectionUtils.IsNullOrEmptyIList(existing))
                        {
                            // DocInfo must be set here, because a null DocInfo throws and nothing
                            // in this method catches it.
                            if (el.DocInfo.instance == null)
                            {
                                // A window or door counts as done when a stored pair has its
                                // UniqueId as the pair's or the cutting GUID. For linked
                                // elements, the link instance GUID must also match, compared
                                // case-insensitively.
                                if (!existing.Any(x => x.GUID == el.oElement.UniqueId || x.CuttingElement.GUID == el.oElement.UniqueId))
                                {
                                    list.Add(el);
                                }
                            }
                            else
                            {
                                if (!existing.Any(x => (x.GUID == el.oElement.UniqueId
                                   || x.CuttingElement.GUID == el.oElement.UniqueId)
                                   && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == el.DocInfo.instance.UniqueId.ToLower()))
                                {
                                    list.Add(el);
                                }
                            }
                        }
                        else
                        {
                            list.Add(el);
                        }
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Asks each structural pair to compare itself with the model through DocManager. Null or
        /// empty input does nothing.
        /// </summary>
        public void DefineStructuralOpeningsElementChanges(List<ElementPair> elementPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                elementPairs.ForEach(x =>
                {
                    x.FindStructuralChanges(this.DocManager);
                });
            }
        }

        #endregion Structural
    }
}
