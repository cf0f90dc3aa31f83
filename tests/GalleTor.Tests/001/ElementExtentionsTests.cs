using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.ElementExtentions.StorageClasses.CNC;
using GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses;
using GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections;
using Xunit;

namespace GalleTor.Tests.ElementExtentions
{
    public class ElementExtentionsTests
    {
        /// <summary>
        /// Each call makes a new Application and reads the named file from the test data, giving
        /// every test a separate document.
        /// </summary>
        static Document Open(string name) => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data(name));

        [Fact]
        public void ParameterDescriptorsAreCommonAndValuesSurviveAReplacement()
        {
            var doc = Open("elements.xml");
            var walls = new List<Element> { doc.GetElement(new ElementId(11)), doc.GetElement(new ElementId(12)) };
            // Only parameters that both walls have come back; the height is then found among them
            // by its display name.
            var common = ParameterInfo.ExtractCommonParametersFromElements(walls, false, false);
            var height = common.Single(p => p.Name == "Unconnected Height");
            Assert.Equal(BuiltInParameter.WALL_USER_HEIGHT_PARAM, height.BuiltinParam);
            Assert.Equal(StorageType.Double, height.StorageType);

            // The value is kept, the wall replaced by a copy with another height, and the value written back.
            var saved = ParameterInfo.SaveParameters(walls[0], new List<ParameterInfo> { height });
            using (var t = new Transaction(doc, "replace"))
            {
                t.Start();
                // The copy is moved 50 along Y and taken from the first returned id; its height is
                // then set to 4, so the restore below must overwrite it.
                var copy = doc.GetElement(ElementTransformUtils.CopyElement(doc, walls[0].Id, new XYZ(0, 50, 0)).First());
                copy.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(4.0);
                doc.Delete(walls[0].Id);
                // The original wall is already deleted here, so the restore must work from the
                // saved values alone.
                ParameterInfo.RestoreParameters(copy, saved);
                // 10 is the height saved from the original wall, not the copy's 4, compared to 9
                // decimal places.
                Assert.Equal(10, copy.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 9);
                t.Commit();
            }
        }

        [Fact]
        public void CncCommandsForATruss()
        {
            var doc = Open("truss.xml");
            var all = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            // Members whose names start with "S" are studs; all others are plates. Both kinds go
            // into one list so that connections can be found between them.
            var members = CncElementUtils.ExtractLocationCurvesForTrussMembers(all.Where(x => !x.Name.StartsWith("S")).ToList(), CNCElementType.PLATE);
            members.AddRange(CncElementUtils.ExtractLocationCurvesForTrussMembers(all.Where(x => x.Name.StartsWith("S")).ToList(), CNCElementType.STUD_MIDDLE));
            // Connections are filled in only after every member is in the list, so each search
            // sees the whole truss.
            foreach (var m in members)
                m.ConnectedElements = CncElementUtils.GetIntersectingMembers(m, members, default(CncType));

            // The stud S1 stands on the middle of the bottom chord B.
            var chord = members.Single(m => m.InstanceElement.Name == "B");
            var stud = members.Single(m => m.InstanceElement.Name == "S1");
            var onChord = chord.ConnectedElements.Single(j => j.InstanceElement.Name == "S1");
            Assert.Equal(CncConnectionType.SBE_PMN, onChord.TypeOfConnection);
            // The commands are compared in order, Dimple before Notch, for the chord's side of the
            // joint with the direction -X.
            Assert.Equal(new List<CncCommand> { CncCommand.Dimple, CncCommand.Notch },
                CncConnectionTypeUtils.GetCncCommandsFromConnection(onChord.TypeOfConnection, false, chord, onChord, -XYZ.BasisX));
            var onStud = stud.ConnectedElements.Single(j => j.InstanceElement.Name == "B");
            // From the stud's side, with the flag set to true, the commands need only contain
            // End_Truss.
            Assert.Contains(CncCommand.End_Truss, CncConnectionTypeUtils.GetCncCommandsFromConnection(onStud.TypeOfConnection, true, stud, onStud, -XYZ.BasisX));

            // Two studs meeting end to end make no joint; the splice of the chord does, on request only.
            Assert.Equal(CncConnectionType.EEPP, CncConnectionUtils.GetConnectionType(chord, members.Single(m => m.InstanceElement.Name == "B2"), out _, out _, default(CncType), true));
            // The same pair of chords, B and B2, gives EEPP or INVALID depending only on the last
            // argument.
            Assert.Equal(CncConnectionType.INVALID, CncConnectionUtils.GetConnectionType(chord, members.Single(m => m.InstanceElement.Name == "B2"), out _, out _, default(CncType), false));
        }

        [Fact]
        public void InsertedElementsAreKeptAndRemovedByTheirElement()
        {
            var doc = Open("elements.xml");
            Element wall = doc.GetElement(new ElementId(11)), first = doc.GetElement(new ElementId(12)), second = doc.GetElement(new ElementId(13));
            var data = new InsertedElementData();
            // Both items hang on the same wall, so the delete below can tell them apart only by
            // the inserted element.
            data.AddItem(wall, first);
            data.AddItem(wall, second);
            data.Delete(first);
            Assert.Equal(second, data.Items.Single().InsertedElement);
        }
    }
}
