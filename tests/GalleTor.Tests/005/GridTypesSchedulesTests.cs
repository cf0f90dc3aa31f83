/*
 * Calls the engines behind the grid's type and schedule commands directly on grid-types.xml,
 * without opening the BID grid. One test builds a door schedule with ScheduleManager and tags it
 * with a configuration UID. It then saves and reopens the document to find the schedule by that
 * UID, and updates it inside the caller's transaction. Another computes the room's wall faces with
 * RoomWalls and draws area boundary lines. The last maps a door parameter to another one before a
 * type swap and restores its value after.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Revit.Extentions.BID;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.Common.Controls.RoomData.HellperClasses;
using GalleTor.Revit.Extentions.Migrate2013.Schedules;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    // grid-types.xml: room 101 Office inside four walls 20 x 10 ft, 0.66 ft thick and 10 ft high, 8 ft high itself; a
    // 3 x 7 ft door in the south wall; an area plan on the room's level.
    public class GridTypesSchedulesTests
    {
        static Element Get(Document doc, int id) => doc.GetElement(new ElementId(id));

        [Fact]
        public void AScheduleIsCreatedAndFoundAgainByItsConfigurationUid()
        {
            using (var host = new TestHost(TestHost.Data("grid-types.xml")))
            {
                Document doc = host.Document;
                Element door = Get(doc, 53);
                // The schedule's category is taken from the elements' categories; for one door it
                // is the Doors category.
                ElementId doors = ScheduleUtils.GetCategoryIdForSchedule(new List<Category> { door.Category });
                Assert.Equal((int)BuiltInCategory.OST_Doors, doors.IntegerValue);

                // Columns Mark and Width; the selected node filters by the door's Comments, a hidden column.
                var columns = new List<ElementId> { door.LookupParameter("Mark").Id, Get(doc, 51).LookupParameter("Width").Id };
                // The filter takes its value from the door's Comments, which the asserts below
                // read back as keep me.
                var filters = new List<ElementAndParameter> { new ElementAndParameter(door, door.LookupParameter("Comments").Id, true) };
                ViewSchedule schedule = new ScheduleManager().CreateShedule(doc, doors, columns, filters, "Doors Config", true);
                // Writing the UID changes the document, which Revit allows only inside an open
                // transaction.
                using (var t = new Transaction(doc, "UID"))
                {
                    t.Start();
                    new ScheduleInfo("c0nf-1").PersistOn(schedule);
                    t.Commit();
                }

                string saved = Path.Combine(TestHost.TempFolder(), "grid-types-schedule.xml");
                // Saving and reopening shows the UID is kept in the file, not only in memory.
                doc.SaveAs(saved, new SaveAsOptions { OverwriteExistingFile = true });
                Document reopened = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(saved);
                ViewSchedule found = ScheduleInfoDataPersistance.GetScheduleByExtendedDataScheduleInfo(reopened, "c0nf-1");
                Assert.Equal(schedule.Id, found.Id);
                Assert.Equal("Doors Config", found.Name);
                // An unknown UID gives null rather than an exception.
                Assert.Null(ScheduleInfoDataPersistance.GetScheduleByExtendedDataScheduleInfo(reopened, "other"));
                ScheduleDefinition definition = found.Definition;
                Assert.Equal(new[] { "Mark", "Width", "Comments" }, Enumerable.Range(0, definition.GetFieldCount()).Select(i => definition.GetField(i).ColumnHeading));
                // Comments is the third field and hidden: it only carries the filter.
                Assert.True(definition.GetField(2).IsHidden);
                Assert.Equal("keep me", definition.GetFilter(0).GetStringValue());

                // The update sets the columns anew, in the caller's transaction.
                using (var t = new Transaction(reopened, "Update"))
                {
                    t.Start();
                    // Only Width and no filters are passed: the update replaces the fields rather
                    // than adding to them, and reports true.
                    Assert.True(new ScheduleManager().UpdateSchedule(reopened, doors, new List<ElementId> { columns[1] }, new List<ElementAndParameter>(), found, null));
                    t.Commit();
                }
                // definition belongs to the reopened schedule, so it shows the update directly.
                Assert.Equal(1, definition.GetFieldCount());
                Assert.Equal(0, definition.GetFilterCount());
            }
        }

        [Fact]
        public void TheRoomsWallsLessTheDoorAndItsAreaBoundary()
        {
            using (var host = new TestHost(TestHost.Data("grid-types.xml")))
            {
                var ids = new DataTable();
                ids.Columns.Add("Id", typeof(int));
                ids.Rows.Add(60);
                ids.Rows.Add(41);
                var data = new DataSet();
                // The ids table goes in by ref holding room 60 and wall 41; the call removes the
                // ids it does not take as rooms.
                Assert.True(RoomWalls.GetRoomsWalls(host.UiApp, ref data, ref ids, WallCalculationMetod.LessWall, false, false, null, true));
                // Wall 41 has been dropped from ids, leaving room 60.
                Assert.Equal(new[] { 60 }, ids.Rows.Cast<DataRow>().Select(r => (int)r["Id"]));

                DataRow[] rows = data.Tables["RoomCurves"].Rows.Cast<DataRow>().ToArray();
                // One row per bounding wall, in the order 41 to 44.
                Assert.Equal(new[] { 41, 42, 43, 44 }, rows.Select(r => (int)r["WallId"]));
                DataRow south = rows[0];
                Assert.Equal("101 Office", south["Room"]);
                // Inner length: 20 ft less the 0.66 ft wall thickness is 19.34 ft; the height is
                // the room's 8 ft, not the wall's 10 ft.
                Assert.Equal(19.34, (double)south["Length"], 9);
                Assert.Equal(8, (double)south["Height"], 9);
                // The 3 x 7 ft door gives 21 sq ft, taken from 19.34 x 8 = 154.72 for a net area
                // of 133.72.
                Assert.Equal(21, (double)south["OpeningsArea"], 9);
                Assert.Equal(19.34 * 8 - 21, (double)south["NetArea"], 9);
                Assert.Equal(3.3 * 7, (double)rows[2]["OpeningsArea"], 9);
                // Wall 42 has no opening.
                Assert.Equal(0, (double)rows[1]["OpeningsArea"], 9);

                Document doc = host.Document;
                using (var t = new Transaction(doc, "Area boundaries"))
                {
                    t.Start();
                    Assert.Equal(Result.Succeeded, new AreaManager(doc).DrawAreaBoundaryCurves(new List<Element> { Get(doc, 60), Get(doc, 41) }));
                    t.Commit();
                }
                var lines = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_AreaSchemeLines).Cast<ModelCurve>().ToList();
                Assert.Equal(4, lines.Count);
                // The inner perimeter: 2 x 19.34 + 2 x 9.34 = 57.36 ft, 9.34 being 10 less 0.66.
                Assert.Equal(19.34 * 2 + 9.34 * 2, lines.Sum(l => l.GeometryCurve.Length), 9);
            }
        }

        [Fact]
        public void ReplacingTheTypeKeepsTheMappedValue()
        {
            using (var host = new TestHost(TestHost.Data("grid-types.xml")))
            {
                Document doc = host.Document;
                Element door = Get(doc, 53);
                var newType = (FamilySymbol)Get(doc, 52);
                List<ParameterInfo> oldParameters = ParameterInfo.ExtractParametersFromElements(new List<Element> { door }, true, false);
                List<ParameterInfo> newParameters = ParameterInfo.ExtractParametersFromSymbol(doc, newType, true, true);
                List<ParameterInfo> keep;
                using (var form = new SelectParametersAndMappingForm(oldParameters, newParameters))
                {
                    DataGridViewRow comments = form.dgAvailable.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Description"].Value == "Comments");
                    // Comments is mapped by default to the parameter of the same name; the test
                    // marks it kept and remaps it to Note.
                    Assert.Equal("Comments", comments.Cells["MappedTo"].Value);
                    comments.Cells["Keep"].Value = true;
                    comments.Cells["MappedTo"].Value = "Note";
                    // Read inside the using block, before the form is disposed.
                    keep = form.SelectedParameters;
                }
                Assert.Equal("Note", keep.Single().MappedToParameterInfo.Name);

                using (var t = new Transaction(doc, "Replace"))
                {
                    t.Start();
                    List<ParameterInfo> saved = ParameterInfo.SaveParameters(door, keep);
                    // Clearing Comments after saving shows the restore writes the saved value, not
                    // the door's current one.
                    door.LookupParameter("Comments").Set("");
                    door.ChangeTypeId(newType.Id);
                    ParameterInfo.RestoreParameters(door, saved);
                    t.Commit();
                }
                Assert.Equal(newType.Id, door.GetTypeId());
                // The kept Comments value, keep me, lands in Note on the new type.
                Assert.Equal("keep me", door.LookupParameter("Note").AsString());
            }
        }
    }
}
