/*
 * Lets the user pick a virtual grid family instance and fill its grid points with placed family
 * instances, then group those instances and store the grouping in the project. Both public methods
 * follow the same steps. They get the grid from the selection or a prompt, find its spatial
 * element, and build a VirtualGridManager around a DiffuserInsertManager. They then ask for a
 * family symbol, compute the coordinates and create a temporary floor at the grid elevation.
 * Finally they place instances, make a group keyed by a new GUID, persist two id sets and bind the
 * grid to that GUID. The sprinkler variant differs only in taking its Z and placement level from
 * the picked grid instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalleTor.ElementExtentions;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.InsertElements.Diffusers;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.HiddenGroup;
using GalleTor.Revit.Extentions.InsertElements.Sprinklers;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Ac.Mui;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.SelectionFilter;
using GalleTor.Revit.Extentions.Revit2016Extentions;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
	public class VGFamilyInstanceInsertionManager
	{
		#region Attributes

		/// <summary>
		/// Used only to show the family symbol picker.
		/// </summary>
		private UIApplication _uiApp;

		#endregion

		#region Constructor

		public VGFamilyInstanceInsertionManager(UIApplication uiApp)
		{
			_uiApp = uiApp;
		}

		#endregion

		#region Methods 

		/// <summary>
		/// Each null result (no grid, no spatial element, no GridInfo, no symbol) ends the method
		/// quietly with nothing placed.
		/// </summary>
		public void InsertToVirtualGrid(Document doc, bool groupInsertedElements, string formCaption)
		{
			var filterList = new List<ISelectionFilter>();
			filterList.Add(new DiffuserVirtualGridElementSelectionFilter());
			filterList.Add(new HiddenGroupElementSelectionFilter());
			// The AND filter only accepts elements that pass both the diffuser grid filter and the
			// hidden group filter.
			var vgSelFilter = new LogicalAndSelectionFilter(filterList);
			var virtualGrid =
				VirtualGridSubcomponent.GetVirtualGridFromSelectionOrPrompt(doc, vgSelFilter) as FamilyInstance;
			if (virtualGrid == null)
			{
				return;
			}

			var spatialElement = virtualGrid.GetSpatialElement(false);
			if (spatialElement != null)
			{
				var diffuserMan = new DiffuserInsertManager();
				var grid = new VirtualGridManager(virtualGrid, diffuserMan, spatialElement, true);
				if (grid.GridInfo != null)
				{
					var fSym = FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbol(_uiApp,
						BuiltInCategory.OST_DuctTerminal, formCaption);
					if (fSym != null)
					{
						if (!groupInsertedElements)
						{
							return;
						}

						try
						{
							// The elevation is recomputed from the grid instance's location point;
							// if that throws, the manager keeps the elevation it already had.
							grid.RecalculateDiffuserElevation(virtualGrid.GetLocationPointPoint());
						}
						catch (Exception)
						{
						}

						var pCoords = grid.GetCoords();
						// The floor is created after the elevation update so it sits at the
						// recalculated Diffuser_Elevation; the insert manager receives it as a
						// host candidate.
						var gridFloor = InsertMehods.CreteTmpFloor(spatialElement, grid.GridInfo.Diffuser_Elevation);
						diffuserMan.TmpFloor = gridFloor;
						if (gridFloor != null)
						{
							// The face-based replacement flag is set only when a temporary floor
							// actually exists.
							grid.GridInfo.FaceBasedReplaceWithFloor = true;
						}

						try
						{ 
							grid.InsertManager = diffuserMan;
							var insertedElementList = SpecialGrid.PlaceOnCoords(diffuserMan, doc, pCoords, fSym,
								spatialElement, null);

							// This static flag is read only after PlaceOnCoords returns; when it
							// is set, no group is made and only a warning naming the family is
							// shown.
							if (SpecialGrid.NO_HOST_FOUND_FOR_FACE_BASED)
							{
								MessageBoxUtilities.ShowMessage1(
									string.Format(Localization.GetString("messageHostNotFoundForFaceBased"),
										fSym.Family.Name), MessageBoxIcon.Warning, true, false);
							}
							else
							{
								var vgridBinding = new GroupToGroupBinding(
									GroupToGroupBindingType.ObjectToPalceHolder,
									grid.VGridID);
								// The same GUID string must be used for the group, its persistence
								// entry and BindToGroup, or the grid and its group will not match.
								var guid = Guid.NewGuid().ToString();
								RvtGroup.MakeGroupXY(
									insertedElementList,
									spatialElement, "--INVALID--",
									vgridBinding, guid, grid);
								// Each id set gets its own persistence object, serialized before
								// the next is built: first the grid's elements under VGridID, then
								// the placed elements under the new GUID.
								var groupInfo = new GroupProjectInfoPersistence(doc, true);
								groupInfo.SetGroupIds(
									grid.VGridID,
									InsertedElement.ToElementIds(grid.VgElements));

								groupInfo.Serialize();

								groupInfo = new GroupProjectInfoPersistence(doc, true);
								groupInfo.SetGroupIds(
									guid,
									InsertedElement.ToElementIds(insertedElementList));
								groupInfo.Serialize();

								grid.BindToGroup(guid);
							}
						}
						catch (Exception ex)
						{
							// Failures during placement or grouping are shown to the user, and the
							// temporary floor below is still deleted.
							MessageBoxUtilities.ShowMessage1(ex.Message, MessageBoxIcon.Error, true, false);
						}

						if (gridFloor != null)
						{
							// Removes the temporary host floor, whether or not placement
							// succeeded.
							DocumentUtils.DeleteElement(gridFloor);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like InsertToVirtualGrid but for sprinklers, with the grid's Z and the placement
		/// level taken from the picked instance.
		/// </summary>
		public void InsertToVirtualGridSprinkler(Document doc, bool groupInsertedElements, string caption)
		{
			var virtualGrid = VirtualGridSubcomponent.GetVirtualGridFromSelectionOrPrompt(doc,
				new SprinklerMarkAndHiddenGroupSelectionFilter()) as FamilyInstance;
			if (virtualGrid == null)
			{
				return;
			}

			var spatialElement = virtualGrid.GetSpatialElement(false);
			if (spatialElement != null)
			{
				var diffuserMan = new DiffuserInsertManager();
				var vgridMan = new VirtualGridManager(virtualGrid, diffuserMan, spatialElement, true);

				if (vgridMan.GridInfo != null)
				{
					var fSym = FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbol(_uiApp,
						BuiltInCategory.OST_Sprinklers, caption);
					if (fSym != null)
					{
						// override grid elevation
						try
						{
							// Keeps the grid's X and Y and takes Z from the instance location; if
							// that throws, the origin stays unchanged.
							vgridMan.GridInfo.Origin = new XYZ(vgridMan.GridInfo.Origin.X,
								vgridMan.GridInfo.Origin.Y,
								virtualGrid.GetLocationPointPoint().Z);
						}
						catch (Exception)
						{
						}

						var pCoords = vgridMan.GetCoords();
						var gridFloor = InsertMehods.CreteTmpFloor(spatialElement, vgridMan.GridInfo.Diffuser_Elevation);
						diffuserMan.TmpFloor = gridFloor;
						if (gridFloor != null)
						{
							vgridMan.GridInfo.FaceBasedReplaceWithFloor = true;
						}

						try
						{
							// The level is looked up from the instance's Z and passed to
							// placement, whereas the diffuser variant passes null.
							var sprinklerSetLevel = LevelUtils.GetLevelByElevation(virtualGrid.GetLocationPointPoint().Z, true, doc);
							var insertedElementList = SpecialGrid.PlaceOnCoords(diffuserMan, doc, pCoords, fSym,
								spatialElement, sprinklerSetLevel);

							if (SpecialGrid.NO_HOST_FOUND_FOR_FACE_BASED)
							{
								MessageBoxUtilities.ShowMessage1(
									string.Format(Localization.GetString("messageHostNotFoundForFaceBased"),
										fSym.Family.Name), MessageBoxIcon.Warning, true, false);
							}
							else
							{
								var vgridBinding = new GroupToGroupBinding(
									GroupToGroupBindingType.ObjectToPalceHolder,
									vgridMan.VGridID);
								var guid = Guid.NewGuid().ToString();
								RvtGroup.MakeGroupXY(
									insertedElementList,
									spatialElement, "--INVALID--",
									vgridBinding, guid, vgridMan);

								var groupInfo = new GroupProjectInfoPersistence(doc, true);
								groupInfo.SetGroupIds(
									vgridMan.VGridID,
									InsertedElement.ToElementIds(vgridMan.VgElements));

									groupInfo.Serialize();

								groupInfo = new GroupProjectInfoPersistence(doc, true);
								groupInfo.SetGroupIds(
									guid,
									InsertedElement.ToElementIds(insertedElementList));
								groupInfo.Serialize();

								// Binds the grid to the group created above, using the same GUID
								// that was persisted.
								vgridMan.BindToGroup(guid);
							}
						}
						catch (Exception ex)
						{
							MessageBoxUtilities.ShowMessage1(ex.Message, MessageBoxIcon.Error, true, false);
						}

						if (gridFloor != null)
						{
							DocumentUtils.DeleteElement(gridFloor);
						}
					}
				}
			}
		}

		#endregion
	}
}
