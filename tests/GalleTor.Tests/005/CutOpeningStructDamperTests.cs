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
        // O7 on openings-struct.xml: the door (301, 900x2100) gets an opening of the picked door-category type in its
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

        // O8 on openings-dampers.xml: FD1 (301) of the type 600x400 takes the mapped 400x300, FD2 (302) 1 ft off the
        // wall's mid-plane is moved onto it; both pairs are kept.
        [Fact]
        public void DamperOfWrongTypeAndPositionFixed()
        {
            using (var host = new TestHost(TestHost.Data("openings-dampers.xml")))
            {
                var doc = host.Document;
                Assert.Equal(Result.Succeeded, host.Run(new DamperChangesCommand()));
                Assert.Equal(41, doc.GetElement(new ElementId(301)).GetTypeId().IntegerValue);
                Assert.True(((LocationPoint)doc.GetElement(new ElementId(302)).Location).Point.IsAlmostEqualTo(new XYZ(20, 0, 7)));
                Assert.Equal(new[] { 301, 302 }, DampersCollection.ReadElementPairCollectionForDocument(doc).Select(p => p.Id).OrderBy(i => i).ToArray());
            }
        }
    }
}
