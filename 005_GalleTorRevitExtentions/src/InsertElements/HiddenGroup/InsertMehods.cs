/*
 * Drives the commands that place a hidden group of family instances on a virtual grid inside a
 * room or space, and the commands that later edit, select and refresh such groups. Each insert
 * path follows the same order. It finds the spatial element under the pick and gets a wall, by
 * selection or by point. It lets the user choose categories and a family type filtered by hosting
 * behaviour, then computes grid coordinates and places instances. It tags them with a new GUID
 * group id, saves the member ids in project info and opens the parameter form through
 * VirtualGridManager. Helpers read the stored space UID from extensible storage, resolve stored id
 * lists back to instances, and load the origin family, whose names SetPrefix sets from the unit
 * system.
 */
namespace GalleTor.Revit.Extentions.InsertElements.HiddenGroup {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using Ac.Mui;
    using GalleTor.ElementExtentions;
    using GalleTor.ElementUtils;
    using GalleTor.ElementUtils.SelectionFilter;
    using GalleTor.Geometry;
    using GalleTor.Revit.Extentions.BID.WallJoins;
    using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
    using GalleTor.Revit.Extentions.Forms;
    using GalleTor.Revit.Extentions.Utilities;
    using GalleTor.Revit.Extentions.InsertElements.Grouping;
    using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
    using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas;
    using GalleTor.DebugUtilities;
    using GalleTor.Revit.Extentions.Common;

    public static class InsertMehods {

        /// <summary>
        /// Shared, mutable static names of the origin family and its file. They are null until
        /// SetPrefix runs, and each call overwrites them for the document passed last, so set them
        /// for the current document before LoadUnloadedFamilies reads them.
        /// </summary>
        public static string OriginFamilyName;
        public static string OriginFileName;

        /// <summary>
        /// Builds both names from the document's display unit system. METRIC gives
        /// "M_Planning_Origin" and "M_Planning_Origin.rfa", and IMPERIAL gives the "I_" pair. Any
        /// other value leaves the prefix empty, giving "Planning_Origin".
        /// </summary>
        public static void SetPrefix(Document doc) {
            string prefix = "";
            switch (doc.DisplayUnitSystem) {
                case DisplayUnit.METRIC: prefix = "M_"; break;
                case DisplayUnit.IMPERIAL: prefix = "I_"; break;
            }
            OriginFamilyName = prefix + "Planning_Origin";
            OriginFileName = prefix + "Planning_Origin.rfa";
        }

        /// <summary>
        /// Loads the origin family from the unit-specific library folder unless the document
        /// already holds a family named OriginFamilyName whose type count reads 0 and which passes
        /// IsValidOriginFamily. Any exception is written to the debug output and the call returns
        /// without loading.
        /// </summary>
        public static void LoadUnloadedFamilies(UIApplication uiApp, string libraryPath) {
	        try {
		        Document doc = uiApp.ActiveUIDocument.Document;
		        List<Element> families = new FilteredElementCollector(doc).OfClass(typeof(Family)).ToList();
		        bool found = false;
                foreach (Element family in families) {
                    if (family!=null && family.Name == OriginFamilyName) {
				        int numberOfTypes = family.GetParameterValueAsInteger(BuiltInParameter.NUMBER_OF_FAMILY_TYPES, -1);
				        if (numberOfTypes == 0) {// is unloaded
					        // IsValidOriginFamily opens a family document, so this costly check
					        // only runs for families that already matched both the name and the
					        // zero type count.
					        if (family is Family && IsValidOriginFamily(family as Family)) {
						        found = true;
					        }
				        }
			        }
		        }

		        String grLibraryLocation = LibraryUtilities.GetLibraryLocation(doc.DisplayUnitSystem, libraryPath, true);
		
		        bool overrideParams = false;
		        LoadFamilyResult loadFamilyResult = LoadFamilyResult.NotLoaded;
		
		        // When no matching unloaded family was found, the path is built as the library
		        // folder plus OriginFileName and handed to the overwrite loader. This also happens
		        // when the only same-named family has types or lacks the "Wall" parameter.
		        if (found == false) {
			        FamilyLoaderUtilities.LoadFamilyOverwriteExisting(uiApp, grLibraryLocation + OriginFileName, overrideParams,
					        ref loadFamilyResult, ConfigAppDomain.GetComponentDisplayName());
		        }
	        } catch (Exception ex) {
		        DebugUtils.WriteLine(ex);
	        }
        }

