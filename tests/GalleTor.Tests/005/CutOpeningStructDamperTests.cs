using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.CutOpening.Commands;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CutOpeningStructDamperTests
    {
        // On openings-struct.xml: the door (301, 900x2100) gets an opening of the picked door-category type in its
        // wall, sized to it, and the pair is kept; a second run changes nothing; the door moved 2 ft, the opening follows.
        [Fact]
        public void StructuralOpeningSizedToTheDoorFollowsIt()
        {
            using (var host = new TestHost(TestHost.Data("openings-struct.xml")))
            {
                var doc = host.Document;
                host.Fill = f =>
                {
                    var list = f.Controls.OfType<ListBox>().Single();
                    list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("Door Opening : Opening"));
                };
                FamilyInstance[] Openings() => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Where(fi => fi.Symbol.Family.Name == "Door Opening").ToArray();

                Assert.Equal(Result.Succeeded, host.Run(new StructuralOpeningsCommand()));
                var opening = Openings().Single();
                Assert.Equal(101, opening.Host.Id.IntegerValue);
                Assert.True(((LocationPoint)opening.Location).Point.IsAlmostEqualTo(new XYZ(10, 0, 0)));
                Assert.Equal(2.952755905511811, opening.get_Parameter(BuiltInParameter.CASEWORK_WIDTH).AsDouble(), 9);
                Assert.Equal(6.889763779527559, opening.get_Parameter(BuiltInParameter.CASEWORK_HEIGHT).AsDouble(), 9);
                var stored = StructuralElementPairCollection.ReadElementPairCollectionForDocument(doc).Single();
                Assert.Equal(opening.UniqueId, stored.GUID);
                Assert.Equal(301, stored.CuttingElement.Id);

                Assert.Equal(Result.Succeeded, host.Run(new StructuralOpeningsCommand()));
                Assert.True(((LocationPoint)Openings().Single().Location).Point.IsAlmostEqualTo(new XYZ(10, 0, 0)));

                var t = new Transaction(doc, "move the door");
                t.Start();
                ElementTransformUtils.MoveElement(doc, new ElementId(301), new XYZ(2, 0, 0));
                t.Commit();
                Assert.Equal(Result.Succeeded, host.Run(new StructuralOpeningsCommand()));
                Assert.True(((LocationPoint)Openings().Single().Location).Point.IsAlmostEqualTo(new XYZ(12, 0, 0)));
            }
        }

        // On openings-struct-window.xml: the window gets one window-category opening in the wall behind it; a second
        // run doesn't take that opening, paired as it is, for a window: nothing is paired or placed again.
        [Fact]
        public void WindowCategoryOpeningNotTakenForAWindow()
        {
            using (var host = new TestHost(TestHost.Data("openings-struct-window.xml")))
            {
                host.Fill = f => f.Controls.OfType<ListBox>().Single().SelectedIndex = 1;
                Assert.Equal(Result.Succeeded, host.Run(new StructuralOpeningsCommand()));
                Assert.Equal(Result.Succeeded, host.Run(new StructuralOpeningsCommand()));
                Assert.Equal("1 doors and windows, 0 openings inserted or updated.", host.Message);
                var opening = new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Single(fi => fi.Symbol.Family.Name == "Wall Opening");
                Assert.Equal(502, opening.Host.Id.IntegerValue);
            }
        }

        // On openings-dampers.xml: FD1 (301) of the type 600x400 takes the mapped 400x300, FD2 (302) 1 ft off the
        // wall's mid-plane is moved onto it, FD3 (303), right from the start, is not reported; the pairs are kept. Run
        // again, nothing is changed and each pair keeps its damper's two ducts once. With the wall's type no longer
        // mapped, each damper's type is invalid and ends its check: FD2, moved off again, stays where it is.
        [Fact]
        public void DamperOfWrongTypeAndPositionFixed()
        {
            using (var host = new TestHost(TestHost.Data("openings-dampers.xml")))
            {
                var doc = host.Document;
                Assert.Equal(Result.Succeeded, host.Run(new DamperChangesCommand()));
                Assert.Equal("3 dampers kept, 2 changed (301: ChangedType, 302: ChangePosition).", host.Message);
                Assert.Equal(41, doc.GetElement(new ElementId(301)).GetTypeId().IntegerValue);
                Assert.True(((LocationPoint)doc.GetElement(new ElementId(302)).Location).Point.IsAlmostEqualTo(new XYZ(20, 0, 7)));
                Assert.Equal(new[] { 301, 302, 303 }, DampersCollection.ReadElementPairCollectionForDocument(doc).Select(p => p.Id).OrderBy(i => i).ToArray());

                Assert.Equal(Result.Succeeded, host.Run(new DamperChangesCommand()));
                Assert.Equal("3 dampers kept, 0 changed ().", host.Message);
                Assert.All(DampersCollection.ReadElementPairCollectionForDocument(doc), p => Assert.Equal(3, p.CuttingElements.Count));

                using (var t = new Transaction(doc, "unmapped wall type, FD2 off the wall"))
                {
                    t.Start();
                    doc.GetElement(new ElementId(10)).Name = "Concrete 200";
                    ElementTransformUtils.MoveElement(doc, new ElementId(302), new XYZ(0, 1, 0));
                    t.Commit();
                }
                Assert.Equal(Result.Succeeded, host.Run(new DamperChangesCommand()));
                Assert.Equal("3 dampers kept, 3 changed (301: InvalidChangeType, 302: InvalidChangeType, 303: InvalidChangeType).", host.Message);
                Assert.True(((LocationPoint)doc.GetElement(new ElementId(302)).Location).Point.IsAlmostEqualTo(new XYZ(20, 1, 7)));
            }
        }
    }
}
