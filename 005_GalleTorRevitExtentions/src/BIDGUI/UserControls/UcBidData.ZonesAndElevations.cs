/*
 * Implements grid context-menu commands that write zone membership, elevations, coordinates and
 * framing location marks onto the Revit elements shown in dataGridView. Every *_Click handler only
 * hands its *_ClickTask to TaskExecutor.ExecuteTaskModalOrModless under ModelessDomainName, and
 * the task does the work. The zone, elevation and coordinate tasks share a pattern: turn
 * ExecuteUpdater off, open a transaction with StartTransaction, change elements, commit only if
 * something was written, call RefreshDataLIGHT for the changed elements and parameter names, and
 * roll back in a finally block. The zone commands rely on the two ChangeSpaceZone overloads, which
 * move spaces between zones and delete zones they leave empty.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Xml.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Security.Cryptography;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Application = Autodesk.Revit.ApplicationServices.Application;
using CompoundStructure = Autodesk.Revit.DB.CompoundStructure;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using Binding = System.Windows.Data.Binding;
using DataTable = System.Data.DataTable;
using Key = System.Windows.Input.Key;
using Parameter = Autodesk.Revit.DB.Parameter;
using Selection = Autodesk.Revit.UI.Selection.Selection;
using Architecture = Autodesk.Revit.DB.Architecture;
using DataTableReader = System.Data.DataTableReader;

using Ac.Mui;

using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using CurveCalculationtype = GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.CalculateCoordinates.CurveCalculationtype;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.Enums;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Process = System.Diagnostics.Process;
using Space = Autodesk.Revit.DB.Mechanical.Space;
using Thread = System.Threading.Thread;
using View = Autodesk.Revit.DB.View;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace GalleTor.Revit.Extentions.BIDGUI.UserControls
{
    public partial class UcBidData
    {
        /// <summary>
        /// Writes result[c] to the named parameter of elements[c], so result is matched to elements
        /// by position and needs at least as many entries as elements has. Unlike the menu tasks,
        /// it does not switch ExecuteUpdater off and has no try/finally around the transaction.
        /// </summary>
        private void AssignCalculatedValuesAndRefreshDataGrid(string parameterName, List<Element> elements, List<object> result)
        {
            StartTransaction(Localization.GetString("menuItemCalculateValue"));
            List<Element> affectedElements = new List<Element>();
            int c = 0;
            foreach (var element in elements)
            {
                // The parameter is looked up on the instance first or on its type. An element
                // without it is skipped, and c still advances below, so later values stay matched
                // to their elements.
                var parameter = ParameterUtils.GetParameter_InstanceOrType(element, parameterName);
                if (parameter != null && parameter.SetParameterValue(result[c]))
                {
                    affectedElements.Add(element);
                }
                c++;
            }
            // Commits only when at least one element took its value. For example, with three
            // elements where only the second accepts result[1], the transaction is committed and
            // only that element is refreshed.
            if (affectedElements != null && affectedElements.Count > 0)
            {
                EndTransaction(rollback: false, dispose: false);
                RefreshDataLIGHT(affectedElements, new List<string> { parameterName });
            }
            else
            {
                // Nothing was written, so the transaction is rolled back and leaves no empty undo
                // entry.
                EndTransaction(rollback: true, dispose: false);
            }
        }
        
        public void menuItemSetZone_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemSetZone_ClickTask(sender, e), ModelessDomainName);
        }

        /// <summary>
        /// Lets the user put the selected Space rows into an existing zone picked from a list, or
        /// into a new zone named in a second dialog. It then commits and refreshes the zone columns
        /// for the moved spaces.
        /// </summary>
        public void menuItemSetZone_ClickTask(object sender, EventArgs e)
        {
            // Grid updater reactions stay off during the edit. The catch below swallows every
            // exception, so the reset at the end of the method is always reached.
            this.ExecuteUpdater = false;
            try
            {
                try
                {
                    // Only selected rows in the MEP Spaces category are used. If none remain after
                    // conversion to Space, no dialog is shown.
                    List<Element> elementsCollection = BidDataUtils.GetSelectedElementsOfCategory(dataGridView, (int)BuiltInCategory.OST_MEPSpaces);

                    List<Space> spacesCollection = SpatialElementUtils.ConvertToSpaces(elementsCollection);

                    if (spacesCollection != null && spacesCollection.Count > 0)
                    {
                        List<Zone> zones = CollectorUtils.GetZones(DocumentHolder.CurrentProjectDocument);
                        // Each item pairs a zone's display name with the Zone object. The selector
                        // returns that object through SelectedId.
                        var zoneNamesKeyValue = zones.Select(space => new KeyValuePair<string, object>(space.Name, space));
                        var zoneNames = zoneNamesKeyValue.ToList();
                        // The added entry has a null value and stands for "new zone". Picking it
                        // makes SelectedId null, which sends control to the else branch below.
                        zoneNames.Add(new KeyValuePair<string, object>("<" + Localization.GetString("globalCaptionNewZone") + ">", null));

                        FormListSelector frmZone = new FormListSelector(zoneNames);

                        if (frmZone.ShowDialog() == DialogResult.OK)
                        {
                            StartTransaction(Localization.GetString("menuItemSetZone"));
                            var processedElements = new List<Element>();

                            bool done = true;
                            
                            // A non-null selection that is not a Zone falls through with
                            // processedElements empty, so nothing is committed.
                            if (frmZone.SelectedId != null)
                            {
                                var existingZone = frmZone.SelectedId as Zone;
                                if (existingZone != null)
                                {
                                    // zones is passed in because ChangeSpaceZone removes from it
                                    // any zone it deletes.
                                    done = ChangeSpaceZone(spacesCollection, existingZone, zones, ref processedElements);
                                    if (!done)
                                    {
                                        System.Windows.Forms.MessageBox.Show(Localization.GetString("messageUnexpectedErrorTryAgain"),
                                                                             ConfigAppDomain.GetComponentDisplayName(),
                                                                             MessageBoxButtons.OK,
                                                                             MessageBoxIcon.Asterisk);
                                    }
                                }
                            }
                            else
                            {
                                // "Enter New Zone Name"
                                FormGetValue frmGet = new FormGetValue(Localization.GetString("messageEnterNewZoneName"), typeof(string));

                                // If the user cancels or enters an empty name, processedElements
                                // stays empty and the finally block rolls back the open
                                // transaction.
                                if (frmGet.ShowDialog() == DialogResult.OK)
                                {
                                    string zoneName = frmGet.ReturnValue as string;
                                    if (!string.IsNullOrEmpty(zoneName))
                                    {
                                        ChangeSpaceZone(spacesCollection, zoneName, zones, ref processedElements);
                                    }
                                }
                            }

                            // The commit depends only on processedElements being non-empty, not on
                            // the value returned by ChangeSpaceZone.
                            if (processedElements != null && processedElements.Count > 0)
                            {
                                EndTransaction(rollback: false, dispose: false);

                                // "Zone" is the fallback column label, used when the label lookup
                                // throws or returns blank text.
                                string zoneTotalLabel = "Zone";
                                try
                                {
                                    string temp = LabelUtils.GetLabelFor(BuiltInParameter.SPACE_ZONE_NAME);
                                    if (!string.IsNullOrWhiteSpace(temp))
                                    {
                                        zoneTotalLabel = temp;
                                    }
                                }
                                catch
                                { }

                                // Both zone columns are added to the grid if they are missing. The
                                // two flags are OR-combined so the refresh knows whether any
                                // column was added.
                                var addedZoneTotal = AddToSelectedAndAllParametersIfNotExist(zoneTotalLabel, processedElements);

                                var addedZoneName = AddToSelectedAndAllParametersIfNotExist(ParameterInfo.GetZoneNameParameterInfo());

                                RefreshDataLIGHT(processedElements, new List<string> { "Zone Name", zoneTotalLabel }, addedZoneTotal | addedZoneName);
                            }
                        }
                    }
                }
                catch
                { }
            }
            finally
            {
                // Runs on every path, including after the commit above. It also closes a
                // transaction still open after an early exit or an exception.
                this.EndTransaction(rollback: true, dispose: false);
            }

            this.ExecuteUpdater = true;
        }

        /// <summary>
        /// Takes each selected space out of its current zone one at a time, then adds all of them
        /// to the target zone in one AddSpaces call. Zones left with no spaces are deleted unless
        /// they are the default zone. It replaces processedElements with a new list. It returns
        /// false for empty input, for no usable space, or when AddSpaces throws
        /// InvalidOperationException.
        /// </summary>
        private bool ChangeSpaceZone(List<Space> selectedSpaces, Zone zone, List<Zone> zones, ref List<Element> processedElements)
        {
            if (selectedSpaces != null && selectedSpaces.Count > 0)
            {
                processedElements = new List<Element>();

                List<Zone> changedZones = new List<Zone>();

                var revSpaceSet = new SpaceSet();
                foreach (var space in selectedSpaces)
                {
                    try
                    {
                        if (space != null)
                        {
                            var id = space.Id;

                            revSpaceSet.Insert(space);

                            processedElements.Add(space);

                            //handle zone
                            SpaceSet tempSpaceSet = new SpaceSet();
                            tempSpaceSet.Insert(space);
                            try
                            {
                                // ElementComparer removes duplicate zones, so a zone holding
                                // several selected spaces is recorded once. If space.Zone is null,
                                // a null entry is added and RemoveSpaces throws into the empty
                                // catch. That entry is skipped later by the null check.
                                if (!changedZones.Contains(space.Zone, ElementComparer<Zone>.Instance))
                                {
                                    changedZones.Add(space.Zone);
                                }
                                space.Zone.RemoveSpaces(tempSpaceSet);
                            }
                            catch { }
                        }
                    }
                    catch { }
                }

                // The set is empty only when every space was null or threw, and that case returns
                // false.
                if (revSpaceSet != null && revSpaceSet.Size > 0)
                {
                    try
                    {
                        // The earlier RemoveSpaces calls are not undone here when this fails.
                        // Exceptions other than InvalidOperationException go up to the caller.
                        zone.AddSpaces(revSpaceSet);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                    {
                        DebugUtils.WriteLine(ex);
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                List<Zone> zonesToRemove = changedZones.Select(cz => cz).ToList();
                foreach (var zoneToRemove in zonesToRemove)
                {
                    // The check runs after AddSpaces. If a source zone is also the target zone, it
                    // holds the moved spaces again, is not empty, and is kept.
                    if (zoneToRemove != null && zoneToRemove.Spaces.Size == 0)
                    {
                        if (!zoneToRemove.IsDefaultZone)
                        {
                            // Single needs exactly one zone in the list with this Id. If there is
                            // none or more than one, an InvalidOperationException goes up to the
                            // caller before anything is deleted.
                            var zoneActual = zones.Where(cz => cz.Id == zoneToRemove.Id).Single();
                            zones.Remove(zoneActual);
                            // The zone is deleted from the document after it is removed from the
                            // list, so the caller's zones list matches the model.
                            DocumentHolder.CurrentProjectDocument.DeleteElement(zoneToRemove);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a zone named newZoneName on the level and phase of the first usable selected
        /// space, then moves all selected spaces into it through the Zone overload. If no space can
        /// be read, nothing is created.
        /// </summary>
        private void ChangeSpaceZone(List<Space> selectedSpaces, string newZoneName, List<Zone> zones, ref List<Element> processedElements)
        {
            if (selectedSpaces != null && selectedSpaces.Count > 0)
            {
                ElementId phaseID = null;
                Space existingSpace = null;
                //find existing space
                foreach (Space space in selectedSpaces)
                {
                    try
                    {
                        if (space != null)
                        {
                            var id = space.Id;
                            existingSpace = space;
                            // The loop stops at the first non-null space whose Id can be read
                            // without throwing.
                            if (existingSpace != null)
                            { 
                                break;
                            }
                        }
                    }
                    catch { }
                }

                //if an existing space exists, create zone base on it to get phase
                if (existingSpace != null)
                {
                    // The phase is read from the space's ROOM_PHASE_ID parameter, and the new zone
                    // is created in that phase on the space's level. Spaces on other levels are
                    // still moved into this zone.
                    phaseID = ParameterUtils.GetParameter(existingSpace, BuiltInParameter.ROOM_PHASE_ID).AsElementId();
                    var phase = CollectorUtils.GetElement(DocumentHolder.CurrentProjectDocument, phaseID) as Phase;

                    var zone = DocumentHolder.CurrentProjectDocument.Create.NewZone(existingSpace.Level, phase);
                    zone.Name = newZoneName;
                    // The new zone is always created and used. It is added to zones only when no
                    // listed zone already has the same name, so with a duplicate name the list
                    // does not include it.
                    if (!zones.Any(cz => cz.Name == newZoneName))
                    {
                        zones.Add(zone);
                    }
                    var done = ChangeSpaceZone(selectedSpaces, zone, zones, ref processedElements);
                    if (!done)
                    {
                        System.Windows.Forms.MessageBox.Show("Unexpected Error Ocuured. Pleas try again.");
                    }
                }
            }
        }
        
        /// <summary>
        /// The six elevation handlers differ only in the code string passed to
        /// RecalculateElevations. That string is handled inside
        /// CalculateElevations.CalculateElevationss.
        /// </summary>
        public void menuItemCalculateElevationsProjectTop_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsProjectTop_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsProjectTop_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("PT");
        }

        public void menuItemCalculateElevationsProjectBottom_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsProjectBottom_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsProjectBottom_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("PB");
        }

        public void menuItemCalculateElevationsLevelTop_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsLevelTop_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsLevelTop_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("LT");
        }

        public void menuItemCalculateElevationsLevelBottom_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsLevelBottom_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsLevelBottom_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("LB");
        }

        public void menuItemCalculateElevationsSharedTop_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsSharedTop_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsSharedTop_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("T");
        }

        public void menuItemCalculateElevationsSharedBottom_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateElevationsSharedBottom_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateElevationsSharedBottom_ClickTask(object sender, EventArgs e)
        {
            this.RecalculateElevations("B");
        }
        
        /// <summary>
        /// Gets the target category, parameter name and element list from the grid, limited to
        /// Length parameters. It then runs the elevation calculation and commits as soon as the
        /// list is non-empty. If the grid helper returns false, only ExecuteUpdater is toggled.
        /// </summary>
        public virtual void RecalculateElevations(string code)
        {
            ExecuteUpdater = false;

            string parameter = null;
            List<Element> collection = null;
            DataGridView dataGridView = this.dataGridView;

            bool isInstance = false;
            Category targetElementCategory = null;
            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out isInstance, ref targetElementCategory, ref parameter, ref collection, ref dataGridView, DocumentHolder.CurrentProjectDocument, ParameterType.Length, true, false))
            {
                try
                {
                    StartTransaction(Localization.GetString("menuItemCalculateElevations"));
                    
                    // For instance data, the parameter chosen through the grid is replaced by the
                    // one InstaceTextParametersGetter returns for the category.
                    if (isInstance)
                    {
                        parameter = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetElementCategory, ParameterType: ParameterType.Length);
                    }

                    if (!string.IsNullOrWhiteSpace(parameter))
                    {
                        //set all lines to create coordinate of all elements
                        if (collection.Count == 0)
                        {
                            collection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetElementCategory.Id.IntegerValue);
                        }
                        //set all lines to create coordinate of all elements
                        if (collection.Count == 1)
                        {
                            collection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetElementCategory.Id.IntegerValue);
                        }

                        if (collection.Count > 0)
                        {
                            // The commit follows the calculation directly. Unlike the coordinate
                            // and zone paths, there is no per-element check that a value was
                            // written.
                            CalculateElevations.CalculateElevationss(code, collection, parameter, DocumentHolder.UiApp, true);

                            EndTransaction(rollback: false, dispose: false);
                            // The parameter column is added to the grid if it is missing, and the
                            // flag is passed on so RefreshDataLIGHT knows a column was added.
                            var added = AddToSelectedAndAllParametersIfNotExist(parameter, collection);
                            RefreshDataLIGHT(collection, new List<string> { parameter }, added);
                        }
                    }
                }
                catch
                { }
                finally
                {
                    this.EndTransaction(rollback: true, dispose: false);
                }
            }

            ExecuteUpdater = true;
        }

        /// <summary>
        /// The six coordinate handlers choose a reference frame (shared or project) and a curve
        /// point (start, middle or end) through CurveCalculationtype, and all of them call
        /// CalculateCoordinates.
        /// </summary>
        public void menuItemCalculateCoordinatesSharedByStartPoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesSharedByStartPoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesSharedByStartPoint_ClickTask(object sender, EventArgs e)
        {
            this.CalculateCoordinates(CurveCalculationtype.SharedStartPoint);
        }

        public void menuItemCalculateCoordinatesSharedByMiddlePoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesSharedByMiddlePoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesSharedByMiddlePoint_ClickTask(object sender, EventArgs e)
        {
            this.CalculateCoordinates(CurveCalculationtype.SharedMiddlePoint);
        }

        public void menuItemCalculateCoordinatesSharedByEndPoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesSharedByEndPoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesSharedByEndPoint_ClickTask(object sender, EventArgs e)
        {
            this.CalculateCoordinates(CurveCalculationtype.SharedEndPoint);
        }

        public void menuItemCalculateCoordinatesProjectByStartPoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesProjectByStartPoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesProjectByStartPoint_ClickTask(object sender, EventArgs e)
        {
            this.CalculateCoordinates(CurveCalculationtype.ProjectStartPoint);
        }

        public void menuItemCalculateCoordinatesProjectByMiddlePoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesProjectByMiddlePoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesProjectByMiddlePoint_ClickTask(object sender, EventArgs e)
        {
            CalculateCoordinates(CurveCalculationtype.ProjectMiddlePoint);
        }

        public void menuItemCalculateCoordinatesProjectByEndPoint_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemCalculateCoordinatesProjectByEndPoint_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemCalculateCoordinatesProjectByEndPoint_ClickTask(object sender, EventArgs e)
        {
            this.CalculateCoordinates(CurveCalculationtype.ProjectEndPoint);
        }

        /// <summary>
        /// Writes a coordinate string, computed for the chosen curve point, into a text parameter
        /// on each element. It uses the same grid-helper and widening steps as
        /// RecalculateElevations, but it commits only when at least one Set call succeeds.
        /// </summary>
        public void CalculateCoordinates(CalculateCoordinates.CurveCalculationtype pointType)
        {
            ExecuteUpdater = false;

            string parameter = null;
            List<Element> collection = null;
            DataGridView dataGridView = this.dataGridView;

            bool isInstance = false;
            Category targetElementCategory = null;
            // This call filters on StorageType.String, while the elevation path asks for
            // ParameterType.Length.
            if (CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out isInstance, ref targetElementCategory, ref parameter, ref collection, ref dataGridView, DocumentHolder.CurrentProjectDocument, StorageType.String))
            {
                try
                {
                    StartTransaction(Localization.GetString("menuItemCalculateCoordinates"));
                    if (isInstance)
                    {
                        parameter = InstaceTextParametersGetter.GetParameter(DocumentHolder.CurrentProjectDocument, targetElementCategory, ParameterType: ParameterType.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(parameter))
                    {
                        if (collection.Count == 0)
                        {
                            collection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetElementCategory.Id.IntegerValue);
                        }

                        //set all lines to create coordinate of all elements
                        if (collection.Count == 1)
                        {
                            collection = this.BidDataHolder.GetAllElementsAsElementsForCategory(targetElementCategory.Id.IntegerValue);
                        }

                        if (collection.Count > 0)
                        {
                            CalculateCoordinates calcCoord = new CalculateCoordinates(DocumentHolder.UiApp, true);

                            var processedElements = new List<Element>();
                            foreach (var element in collection)
                            {
                                var target = ParameterUtils.GetParameter(element, parameter);
                                if (target != null)
                                {
                                    // Elements whose parameter is found but is not of type Text
                                    // are skipped, and they are neither counted as processed nor
                                    // refreshed.
                                    if (target.Definition.ParameterType == ParameterType.Text)
                                    {
                                        string value = calcCoord.CalculateCoordinatess(element, pointType);

                                        // An element counts as processed only when Parameter.Set
                                        // returns true.
                                        bool setted = target.Set(value);
                                        if (setted)
                                        {
                                            processedElements.Add(element);
                                        }
                                    }
                                }
                            }

                            // CreateSharedParametersNew runs inside the same open transaction with
                            // an empty dictionary and an empty group argument. Its changes are
                            // kept only if the commit below happens.
                            Dictionary<string, SharedParameters.Definition> newSharedParameters = new Dictionary<string, SharedParameters.Definition>();
                            SharedParameters.CreateSharedParametersNew(DocumentHolder.CurrentProjectDocument, InstaceTextParametersGetter.tools4RevitSharedFile, "", newSharedParameters,
                                false, true, false, false, false, false);

                            // If no element accepted a value, the commit is skipped and the
                            // finally block rolls back the whole transaction, including the
                            // shared-parameter step above.
                            if (processedElements != null && processedElements.Count > 0)
                            {
                                EndTransaction(rollback: false, dispose: false);
                                var added = AddToSelectedAndAllParametersIfNotExist(parameter, processedElements);
                                RefreshDataLIGHT(processedElements, new List<string> { parameter }, added);
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    this.EndTransaction(rollback: true, dispose: false);
                }
            }

            ExecuteUpdater = true;
        }

        /// <summary>
        /// The three framing handlers pass a StructuralFramingGrids.LocationMarkType (start,
        /// general or end) to SetFramingLocationMarkClick.
        /// </summary>
        public void menuItemSetFramingLocationMarkStart_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemSetFramingLocationMarkStart_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemSetFramingLocationMarkStart_ClickTask(object sender, EventArgs e)
        {
            this.SetFramingLocationMarkClick(StructuralFramingGrids.LocationMarkType.StartLocationMark);
        }

        public void menuItemSetFramingLocationMark_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemSetFramingLocationMark_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemSetFramingLocationMark_ClickTask(object sender, EventArgs e)
        {
            this.SetFramingLocationMarkClick(StructuralFramingGrids.LocationMarkType.LocationMark);
        }

        public void menuItemSetFramingLocationMarkEnd_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() => menuItemSetFramingLocationMarkEnd_ClickTask(sender, e), ModelessDomainName);
        }

        public void menuItemSetFramingLocationMarkEnd_ClickTask(object sender, EventArgs e)
        {
            this.SetFramingLocationMarkClick(StructuralFramingGrids.LocationMarkType.EndLocationMark);
        }
    }
}
