/*
 * Keeps a cut opening (the `oElement` instance) in step with the cutting element and host it
 * belongs to. `FindChanges` first records a pending `PairStateType`. `InsertUpdatePair` then acts
 * on it: it places a new opening through `AddOpening`, deletes one, or runs `UpdatePair`, which
 * either writes the detected form, position, dimensions, offsets and host into the pair or, when
 * undoing, pushes the stored values back onto the element. Static helpers match pairs read from
 * XML against pairs built from the model, walk trees of joined sub-pairs and classify elements by
 * category. Most methods swallow exceptions and report failure as false, null or 0.0.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.IFC;
using GalleTor.Revit.Extentions.CutOpening.Interfaces;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Enums;
using GalleTor.Revit.Extentions.Common.StorageClasses;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
	public partial class ElementPair : IPair
	{
		#region Methods
		/// <summary>
		/// Returns true only when the element is a FamilyInstance or DirectShape in a cutting
		/// category but IfcGeometry yields no insert data. Every other path returns false,
		/// including the one where the element is recognised as IFC and the IFC data, GUID and Id
		/// are copied into CuttingElement; that early return skips the reset below. An exception
		/// keeps whatever result held when it was thrown.
		/// </summary>
		public static bool IsElementIFCElement(Element el, ElementPair oElementPair)
		{
			bool result = false;
			try
			{
				if (el is FamilyInstance || el is DirectShape)
				{
					if (GlobalParametersOpenings.predefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue))
					{
						BuiltInCategory category = (BuiltInCategory)el.Category.Id.IntegerValue;
						InsertElementData insertElementData = IfcGeometry.GetInsertElementData(el, category, false);
						if (insertElementData != null)
						{
							if (ElementChecker.ENABLE_IFC_ELEMENTS)
							{
								oElementPair.CuttingElement.IsIFCElement = true;
								oElementPair.CuttingElement.IFCElementData = insertElementData;
								oElementPair.CuttingElement.IFC_GUID = ParameterUtils.GetParameterValueString(el, BuiltInParameter.IFC_GUID);
								oElementPair.CuttingElement.Id = el.Id.IntegerValue;
								return result;
							}
							else
							{
								return false;
							}
						}
						else
						{
							result = true;
						}
					}
				}
				// Reached for non-cutting elements and for the no-insert-data case, so
				// CuttingElement is marked as not IFC in both.
				oElementPair.CuttingElement.IsIFCElement = false;
				oElementPair.CuttingElement.IFCElementData = null;
			}
			catch
			{
			}
			return result;
		}

		public static bool IsOpeningJoined(ElementPair elPair)
		{
			try
			{
				// A pair counts as joined as soon as it has at least one sub-pair; a null list and
				// an empty list both mean not joined.
				return !CollectionUtils.IsNullOrEmpty<ElementPair>(elPair.SubElementPairs);
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Collects the leaf pairs of a join tree into a new list; if the walk throws, the leaves
		/// found so far are still returned.
		/// </summary>
		public static List<ElementPair> GetLowestLevelOpenings(ElementPair elementPair)
		{
			List<ElementPair> result = new List<ElementPair>();
			try
			{
				ElementPair.GetLowestLevel(elementPair, ref result);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Depth-first, in list order: A with sub-pairs B (which has C and D) and E yields [C, D,
		/// E]. A pair that is not joined yields just itself.
		/// </summary>
		public static void GetLowestLevel(ElementPair elementPair, ref List<ElementPair> lowestLevelOpenings)
		{
			if (ElementPair.IsOpeningJoined(elementPair))
			{
				foreach (ElementPair current in elementPair.SubElementPairs)
				{
					ElementPair.GetLowestLevel(current, ref lowestLevelOpenings);
				}
			}
			else
			{
				lowestLevelOpenings.Add(elementPair);
			}
		}

		public static bool IsEqual(ElementPair xmlOpening, ElementPair rvtOpening)
		{
			try
			{
				if (xmlOpening != null && rvtOpening != null)
				{
					// Both sides must agree on cutting category name, cut category name and host
					// Id before any GUID is looked at.
					if (xmlOpening.CuttingElement.Category.Name == rvtOpening.CuttingElement.Category.Name && 
						xmlOpening.CuttingElement.CutCategoryName == rvtOpening.CuttingElement.CutCategoryName && 
						xmlOpening.HostElement.Id == rvtOpening.HostElement.Id && 
						xmlOpening.HostElement.Id == rvtOpening.HostElement.Id)
					{
						// GUIDs are compared case-insensitively, and only when both sides have a
						// non-blank value; a blank GUID on either side does not cause a mismatch.
						if (!string.IsNullOrWhiteSpace(xmlOpening.CuttingElement.GUID))
						{
							if (!string.IsNullOrWhiteSpace(rvtOpening.CuttingElement.GUID))
							{
								if (xmlOpening.CuttingElement.GUID.ToLower() != rvtOpening.CuttingElement.GUID.ToLower())
								{
									return false;
								}
							}
						}
						if (!string.IsNullOrWhiteSpace(xmlOpening.HostElement.GUID))
						{
							if (!string.IsNullOrWhiteSpace(rvtOpening.HostElement.GUID))
							{
								if (xmlOpening.HostElement.GUID.ToLower() != rvtOpening.HostElement.GUID.ToLower())
								{
									return false;
								}
							}
						}
						return true;
					}
					else
					{
						// Fallback when the category or host test fails: an IFC cutting element on
						// the XML side still matches when its non-blank IFC_GUID equals the model
						// side's exactly (case-sensitive) and the host Id is the same.
						if (xmlOpening.CuttingElement.IsIFCElement &&
							!string.IsNullOrWhiteSpace(xmlOpening.CuttingElement.IFC_GUID) && 
							xmlOpening.CuttingElement.IFC_GUID == rvtOpening.CuttingElement.IFC_GUID && 
							xmlOpening.HostElement.Id == rvtOpening.HostElement.Id)
						{
							return true;
						}
					}
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Searches the model-side pair and then all its descendants depth-first, stopping at the
		/// first pair that IsEqual accepts.
		/// </summary>
		public static bool IsEqualOrSubOpening(ElementPair xmlOpening, ElementPair rvtOpening)
		{
			try 
			{
				if (ElementPair.IsEqual(xmlOpening, rvtOpening))
				{
					return true;
				}
				if (rvtOpening.SubElementPairs != null && rvtOpening.SubElementPairs.Count > 0)
				{
					foreach (ElementPair current in rvtOpening.SubElementPairs)
					{
						if (ElementPair.IsEqualOrSubOpening(xmlOpening, current))
						{
							return true;
						}
					}
				}
			}
			catch
			{ }
			return false;
		}

		/// <summary>
		/// Like IsEqualOrSubOpening, but the model-side root is not compared, so only its sub-pairs
		/// and their descendants can match.
		/// </summary>
		public static bool IsEqualSubOpening(ElementPair xmlOpening, ElementPair rvtOpening)
		{
			try
			{
				if (xmlOpening != null && rvtOpening != null && rvtOpening.SubElementPairs != null && rvtOpening.SubElementPairs.Count > 0)
				{
					foreach (ElementPair current in rvtOpening.SubElementPairs)
					{
						if (ElementPair.IsEqualOrSubOpening(xmlOpening, current))
						{
							return true;
						}
					}
				}
			}
			catch
			{ }
			return false;
		}

		public static bool IsOpening(ElementInfoCS elementInfo)
		{
			try
			{
				if (elementInfo != null && elementInfo.Element != null)
				{
					return ElementPair.IsOpening(elementInfo.Element);
				}
			}
			catch
			{ }
			return false;
		}

		public static bool IsOpening(Element element)
		{
			try
			{
				// Opening detection rests on this single fixed category id; elements with no
				// category are not openings.
				if (element != null && element.Category != null && element.Category.Id.IntegerValue == -2000151)
				{
					return true;
				}
			}
			catch
			{ }
			return false;
		}

		public static bool IsMepCurve(ElementInfoCS elementInfo)
		{
			try 
			{
				if (elementInfo != null && elementInfo.Element != null)
				{
					return ElementPair.IsMepCurve(elementInfo.Element);
				}
			}
			catch
			{ }
			return false;
		}

		public static bool IsMepCurve(Element element)
		{
			try
			{
				// Uses the same cutting-category set that IsElementIFCElement checks.
				if (element != null && element.Category != null && GlobalParametersOpenings.predefinedCategoriesCutting.Contains(element.Category.Id.IntegerValue))
				{
					return true;
				}
			}
			catch
			{ }
			return false;
		}

		/// <summary>
		/// Runs the action recorded by FindChanges and reports through changeResult, which is
		/// written only when the method returns true. A null manager or a None state does nothing
		/// and returns false.
		/// </summary>
		public bool InsertUpdatePair(CutDocumentManager cutDocumentManager, bool undo, ref ElementChangeTypeResult changeResult)
		{
			if (cutDocumentManager == null || PairStateType == ElementChangeType.None)
			{
				return false;
			}

			switch (PairStateType)
			{
				case ElementChangeType.INVALID:
					{
						return false;
					}
				case ElementChangeType.Delete:
					{
						// A pair with no element still reports Updated, so a delete always
						// succeeds here.
						if (this.oElement != null)
						{
							DocumentUtils.DeleteElement(this.oElement);
						}
						changeResult = ElementChangeTypeResult.Updated;
						return true;
					}
				case ElementChangeType.Add:
					{
						// AddOpening may create nothing, for example for an unsupported host.
						// Success is judged afterwards by whether oElement is set.
						AddOpening(cutDocumentManager.UiApp);
						
						if (this.oElement != null)
						{
							PairStateType = ElementChangeType.None;
							OpeningStatus = OpeningType.Added;
							// Position, GUID and Id are read from the newly placed element before
							// any parameter writes.
							InsertedPoint = new GalleTor.ElementUtils.StorageClasses.XYZPoint(LocationUtils.GetLocationPointPoint(this.oElement));
							GUID = this.oElement.UniqueId;
							Id = this.oElement.Id.IntegerValue;
							// Offsets must go on before the shared-parameter values; each Assign
							// call is skipped unless the element is in the opening category.
							SetOffsets();
							AssignMarkingValue(cutDocumentManager.UiApp);
							AssignShapeValue(cutDocumentManager.UiApp);
							AssignDateCreated(cutDocumentManager.UiApp);
							AssignConfigName(cutDocumentManager.UiApp);
							AssignUserName(cutDocumentManager.UiApp);
							changeResult = ElementChangeTypeResult.Inserted;
							return true;
						}
						return false;
					}
				case ElementChangeType.Unjoin:
					{
						// Unjoin performs nothing here and ends in the final return false.
						break;
					}
				default:
					{
						// UpdatePair clears the state only when it runs to its end without an
						// exception, so a None state here means the update went through.
						UpdatePair(cutDocumentManager, undo);
						if (PairStateType == ElementChangeType.None)
						{
							changeResult = ElementChangeTypeResult.Updated;
							return true;
						}
						return false;
					}
			}
			return false;
		}
		/// <summary>
		/// Chooses the placement routine from the host: walls first, then floor and ceiling
		/// classes, then two categories that share the floor path, then two that use the
		/// structural-framing path. For any other host, no placement method is called.
		/// </summary>
		private void AddOpening(UIApplication uiApp)
		{
			if (this.HostElement.oElement is Wall)
			{
				AddOpeningInWall(uiApp);
				return;
			}
			if (this.HostElement.oElement is CeilingAndFloor || this.HostElement.oElement is Floor)
			{
				AddOpeningInFloorCeilingRoof(uiApp);
				return;
			}
			if (this.HostElement.oElement.Category.Id.IntegerValue == -2000038 || this.HostElement.oElement.Category.Id.IntegerValue == -2000035)
			{
				AddOpeningInFloorCeilingRoof(uiApp);
				return;
			}
			if (this.HostElement.oElement.Category.Id.IntegerValue == -2001320 || this.HostElement.oElement.Category.Id.IntegerValue == -2001330)
			{
				AddOpeningInStructuralFraming(uiApp);
			}
		}
		/// <summary>
		/// Each check compares the element with the stored pair data. With undo, the stored values
		/// are written back onto the element. Without undo, the detected values are stored in the
		/// pair. The host check has no undo branch.
		/// </summary>
		private void UpdatePair(CutDocumentManager cutDocumentManager, bool undo)
		{
			try
			{
				OpeningShape openingShape = this.CurrentElementForm;
				if (this.CheckForm(ref openingShape) != ElementChangeType.None)
				{

					if (undo)
					{
						// Undo restores the family type that matches the stored
						// CurrentElementForm; if no matching symbol is found, the type is left
						// unchanged.
						FamilySymbol familySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(cutDocumentManager.CurrentProjectDocument, this.CurrentElementForm);
						if (familySymbol != null)
						{
							this.oElement.ChangeTypeId(familySymbol.Id);
						}
					}
					else
					{
						this.ElementForm = openingShape;
						this.CurrentElementForm = openingShape;
					}
				}
				XYZ xYZ = new XYZ();
				// The third argument is true only when the pending change is a position change.
				if (this.CheckPosition(cutDocumentManager, ref xYZ, PairStateType == ElementChangeType.ChangePosition) == ElementChangeType.ChangePosition)
				{
					if (undo)
					{
						((LocationPoint)this.oElement.Location).Point = (this.InsertedPoint.GetXYZ());
					}
					else
					{
						this.InsertedPoint = new GalleTor.ElementUtils.StorageClasses.XYZPoint(xYZ);
						((LocationPoint)this.oElement.Location).Point = (xYZ);
					}
				}
				double num = 0.0;
				double num2 = 0.0;
				double insulationThickness = 0.0;
				DimensionsInfo dimensionsInfo = null;
				if (this.CheckDimenisons(ref num, ref num2, ref insulationThickness, ref dimensionsInfo) != ElementChangeType.None)
				{
					if (undo)
					{
						this.SetInsertedDimmensions();
					}
					else
					{
						// The check fills its first output into Dim2 and its second into Dim1.
						this.Dimentions.Dim1 = num2;
						this.Dimentions.Dim2 = num;
						this.InsertedDimentions.Dim1 = num2;
						this.InsertedDimentions.Dim2 = num;
						this.CuttingElement.InsulationThickness = insulationThickness;
						// When the check also supplies a DimensionsInfo and a cutting element is
						// present, its values replace the ones above. These values, unlike the
						// plain ones, are pushed onto the element along with the cut offset.
						if ((this.CuttingElement.oElement != null) && (dimensionsInfo != null))
						{
							this.Dimentions.Dim1 = dimensionsInfo.Dim1;
							this.Dimentions.Dim2 = dimensionsInfo.Dim2;
							this.Dimentions.DimOD = dimensionsInfo.DimOD;

							this.InsertedDimentions.Dim1 = dimensionsInfo.Dim1;
							this.InsertedDimentions.Dim2 = dimensionsInfo.Dim2;
							this.InsertedDimentions.DimOD = dimensionsInfo.DimOD;

							this.SetInsertedDimmensions();
							this.SetCutOffset();
						}
					}
				}
				double cutOffset = 0.0;
				double cutOffsetTop = 0.0;
				double cutOffsetBottom = 0.0;
				if (this.CheckForCutOffset(ref cutOffset, ref cutOffsetTop, ref cutOffsetBottom) != ElementChangeType.None)
				{
					if (undo)
					{
						this.SetOffsets();
					}
					else
					{
						this.CutOffset = cutOffset;
						this.AdditionalTopCutOffset = cutOffsetTop;
						this.AdditionalBottomCutOffset = cutOffsetBottom;
					}
				}
				ElementInfoCS hostInfo = null;
				if (this.CheckHost(ref hostInfo) != ElementChangeType.None)
				{
					this.HostElement = new HostElement(hostInfo.Element);
				}
				ElementTransformUtils.MoveElement(this.oElement.Document, this.oElement.Id, XYZ.Zero);
				// Reached only if nothing above threw; otherwise the pending state stays and
				// InsertUpdatePair returns false.
				this.PairStateType = ElementChangeType.None;
			}
			catch
			{
			}
		}
		/// <summary>
		/// Rectangles take h from ActualDim1 and b from Dim2, and are written only if both
		/// parameters exist. Round openings take D from ActualDim1. Any other shape writes nothing.
		/// </summary>
		public void SetInsertedDimmensions()
		{
			if (this.CurrentElementForm == OpeningShape.Rectangle)
			{
				Parameter parameter = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.b_ParameterName);
				Parameter parameter2 = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.h_ParameterName);
				if (parameter != null && parameter2 != null)
				{
					parameter2.Set(this.InsertedDimentions.ActualDim1);
					parameter.Set(this.InsertedDimentions.Dim2);
				}
			}
			else if (this.CurrentElementForm == OpeningShape.Round)
			{
				Parameter parameter = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.D_ParameterName);
				if (parameter != null)
				{
					parameter.Set(this.InsertedDimentions.ActualDim1);
				}
			}
		}
		/// <summary>
		/// Writes the stored cut offset and the extra top and bottom offsets onto the opening. Each
		/// setter writes only to a parameter found by its multi-language name that stores a double.
		/// </summary>
		public void SetOffsets()
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				SetCutOffset();
				SetAdditionalTopCutOffset();
				SetAdditionalBottomCutOffser();
			}
		}
		public void SetCutOffset()
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_CutOffset);
				if (param != null && param.StorageType == StorageType.Double)
				{
					param.Set(this.CutOffset);
				}
			}
		}
		public void SetAdditionalTopCutOffset()
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
				if (param != null && param.StorageType == StorageType.Double)
				{
					param.Set(this.AdditionalTopCutOffset);
				}
			}
		}
		public void SetAdditionalBottomCutOffser()
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
				if (param != null && param.StorageType == StorageType.Double)
				{
					param.Set(this.AdditionalBottomCutOffset);
				}
			}
		}
		public void AssignMarkingValue(UIApplication uiApp)
		{
			if (ElementPair.IsOpening(this.oElement) && this.MarkingParameter != null)
			{
				// The marking parameter is created as a shared parameter if the opening lacks it.
				Parameter orCreateSharedParameter = this.GetOrCreateSharedParameter(uiApp, this.MarkingParameter);
				if (orCreateSharedParameter != null)
				{
					ParameterUtils.SetParameterValue(orCreateSharedParameter, this.MarkingValue);
				}
			}
		}
		public void AssignShapeValue(UIApplication uiApp)
		{
			if (ElementPair.IsOpening(this.oElement) && this.ShapeParameter != null)
			{
				Parameter orCreateSharedParameter = this.GetOrCreateSharedParameter(uiApp, this.ShapeParameter);
				if (orCreateSharedParameter != null)
				{
					// The shape is stored as the enum description of CurrentElementForm, not as
					// its numeric value.
					ParameterUtils.SetParameterValue(orCreateSharedParameter, EnumHelper.GetDescription(this.CurrentElementForm));
				}
			}
		}
		/// <summary>
		/// Runs the configured elevation calculation on this opening alone, writing into the
		/// parameter by its definition name, then reads the result back as a double. Returns 0.0
		/// when the element is not an opening or the parameter cannot be obtained.
		/// </summary>
		public double CalculateElevation(UIApplication uiApp)
		{
			if (ElementPair.IsOpening(this.oElement) && this.ElevationParameter != null)
			{
				Parameter orCreateSharedParameter = this.GetOrCreateSharedParameter(uiApp, this.ElevationParameter);
				if (orCreateSharedParameter != null)
				{
					string elevationCalculationCode = this.ElevationCalculationCode;
					CalculateElevations.CalculateElevationss(elevationCalculationCode, new List<Element>
                    {
                        this.oElement
                    }, orCreateSharedParameter.Definition.Name, uiApp, false);
					// The parameter is fetched again after the calculation so the value read is
					// the one it wrote.
					orCreateSharedParameter = this.GetOrCreateSharedParameter(uiApp, this.ElevationParameter);
					if (orCreateSharedParameter != null)
					{
						return ParameterUtils.GetParameterValueAsDoubleNotNullable(orCreateSharedParameter);
					}
				}
			}
			return 0.0;
		}
		public void AssignDateCreated(UIApplication uiApp)
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_DateCreated);
				if (param != null && param.StorageType == StorageType.String)
				{
					// The current local date is stored as text in the short date format from
					// RegionUtils, and only into a string parameter.
					string value = RegionUtils.GetDateInCurrentShortDateFormate(DateTime.Now);
					param.Set(value);
				}
			}
		}
		public void AssignConfigName(UIApplication uiApp)
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_ConfigurationName);
				if (param != null && param.StorageType == StorageType.String)
				{
					param.Set(this.ProcessedByConfigName);
				}
			}
		}
		public void AssignUserName(UIApplication uiApp)
		{
			try
			{
				if (ElementPair.IsOpening(this.oElement))
				{
					Parameter param = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_InsertedBy);
					if (param != null && param.StorageType == StorageType.String)
					{
						param.Set(uiApp.Application.Username);
					}
				}
			}
			catch
			{ }
		}
		/// <summary>
		/// Returns the opening's parameter for the given info. If it is missing, a shared
		/// definition is created and bound to the opening's own category, then looked up again, so
		/// the result can still be null. Elements outside the opening category get null.
		/// </summary>
		private Parameter GetOrCreateSharedParameter(UIApplication uiApp, ParameterInfoBase prameterInfo)
		{
			if (ElementPair.IsOpening(this.oElement))
			{
				Parameter parameter = ParameterInfoBase.GetParameter(this.oElement, prameterInfo);
				if (parameter == null)
				{
					Definition definition = prameterInfo.CreateSharedParameterDefinition(uiApp, true);
					if (definition != null)
					{
						GalleTor.Revit.Extentions.Utilities.SharedParameters.CreateSharedParameter(uiApp.ActiveUIDocument.Document, definition, true, new List<Category>
						{
							this.oElement.Category
						});
						parameter = (ParameterInfoBase.GetParameter(this.oElement, prameterInfo));
					}
				}
				return parameter;
			}
			return null;
		}
		/// <summary>
		/// Host thickness in internal units, worked out per host kind. Walls and ceilings sum their
		/// compound layer widths, so layers of 0.1, 0.5 and 0.1 give 0.7. Unknown hosts give 0.0.
		/// </summary>
		public double GetHostThickness(UIApplication uiApp)  
		{
			double result = 0.0;
			if (this.HostElement.oElement is Wall)
			{

				Wall wall = this.HostElement.oElement as Wall;

				CompoundStructure wallStructure = wall.WallType.GetCompoundStructure();
				if (wallStructure != null)
				{
					foreach (var ind in wallStructure.GetLayers())  // structure layers of the wall type
					{
						if (ind != null)
						{
							result += ind.Width;
						}
					}
				}
			}
			else if (this.HostElement.oElement != null && this.HostElement.oElement.Category.Id.IntegerValue == -2000038)  // Ceilings category
			{
				Element el = this.HostElement.oElement as Element;
				if (el != null)
				{
					ElementId etypeId = el.GetTypeId();
					if (etypeId != null)
					{
						ElementType elementType = CollectorUtils.GetElement(uiApp.ActiveUIDocument.Document, etypeId) as ElementType;
						if (elementType != null)
						{
							HostObjAttributes hostAtts = elementType as HostObjAttributes;
							if (hostAtts != null && hostAtts.GetCompoundStructure() != null  // structure layers of the ceiling type
							&& hostAtts.GetCompoundStructure().GetLayers() != null)
							{
								foreach (var ind in hostAtts.GetCompoundStructure().GetLayers())
								{
									if (ind != null)
									{
										result += ind.Width;
									}
								}
							}
						}
					}
				}
			}
			// This test starts a second chain, so it is checked even after the wall or ceiling
			// branch has run.
			if (this.HostElement.oElement != null && this.HostElement.oElement.Category.Id.IntegerValue == -2000032)  // Floors category
			{
				Floor floor = this.HostElement.oElement as Floor;
				if (floor != null && floor.FloorType != null && floor.FloorType.GetCompoundStructure() != null // structure layers of the floor type
				&& floor.FloorType.GetCompoundStructure().GetLayers() != null)
				{
					foreach (var ind in floor.FloorType.GetCompoundStructure().GetLayers())
					{
						result += ind.Width;
					}
				}
			}
			else if (this.HostElement.oElement != null && this.HostElement.oElement.Category.Id.IntegerValue == -2001300)  // Structural Foundations category
			{
				try
				{
					// Foundations replace the result rather than add to it; a failure leaves the
					// earlier value.
					result = FloorUtils.GetFloorThickness(this.HostElement.oElement as Floor);
				}
				catch
				{ }
			}
			else if (this.HostElement.oElement != null && this.HostElement.oElement is RoofBase)
			{
				// Roofs use their built-in thickness parameter, with a null read taken as a
				// number.
				result = ParameterUtils.GetParameterValueAsDoubleNotNullable(this.HostElement.oElement, BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM);
			}

			return result;
		}
		public void FindIntersectionPointAndFaces(UIApplication uiApp, ref List<Face> intersectingFaces,
			ref List<XYZ> intersectionPoints)
		{
			// Intersects the cutting element's location line with the host and collects the hit
			// points and faces.
			Autodesk.Revit.DB.Line line = this.CuttingElement.LocationLine.GetGeometryLine(uiApp);
			intersectionPoints = IntersectionUtils.FindIntersectionsMethod(line, this.HostElement.oElement, ref intersectingFaces, uiApp);
			// Fewer than two hits means the line did not pass through the host. It is then
			// lengthened and the plane-based search is used instead.
			if (intersectionPoints == null || (intersectionPoints != null && (intersectionPoints.Count == 0 || intersectionPoints.Count == 1)))
			{
				// The line grows by twice the host thickness, by the same amount for both length
				// arguments: a 0.5 thick host gives 1.0. A zero thickness falls back to 1.0.
				double num = this.GetHostThickness(uiApp) * 2.0;
				if (DoubleUtilities.IsDoublesEqual(0.0, num))
				{
					num = 1.0;
				}
				line = LineUtils.LengthenLine(line, num, num);
				CommonForPROandSimple.FindIntersectionDataByPlanes(this.HostElement.oElement, ref intersectingFaces, line,
					ref intersectionPoints);
			}
		}
		/// <summary>
		/// Turns a placed opening about its own normal, the cross product of facing and hand
		/// orientation, so it lines up with the stored width or height vector. The width vector
		/// takes precedence; the height vector is used only when there is no width vector.
		/// Failures, including an instance that is not a FamilyInstance, are swallowed.
		/// </summary>
		public static void CorrectRotationForOpeningIfNeeded(ElementPair oElementPair)
		{
			try
			{
				if (oElementPair.WidthVector != null || oElementPair.HeightVector != null)
				{
					FamilyInstance familyInstance = oElementPair.oElement as FamilyInstance;
					XYZ point = (familyInstance.Location as LocationPoint).Point;
					XYZ handOrientation = familyInstance.HandOrientation;
					XYZ facingOrientation = familyInstance.FacingOrientation;
					XYZ xYZ = facingOrientation.CrossProduct(handOrientation);
					//End is a dummy point, so the line created is not null, and to define a axis line
					XYZ end = xYZ * 3.0 + point;
					try
					{
						new Plane(xYZ.Normalize(), point);
					}
					catch
					{
					}
					double angle = 0.0;
					bool flag = false;
					if (oElementPair.WidthVector != null)
					{
						if (!flag)
						{
							// The angle is measured to the reversed width vector, around the
							// normal axis.
							angle = handOrientation.AngleOnPlaneTo(oElementPair.WidthVector.GetXYZ().Normalize().Negate(), xYZ);
							flag = true;
						}
					}
					else if (oElementPair.HeightVector != null && !flag)
					{
						angle = facingOrientation.AngleOnPlaneTo(oElementPair.HeightVector.GetXYZ().Normalize().Negate(), xYZ);
						flag = true;
					}
					Autodesk.Revit.DB.Line axis = LineUtils.NewLineBound(point, end);
					ElementTransformUtils.RotateElement(familyInstance.Document, familyInstance.Id, axis, angle);
					// Regenerates so later reads of the instance's location and orientation see
					// the rotation.
					familyInstance.Document.Regenerate();
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// The move must come first: the rotation reads the location point after the shift. Only
		/// rectangular openings are rotated.
		/// </summary>
		private void CorrectOpeningsPossition(UIApplication uiApp, XYZ transitionVector)
		{
			CorrectInsertionPositionByTransitionVector(uiApp, this.oElement.Id, transitionVector);
			if (this.CurrentElementForm == OpeningShape.Rectangle)
			{
				ElementPair.CorrectRotationForOpeningIfNeeded(this);
			}
		}
		private void CorrectInsertionPositionByTransitionVector(UIApplication uiApp, ElementId openingId, XYZ transitionVector)
		{
			if (transitionVector != null)
			{
				ElementTransformUtils.MoveElement(uiApp.ActiveUIDocument.Document, openingId, transitionVector);
			}
			// Regeneration happens even when no move was made.
			uiApp.ActiveUIDocument.Document.Regenerate();
		}

		/// <summary>
		/// Records what InsertUpdatePair should do next. A pair without an element is marked for
		/// adding; otherwise DefineChange decides. With a null manager the state is left unchanged.
		/// </summary>
		public void FindChanges(CutDocumentManager docManager, bool revision)
		{
			if (docManager != null)
			{
				if (this.oElement == null)
				{
					this.PairStateType = ElementChangeType.Add;
					return;
				}

				PairStateType = DefineChange(docManager, revision);
			}
		}
		#endregion
	}
}
