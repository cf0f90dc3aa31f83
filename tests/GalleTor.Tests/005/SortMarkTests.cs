/*
 * Tests mark numbering and grid renaming on small generated models. Model copies filter.xml with
 * an empty text parameter added to each door. Mark then runs SMNumbering in a committed
 * transaction and returns each door's Mark value. The first test groups by level and numbers by
 * room with a two-part mark. The second turns on sub-numbering, deletes a door and compares
 * non-compact with compact numbering. The third builds five grids in XML and checks the names they
 * are given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Controls.SortGrids;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class SortMarkTests
    {
        // The doors in two rooms on two levels, each door with the text parameter that keeps its last numbers.
        static Document Model()
        {
            var x = XElement.Load(TestHost.Data("filter.xml"));
            // Only door FamilyInstance elements get the parameter, with String storage and an
            // empty value, so numbering starts with nothing stored.
            foreach (var door in x.Elements("Element").Where(e => (string)e.Attribute("category") == "OST_Doors" && (string)e.Attribute("class") == "FamilyInstance"))
                door.Add(new XElement("Param", new XAttribute("name", SMConfig.ElementDataParameterName), new XAttribute("storage", "String"), new XAttribute("value", "")));
            // The edited XML is saved to the temp folder and opened as a new document, leaving the
            // shared filter.xml unchanged.
            var path = Path.Combine(TestHost.TempFolder(), "doors.xml");
            x.Save(path);
            return new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
        }

        // Numbers the doors and gives each one's mark by id.
        static Dictionary<int, string> Mark(Document doc, SMConfig config, params int[] ids)
        {
            var doors = ids.Select(i => doc.GetElement(new ElementId(i))).ToList();
            using (var t = new Transaction(doc, "Sort Mark"))
            {
                t.Start();
                SMNumbering.SortMarkElements(doors, config, out var sorted);
                // Every door passed in must come back in the sorted list.
                Assert.Equal(doors.Count, sorted.Count);
                t.Commit();
            }
            // Marks are read after the commit from the built-in Mark parameter, the one the config
            // was created to fill.
            return doors.ToDictionary(d => d.Id.IntegerValue, d => d.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString());
        }

        [Fact]
        public void DoorsGroupedByLevelAreNumberedByRoomWithPrefixAndPadding()
        {
            var doc = Model();
            var config = new SMConfig(doc.Settings.Categories[BuiltInCategory.OST_Doors], "Mark");
            var p = config.PredefinedParameters;
            config.ParamsGroupBy.Add(p.ParameterLevelName);
            // Clearing the default keys leaves the room number as the only numbering key.
            config.ParamsNumberBy.Clear();
            config.ParamsNumberBy.Add(p.ParameterRoomNumber);
            config.Mark.Clear();
            // With these two parts, a door on level 1 in the first-numbered room gets L1- followed
            // by D001, the number padded to three digits.
            config.Mark.Add(new SMMarkPart(p.ParameterLevelNumber, 0, 1, "L", "-", false));
            config.Mark.Add(new SMMarkPart(p.ParameterSortMarkNumber, 3, 1, "D", "", false));

            // Offices 101 and 201 come first on their level, the doors of one room share a number.
            Assert.Equal(new Dictionary<int, string>
            {
                [105] = "L1-D001", [106] = "L1-D002", [107] = "L1-D001",
                [112] = "L2-D001", [113] = "L2-D002", [114] = "L2-D001",
            }, Mark(doc, config, 105, 106, 107, 112, 113, 114));
        }

        [Fact]
        public void NonCompactSubNumbersKeepTheirStoredNumbersWhenADoorIsGone()
        {
            var doc = Model();
            var config = new SMConfig(doc.Settings.Categories[BuiltInCategory.OST_Doors], "Mark");
            var p = config.PredefinedParameters;
            // Sub-numbering splits the doors that share a main number, keyed by unique id, with
            // position X as the sort key.
            config.EnableSubNumbering = true;
            config.NonCompactSorting = true;
            config.ParamsGroupBy.Add(p.ParameterLevelName);
            config.ParamsNumberBy.Clear();
            config.ParamsNumberBy.Add(p.ParameterRoomNumber);
            config.ParamsSubNumberBy.Add(p.ParameterElementUniqueId);
            config.ParamsSortBy.Add(p.ParameterPositionX);
            // The mark parts are not cleared here, so this dotted part follows the existing ones.
            // Door 105 gets 1.1, door 107 in the same room gets 1.2, and door 106 gets 2.1.
            config.Mark.Add(new SMMarkPart(p.ParameterSortMarkSubNumber, 0, 1, ".", "", false));

            Assert.Equal(new[] { "1.1", "2.1", "1.2" }, Mark(doc, config, 105, 106, 107).Values);

            // Door 105 is gone: 107 keeps its sub-number, until the doors are numbered compactly.
            using (var t = new Transaction(doc, "Delete"))
            {
                t.Start();
                doc.Delete(new ElementId(105));
                t.Commit();
            }
            // Non-compact numbering keeps 107 at 1.2, its stored sub-number, although 105, the
            // 1.1, is gone.
            Assert.Equal(new[] { "2.1", "1.2" }, Mark(doc, config, 106, 107).Values);
            config.NonCompactSorting = false;
            // Compact numbering renumbers from scratch, so 107 becomes 1.1.
            Assert.Equal(new[] { "2.1", "1.1" }, Mark(doc, config, 106, 107).Values);
        }

        [Fact]
        public void GridsAreRenamedAcrossTheirDirectionKeepingTheirKindOfNames()
        {
            // Builds one Grid element of the test XML, with a straight line at z 0 from (x0, y0)
            // to (x1, y1).
            XElement Grid(int id, string name, double x0, double y0, double x1, double y1) =>
                new XElement("Element", new XAttribute("id", id), new XAttribute("class", "Grid"), new XAttribute("category", "OST_Grids"), new XAttribute("name", name),
                    new XElement("Curve", new XAttribute("kind", "Line"), new XAttribute("startx", x0), new XAttribute("starty", y0), new XAttribute("startz", 0),
                        new XAttribute("endx", x1), new XAttribute("endy", y1), new XAttribute("endz", 0)));
            var path = Path.Combine(TestHost.TempFolder(), "grids.xml");
            // Grids 1 to 3 are vertical at x 20, 0 and 10, named 3, 1 and x, with grid 2 running
            // downward. Grids 4 and 5 are horizontal at y 0 and 15, with grid 5 running toward −X.
            new XElement("Document", new XAttribute("kind", "Project"),
                Grid(1, "3", 20, 0, 20, 30), Grid(2, "1", 0, 30, 0, 0), Grid(3, "x", 10, 0, 10, 30), Grid(4, "B", 0, 0, 30, 0), Grid(5, "A", 30, 15, 0, 15)).Save(path);
            var doc = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);

            using (var t = new Transaction(doc, "Sort grids"))
            {
                t.Start();
                SortGrids.Sort(doc, true, null, new FilteredElementCollector(doc).OfClass(typeof(Grid)).ToList());
                t.Commit();
            }
            // Vertical grids are numbered by X: 1 at x 0, 2 at x 10 (the former x) and 3 at x 20.
            // Horizontal grids are lettered by Y: A at y 0 and B at y 15. Reversed lines keep
            // their place in the order.
            Assert.Equal(new[] { "3", "1", "2", "A", "B" }, Enumerable.Range(1, 5).Select(i => doc.GetElement(new ElementId(i)).Name));
        }
    }
}
