/*
 * Finds the Revit elements behind stored opening, damper and structural-opening records by
 * searching the documents the base container exposes. It also provides helpers for pipe diameters,
 * for loading opening families and for copying parameter values. The Collect methods walk lists of
 * ElementPair records and fill each record's oElement slots for the host, the cutting elements and
 * the opening itself. Each slot is filled by a lookup that tries the stored GUID first and then
 * the stored integer id. Most lookups scan AllDocuments in order, take the first element whose
 * category is in the set for that role, and swallow exceptions by returning null. The two category
 * properties gate only the IsValid checks and the document-or-fallback lookups; the id and GUID
 * lookups use the global category sets.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.IFC;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Geometry;

using static GalleTor.Geometry.LineUtils;
using static GalleTor.Geometry.LocationUtils;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;

#endregion

namespace GalleTor.Revit.Extentions.CutOpening
{
    /// <summary>
    /// Holds the category sets used to judge hosts and cutting elements. The documents it searches
    /// (AllDocuments, AllDocumentsInfo, CurrentProjectDocument) come from DocumentContainer.
    /// </summary>
    public class CutDocumentManager : DocumentContainer
    {
        /// <summary>
        /// Default cutting categories, read by IsValidCuttingElement and
        /// GetPipeFromPipeDocumentOrFallback. Assign CuttingCategories to change what those two
        /// accept; the GetPipe overloads ignore this field.
        /// </summary>
        private HashSet<int> _cuttingCategories = GlobalParametersOpenings.predefinedCuttingCategoriesWithInsulations;
        /// <summary>
        /// Default host categories, read by IsValidHost and GetHostFromHostDocumentOrFallback. The
        /// GetHost overloads build their own set from the same global method instead of reading
        /// this field.
        /// </summary>
        private HashSet<int> _hostCategories = GlobalParametersOpenings.PredefinedHostCategoriesToCut();

        public HashSet<int> CuttingCategories
        {
            set => _cuttingCategories = value;
            get => _cuttingCategories;
        }

        public HashSet<int> HostCategories
        {
            set => _hostCategories = value;
            get => _hostCategories;
        }

        public CutDocumentManager(UIApplication uiApp) : base(uiApp)
        {
        }

        public CutDocumentManager(UIApplication uiApp, bool includeCopyPastedLinInstances) : base(uiApp, includeCopyPastedLinInstances)
        {
        }




        /// <summary>
        /// Fills the oElement slots of every pair and recurses into SubElementPairs. For each pair
        /// the host is resolved first, then each cutting element, then the opening. Null pairs are
        /// skipped. One try wraps the loop, so an exception on one pair abandons the remaining
        /// pairs at that level. A recursive call has its own try, so a failure inside a sub list
        /// does not stop the parent list.
        /// </summary>
        public void CollectElementsForOpeningElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(elementPairs))
                {
                    foreach (var elementPair in elementPairs)
                    {
                        if (elementPair != null)
                        {
                            elementPair.HostElement.oElement = GetHost(elementPair);
                            if (!CollectionUtils.IsNullOrEmptyIList(elementPair.CuttingElements))
                            {
                                foreach (var cuttingElement in elementPair.CuttingElements)
                                {
                                    cuttingElement.oElement = GetPipe(cuttingElement);
                                }
                            }
                            // GetOpening accepts the configured opening categories when it matches
                            // by id, but only generic models when it matches by GUID.
                            elementPair.oElement = GetOpening(elementPair);
                            if (!CollectionUtils.IsNullOrEmpty(elementPair.SubElementPairs))
                            {
                                CollectElementsForOpeningElementPairs(elementPair.SubElementPairs);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }


		/// <summary>
		/// Uses the settable HostCategories set rather than the global host list.
		/// </summary>
		public bool IsValidHost(Element host)
		{
			return IsValidElement(_hostCategories, host);
		}

		/// <summary>
		/// Uses the settable CuttingCategories set rather than the global cutting list.
		/// </summary>
		public bool IsValidCuttingElement(Element cuttingElement)
		{
			return IsValidElement(_cuttingCategories, cuttingElement);
		}

		/// <summary>
		/// Checks whether the category's integer id is in the given set. A null element, a null
		/// Category or any exception gives false rather than an error. Example: a pipe whose
		/// category id is in the set gives true; an element with a null Category gives false.
		/// </summary>
		public bool IsValidElement(HashSet<int> predefinedCategories, Element element)
		{
			try
			{
				if (element != null && element.Category != null && element.Category.Id != null &&
				    predefinedCategories.Contains(element.Category.Id.IntegerValue))
				{
					return true;
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// A title that contains ".rvt" in any letter case is compared case-insensitively with the
		/// titles in AllDocuments. Only the argument is trimmed, so a document title with stray
		/// spaces does not match. Any other title returns CurrentProjectDocument. A null title
		/// throws inside the try and gives null, and an .rvt title with no match also gives null.
		/// Example: "Tower.RVT " finds a document titled "tower.rvt".
		/// </summary>
		public Document GetDocumentByTitleOrDefault(string title)
		{
			try
			{
				if (title.ToLower().Contains(".rvt"))
				{
					var doc = AllDocuments.Find(x => x.Title.ToLower() == title.ToLower().Trim());
					if (doc != null)
					{
						return doc;
					}
				}
				else
				{
					return CurrentProjectDocument;
				}
			}
			catch
			{
			}

			return null;
		}

        /// <summary>
        /// get the pipe element by the id.
        /// </summary>
        /// <param name="pipeId"></param>
        /// <returns></returns>
        public Element GetPipe(int pipeId)
        {
        	try
        	{
        		// Element ids are unique only within one document, so the same number can name
        		// unrelated elements in several loaded models. The first document in AllDocuments
        		// whose element with that id is in a cutting category wins.
        		foreach (var doc in AllDocuments)
        		{
        			if (doc != null)
        			{
        				var el = CollectorUtils.GetElement(doc, pipeId);
        				// Filters with the global predefinedCategoriesCutting set, not the
        				// CuttingCategories property.
        				if (el != null && el.Category != null && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue))
        				{
        					return el;
        				}
        			}
        		}
        	}
        	catch
        	{
        	}
        	return null;
        }
        
        /// <summary>
        /// get the host element by the id.
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public Element GetHost(int hostId)
        {
        	Element oHost = null;
        	// The set is rebuilt from the global method on every call, so changes to
        	// HostCategories do not affect this lookup.
        	HashSet<int> hostCategories = GlobalParametersOpenings.PredefinedHostCategoriesToCut();
        	foreach (Document allDocument in AllDocuments)
        	{
                if (allDocument != null)
                {
                    Element element = CollectorUtils.GetElement(allDocument, hostId);
                    // This try sits inside the loop, so a failing category check in one document
                    // moves on to the next document. CollectorUtils.GetElement on the line above
                    // is outside this try, so an exception there is not caught here.
                    try
                    {
                        if (element != null && element.Category != null && hostCategories.Contains(element.Category.Id.IntegerValue))
                        {
                            oHost = element;
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return oHost;
        }

        /// <summary>
        /// Returns the first element with this id whose category is in
        /// GlobalParametersOpenings.openingCategories, scanning AllDocuments in order. Returns null
        /// when nothing matches or on any exception.
        /// </summary>
        public Element GetOpening(int openingId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element element = CollectorUtils.GetElement(doc, openingId);
                        if (element != null && element.Category != null && GlobalParametersOpenings.openingCategories.Contains(element.Category.Id.IntegerValue))
                        {
                            return element;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Looks the GUID string up in each document through CollectorUtils.GetElement and keeps
        /// the first match in the global cutting categories. One try wraps the whole scan.
        /// </summary>
        public Element GetPipe(string pipeGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element element = CollectorUtils.GetElement(doc, pipeGUID);
                        if (element != null && element.Category != null && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(element.Category.Id.IntegerValue))
                        {
                            return element;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Unlike GetOpening(int), this accepts only generic model elements. An element in another
        /// openingCategories category is found by id but not by GUID.
        /// </summary>
        public Element GetOpening(string openingGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element element = CollectorUtils.GetElement(doc, openingGUID);
                        if (element != null && element.Category != null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                        {
                            return element;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Looks up a host by GUID with the global host categories. One try wraps the whole scan,
        /// so an exception in any document ends the search with null.
        /// </summary>
        public Element GetHost(string hostGUID)
        {
        	try
        	{
        		HashSet<int> hostCategories = GlobalParametersOpenings.PredefinedHostCategoriesToCut();
        		foreach (Document doc in AllDocuments)
        		{
        			if (doc != null)
        			{
        				Element element = CollectorUtils.GetElement(doc, hostGUID);
        				if (element != null && element.Category != null && hostCategories.Contains(element.Category.Id.IntegerValue))
        				{
        					return element;
        				}
        			}
        		}
        	}
        	catch
        	{
        	}

			return null;
        }
        
        /// <summary>
        /// get the pipe element
        /// </summary>
        /// <param name="elPair"></param>
        /// <returns></returns>
        public Element GetPipe(ElementPair elPair)
        {
            try
            {
            	// Uses the pair's single CuttingElement, not the CuttingElements list. When the
            	// GUID is blank or finds nothing, the integer id is searched next. Unlike
            	// GetOpening(ElementPair), there is no -1 check before that id search.
            	if (!string.IsNullOrWhiteSpace(elPair.CuttingElement.GUID))
            	{
            		var pipe = GetPipe(elPair.CuttingElement.GUID);
            		if (pipe != null)
            		{
            			return pipe;
            		}
            	}
            	return GetPipe(elPair.CuttingElement.Id);
            }
            catch
            {
            }

            return null;
        }
        
        /// <summary>
        /// get the pipe element
        /// </summary>
        /// <param name="cuttingElement"></param>
        /// <returns></returns>
        public Element GetPipe(CuttingElement cuttingElement)
        {
            try
            {
            	// A null cuttingElement returns null without any search.
            	if (cuttingElement != null)
            	{
            		if (!string.IsNullOrWhiteSpace(cuttingElement.GUID))
            		{
            			var pipe = GetPipe(cuttingElement.GUID);
            			if (pipe != null)
            			{
            				return pipe;
            			}
            		}
            		// Reached when the GUID is blank or matched nothing in the cutting categories;
            		// the id is searched with no -1 check.
            		return GetPipe(cuttingElement.Id);
            	}
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// get the host element by the guid or the id
        /// </summary>
        /// <param name="elPair"></param>
        /// <returns></returns>
        public Element GetHost(ElementPair elPair)
        {
            try
            {
                // A pair whose HostElement is null throws here, and the catch turns that into a
                // null result.
                if (!string.IsNullOrWhiteSpace(elPair.HostElement.GUID))
                {
                    var host = GetHost(elPair.HostElement.GUID);
                    if (host != null)
                    {
                        return host;
                    }
                }
                return GetHost(elPair.HostElement.Id);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// get the opening element by the guid or the id
        /// </summary>
        /// <param name="elPair"></param>
        /// <returns></returns>
        public Element GetOpening(ElementPair elPair)
        {
            try
            {
                // The pair's own GUID and Id identify the opening itself. They are distinct from
                // the host and cutting element keys.
                if (!string.IsNullOrWhiteSpace(elPair.GUID))
                {
                    var opening = GetOpening(elPair.GUID);
                    if (opening != null)
                    {
                        return opening;
                    }
                }
                // An Id of -1 skips the id search, so a pair with a blank GUID and Id -1 returns
                // null.
                if (elPair.Id != -1)
                {
                    return GetOpening(elPair.Id);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// get the opening element by the guid or the id
        /// </summary>
        /// <param name="elPair"></param>
        /// <returns></returns>
        public Element GetWindowDoor(ElementPair elPair)
        {
            try
            {
                // Follows the same GUID-then-id pattern as GetOpening(ElementPair), but accepts
                // only structural opening categories.
                if (!string.IsNullOrWhiteSpace(elPair.GUID))
                {
                    var opening = GetWindowDoor(elPair.GUID);
                    if (opening != null)
                    {
                        return opening;
                    }
                }
                if (elPair.Id != -1)
                {
                    return GetWindowDoor(elPair.Id);
                }
            }
            catch
            {
            }

            return null;
        }
        /// <summary>
        /// get the opening element by the guid
        /// </summary>
        /// <param name="openingGUID"></param>
        /// <returns></returns>
        public Element GetWindowDoor(string openingGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element element = CollectorUtils.GetElement(doc, openingGUID);
                        // A GUID match is kept only if its category is in
                        // StructuralOpeningCategories; otherwise the scan moves on to the next
                        // document.
                        if (element != null && element.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                        {
                            return element;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// get the opening element by the id
        /// </summary>
        /// <param name="openingId"></param>
        /// <returns></returns>
        public Element GetWindowDoor(int openingId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element element = CollectorUtils.GetElement(doc, openingId);
                        // Because ids repeat across documents, the first document in AllDocuments
                        // with a door or window of this id wins.
                        if (element != null && element.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                        {
                            return element;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

		/// <summary>
		/// get the damper element
		/// </summary>
		/// <param name="elPair"></param>
		/// <returns></returns>
		public Element GetDamper(ElementPair elPair)
		{
			try
			{
				// The GUID search accepts only duct accessories.
				if (!string.IsNullOrWhiteSpace(elPair.GUID))
				{
					var opening = GetDamper(elPair.GUID);
					if (opening != null)
					{
						return opening;
					}
				}
				if (elPair.Id != -1)
				{
					return GetOpening(elPair.Id);
				}
			}
			catch
			{
			}

			return null;
		}
		
        /// <summary>
        /// get damper element
        /// </summary>
        /// <param name="damperGUID"></param>
        /// <returns></returns>
		public Element GetDamper(string damperGUID)
		{
			// Finds the first element with this GUID in the duct accessory category across
			// AllDocuments.
			try
			{
				foreach (Document doc in AllDocuments)
				{
					if (doc != null)
					{
						Element element = CollectorUtils.GetElement(doc, damperGUID);
						if (element != null && element.Category != null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
						{
							return element;
						}
					}
				}
			}
			catch
			{
			}

			return null;
		}


		/// <summary>
		/// Finds a cutting element against the CuttingCategories property, trying pipeDocument
		/// before the other documents.
		/// </summary>
		public Element GetPipeFromPipeDocumentOrFallback(ElementId pipeId, Document pipeDocument, ref bool valid)
		{
			return GetValidElementFromDocumentOrFallback(_cuttingCategories, pipeId, pipeDocument, ref valid);
		}

		/// <summary>
		/// Finds a host against the HostCategories property, trying hostDocument before the other
		/// documents.
		/// </summary>
		public Element GetHostFromHostDocumentOrFallback(ElementId hostId, Document hostDocument, ref bool valid)
		{
			return GetValidElementFromDocumentOrFallback(_hostCategories, hostId, hostDocument, ref valid);
		}

		/// <summary>
		/// Tries elementDocument first. If the element there is missing or outside
		/// predefinedCategories, each document in AllDocuments is searched in order. During that
		/// search valid is set to false after each miss and to true on the first match, which also
		/// ends the loop. When elementDocument already gives a valid element, the search is skipped
		/// and valid keeps the caller's value. Example: with three documents and the match in the
		/// second, valid is false after the first and true at the second.
		/// </summary>
		private Element GetValidElementFromDocumentOrFallback(HashSet<int> predefinedCategories, ElementId elementId, Document elementDocument,
			ref bool valid)
		{
			Element element = null;
			try
			{
				if (elementDocument != null)
				{
					element = CollectorUtils.GetElement(elementDocument, elementId);
				}

				if (!IsValidElement(predefinedCategories, element))
				{
					foreach (Document document in AllDocuments)
					{
						element = CollectorUtils.GetElement(document, elementId);
						if (IsValidElement(predefinedCategories, element))
						{
							valid = true;
							break;
						}

						valid = false;
					}
				}
			}
			catch
			{
			}

			return element;
		}

        /// <summary>
        /// Hands every document in AllDocuments to IFC_Finder and returns its result.
        /// </summary>
        public List<Element> GetIfcElements()
        {
            return IFC_Finder.GetIfcElements(AllDocuments);
        }

        /// <summary>
        /// With diameterPriority set, the RBS_PIPE_DIAMETER_PARAM value is returned as soon as it
        /// has a value, whatever its sign. Otherwise the method keeps the largest of the pipe
        /// outer, pipe diameter, curve diameter, conduit diameter and conduit outer values. It
        /// starts from double.MinValue, so any present value replaces that start. It returns null
        /// when the largest value is not positive. Example: outer 0.36 and nominal 0.33 with no
        /// conduit values gives 0.36. An element that has none of these parameters gives null.
        /// </summary>
        public static double? GetPipeOuterDiameter(Element oElement, bool diameterPriority = false)
        {
            // 0 is invalid
            double diameter = double.MinValue;
            double? rbsPipeDiameterParamValue;

            if (diameterPriority)
            {
                rbsPipeDiameterParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) as double?;
            
                if (rbsPipeDiameterParamValue.HasValue)
                {
                    return rbsPipeDiameterParamValue;
                }
            }

            #region Analyse Pipe By Outer Diameter
            // First analysis pipe outer diameters
            double? rbsPipeOuterDiamParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER) as double?;
            if (rbsPipeOuterDiamParamValue.HasValue && rbsPipeOuterDiamParamValue > diameter)
            {
                diameter = rbsPipeOuterDiamParamValue.Value;
            }

            // The nominal diameter is read again here even if diameterPriority already found it
            // missing, because the maximum must consider it as well.
            rbsPipeDiameterParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) as double?;
            if (rbsPipeDiameterParamValue.HasValue && rbsPipeDiameterParamValue > diameter)
            {
                diameter = rbsPipeDiameterParamValue.Value;
            }

            rbsPipeDiameterParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM) as double?;
            if (rbsPipeDiameterParamValue.HasValue && rbsPipeDiameterParamValue > diameter)
            {
                diameter = rbsPipeDiameterParamValue.Value;
            }
            
            rbsPipeDiameterParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM) as double?;
            if (rbsPipeDiameterParamValue.HasValue && rbsPipeDiameterParamValue > diameter)
            {
                diameter = rbsPipeDiameterParamValue.Value;
            }
            
            rbsPipeDiameterParamValue = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM) as double?;
            if (rbsPipeDiameterParamValue.HasValue && rbsPipeDiameterParamValue > diameter)
            {
                diameter = rbsPipeDiameterParamValue.Value;
            }
            #endregion

            // A diameter still at double.MinValue, or one that is zero or negative, ends as null.
            // Callers can therefore treat null as "no usable diameter".
            if (diameter > 0)
            {
                return diameter;
            }

            return null;
        }


        /// <summary>
        /// maximum inner diameter of a pipe or conduit
        /// </summary>
        /// <param name="oElement"></param>
        /// <returns></returns>
        public static double? GetPipeInnerDiameter(Element oElement)
        {
            // 0 is invalid
            double diameter = double.MinValue;
            
            // Takes the larger of the pipe inner and conduit inner diameters. Only one of the two
            // is normally present on a given element.
            var innerDim = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM)  as double?;
            if (innerDim.HasValue && innerDim > diameter)
            {
                diameter = innerDim.Value;  
            }
            
            innerDim = ParameterUtils.GetParameterValue(oElement, BuiltInParameter.RBS_CONDUIT_INNER_DIAM_PARAM)  as double?;
            if (innerDim.HasValue && innerDim > diameter)
            {
                diameter = innerDim.Value;  
            }

            // Example: a pipe with inner diameter 0.25 and no conduit parameter gives 0.25. When
            // both are missing, diameter stays at double.MinValue and the result is null.
            if (diameter > 0)
            {
                return diameter;
            }

            return null;
        }

        /// <summary>
        /// Picks the Metric or Imperial subfolder of the component library and the matching
        /// rectangular and round face opening family names from the document's display unit system.
        /// It loads each family if it is missing. It returns true only when both families end up in
        /// the document; any exception gives false.
        /// </summary>
        public static bool LoadOpeningFamilies(Document doc)
        {
            try
            {
                string unitSystemPath = "Metric";
                string rectOpeningName = Constants.M_Rectangular_Face_Opening_RFA;
                string roundOpeningName = Constants.M_Round_Face_Opening_RFA;
                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    unitSystemPath = "Imperial";
                    rectOpeningName = Constants.I_Rectangular_Face_Opening_RFA;
                    roundOpeningName = Constants.I_Round_Face_Opening_RFA;
                }

                // The unit folder sits directly under the component library path, and each family
                // is expected there as its name plus ".rfa".
                string libraryPath = Path.Combine(ConfigAppDomain.GetComponentLibaryPath(), unitSystemPath);

                var familyInDocumentRect = LoadFamilyFromTemplates(doc, rectOpeningName, libraryPath);
                var familyInDocumentRound = LoadFamilyFromTemplates(doc, roundOpeningName, libraryPath);
                return familyInDocumentRect != null && familyInDocumentRound != null;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns the family already in doc with this name. Otherwise it loads name plus ".rfa"
        /// from libraryPath through FamilyLoaderUtilities. The returned loadResult is not read
        /// afterwards, and LoadOpeningFamilies treats a null return as failure.
        /// </summary>
        public static Family LoadFamilyFromTemplates(Document doc, string name, string libraryPath)
        {
            var family = CollectorUtils.GetFamilyByName(doc, name);
            if (family == null)
            {
                var path = Path.Combine(libraryPath, name + ".rfa");
                LoadFamilyResult loadResult = LoadFamilyResult.Error;
                family = FamilyLoaderUtilities.LoadFamily(doc, path, false, ref loadResult, 
	                ConfigAppDomain.GetComponentDisplayName(), true);
            }

            return family;
        }

        /// <summary>
        /// Picks the family name from the shape and the display unit system, and the type name from
        /// the shape alone. It then looks that type up among the document's generic model symbols.
        /// Any shape other than Round gets the rectangular type. It returns null when nothing
        /// matches or on an exception, so the families must already be loaded, for example by
        /// LoadOpeningFamilies.
        /// </summary>
        public static FamilySymbol GetOpeningSymbolByOpeningShape(Document doc, OpeningShape shape)
        {
            FamilySymbol symbol = null;
            try
            {
                string unitPath = Constants.M_Rectangular_Face_Opening_RFA;
                string rectSymbolTypeName = Constants.Rectangular_Face_Opening;

                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    unitPath = Constants.I_Rectangular_Face_Opening_RFA;
                }

                if (shape == OpeningShape.Round)
                {
                    unitPath = Constants.M_Round_Face_Opening_RFA;
                    rectSymbolTypeName = Constants.Round_Face_Opening;

                    if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                    {
                        unitPath = Constants.I_Round_Face_Opening_RFA;
                    }
                }

                var openingSymbols = CollectorUtils.GetFamilySymbolsOfCategory(doc, BuiltInCategory.OST_GenericModel);
                if (!CollectionUtils.IsNullOrEmpty(openingSymbols))
                {
                    symbol = CollectorUtils.GetFamilySymbolByNameAndFamilyName(rectSymbolTypeName, unitPath, openingSymbols);
                }
            }
            catch
            {
            }

            return symbol;
        }

        /// <summary>
        /// Copies exported values onto an element. Each ParameterInfo is matched on the instance by
        /// built-in parameter, then on its type, then by name on the instance and then on the type.
        /// Writable string parameters get the raw value. Writable double parameters get the parsed
        /// number, converted from the export display unit to the parameter's display unit and then
        /// to internal API units. Other storage types, unparsable numbers and read-only parameters
        /// are skipped.
        /// </summary>
        public static void WriteParamsToElement(Element oAddedElement, List<ParameterInfo> ExportParameters)
        {
            try
            {
                foreach (ParameterInfo pi in ExportParameters)
                {
                    // Entries whose built-in parameter is INVALID or equals the other excluded
                    // value are skipped entirely, and no name match is tried for them.
                    if (pi != null && pi.BuiltinParam != BuiltInParameter.INVALID &&
                        pi.BuiltinParam != (BuiltInParameter) (-1005318))
                    {
                        // The per-entry try means one failing entry, for example one whose type
                        // element cannot be read, does not stop the remaining entries.
                        try
                        {
                            Parameter param = oAddedElement.GetParameter(pi.BuiltinParam);
                            if (param == null)
                            {
                                param = oAddedElement.GetObjectTypeAsElement().GetParameter(pi.BuiltinParam);
                            }

                            if (param == null)
                            {
                                param = oAddedElement.GetParameter(pi.Name);
                                if (param == null)
                                {
                                    param = oAddedElement.GetObjectTypeAsElement().GetParameter(pi.Name);
                                }
                            }

                            if (param != null && !param.IsReadOnly)
                            {
                                if (param.StorageType == StorageType.String)
                                {
                                    param.Set(pi.Value);
                                }
                                else if (param.StorageType == StorageType.Double)
                                {
                                    double val = 0;
                                    // Text that does not parse as a double leaves the parameter
                                    // unchanged.
                                    if (double.TryParse(pi.Value, out val))
                                    {
                                        var displayTypeExport = val.CovertBetweenValues(pi.DisplayUnitType, param.DisplayUnitType);
                                        param.Set(displayTypeExport.CovertToAPI(param.DisplayUnitType));
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Like the opening walk, but the opening is a door or window, and each cutting element is
        /// resolved from the pair's first cutting element. Sub pairs are not visited.
        /// </summary>
        internal void CollectElementsForStructuralOpeningElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(elementPairs))
                {
                    foreach (ElementPair elementPair in elementPairs)
                    {
                        if (elementPair != null)
                        {
                            // Null pairs are skipped. As in the opening walk, one exception ends
                            // the walk for the remaining pairs.
                            elementPair.HostElement.oElement = GetHost(elementPair);
                            elementPair.oElement = GetWindowDoor(elementPair);
                            if (!CollectionUtils.IsNullOrEmptyIList(elementPair.CuttingElements))
                            {
                                foreach (CuttingElement cuttingElement in elementPair.CuttingElements)
                                {
                                    // Every entry in CuttingElements gets the same result, since
                                    // the lookup reads only the pair's single CuttingElement.
                                    cuttingElement.oElement = GetWindowDoorOpeningForStructuralOpening(elementPair);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the cutting element has a linked instance GUID, the method finds that instance in
        /// the current project document and uses its UniqueId to pick the linked DocumentInfo. It
        /// then searches the cutting element GUID only in that linked document, with no id
        /// fallback. Without a linked instance GUID it searches every document by GUID, then by id
        /// unless the id is -1. Only structural opening categories are accepted.
        /// </summary>
        private Element GetWindowDoorOpeningForStructuralOpening(ElementPair elPair)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(elPair.CuttingElement.LinkedDocInstancesGUID))
                {
                    var elementInstance = CollectorUtils.GetElement(CurrentProjectDocument, elPair.CuttingElement.LinkedDocInstancesGUID) as Instance;
                    if (elementInstance == null)
                    {
                        return null;
                    }

                    var documentInfo = DocumentInfo.GetLinkedDocument(AllDocumentsInfo, elementInstance.UniqueId);
                    if (documentInfo == null)
                    {
                        return null;
                    }
                    // The linked branch returns null on any miss instead of falling through to the
                    // GUID and id search below.
                    var cuttingElement = CollectorUtils.GetElement(documentInfo.document, elPair.CuttingElement.GUID);
                    if (cuttingElement != null && cuttingElement.Category != null &&
                        GlobalParametersOpenings.StructuralOpeningCategories.Contains(cuttingElement.Category.Id.IntegerValue))
                    {
                        return cuttingElement;
                    }

                    return null;
                }

                if (!string.IsNullOrWhiteSpace(elPair.CuttingElement.GUID))
                {
                    var opening = GetWindowDoor(elPair.CuttingElement.GUID);
                    if (opening != null)
                    {
                        return opening;
                    }
                }

                if (elPair.CuttingElement.Id != -1)
                {
                    return GetWindowDoor(elPair.CuttingElement.Id);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the instance in the current project document named by the cutting element's
        /// linked instance GUID. Returns null when that GUID is blank, unmatched or not an
        /// Instance, or when the pair or its CuttingElement is null.
        /// </summary>
        public Element GetRVTInstanceForCuttingElement(ElementPair elPair)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(elPair.CuttingElement.LinkedDocInstancesGUID))
                {
                    var elementInstance = CollectorUtils.GetElement(CurrentProjectDocument, elPair.CuttingElement.LinkedDocInstancesGUID) as Instance;
                    return elementInstance;
                }


            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// get all doors and windows which are not nested
        /// </summary>
        /// <param name="AllDocumentInformationData"></param>
        /// <returns></returns>
        public static List<ElementAndDocumentInformation> GetAllProjectNotNestedWindowsAndDoors(List<DocumentInfo> AllDocumentInformationData)
        {
            var returnList = new List<ElementAndDocumentInformation>();
            foreach (DocumentInfo recentLoadedProjectDoc in AllDocumentInformationData)
            {
                // Entries with no DocumentInfo or no document are skipped.
                if (recentLoadedProjectDoc != null && recentLoadedProjectDoc.document != null)
                {
                    var stairsCollector = new FilteredElementCollector(recentLoadedProjectDoc.document);
                    List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>();
                    builtInCategories.Add(BuiltInCategory.OST_Doors);
                    builtInCategories.Add(BuiltInCategory.OST_Windows);
                    // One multicategory filter collects door and window instances together, and
                    // WhereElementIsNotElementType drops their types.
                    ElementMulticategoryFilter multiFilter = new ElementMulticategoryFilter(builtInCategories);
                    var stairsIfcCollection = stairsCollector.WherePasses(multiFilter).WhereElementIsNotElementType().ToList();
                    if (!CollectionUtils.IsNullOrEmptyIList(stairsIfcCollection))
                    {
                      // must filter the nested doors and windows
                      CommonOpening.FilterOutNestedWindows(stairsIfcCollection);

                      // Each remaining element is paired with the DocumentInfo it came from, so
                      // callers can tell which document supplied it.
                      returnList.AddRange(ElementAndDocumentInformation.ConvertToList(
                          recentLoadedProjectDoc, stairsIfcCollection));
                    }
                }
            }
            return returnList;
        }


        /// <summary>
        /// Returns the cutting element's location line in project coordinates. When the element's
        /// document title matches, ignoring case, a DocumentInfo that has an instance, both end
        /// points are mapped through that instance's transform and a new line is built. Otherwise
        /// the line is returned as read. Example: with an instance translated by (10,0,0), end
        /// points (0,0,0) and (5,0,0) become (10,0,0) and (15,0,0).
        /// </summary>
        public Line GetLocationCurveForCuttingElement(Element cuttingElement)
        {
            Line locationCurveLine = null;
            try
            {
                if (cuttingElement != null)
                {
                    locationCurveLine = LocationUtils.GetLocationCurveLine(cuttingElement);
                    if (locationCurveLine != null)
                    {
                        Transform cuttingElementTransform = null;
                        var startPoint = LineUtils.GetEndPoint(locationCurveLine, 0);
                        var endPoint = LineUtils.GetEndPoint(locationCurveLine, 1);

                        if (CurrentProjectDocument != null)
                        {
                            // for rvt models get the transform if this is a nested model..
                            Instance targetInstance = null;
                            // The document title is the only link between an element and its
                            // instance here. Two instances of the same document therefore resolve
                            // to the first DocumentInfo listed.
                            if (AllDocumentsInfo != null && cuttingElement.Document != null && 
                                !string.IsNullOrWhiteSpace(cuttingElement.Document.Title))
                            {
                                foreach (DocumentInfo documentInfo in AllDocumentsInfo)
                                {
                                    if (documentInfo.instance != null &&
                                        cuttingElement.Document.Title.ToLower() ==  documentInfo.documentTitle.ToLower())
                                    {
                                        targetInstance = documentInfo.instance;
                                        break;
                                    }
                                }
                            }

                            if (targetInstance != null)
                            {
                                var instanceTransform = targetInstance.GetTransform();
                                // An instance whose transform or origin is null leaves the line
                                // untransformed.
                                if (instanceTransform?.Origin != null)
                                {
                                    cuttingElementTransform = instanceTransform;
                                }
                            }
                        }

                        if (cuttingElementTransform != null)
                        {
                            startPoint = cuttingElementTransform.OfPoint(startPoint);
                            endPoint = cuttingElementTransform.OfPoint(endPoint);
                            // The line is rebuilt from the transformed points rather than
                            // transformed as a curve, so only its two end points carry over.
                            locationCurveLine = LineUtils.NewLine(startPoint, endPoint, true);
                        }
                    }
                }
            }
            catch
            {
            }

            return locationCurveLine;
        }

		/// <summary>
		/// Works like the opening walk with the damper in place of the opening: host, then each
		/// cutting element, then the damper through GetDamper. Sub pairs are not visited, and one
		/// exception ends the walk for the remaining pairs.
		/// </summary>
		public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
		{
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(elementPairs))
				{
					foreach (var elementPair in elementPairs)
					{
						if (elementPair != null)
						{
							elementPair.HostElement.oElement = GetHost(elementPair);
							if (!CollectionUtils.IsNullOrEmptyIList(elementPair.CuttingElements))
							{
								foreach (var cuttingElement in elementPair.CuttingElements)
								{
									cuttingElement.oElement = GetPipe(cuttingElement);
								}
							}
							elementPair.oElement = GetDamper(elementPair);
						}
					}
				}
			}
			catch
			{
			}
		}
    }
}
