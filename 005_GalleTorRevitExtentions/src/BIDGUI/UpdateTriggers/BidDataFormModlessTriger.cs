/*
 * Revit updater that mirrors model changes into an open modeless FormBidData. The static register
 * and unregister helpers build a fresh instance only to obtain its fixed updater id. The instance
 * RegisterUpdater and UpdateTriggerCategoriesHandler attach addition, deletion and any-change
 * triggers limited to chosen categories. Execute runs during Revit's updater pass: when the form
 * allows it, it appends rows for added elements, removes rows for deleted ids and refreshes
 * modified elements. Execute reads everything through modifyFormModless and _document, so both
 * must be set before a triggering change happens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Ac;
using Ac.Mui;
using GalleTor.ElementExtentions;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.BIDGUI.UpdateTriggers
{
    /// <summary>
    /// updater keeping the bid data form in sync with model changes
    /// </summary>
    public class BidDataFormModlessTriger : IUpdater
    {
        public static bool m_updateActive;

        private AddInId addinID = null;
        /// <summary>
        /// The id pairs the add-in id with a constant GUID, so every instance built for the same
        /// add-in has an equal id; the static helpers rely on this to find the registered updater.
        /// </summary>
        private UpdaterId updaterID = null;
        /// <summary>
        /// Document whose triggers the instance RegisterUpdater adds, and where Execute looks up
        /// added and modified elements.
        /// </summary>
        public Document _document;
        /// <summary>
        /// current UIDocument
        /// </summary>
        private UIDocument _uidoc;
        /// <summary>
        /// current UIApplication
        /// </summary>
        public UIApplication _uiApp;

        /// <summary>
        /// collected elements IDs
        /// </summary>
        public ICollection<ElementId> elementIds;

        /// <summary>
        /// event handlers for refreshing
        /// </summary>
        public EventHandler callbackRefresh;

        /// <summary>
        /// reference to proper modification form
        /// </summary>
        public FormBidData modifyFormModless;


        /// <summary>
        /// constructor 
        /// </summary>
        /// <param name="id">Add-In Id</param>
        public BidDataFormModlessTriger(AddInId id)
        {
            addinID = id;
            updaterID = new UpdaterId(addinID, new Guid("9770da06-e44f-4a97-bb80-3e67150b37fb"));
        }

        /// <summary>
        /// returns AdditionalInformation for Updaters  
        /// </summary>
        /// <returns></returns>
        public string GetAdditionalInformation()
        {
            return Localization.GetString("messageElemetsStateUpdaterAdditionalInformation");
        }

        /// <summary>
        /// returns priority for updateable elements
        /// </summary>
        /// <returns>ChangePriority</returns>
        public ChangePriority GetChangePriority()
        {
            // Revit orders updaters by this priority group when several respond to the same
            // change.
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        /// <summary>
        /// gets UpdaterId  from current instance 
        /// </summary>
        public UpdaterId GetUpdaterId()
        {
            return updaterID;
        }

        /// <summary>
        /// gets updater name
        /// </summary>
        public string GetUpdaterName()
        {
            return Localization.GetString("globalCaptionElemetsStateUpdater");
        }

        /// <summary>
        /// registers updater
        /// </summary>
        /// <param name="addInId"></param>
        public static void RegisterUpdater(AddInId addInId)
        {
            // Registers a fresh instance as optional but adds no triggers, so it does not fire
            // until triggers are added, for example by UpdateTriggerCategoriesHandler, which only
            // acts on an already registered updater.
            IUpdater updater = new BidDataFormModlessTriger(addInId);
            if (!UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
            {
                UpdaterRegistry.RegisterUpdater(updater, true);
            }
        }

        /// <summary>
        /// first initialization method for future modifications
        /// </summary>
        /// <param name="modifyFormModless"></param>
        public void SetModifyForm(ref FormBidData modifyFormModless)
        {
            // Execute reaches the bid data, its holder and the grid only through this form
            // reference.
            this.modifyFormModless = modifyFormModless;
        }




        /// <summary>
        /// Registers active updater, and triggers it only for elements
        /// of the allowed categories in the current document.
        /// </summary>
        /// <param name="updater">IUpdater</param>
        public void RegisterUpdater(IUpdater updater, List<Autodesk.Revit.DB.Category> predefinedCategories = null, HashSet<int> predefinedCategoriesIds = null)
        {
            // Nothing happens if the id is already registered, so an existing registration keeps
            // its current triggers. Categories are chosen in this order: resolved category ids,
            // then the given category list, then every category ChooseCategory returns for null.
            if (!UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
            {
                UpdaterRegistry.RegisterUpdater(updater, true);
                List<ElementId> allowed = new List<ElementId>();

                if (predefinedCategoriesIds != null && predefinedCategoriesIds.Count > 0)
                {
                    // Ids are resolved to Category objects through ChooseCategory; entries whose
                    // category or id is null are dropped.
                    var allowedCategories = GalleTor.ElementUtils.CategoryUtils.ChooseCategory(_uiApp, predefinedCategoriesIds);

                    foreach (KeyValuePair<string, Category> item in allowedCategories)
                    {
                        if (item.Value != null && item.Value.Id != null)
                        {
                            allowed.Add(item.Value.Id);
                        }
                    }
                }
                else
                {
                    if (predefinedCategories != null && predefinedCategories.Count > 0)
                    {
                        foreach (var item in predefinedCategories)
                        {
                            // Categories with an invalid id are skipped so they do not end up in
                            // the filter.
                            if (item != null && item.Id != ElementId.InvalidElementId)
                            {
                                allowed.Add(item.Id);
                            }
                        }
                    }
                    else
                    {
                        var allowedCategories = GalleTor.ElementUtils.CategoryUtils.ChooseCategory(_uiApp, null);

                        foreach (KeyValuePair<string, Category> item in allowedCategories)
                        {
                            if (item.Value != null && item.Value.Id != null)
                            {
                                allowed.Add(item.Value.Id);
                            }
                        }
                    }
                }

                // Passing false means the filter is not inverted: only elements in the listed
                // categories trigger the updater.
                ElementFilter elementFilter = new ElementMulticategoryFilter(allowed, false);

                // Additions and deletions get their own triggers; the any-change trigger also
                // covers other edits, which Execute receives as modified ids.
                UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), _document, elementFilter, Element.GetChangeTypeElementAddition());
                UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), _document, elementFilter, Element.GetChangeTypeElementDeletion());
                UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), _document, elementFilter, Element.GetChangeTypeAny());
            }
        }

        /// <summary>
        /// Unregisters all updaters
        /// </summary>
        ///<param name="addInId">Add-In Id</param>
        public static void UnregisterUpdater(AddInId addInId)
        {
            try
            {
                // A fresh instance is enough to find the registered updater because the id is
                // fixed; failures are logged instead of thrown.
                IUpdater updater = new BidDataFormModlessTriger(addInId);
                if (UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()))
                {
                    UpdaterRegistry.UnregisterUpdater(updater.GetUpdaterId());
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" UnregisterUpdater(AddInId addInId)  ", ex);
            }
        }


        /// <summary>
        /// Handles all modifications event types required by this Add-In.
        /// Only used for filling state and information
        /// </summary>
        ///<param name="data">UpdaterData Class</param>
        public void Execute(UpdaterData data)
        {
            try
            {
                // While this flag on the bid data is off, model changes are ignored and the form
                // is left as it is.
                if (modifyFormModless.bidData.ExecuteUpdater)
                {
                    ICollection<ElementId> addedIds = data.GetAddedElementIds();

                    if (addedIds != null && addedIds.Count > 0)
                    {
                        List<Element> newAddedElements = new List<Element>();

                        foreach (ElementId id in addedIds)
                        {
                            Element element = element = CollectorUtils.GetElement(_document, id);

                            // The holder's Check decides whether an added element belongs in the
                            // bid data; only accepted elements are converted.
                            if (modifyFormModless.bidData.BidDataHolder.Check(element))
                            {
                                newAddedElements.Add(element);
                            }
                        }

                        if (newAddedElements != null && newAddedElements.Count > 0)
                        {
                            try
                            {
                                // Accepted elements are turned into ElementInfoCS items using the
                                // holder's own filter and extra-info callbacks, then built into a
                                // separate table.
                                List<ElementInfoCS> newAddedElementInfos = ElementInfoCS.ConvertElementsToElementInfoCSList(_document, newAddedElements, true, modifyFormModless.bidData.BidDataHolder.FilterElementFunction, modifyFormModless.bidData.BidDataHolder.CollectAdditionalInfoForElement);

                                if (newAddedElementInfos != null && newAddedElementInfos.Count > 0)
                                { 
                                    DataTable createdTable = modifyFormModless.bidData.BidDataHolder.BuildTable(newAddedElementInfos, false); 

                                    if (createdTable != null && createdTable.Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in createdTable.Rows)
                                        {
                                            // Each new row is copied column by column into the
                                            // main table's schema; a column that the built table
                                            // lacks, or a value that does not fit, is left at its
                                            // default. For example, if DT has columns A, B and C
                                            // and the built table only A and B, C stays unset.
                                            DataRow newRow = modifyFormModless.bidData.BidDataHolder.DT.NewRow();  

                                            foreach (DataColumn dc in modifyFormModless.bidData.BidDataHolder.DT.Columns)
                                            {
                                                try
                                                {
                                                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                                                }
                                                catch{ }  
                                            }

                                            modifyFormModless.bidData.BidDataHolder.DT.Rows.Add(newRow);
                                        }

                                        // The main table is filled first so the tree entry, grid
                                        // rows and cell coloring that follow see the new rows.
                                        modifyFormModless.bidData.AddNewDataRowentryToTreeView();

                                        modifyFormModless.bidData.AddNewDataRowsToGrid(createdTable);     //aqui va grid

                                        modifyFormModless.bidData.performColoring = true;
                                      
                                        modifyFormModless.bidData.ColorCells();
                                    }
                                }

                            }
                            catch { }
                        }
                    }

                    ICollection<ElementId> deletedIds = data.GetDeletedElementIds();

                    if (deletedIds != null && deletedIds.Count > 0)
                    {
                        Document currentDocument = data.GetDocument();

                        List<int> deleted_Ids = new List<int>();

                        foreach (ElementId id in deletedIds)
                        {
                            // An id is kept only once per integer value, and only if the element
                            // can no longer be found in the document, so ids that still resolve
                            // stay in the table and grid.
                            if (id != null && !deleted_Ids.Contains(id.IntegerValue) && CollectorUtils.GetElement(currentDocument, id) == null )
                            {
                                deleted_Ids.Add(id.IntegerValue);

                            }
                        }

                        // The same integer id list drives removal from the data table and from the
                        // grid.
                        modifyFormModless.bidData.BidDataHolder.RemoveItemsFromDataTable(deleted_Ids);             //aqui va datatable

                        modifyFormModless.bidData.RemoveDataRowsFromGrid(deleted_Ids);     //aqui va grid

                   }

                    ICollection<ElementId> modifiedIds = data.GetModifiedElementIds();

                    if (modifiedIds != null)
                    {
                        List<Element> modified_Elements = new List<Element>();

                        foreach (ElementId id in modifiedIds)
                        {
                            // Ids that are also in the added or deleted sets of this same change
                            // are skipped, compared by integer value, because the blocks above
                            // already handled them.
                            if (deletedIds != null && deletedIds.Count > 0 && deletedIds.Any(x => x.IntegerValue == id.IntegerValue))
                            {
                                continue;
                            }

                            if (addedIds != null && addedIds.Count > 0 && addedIds.Any(x => x.IntegerValue == id.IntegerValue))
                            {
                                continue;
                            }


                            Element element = element = CollectorUtils.GetElement(_document, id);

                            // Only modified elements that pass the holder's Check are refreshed in
                            // place.
                            if (modifyFormModless.bidData.BidDataHolder.Check(element))
                            {
                                modified_Elements.Add(element);
                            }
                        }

                        if (modified_Elements != null && modified_Elements.Count > 0)
                        {
                            modifyFormModless.bidData.RefreshDataLightByUpdatingInfoAndSavedParametersWithoutRefreshigTree(modified_Elements);
                        }
                    }

                }
            }
            catch {}
        }
        #region UpdateTriggerCategoriesHandler 

        /// <summary>
        /// Replaces the category triggers for one document. It acts only when the updater is
        /// already registered and the list yields at least one valid category id; otherwise the
        /// existing triggers stay unchanged.
        /// </summary>
        public static void UpdateTriggerCategoriesHandler(AddInId addInId, Document doc, List<Autodesk.Revit.DB.Category> predefinedCategories)
        {
            try
            {
                if (addInId != null && doc != null && predefinedCategories != null)
                {
                    IUpdater updater = new BidDataFormModlessTriger(addInId);
                    if (UpdaterRegistry.IsUpdaterRegistered(updater.GetUpdaterId()) && predefinedCategories != null && predefinedCategories.Count > 0)
                    {
                        List<ElementId> allowedHandler = new List<ElementId>();

                        foreach (var item in predefinedCategories)
                        {
                            if (item != null && item.Id != ElementId.InvalidElementId)
                            {
                                allowedHandler.Add(item.Id);
                            }
                        }

                        if (allowedHandler.Count > 0)
                        {
                            // Old triggers for the document are removed first, so categories
                            // dropped from the list stop firing instead of adding to the new set.
                            UpdaterRegistry.RemoveDocumentTriggers(updater.GetUpdaterId(), doc);

                            ElementFilter elementFilterHandler = new ElementMulticategoryFilter(allowedHandler, false);

                            UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), doc, elementFilterHandler, Element.GetChangeTypeElementAddition());
                            UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), doc, elementFilterHandler, Element.GetChangeTypeElementDeletion());
                            UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), doc, elementFilterHandler, Element.GetChangeTypeAny());
                        }
                    }
                }
            }
            catch
            {}
        } 
        #endregion


    }
}
