/*
 * Inserts radiators under windows for a family symbol in a metric project and fills in their flow
 * and pressure-drop parameters. Init stores the symbol's element info, its document and the
 * related window elements, and must run before Execute. Execute collects the windows and has
 * RadiatorParameters compute one insert record per placement. It creates wall-hosted instances
 * where no existing radiator was found, writes their calculated values, and finally saves the
 * recorded inserted-radiator data to the document.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Utilities;

using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using GalleTor.Revit.Extentions.Calculate.Heating;


#endregion // Namespaces

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory.Rules
{
	public class UnderWindowsPower : GalleTor.Revit.Extentions.InsertElements.ByCategory.Interfaces.IRule
	{
		/// <summary>
		/// Holds the rule configuration in its AdditionalProperties; Execute reads the layout
		/// choice and the rule parameters from it.
		/// </summary>
		private ElementInfoCS _elementInfo4Symbol;
		private FamilySymbol _familySymbol = null;
		private Document _document = null;
		private List<ElementInfoCS> _relatedElements;

		//==============================================================================
		public GalleTor.Revit.Extentions.InsertElements.ByCategory.Interfaces.IRule Init(ElementInfoCS elementInfo4Symbol,
			List<ElementInfoCS> relatedElements)
		{
			// Any failure here, such as the element not being a FamilySymbol, is logged and makes
			// Init return null instead of this.
			try
			{
				_elementInfo4Symbol = elementInfo4Symbol;
				AdditionalProperties addionalProp = elementInfo4Symbol.AdditionalProperties;

				RulesConfigurationItem ri = addionalProp.GetValue(FamilySymbolController.SelectedConfigurationRule_ParameterName)
					as RulesConfigurationItem;

				_familySymbol = elementInfo4Symbol.Element as FamilySymbol;
				_document = _familySymbol.Document;
				
				_relatedElements = relatedElements;

				return this;
			}
			catch (System.Exception e)
			{
				DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
			}
			return null;
		} // end method ---------------  Init  ----------------------

		//==============================================================================
		public bool Execute()
		{
			// Both guards return false before anything is inserted: project information must be
			// accessible, and the display unit system must be metric.
			if (!GlobalErrorHandler.IsProjectInformationAccesibile(_familySymbol.Document, true))
			{
				return false;
			}

			if (_familySymbol.Document.DisplayUnitSystem != DisplayUnit.METRIC)
			{
				return false;
			}

			// Hosting behavior decides both the linked-document check below and whether an
			// instance is placed at all; only wall-hosted symbols are inserted.
			FamilyHostingBehavior fhb = HostUtils.GetFamilyHostingBehavior(_familySymbol);

			List<Element> windowsList = new List<Element>();

			foreach (ElementInfoCS eic in _relatedElements)
			{
				FamilyInstance fi = eic.Element as FamilyInstance;
				// When a related window fails the active-document check, a hosted symbol stops the
				// whole run with false, while an unhosted one carries on.
				if (!DocumentUtils.IsActiveUIDocument(_familySymbol.Document, fi.Document))
				{
					if (fhb != FamilyHostingBehavior.None)
					{
						return false;
					}
				}

				RadiatorParameters.AddWindow(ref windowsList, fi);

			}

			RadiatorParameters rp = new RadiatorParameters(_document);
			List<DocumentInfo> documentInfo = GalleTor.ElementExtentions.DocumentInfo.GetLinkedDocumentsInformation(_familySymbol.Document);
			rp.LinkedDocumentInformationData = documentInfo;

			// The persistence object created here collects each inserted radiator through
			// AddInsertedRadiatorData and is written once at the end.
			rp.InsertedRadiatorDataPersistenceData = InsertedRadiatorDataPersistence.Init(_document, documentInfo, true);

			List<RadiatorParameters.InserRadiatorData> insertDataList = null;

			RulesConfigurationItem ruleConfiguration = _elementInfo4Symbol.AdditionalProperties.GetValue(FamilySymbolController.SelectedConfigurationRule_ParameterName) as RulesConfigurationItem;

			RuleParameterSet ruleParameterSet = ruleConfiguration.RuleParameters;

			// Values "2" and "5" set the minimal width percent to 0.75 and 0.65 and pass false as
			// the last GetData flag. Values "3" and "4" use the same percents with that flag true.
			// Any other value, including null, passes false for both flags and leaves the percent
			// at its default.
			string layoutRuleValue = ruleParameterSet.GetValueString("LayoutRuleValue");
			if (layoutRuleValue == "2")
			{
				rp.MinimalRadiatorWidthPercent = 0.75;
				insertDataList = rp.GetData(_familySymbol, windowsList, true, false);
			}
			else if (layoutRuleValue == "5")
			{
				rp.MinimalRadiatorWidthPercent = 0.65;
				insertDataList = rp.GetData(_familySymbol, windowsList, true, false);
			}
			else if (layoutRuleValue == "3")
			{
				rp.MinimalRadiatorWidthPercent = 0.75;
				insertDataList = rp.GetData(_familySymbol, windowsList, true, true);
			}
			else if (layoutRuleValue == "4")
			{
				rp.MinimalRadiatorWidthPercent = 0.65;
				insertDataList = rp.GetData(_familySymbol, windowsList, true, true);
			}
			else
			{
                insertDataList = rp.GetData(_familySymbol, windowsList, false, false);
			} // else if )

			foreach (RadiatorParameters.InserRadiatorData insertData in insertDataList)
			{
				FamilyInstance instance = null;

				// A record with a found radiator uid gets no new instance here, so instance stays
				// null for it.
				if (String.IsNullOrEmpty(insertData.FoundRadiatorUid))
				{
					switch (fhb)
					{
						case FamilyHostingBehavior.Wall:
							RulesMain.InsetUnderWindow2SpatialElement(insertData.FamilySymbol as FamilySymbol,
								insertData.RelatedElement as FamilyInstance, ruleParameterSet, out instance);
							break;
					}
				}
				// The outer catch swallows any failure for one record, so the loop continues with
				// the next window.
				try
				{
					RadiatorParameters rpOfInserted = new RadiatorParameters(instance, true);
					rp.AddInsertedRadiatorData(instance, insertData.RelatedElement, null);


					// Flow comes from the record's recalculated power using the inserted
					// instance's own parameters, and the same flow value feeds both pressure-drop
					// calculations below.
					double flowValue = rpOfInserted.GetFlow(insertData.RecalculatedPower);

					try
					{
						// FactorTC and the R and V pressure drops are each written in their own
						// try, so a failure skips only that value. Flow is written outside such a
						// try, so its failure skips the rest of the record.
						ParameterUtils.SetParameterValue(instance, RadiatorParameters.FactorTC_ParameterName, insertData.FactorTC);
					}
					catch (System.Exception) { }

					ParameterUtils.SetParameterValue(instance, RadiatorParameters.Flow_ParameterName, flowValue);

					// The document is regenerated after the flow is written and again after the
					// pressure drops, so the model is up to date between the parameter changes.
					DocumentRefreshUtils.RegenerateDocument(_document);
					try
					{
						double pr = rpOfInserted.GetPressureDropR(flowValue);
						ParameterUtils.SetParameterValue(instance, RadiatorParameters.PressureDropR_ParameterName, pr);
					}
					catch (System.Exception) { }
					try
					{
						double pv = rpOfInserted.GetPressureDropV(flowValue);
						ParameterUtils.SetParameterValue(instance, RadiatorParameters.PressureDropV_ParameterName, pv);
					}
					catch (System.Exception) { }

					DocumentRefreshUtils.RegenerateDocument(_document);

				}
				catch (System.Exception) { }
			} // end foreach

			// Saved once after all records, so every instance added through
			// AddInsertedRadiatorData is stored in a single write.
			rp.InsertedRadiatorDataPersistenceData.Serialize(false);

            return true;
        } // end method ---------------  Execute  ----------------------

    } // end class ----------------------------  UnderWindowsPower  -----------------
} // end namespace
