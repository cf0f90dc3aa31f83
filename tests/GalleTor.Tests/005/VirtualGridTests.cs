/*
 * Exercises the virtual-grid commands on virtualgrid.xml. The tests place a hidden group of
 * diffusers on the space grid, then select, update and resize it. They also load the
 * planning-origin family and turn its marks into diffusers or sprinklers, place a group on a wall
 * face, and store group ids across a save. Host clears the stored grid settings before building
 * each TestHost, so the library defaults in the class comment apply. AssertOnGrid compares the
 * placed points with every X × Y pair at z 9. Most tests pick element 120, which is moved as S1
 * below, and wall 101.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.InsertElements.Commands;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    // virtualgrid.xml: spaces S1 (0..20 x 0..20) and S2 (20..40 x 0..20) under a ceiling with its underside at 9 ft,
    // walls 101 (south) to 105 (between the spaces), two windows in wall 101, a ceiling-hosted diffuser (41), a
    // face-based sprinkler (51), a wall-hosted radiator (61). The library's space grid: cells of at most 4 m x 3 m
    // (13.12 x 9.84 ft), the first point rounded to 5 cm (0.164 ft), 2.5 m (8.2 ft) up: in S1 two columns of 10 ft
    // from x = 4.92 and three rows of 6.67 ft from y = 3.28.
    public class VirtualGridTests
    {
        /// <summary>
        /// 4.921 ft is 30 steps of 0.164 ft, and the two columns are 10 ft apart.
        /// </summary>
        static readonly double[] Xs = { 4.921259842515, 14.921259842515 };
        /// <summary>
        /// 3.281 ft is 20 steps of 0.164 ft, and the rows are 20 / 3 ≈ 6.667 ft apart.
        /// </summary>
        static readonly double[] Ys = { 3.28083989501, 9.947506561677, 16.614173228343 };

        /// <summary>
        /// Deletes the saved space and wall grid settings so each test runs on the defaults, then
        /// hands the picks to TestHost for the command's prompts.
        /// </summary>
        static TestHost Host(params string[] picks)
        {
            File.Delete(ApplicationData.GetFileName(VirtualGridInfoDefaults.spaceXmlFileName, ApplicationData.FileExistsAction.None));
            File.Delete(ApplicationData.GetFileName(VirtualGridInfoDefaults.wallXmlFileName, ApplicationData.FileExistsAction.None));
            return new TestHost(TestHost.Data("virtualgrid.xml"), picks);
        }

        /// <summary>
        /// Every duct terminal in the document, not only the ones a command has just placed.
        /// </summary>
        static List<FamilyInstance> Diffusers(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_DuctTerminal).Cast<FamilyInstance>().ToList();

        static XYZ Point(FamilyInstance fi) => ((LocationPoint)fi.Location).Point;

        static void AssertOnGrid(IEnumerable<FamilyInstance> diffusers, double[] xs, double[] ys)
        {
            // Sorting by X then Y matches the order of expected, which lists each x with all the
            // ys. This holds because both arrays are given in ascending order.
            var points = diffusers.Select(Point).OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            // Z 9 is the underside of the ceiling, from the class comment.
            var expected = xs.SelectMany(x => ys.Select(y => new XYZ(x, y, 9))).ToList();
            Assert.Equal(expected.Count, points.Count);
            for (int i = 0; i < points.Count; i++)
                Assert.True(expected[i].IsAlmostEqualTo(points[i], 1e-6), expected[i] + " " + points[i]);
        }

        static List<FamilyInstance> InsertDiffuserGrid(TestHost host)
        {
            // Runs the insert command with the host's picks and returns the duct terminals it
            // leaves in the document.
            Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertHiddenGroupCommand()));
            return Diffusers(host.Document);
        }

        [Fact]
        public void InsertHiddenGroupPlacesTheTypeOnTheGridUnderTheCeilingAndStoresTheGroup()
        {
            using (var host = Host("120", "101"))
            {
                var diffusers = InsertDiffuserGrid(host);
                AssertOnGrid(diffusers, Xs, Ys);
                // All six diffusers, two columns × three rows, are hosted by element 110.
                Assert.All(diffusers, d => Assert.Equal(110, d.Host.Id.IntegerValue));

                // The group id stored on each instance must be the same, and the project storage
                // must list exactly these instances under it.
                string groupId = RvtGroup.GetGroupID(diffusers[0]);
                Assert.All(diffusers, d => Assert.Equal(groupId, RvtGroup.GetGroupID(d)));
                var stored = new GroupProjectInfoPersistence(host.Document, true).GetGroupIds(groupId);
                Assert.Equal(diffusers.Select(d => d.Id.IntegerValue).OrderBy(i => i), stored.OrderBy(i => i));
            }
        }

        [Fact]
        public void SelectSameGroupSelectsTheGroupInTheSpace()
        {
            using (var host = Host("120", "101"))
            {
                var diffusers = InsertDiffuserGrid(host);
                // Only the third diffuser is selected, and the command must widen the selection to
                // the whole group of six.
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { diffusers[2].Id });
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new SelectHiddenGroupElementsSameGroupCommand()));
                Assert.Equal(diffusers.Select(d => d.Id.IntegerValue).OrderBy(i => i),
                    host.UiApp.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue).OrderBy(i => i));
            }
        }

        [Fact]
        public void UpdateAllMovesTheGroupWithItsSpace()
        {
            using (var host = Host("120", "101"))
            {
                InsertDiffuserGrid(host);
                var doc = host.Document;
                using (var t = new Transaction(doc, "move S1"))
                {
                    t.Start();
                    // S1 moves 2 ft along X; the group stays where it is until the update command
                    // runs.
                    ElementTransformUtils.MoveElement(doc, new ElementId(120), new XYZ(2, 0, 0));
                    t.Commit();
                }
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new UpdateAllVirtualGroupsCommand()));
                // After the update only X has shifted, by 2 ft; Y and Z are unchanged.
                AssertOnGrid(Diffusers(doc), Xs.Select(x => x + 2).ToArray(), Ys);
            }
        }

        [Fact]
        public void ManageHiddenGroupFitsTheGroupToTheNewSpacing()
        {
            using (var host = Host("120", "101"))
            {
                var diffusers = InsertDiffuserGrid(host);
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { diffusers[0].Id });
                // Fill runs for every dialog, so only a dialog with a PropertyGrid gets its X
                // distance set to 20 ft.
                host.Fill = form =>
                {
                    var grid = form.Controls.OfType<PropertyGrid>().FirstOrDefault();
                    if (grid != null)
                        ((VirtualGridInfoDefaults)grid.SelectedObject).Distance_X = 20;
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new ManageHiddenGroupCommand()));
                // One column of 20 ft: x = 10, rounded to 61 steps of 0.164 ft; the other column's diffusers are deleted.
                AssertOnGrid(Diffusers(host.Document), new[] { 61 * 0.1640419947505 }, Ys);
            }
        }

        [Fact]
        public void LoadUnloadedFamiliesLoadsThePlanningOrigin()
        {
            using (var host = Host())
            {
                // Loads M_Planning_Origin with two types, the Diffuser and Sprinkler types that
                // the later tests pick.
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new LoadUnloadedFamiliesCommand()));
                var origin = new FilteredElementCollector(host.Document).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name == "M_Planning_Origin");
                Assert.Equal(2, origin.GetFamilySymbolIds().Count);
            }
        }

        [Fact]
        public void InsertToVirtualGridPlacesDiffusersOnTheMarksAndBindsThem()
        {
            using (var host = Host("120", "101"))
            {
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new LoadUnloadedFamiliesCommand()));
                // Fill picks the first entry starting with M_Planning_Origin : Diffuser, and only
                // in the type dialog; other dialogs keep their defaults.
                host.Fill = form =>
                {
                    var list = form.Controls.OfType<ListBox>().FirstOrDefault();
                    if (list != null && form.Text == "Select family type")
                        list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(s => s.StartsWith("M_Planning_Origin : Diffuser"));
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertHiddenGroupCommand()));
                // The hidden group here is made of generic-model marks, six of them, one per grid
                // point.
                var marks = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_GenericModel).Cast<FamilyInstance>().ToList();
                Assert.Equal(6, marks.Count);

                // Fill is cleared so the next command's dialogs are left as they open.
                host.Fill = null;
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { marks[0].Id });
                // Converting from one selected mark places diffusers on all six points.
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertToVirtualGridCommand()));
                var diffusers = Diffusers(host.Document);
                AssertOnGrid(diffusers, Xs, Ys);
                string group = RvtGroup.GetGroup(diffusers[0]);
                // The group the diffusers get must be valid, and project storage must list exactly
                // these diffusers under it.
                Assert.NotEqual(RvtGroup.INVALID_GROUP, group);
                Assert.Equal(diffusers.Select(d => d.Id.IntegerValue).OrderBy(i => i),
                    new GroupProjectInfoPersistence(host.Document, true).GetGroupIds(group).OrderBy(i => i));
            }
        }

        [Fact]
        public void InsertToVirtualGridSprinklerPlacesFaceBasedSprinklersUnderTheCeiling()
        {
            using (var host = Host("120", "101"))
            {
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new LoadUnloadedFamiliesCommand()));
                host.Fill = form =>
                {
                    var list = form.Controls.OfType<ListBox>().FirstOrDefault();
                    if (list != null && form.Text == "Select family type")
                        list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(s => s.StartsWith("M_Planning_Origin : Sprinkler"));
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertHiddenGroupCommand()));
                // One mark is enough as the selection for the sprinkler conversion.
                var mark = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_GenericModel).First();

                host.Fill = null;
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { mark.Id });
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertToVirtualGridSprinklerCommand()));
                var sprinklers = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Sprinklers).Cast<FamilyInstance>().ToList();
                AssertOnGrid(sprinklers, Xs, Ys);
                // The face-based sprinklers take element 110, the same host as the diffusers.
                Assert.All(sprinklers, s => Assert.Equal(110, s.Host.Id.IntegerValue));
            }
        }

        [Fact]
        public void InsertOnWallPlacesTheTypeOnTheWallFaceTowardsTheSpace()
        {
            // Clicked near the start of wall 101 (0,0)-(40,0): 13 columns of 3.08 ft from x = 1.48 (9 steps of
            // 0.164 ft) on the face at y = 0.33. The elevation then follows the first radiator (1.31 ft), which
            // leaves three rows of 2.9 ft below the top of the 10 ft wall, where the members placed at first are moved
            // (in Z too); the points in a window's opening, which the wall's face leaves out, get no radiator.
            using (var host = Host("120", "101@15:0:0"))
            {
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InsertVirtualGroupOnWallCommand()));
                var radiators = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_MechanicalEquipment).Cast<FamilyInstance>().ToList();
                // 13 columns × 3 rows make 39 points, so placing 36 means three points fall in
                // window openings.
                Assert.Equal(36, radiators.Count);
                Assert.All(radiators, r => Assert.Equal(101, r.Host.Id.IntegerValue));
                // Y 0.33 is the wall face toward the space.
                Assert.All(radiators, r => Assert.Equal(0.33, Point(r).Y, 9));
                Assert.Equal(9 * 0.1640419947505, radiators.Min(r => Point(r).X), 9);
                // Z rounded to four places gives three distinct rows, each 2.8959 ft apart.
                Assert.Equal(new[] { 2.7887, 5.6846, 8.5805 }, radiators.Select(r => System.Math.Round(Point(r).Z, 4)).Distinct().OrderBy(z => z));
            }
        }

        [Fact]
        public void GroupIdsAreStoredInTheProjectAndReadBackAfterSaving()
        {
            using (var host = new TestHost(TestHost.Data("virtualgrid.xml")))
            {
                var doc = host.Document;
                using (var t = new Transaction(doc, "groups"))
                {
                    t.Start();
                    // Stores ids 131 and 132, together with the number 105, under group A1B2.
                    // Serialize runs inside the transaction so its write is committed with it.
                    var info = new GroupProjectInfoPersistence(doc, true);
                    info.SetGroupIds("A1B2", new List<int> { 131, 132 }, 105);
                    info.Serialize();
                    t.Commit();
                }
                string saved = Path.Combine(TestHost.TempFolder(), "groups.xml");
                // Saving to a new file and reopening it with a new Application checks that the
                // group data travels with the saved model.
                doc.SaveAs(saved);

                var reopened = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(saved);
                var groups = new GroupProjectInfoPersistence(reopened, true).GetAllGroups();
                // GetAllGroups maps each group id to a pair: its element ids and the second number
                // stored with them.
                Assert.Equal(new List<int> { 131, 132 }, groups["A1B2"].Item1);
                Assert.Equal(105, groups["A1B2"].Item2);
            }
        }
    }
}