        /// <summary>
        /// Runs the full insert on a wall-referenced grid and returns the parameter form's result
        /// when a group is created. If there is no element in a space, no wall or no family type,
        /// the method ends with Succeeded and changes nothing. A missing or unbounded space ends
        /// with Cancelled after a message.
        /// </summary>
        public static Result InsertHiddenGroup(UIApplication uiApp, string libraryPath, string formCaption = "") {
            Document doc = uiApp.ActiveUIDocument.Document;

            // Refreshes the shared origin names for this document's unit system.
            SetPrefix(doc);

            SpatialElement spatialElement = null;
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Element elementInSpace = uidoc.GetElementInSpace();

            if (elementInSpace != null) {
                spatialElement = elementInSpace.GetSpatialElement();
                if (spatialElement == null) {
                    MessageBoxUtilities.ShowMessage1(("messageNoSpaceFound").GetString(), System.Windows.Forms.MessageBoxIcon.Information, true);
                    return Result.Cancelled;
                }
                if (!spatialElement.SpatialElementHasBounds()) {
                    MessageBoxUtilities.ShowMessage1(("messageVGNoSpaceBoundary").GetString(), System.Windows.Forms.MessageBoxIcon.Information, true);
                    return Result.Cancelled;
                }
                
                UIDocument _uidoc = uiApp.ActiveUIDocument;
                ObjectType _objectType = ObjectType.Element;

                // The prompt accepts walls only. If it yields nothing, PickWallByPoint is tried
                // instead at the Z of the spatial element's location point.
                Wall host = _uidoc.PromptUserToSelectInModel(_objectType, new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_Walls }), "messageSelectWall".GetString(), true) as Wall;
                if (host == null) {
                    host = VGSelectionUtilities.PickWallByPoint(uiApp.ActiveUIDocument, spatialElement.GetLocationPointPoint().Z);
                }
                if (host != null) {
                    uiApp.ActiveUIDocument.ClearSelection();

                    List<int> categoryIdsSelections = new List<int>();
                    HashSet<ElementId> selectedCategoryIds = new HashSet<ElementId>();
                    // FillCategories fills selectedCategoryIds through the browser form. The set
                    // is then narrowed by hosting behaviour before the family type prompt, so only
                    // ceiling, face, floor, roof or unhosted types are offered.
                    CategoryBrowserForm.FillCategories(uiApp.ActiveUIDocument.Document, ref selectedCategoryIds, null, categoryIdsSelections);

                    List<FamilyHostingBehavior> hostingBehaviours = new List<FamilyHostingBehavior> { FamilyHostingBehavior.Ceiling, FamilyHostingBehavior.Face, FamilyHostingBehavior.Floor, FamilyHostingBehavior.None, FamilyHostingBehavior.Roof };
                    // For a wall that belongs to a linked document, the offered types are cut to
                    // face-based and unhosted.
                    if (host.Document.IsLinked) {
                        hostingBehaviours = new List<FamilyHostingBehavior> { FamilyHostingBehavior.Face, FamilyHostingBehavior.None };
                    }

                    FamilySymbol selectedFamilySymbol = FamilySymbolSelectionUtils.PromptToSelectFamilySymbol(uiApp, "FormSelectFamilyType".GetString(), selectedCategoryIds.FilterOutByFamilyHostingBehaviour(doc, hostingBehaviours));
                    if (selectedFamilySymbol != null) {
                        // Order matters here. The bounding rectangle is computed into the info,
                        // and the info is attached to the grid. Only then is the elevation
                        // recalculated from the info's Origin and copied back, so the info stored
                        // with the group holds the recalculated Diffuser_Elevation.
                        VirtualGrid virtualGrid = new VirtualGrid(doc, spatialElement, host, selectedFamilySymbol);
                        VirtualGridInfo virtualgridInfo = new VirtualGridInfo(host);
                        virtualGrid.CalculateBoundingRectangle(doc, virtualgridInfo);
                        virtualGrid.SetInfo(virtualgridInfo);
                        virtualGrid.RecalculateDiffuserElevation(virtualgridInfo.Origin);
                        virtualgridInfo.Diffuser_Elevation = virtualGrid.Diffuser_Elevation;

                        Floor tmpFloor = CreteTmpFloor(spatialElement, virtualgridInfo.Diffuser_Elevation);

                        XYZ[,] coords = virtualGrid.CalculateCoordinates(true);
                        DiffuserInsertManager insertManager = new DiffuserInsertManager();
                        insertManager.TmpFloor = tmpFloor;

                        Level topLevel = null;
                        Level level = spatialElement.GetLevel();
                        if (level != null) {
                            // The level is looked up at the spatial element's level elevation plus
                            // the grid elevation. For example, a level at 10.0 with
                            // Diffuser_Elevation 9.0 gives a lookup at 19.0. If the spatial
                            // element has no level, topLevel stays null and is passed on as null.
                            topLevel = LevelUtils.GetLevelByElevation(level.Elevation + virtualGrid.Diffuser_Elevation, true, doc);
                        }

                        List<InsertedElement> insertedElements = SpecialGrid.PlaceOnCoords(insertManager, doc, coords, selectedFamilySymbol, spatialElement, topLevel);
                        // SpecialGrid's static flags are read right after PlaceOnCoords. Success
                        // needs at least one placed element and CANT_FLIP_HOST_BASED_SYMBOL false.
                        // Otherwise the branches below choose a message, and
                        // NO_HOST_FOUND_FOR_FACE_BASED is tested before the flip flag.
                        if (insertedElements.Count > 0 && SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL == false) {
                            // A fresh GUID string identifies the group. MakeGroupSubcomponents
                            // tags every placed instance with it, it is the key under which the
                            // member ids are saved in project info, and Serialize writes that info
                            // to the document.
                            Guid guid = Guid.NewGuid();
                            String idOfGroup = guid.ToString();
                            insertedElements.MakeGroupSubcomponents(idOfGroup, virtualgridInfo, spatialElement, null, new LockedGroupExtendInfo());
                            GroupProjectInfoPersistence projectInfo = new GroupProjectInfoPersistence(doc, true);
                            projectInfo.SetGroupIds(idOfGroup, InsertedElement.ToElementIds(insertedElements));
                            projectInfo.Serialize();

                            // The manager is built from the first placed instance, which stands
                            // for the whole group. A failing elevation recalculation is ignored so
                            // the form still opens, and the form's result becomes the command
                            // result.
                            if (insertedElements[0].Fi != null) {
                                VirtualGridManager vgrid = new VirtualGridManager(insertedElements[0].Fi, insertManager, spatialElement, true);
                                if (vgrid.GridInfo != null) {
                                    if (tmpFloor != null) {
                                        vgrid.GridInfo.FaceBasedReplaceWithFloor = true;
                                    }
                                    try {
                                        vgrid.RecalculateDiffuserElevation(insertedElements[0].Fi.GetLocationPointPoint());
                                    } catch { }
                                    return vgrid.ShowChangeParametersForm();
                                }
                            }
                        } else if (SpecialGrid.NO_HOST_FOUND_FOR_FACE_BASED) {
                            MessageBoxUtilities.ShowMessage1(string.Format(("messageHostNotFoundForFaceBased").GetString(), selectedFamilySymbol.Family.Name), System.Windows.Forms.MessageBoxIcon.Warning, true);
                        } else if (SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL == true) {
                            MessageBoxUtilities.ShowMessage1(string.Format(("messageFamilyHasNoFacingFlipControls").GetString(), selectedFamilySymbol.Family.Name), System.Windows.Forms.MessageBoxIcon.Warning, true);
                        } else {
                            // When nothing was placed and no flag is set, the message follows the
                            // type's hosting behaviour; for example, a floor-hosted type reports
                            // that no floor was found. Face and None share the generic "no
                            // elements inserted" text.
                            FamilyHostingBehavior familyHostingBehavior = HostUtils.GetFamilyHostingBehavior(selectedFamilySymbol);
                            switch (familyHostingBehavior) {
                                case FamilyHostingBehavior.None:
                                    MessageBoxUtilities.ShowMessage1(("messageNoElementsInserted").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                                case FamilyHostingBehavior.Wall: MessageBoxUtilities.ShowMessage1("Can't insert wall based elements with this tool.", System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                                case FamilyHostingBehavior.Floor: MessageBoxUtilities.ShowMessage1(("messageNoFloorFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                                case FamilyHostingBehavior.Ceiling: MessageBoxUtilities.ShowMessage1(("messageNoCeilingFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                                case FamilyHostingBehavior.Roof: MessageBoxUtilities.ShowMessage1(("messageNoRoofFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                                case FamilyHostingBehavior.Face: MessageBoxUtilities.ShowMessage1(("messageNoElementsInserted").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
                            }
                        }
                        if (tmpFloor != null) {
                            tmpFloor.DeleteElement();
                        }
                    }
                }
            }
            return Result.Succeeded;
        }

        public static Floor CreteTmpFloor(SpatialElement spatialElement, double elevation) {
            Floor tmpFloor = null;
            return tmpFloor;
        }

        /// <summary>
        /// Reopens an existing group for editing from the current selection or a prompt. It returns
        /// Cancelled when nothing is picked, the space is unbounded or no space is found. It
        /// returns Succeeded when the manager has no GridInfo, and otherwise whatever the parameter
        /// form returns.
        /// </summary>
        public static Result ManageHiddenGroup(UIApplication uiApp, string formCaption = "") {
            Document doc = uiApp.ActiveUIDocument.Document;

            FamilyInstance hand = HiddenGroupUtilities.GetHiddenGroupElementFromSelectionOrPrompt(doc, new HiddenGroupElementSelectionFilter());
            if (hand == null) { return Result.Cancelled; }
            // The instance is swapped for the one UpdateRefreshBeforModifying returns, which may
            // differ after a refresh. The document is then regenerated before the grid is read, so
            // later geometry queries see the refreshed state.
            hand = uiApp.ActiveUIDocument.Document.UpdateRefreshBeforModifying(hand);

            DocumentRefreshUtils.RegenerateWithRefreshActiveView(uiApp.ActiveUIDocument.Document);

            // Reading the category id acts as a guard. An instance without a category throws here,
            // and the command quits with Succeeded without showing the form.
            try {

                int categoryInteger = hand.Category.Id.IntegerValue;
            } catch {
                return Result.Succeeded;
            }
            SpatialElement spatialElement = hand.GetSpatialElement();
            if (spatialElement != null) {
                if (!spatialElement.SpatialElementHasBounds()) {
                    MessageBoxUtilities.ShowMessage1(("messageVGmodifyNoBoundry").GetString(), System.Windows.Forms.MessageBoxIcon.Information, true);
                    return Result.Cancelled;
                }
                
                VirtualGridManager vgrid = new VirtualGridManager(hand, new DiffuserInsertManager(), spatialElement, true);
                if (vgrid.GridInfo != null) {
                    // The elevation is taken from the instance's location point. Any failure in
                    // this block, including the floor step, is swallowed so the form still opens
                    // with the stored values.
                    try {
                        vgrid.RecalculateDiffuserElevation(hand.GetLocationPointPoint());
                        if (vgrid.GridInfo.FaceBasedReplaceWithFloor) {
                            Floor tmpFloor = CreteTmpFloor(spatialElement, vgrid.GridInfo.Diffuser_Elevation);
                            vgrid.InsertManager.TmpFloor = tmpFloor;
                        }
                    } catch { }
                    return vgrid.ShowChangeParametersForm(formCaption);
                }
                return Result.Succeeded;
            } else {
                MessageBoxUtilities.ShowMessage1(("messageNoSpaceFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true);
                return Result.Cancelled;
            }
        }

        /// <summary>
        /// Refreshes a grid member before editing and returns the instance to use afterwards. For
        /// null input, or if any step throws, the input instance comes back unchanged. checkBinding
        /// is passed through to RefreshVGridIfSpaceChanged.
        /// </summary>
        public static FamilyInstance UpdateRefreshBeforModifying(this Document doc, FamilyInstance fi, bool checkBinding = true) {
            try {
                if (fi != null) {
                    VirtualGridManager vgrid = new VirtualGridManager(false);
                    vgrid.InintAndUpdateRefreshBeforeModifying(doc, fi);
                    fi = vgrid.RefreshVGridIfSpaceChanged(doc, vgrid, checkBinding);
                }
            } catch { }
            return fi;
        }

        /// <summary>
        /// Reads the "SpaceInfo" string stored on the instance under the VGridSchema entity. It
        /// returns an empty string for a null instance, a missing schema, an instance without a
        /// valid entity or any exception, so these cases look the same as a stored empty value.
        /// </summary>
        public static string GetOriginalSpaceUID(this FamilyInstance fi) {
            string result = "";
            try {
                if (fi != null) {
                    Schema schema = VGridSchema.GetSchema();
                    if (schema != null) {
                        Entity entity = fi.GetEntity(schema);
                        // GetEntity returns an entity whose IsValid is false when the element
                        // holds no data for the schema, so both tests are needed before Get.
                        if ((entity != null) && entity.IsValid()) {
                            result = entity.Get<string>("SpaceInfo");
                        }
                    }
                }
            } catch { }
            return result;
        }

        /// <summary>
        /// Performs the same read as GetOriginalSpaceUID, but from the GroupingSchema entity. The
        /// two can return different values for one instance when only one schema holds data.
        /// </summary>
        public static string GetOriginalSpaceUID2(this FamilyInstance fi) {
            string result = "";
            try {
                if (fi != null) {
                    Schema schema = GroupingSchema.GetSchema();
                    if (schema != null) {
                        Entity entity = fi.GetEntity(schema);
                        if ((entity != null) && entity.IsValid()) {
                            result = entity.Get<string>("SpaceInfo");
                        }
                    }
                }
            } catch { }
            return result;
        }

        /// <summary>
        /// Resolves stored integer ids back to instances that pass the hidden-group filter, keeping
        /// input order. Missing ids, filtered-out elements and elements that are not family
        /// instances are skipped. A null document or a null or empty id list gives an empty list,
        /// and an exception partway returns the instances gathered so far.
        /// </summary>
        public static List<FamilyInstance> GetGroupElements(this Document _doc, List<int> groupIds) {
            List<FamilyInstance> result = new List<FamilyInstance>();
            try {
                if ((_doc != null) && (groupIds != null) && (groupIds.Count > 0)) {
                    ISelectionFilter filter = new HiddenGroupElementSelectionFilter();
                    foreach (int id in groupIds) {
                        Element e1 = _doc.GetElement(id);
                        if (filter.AllowElement(e1)) {
                            FamilyInstance f1 = e1 as FamilyInstance;
                            if (f1 != null) {
                                result.Add(f1);
                            }
                        }
                    }
                }
            } catch { }
            return result;
        }

        /// <summary>
        /// Selects every hidden-group member that shares the room or space, group and category of
        /// one picked member. With no pick it returns Succeeded and leaves the selection alone. If
        /// the member has no spatial element, the selection is cleared, a message shows and
        /// Cancelled is returned.
        /// </summary>
        public static Result SelectHddenGroupElementsInSpatialElementsSameGroup(UIApplication uiApp) {
            Document doc = uiApp.ActiveUIDocument.Document;

            ISelectionFilter filter = new HiddenGroupElementSelectionFilter();
            FamilyInstance hiddenInstance = HiddenGroupUtilities.GetHiddenGroupElementFromSelectionOrPrompt(doc, filter);
            
            List<FamilyInstance> hand = new List<FamilyInstance>();
            if (hiddenInstance != null) {
                hand.Add(hiddenInstance);
            }
            
            if (hand.Count > 0) {
                // Maps each instance to its spatial element's UniqueId, drops instances without
                // one and removes duplicates. The ids are then resolved again through the
                // document, so two members in one room yield that room only once.
                IEnumerable<string> roomsUids = (from item in (from item in hand
                                                               select new { item, roomEl = item.GetSpatialElement() })
                                                 where item.roomEl != null // filter
                                                 select new { item, uid = item.roomEl.UniqueId }).Select(item => item.uid).Distinct();
                List<SpatialElement> rooms = new List<SpatialElement>();
                foreach (string uid in roomsUids) {
                    SpatialElement seOut1 = doc.GetElement(uid) as SpatialElement;
                    if (seOut1 != null) {
                        rooms.Add(seOut1);
                    }
                }
                uiApp.ActiveUIDocument.ClearSelection();
                if (rooms.Count > 0) {
                    // The picked member's group ids and category id are passed as the filters for
                    // the search in the collected rooms.
                    List<string> groupIdsFilter = RvtGroup.GetUniqueGroupsFromElements(hand);
                    List<int> categoryIdsFilter = new List<int> { hand[0].Category.Id.IntegerValue };
                    List<FamilyInstance> newElements = VirtualGridSubcomponent.GetAllVGSubcomponentsInSpatialElements(rooms, groupIdsFilter, categoryIdsFilter, filter);
                    uiApp.ActiveUIDocument.SelectElements(newElements);
                } else {
                    MessageBoxUtilities.ShowMessage1(("messageNoSpaceFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true);
                    return Result.Cancelled;
                }
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Multi-pick variant. Any family instances are accepted, and their rooms are collected as
        /// in the same-group variant. Subcomponents in those rooms are then searched with category
        /// filters only.
        /// </summary>
        public static Result SelectHddenGroupElementsInSpatialElements(UIApplication uiApp) {
            Document doc = uiApp.ActiveUIDocument.Document;
            ISelectionFilter filter = new GalleTor.ElementUtils.SelectionFilter.FamilyInstanceFilter();
            List<FamilyInstance> hand = HiddenGroupUtilities.GetHiddenGroupElementFromSelectionOrPromptMulti(doc, filter);

            if (hand.Count > 0) {
                IEnumerable<string> roomsUids = (from item in (from item in hand
                                                               select new { item, roomEl = item.GetSpatialElement() })
                                                 where item.roomEl != null // filter
                                                 select new { item, uid = item.roomEl.UniqueId }).Select(item => item.uid).Distinct();
                List<SpatialElement> rooms = new List<SpatialElement>();
                foreach (string uid in roomsUids) {
                    SpatialElement seOut1 = doc.GetElement(uid) as SpatialElement;
                    if (seOut1 != null) {
                        rooms.Add(seOut1);
                    }
                }
                uiApp.ActiveUIDocument.ClearSelection();
                if (rooms.Count > 0) {
                    // No group filter is built here. Null is passed where the same-group variant
                    // passes the picked member's groups.
                    List<string> groupIdsFilter = null;

                    // Collects the distinct category ids of all picked instances; for example,
                    // three picks from two categories give a two-item filter.
                    List<int> categoryIdsFilter = (from item in (from item in hand
                                                                 where item != null
                                                                 select new { item, catId = item.Category.Id.IntegerValue })
                                                   select item.catId).Distinct().ToList();
                    List<FamilyInstance> newElements = VirtualGridSubcomponent.GetAllVGSubcomponentsInSpatialElements(rooms, groupIdsFilter, categoryIdsFilter, filter);
                    uiApp.ActiveUIDocument.SelectElements(newElements);
                } else {
                    MessageBoxUtilities.ShowMessage1(("messageNoSpaceFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true);
                    return Result.Cancelled;
                }
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Inserts a grid along a picked wall using wall-hosted, face-based or unhosted types.
        /// Unlike InsertHiddenGroup, it keeps the pick result in distanceFromHost to choose the
        /// wall end, and it gives the insert manager the host and the direction from wall to space.
        /// The group record also stores the grid's reference plane id, and any exception ends the
        /// command with Succeeded.
        /// </summary>
        public static Result InsertVirtualGroupOnWall(UIApplication uiApp, string formCaption) {
	        try {
		        Document doc = uiApp.ActiveUIDocument.Document;

		        SpatialElement spatialElement = null;
		        Element elementInSpace = uiApp.ActiveUIDocument.GetElementInSpace();

		        if (elementInSpace != null) {
			        spatialElement = elementInSpace.GetSpatialElement();
			        if (spatialElement == null) {
				        MessageBoxUtilities.ShowMessage1(("messageNoSpaceFound").GetString(), System.Windows.Forms.MessageBoxIcon.Information, true);
				        return Result.Cancelled;
			        }
			        if (!spatialElement.SpatialElementHasBounds()) {
				        MessageBoxUtilities.ShowMessage1(("messageVGNoSpaceBoundary").GetString(), System.Windows.Forms.MessageBoxIcon.Information, true);
				        return Result.Cancelled;
			        }
			        XYZ distanceFromHost = null;
			        // The out parameter receives an XYZ from the pick. The by-point fallback fills
			        // the same variable, so whichever path finds the wall supplies the value used
			        // to choose the wall end.
			        Wall host = uiApp.ActiveUIDocument.PromptUserToSelectInModel(ObjectType.Element, new GalleTor.ElementUtils.SelectionFilter.ElementCategoryFilter(new BuiltInCategory[] { BuiltInCategory.OST_Walls }), 
					        "messageSelectWall".GetString(), out distanceFromHost, true) as Wall;
			        if (host == null) {
				        host = VGSelectionUtilities.PickWallByPoint(uiApp.ActiveUIDocument, spatialElement.GetLocationPointPoint().Z, out distanceFromHost);
			        }

			        if (host != null) {
				        uiApp.ActiveUIDocument.ClearSelection();

				        List<int> categoryIdsSelections = new List<int>();
				        HashSet<ElementId> selectedCategoryIds = new HashSet<ElementId>();
				        HashSet<BuiltInCategory> extendedcategories = new HashSet<BuiltInCategory>();
				        CategoryBrowserForm.FillCategories(uiApp.ActiveUIDocument.Document, ref selectedCategoryIds, extendedcategories, categoryIdsSelections);
										
				        List<FamilyHostingBehavior> hostingBehaviours = new List<FamilyHostingBehavior> { FamilyHostingBehavior.Wall, FamilyHostingBehavior.Face, FamilyHostingBehavior.None };
				        if (host.Document.IsLinked) {
					        hostingBehaviours = new List<FamilyHostingBehavior> { FamilyHostingBehavior.Face, FamilyHostingBehavior.None };
				        }

				        FamilySymbol selectedFamilySymbol = FamilySymbolSelectionUtils.PromptToSelectFamilySymbol(uiApp, formCaption, 
						        selectedCategoryIds.FilterOutByFamilyHostingBehaviour(doc, hostingBehaviours));
				        if (selectedFamilySymbol != null) {
					        VirtualGrid virtualGrid = new VirtualGrid(doc, spatialElement, host, selectedFamilySymbol);
					        virtualGrid.wallEnd = WallEndType.Start;
					        virtualGrid.WallBased = true;
					        // The wall end comes from the pick and is copied into the info before
					        // CalculateBoundingRectangleWall reads that info.
					        virtualGrid.wallEnd = host.GetWallEndFromClickedPoint(distanceFromHost);

					        // The wall variant builds the info with a second argument of true and
					        // uses the wall rectangle calculation. It then keeps the same set-info
					        // and elevation order as the floor path.
					        VirtualGridInfo virtualgridInfo = new VirtualGridInfo(host, true);
					        virtualgridInfo.WallEnd = virtualGrid.wallEnd;
					        virtualGrid.CalculateBoundingRectangleWall(doc, virtualgridInfo);
					        virtualGrid.SetInfo(virtualgridInfo);
					        virtualGrid.RecalculateDiffuserElevation(virtualgridInfo.Origin);
					        virtualgridInfo.Diffuser_Elevation = virtualGrid.Diffuser_Elevation;
					        XYZ[,] coords = virtualGrid.CalculateCoordinates(true);

					        // The manager is flagged as wall-based and given the host wall and the
					        // vector from wall to spatial element before placement, so
					        // PlaceOnCoords receives them through it.
					        DiffuserInsertManager insertManager = new DiffuserInsertManager();
					        insertManager.WallBased = true;
					        insertManager.Host = host;
					        insertManager.VectorToSpace = virtualGrid.GetVectorFromWallToSpatialElement();

					        FamilyHostingBehavior familyHostingBehavior = HostUtils.GetFamilyHostingBehavior(selectedFamilySymbol);
						        try {
							        Level topLevel = null;
							        Level level = spatialElement.GetLevel();
							        if (level != null) {
								        topLevel = LevelUtils.GetLevelByElevation(level.Elevation + virtualGrid.Diffuser_Elevation, true, doc);
							        }

							        List<InsertedElement> insertedElements = SpecialGrid.PlaceOnCoords(insertManager, doc, coords, selectedFamilySymbol, spatialElement, topLevel);
							        if (insertedElements.Count > 0 && SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL == false) {

								        // After placement, the elevation is recalculated from the
								        // first placed instance's location and written into the
								        // info before grouping. The stored group data therefore
								        // follows where that instance was actually placed.
								        virtualGrid.RecalculateDiffuserElevation(insertedElements[0].Fi.GetLocationPointPoint());
								        virtualgridInfo.Diffuser_Elevation = virtualGrid.Diffuser_Elevation;

								        Guid guid = Guid.NewGuid();
								        String idOfGroup = guid.ToString();
								        insertedElements.MakeGroupSubcomponents(idOfGroup, virtualgridInfo, spatialElement, null, new LockedGroupExtendInfo());

								        GroupProjectInfoPersistence projectInfo = new GroupProjectInfoPersistence(doc, true);
								        // The reference plane id is saved with the member ids.
								        // UpdateAllVirtualGroups deletes that plane once none of
								        // the stored members pass its filter.
								        projectInfo.SetGroupIds(idOfGroup, InsertedElement.ToElementIds(insertedElements), virtualgridInfo.ReferencePlaneId);
								        projectInfo.Serialize();

								        if (insertedElements[0].Fi != null) {
									        VirtualGridManager vgrid = new VirtualGridManager(insertedElements[0].Fi, insertManager, spatialElement, true);
									        if (vgrid.GridInfo != null) {
										        try {
											        vgrid.RecalculateDiffuserElevation(insertedElements[0].Fi.GetLocationPointPoint());
										        } catch { }
										        return vgrid.ShowChangeParametersForm();
									        }
								        }
								        // Reached when the first instance or the manager's
								        // GridInfo is missing. The group is already stored, so
								        // this still counts as success.
								        return Result.Succeeded;
							        } else if (SpecialGrid.NO_HOST_FOUND_FOR_FACE_BASED) {
								        MessageBoxUtilities.ShowMessage1(string.Format(("messageHostNotFoundForFaceBased").GetString(), selectedFamilySymbol.Family.Name), System.Windows.Forms.MessageBoxIcon.Warning, true);
							        } else if (SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL == true) {
								        MessageBoxUtilities.ShowMessage1(string.Format(("messageFamilyHasNoFacingFlipControls").GetString(), selectedFamilySymbol.Family.Name), System.Windows.Forms.MessageBoxIcon.Warning, true);
							        } else {
								        familyHostingBehavior = HostUtils.GetFamilyHostingBehavior(selectedFamilySymbol);
								        switch (familyHostingBehavior) {
									        case FamilyHostingBehavior.None:
										        MessageBoxUtilities.ShowMessage1(("messageNoElementsInserted").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
									        // Wall-hosted types end silently here, unlike in
									        // InsertHiddenGroup, where they get a warning.
									        case FamilyHostingBehavior.Wall: break;
									        case FamilyHostingBehavior.Floor: MessageBoxUtilities.ShowMessage1(("messageNoFloorFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
									        case FamilyHostingBehavior.Ceiling: MessageBoxUtilities.ShowMessage1(("messageNoCeilingFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
									        case FamilyHostingBehavior.Roof: MessageBoxUtilities.ShowMessage1(("messageNoRoofFound").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
									        case FamilyHostingBehavior.Face: MessageBoxUtilities.ShowMessage1(("messageNoElementsInserted").GetString(), System.Windows.Forms.MessageBoxIcon.Warning, true); break;
								        }
							        }
							        // Every failed placement path reaches Cancelled after its
							        // message.
							        return Result.Cancelled;
						        } catch { }
				        }
			        }
		        }
	        } catch{};

	        return Result.Succeeded;
        }

        /// <summary>
        /// Walks every stored group once, refreshing it through its first member that passes the
        /// hidden-group filter. If no stored member passes, it deletes the group's reference plane.
        /// A progress dialog advances one step per group, and when no groups are stored a message
        /// is shown instead.
        /// </summary>
        public static Result UpdateAllVirtualGroups(UIApplication uiApp, string progressMessage) {
	        try {
		        if (uiApp != null) {
			        Document doc = uiApp.ActiveUIDocument.Document;
			        GroupProjectInfoPersistence projecInfo = new GroupProjectInfoPersistence(doc, true);
			        Dictionary<string, Tuple<List<int>, int>> ids = projecInfo.GetAllGroups();
			        HiddenGroupElementSelectionFilter filter = new HiddenGroupElementSelectionFilter();
			        if (ids != null && ids.Count > 0) {
				        Ac.Gui.Forms.Progress.Show(progressMessage, true);
				        Ac.Gui.Forms.Progress.ProgressInit(ids.Count);

				        foreach (KeyValuePair<string, Tuple<List<int>, int>> item in ids) {
					        try {
						        int count = 0;
						        // count tallies ids that are missing or rejected by the filter
						        // before the first accepted one. On the first accepted member the
						        // refresh runs once and the loop breaks. For example, with ids 10,
						        // 11 and 12, where 10 is gone and 11 passes, count ends at 1 and
						        // nothing is deleted.
						        foreach (int idInt in item.Value.Item1) {
							        Element element = doc.GetElement(idInt);
							        if (element != null && filter.AllowElement(element)) {
								        try {
									        uiApp.ActiveUIDocument.Document.UpdateRefreshBeforModifying(element as FamilyInstance);
									        // If the refresh throws, continue moves on to the next
									        // member without counting the failed one.
									        break;
								        } catch { continue; } //Update refresh only 1 time 
							        } else {
								        count++;
							        }
						        }
						        try {
							        // count equals the list size only when every stored id was
							        // rejected; with 10, 11 and 12 all gone, count is 3 and the
							        // plane in Item2 is deleted. An empty member list also
							        // matches, at 0 and 0. An Item2 equal to the invalid id value
							        // is skipped, and only a ReferencePlane element is deleted.
							        if (count == item.Value.Item1.Count) {
								        if (item.Value.Item2 != ElementId.InvalidElementId.IntegerValue) {
									        try {
										        Element element = doc.GetElement(item.Value.Item2);
										        if (element is ReferencePlane) {
											        element.DeleteElement();
										        }
									        } catch { }
								        }
							        }
						        } catch { }
					        } catch { }
					        Ac.Gui.Forms.Progress.ProgressNext();
				        }
				        Ac.Gui.Forms.Progress.Hide();
			        }
			        else {
				        MessageBoxUtilities.ShowMessage1(("messageNoVirtualGroupsInProject").GetString(),System.Windows.Forms.MessageBoxIcon.Information, true);
			        }
		        }
	        } catch { }
	        return Result.Succeeded;
        }

        /// <summary>
        /// Opens the family in a separate family document and reports whether it declares a
        /// parameter named "Wall". The finally block closes that document without saving. Any
        /// exception, including one from EditFamily, leaves the result false.
        /// </summary>
        public static bool IsValidOriginFamily(Family family) {
	        bool result = false;
	        try {
		        if (family != null) {
			        Document famDoc = family.Document.EditFamily(family);
			        try {
				        if ((famDoc != null) && famDoc.IsFamilyDocument) {
					        foreach (FamilyParameter parameter in famDoc.FamilyManager.Parameters) {
						        if (parameter != null) {
							        if (parameter.Definition.Name == "Wall") {
								        result = true;
								        break;
							        }
						        }
					        }
				        }
			        } finally {
				        famDoc.Close(false);
			        }
		        }
	        } catch { }
	        return result;
        }
    }
}
