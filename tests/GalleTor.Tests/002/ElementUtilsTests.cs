/*
 * Exercises the element helpers against a model opened fresh from elements.xml in each test, so
 * edits made in one test never reach another. Reads of levels, phases, host-object frames,
 * geometry extremes and intersections run with no transaction open. Placing an instance, splitting
 * a wall, creating a material and writing or deleting storage go through InTransaction, which
 * starts one Transaction, runs the action and commits it. Two tests place a box through PlaceBox,
 * which uses the family symbol with id 41.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.CopyUtils;
using GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.ElementUtils.GeometryUtils;
using GalleTor.ElementUtils.PersistanceUtils;
using GalleTor.Geometry;
using Xunit;

namespace GalleTor.Tests.ElementUtils
{
    public class ElementUtilsTests
    {
        /// <summary>
        /// Each call opens a separate document from the same file, so a test can hold two
        /// independent copies, as the cross-document copy below does.
        /// </summary>
        static Document Model() => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("elements.xml"));

        /// <summary>
        /// Returns whatever the action returns, after Commit; if the action throws, the using block
        /// disposes the started transaction without ever reaching Commit.
        /// </summary>
        static T InTransaction<T>(Document doc, Func<T> action)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                var result = action();
                t.Commit();
                return result;
            }
        }

        /// <summary>
        /// Places the symbol with id 41 as a non-structural instance at the given point, in its own
        /// transaction; the model-edits test expects a box of volume 8 standing exactly at that
        /// point.
        /// </summary>
        static FamilyInstance PlaceBox(Document doc, XYZ point) =>
            InTransaction(doc, () => CreateFamilyInstanceUtils.NewFamilyInstance(doc, point, (FamilySymbol)doc.GetElement(new ElementId(41)), StructuralType.NonStructural));

        [Fact]
        public void LevelsAndPhasesAreResolved()
        {
            var doc = Model();
            Assert.Equal("Level 1", LevelUtils.GetLevel(doc.GetElement(new ElementId(11))).Name);
            // An elevation of 8 with the flag set to true is expected to resolve to Level 2.
            Assert.Equal("Level 2", LevelUtils.GetLevelByElevation(8, true, doc).Name);
            // The document's levels are expected in the order Level 1, then Level 2.
            Assert.Equal(new[] { "Level 1", "Level 2" }, LevelUtils.GetDocumentLevels(doc).Select(l => l.Name));

            var box = PlaceBox(doc, new XYZ(3, 4, 0));
            // A freshly placed instance reports the phase New Construction, while the phase named
            // Existing is found by name and has id 3.
            Assert.Equal("New Construction", PhaseUtils.GetPhase(box).Name);
            Assert.Equal(3, PhaseUtils.GetPhaseByNameFromDoc("Existing", doc).Id.IntegerValue);
        }

        [Fact]
        public void HostObjectFramesAndLayers()
        {
            var doc = Model();
            var wall = (Wall)doc.GetElement(new ElementId(11));
            // Wall 11 faces +Y and is 0.9 thick in total, and it has exactly one exterior planar
            // face, which also looks along +Y.
            Assert.True(HostObjectUtilities.GetHostObjectNormal(wall).IsAlmostEqualTo(XYZ.BasisY));
            Assert.Equal(0.9, HostObjectUtilities.GetThickness(wall), 9);
            var exterior = Assert.Single(HostObjectUtilities.GetPlanarFaces(wall, LayerType.Exterior));
            Assert.True(exterior.FaceNormal.IsAlmostEqualTo(XYZ.BasisY));

            var floor = (Floor)doc.GetElement(new ElementId(21));
            // The floor's normal is +Z and its origin lies at height 10.
            Assert.True(HostObjectUtilities.GetHostObjectNormal(floor).IsAlmostEqualTo(XYZ.BasisZ));
            Assert.Equal(10, HostObjectUtilities.GetHostObjectOrigin(floor).Z, 9);
            // Its thickness comes from its type's layers, as Revit computes it.
            Assert.Equal(1, HostObjectUtilities.GetThickness(floor), 9);

            // A ceiling type is measured by its layers, like floor and roof types.
            Assert.Equal(0.15, CompoundStructureLayerUtils.GetThickness((HostObjAttributes)doc.GetElement(new ElementId(30))), 9);
        }

        [Fact]
        public void ExtremesIntersectionsAndASplit()
        {
            var doc = Model();
            Element wall = doc.GetElement(new ElementId(11)), crossing = doc.GetElement(new ElementId(12)), apart = doc.GetElement(new ElementId(13));
            // Measured along +X, wall 11's geometry reaches from x 0 to x 20, so the wall spans 20
            // along X.
            ElementGeometryBoundaryUtils.GetMostDistantPointsOfElement(wall, XYZ.BasisX, out XYZ first, out XYZ last);
            Assert.Equal(0, first.X, 9);
            Assert.Equal(20, last.X, 9);
            // Wall 12 crosses wall 11 while wall 13 stands apart, so the intersection filter gives
            // true and then false.
            Assert.True(ElementIntersectionUtils.CheckIfElementIntersectsElementByElementIntersectionFilter(wall, crossing));
            Assert.False(ElementIntersectionUtils.CheckIfElementIntersectsElementByElementIntersectionFilter(wall, apart));

            // Splitting at x 5 cuts the 20-long wall into 5 and 15: the original keeps the first
            // 5, and the returned wall starts at the split point and covers the remaining 15.
            var second = InTransaction(doc, () => LocationExtensionUtils.SplitElement(wall, new XYZ(5, 0, 0)));
            Assert.Equal(5, wall.GetLocationCurveCurve().Length, 9);
            Assert.True(second.GetLocationCurveCurve().GetEndPoint(0).IsAlmostEqualTo(new XYZ(5, 0, 0)));
            Assert.Equal(15, second.GetLocationCurveCurve().Length, 9);
        }

        [Fact]
        public void InstancesAndModelEdits()
        {
            var doc = Model();
            var box = PlaceBox(doc, new XYZ(3, 4, 0));
            Assert.True(((LocationPoint)box.Location).Point.IsAlmostEqualTo(new XYZ(3, 4, 0)));
            Assert.Equal(8, SolidUtilities.GetSolids(box).Sum(s => s.Volume), 9);
            // A null symbol makes NewFamilyInstance return null rather than throw.
            Assert.Null(CreateFamilyInstanceUtils.NewFamilyInstance(doc, XYZ.Zero, null, StructuralType.NonStructural));

            // CreateMaterial is called inside a transaction, and the material it returns carries
            // the requested name.
            Assert.Equal("Oak", InTransaction(doc, () => GalleTor.ElementUtils.MaterialUtils.MaterialUtils.CreateMaterial(doc, "Oak")).Name);

            // Copying into another document keeps that document's type of the same name; of two walls named alike,
            // the last is paired with its copy.
            var target = Model();
            // Walls 11 and 13 are copied into a second copy of the model; the returned map is
            // keyed by source id and gives the id of each copy in the target.
            var map = TransfferBetweenProjects.DuplicateElementsAcrossDocuments(doc, new List<ElementId> { new ElementId(11), new ElementId(13) }, target, true);
            var copy = (Wall)target.GetElement(map[new ElementId(13)]);
            Assert.Equal(10, copy.GetTypeId().IntegerValue);
            // A missing file opens nothing, even after a source was opened.
            var source = System.IO.Path.Combine(TestHost.TempFolder(), "source.rvt");
            // The model file is copied under an .rvt name into a temporary folder, so
            // SetSourceDocument has a real file to open.
            System.IO.File.Copy(TestHost.Data("elements.xml"), source);
            var transfer = new TransfferBetweenProjects(doc);
            Assert.True(transfer.SetSourceDocument(source));
            Assert.False(transfer.SetSourceDocument(TestHost.Data("missing.rvt")));
        }

        [Fact]
        public void DataStorageEntitiesAreFoundAndDeleted()
        {
            var doc = Model();
            // The schema has a fixed GUID, the name GalleTorTest and one string field, Note; the
            // Schema that Finish returns is used both to write the entity and to look it up.
            var builder = new SchemaBuilder(new Guid("5f6d3a0e-1b2c-4d5e-8f90-a1b2c3d4e5f6"));
            builder.SetSchemaName("GalleTorTest");
            builder.AddSimpleField("Note", typeof(string));
            var schema = builder.Finish();
            InTransaction(doc, () =>
            {
                var entity = new Entity(schema);
                entity.Set("Note", "kept");
                // A new DataStorage element carries the entity; the lambda returns 0 only because
                // InTransaction needs a result.
                DataStorage.Create(doc).SetEntity(entity);
                return 0;
            });
            Assert.Equal("kept", DataStorageUtils.GetSchemaEntity(doc, schema).Get<string>("Note"));
            InTransaction(doc, () => { DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema); return 0; });
            // Once the storage elements for the schema are deleted, the lookup finds no
            // DataStorage and returns null.
            Assert.Null(DataStorageUtils.GetDataStorage(doc, schema));
        }
    }
}
