/*
 * Tests for the parameter and collector helpers on one model with two doors, 105 and 106. They
 * cover finding a type parameter among names, dropping null and deleted elements from a list,
 * writing values as display text or booleans, and copying values between instance and type
 * parameters. Each test reopens the model, so edits don't carry over.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using Xunit;

namespace GalleTor.Tests.ElementUtils
{
    public class GridUtilitiesTests
    {
        static Document Model() => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("gridutils.xml"));

        [Fact]
        public void ATypeParameterAmongTheNamesIsFound()
        {
            var doc = Model();
            var doors = new List<Element> { doc.GetElement(new ElementId(105)), doc.GetElement(new ElementId(106)) };
            // "Comments" and "Sill Height" give false here, and "Fire Rating" gives true. An
            // unknown name also gives false rather than throwing.
            Assert.False(ParameterUtils.ContainsTypeParameter(new List<string> { "Comments", "Sill Height" }, doors));
            Assert.True(ParameterUtils.ContainsTypeParameter(new List<string> { "Comments", "Fire Rating" }, doors));
            Assert.False(ParameterUtils.ContainsTypeParameter(new List<string> { "No Such Parameter" }, doors));
        }

        [Fact]
        public void DeletedElementsAreDroppedFromTheList()
        {
            var doc = Model();
            Element kept = doc.GetElement(new ElementId(105)), deleted = doc.GetElement(new ElementId(106));
            using (var t = new Transaction(doc, "delete"))
            {
                t.Start();
                // The delete is committed before the check, so the list below holds an element
                // that is no longer in the document.
                doc.Delete(deleted.Id);
                t.Commit();
            }
            var elements = new List<Element> { kept, null, deleted };
            // The list is passed by ref and replaced: the null and the deleted door both go,
            // leaving only the kept door.
            CollectorUtils.CheckElementListForDestroyesElements(ref elements);
            Assert.Equal(new[] { kept }, elements);
        }

        [Fact]
        public void DisplayValuesAreReadInTheProjectUnits()
        {
            var doc = Model();
            Element door = doc.GetElement(new ElementId(105));
            using (var t = new Transaction(doc, "set"))
            {
                t.Start();
                // A number without a unit is in millimetres, the metric project's length unit.
                Assert.True(ParameterUtils.SetParameterValueNonApi(doc, door.LookupParameter("Sill Height"), "914.4"));
                // 914.4 mm divided by 304.8 mm per foot reads back as 3 in internal units.
                Assert.Equal(3, door.LookupParameter("Sill Height").AsDouble(), 9);
                Assert.True(ParameterUtils.SetParameterValueNonApi(doc, door.LookupParameter("Sill Height"), "1.2192 m"));
                // "1.2192 m" is 1219.2 mm, which is 4 feet, so an explicit unit overrides the
                // default millimetres.
                Assert.Equal(4, door.LookupParameter("Sill Height").AsDouble(), 9);
                // Text that cannot be parsed returns false and leaves the earlier value of 4 in
                // place.
                Assert.False(ParameterUtils.SetParameterValueNonApi(doc, door.LookupParameter("Sill Height"), "high"));
                Assert.Equal(4, door.LookupParameter("Sill Height").AsDouble(), 9);

                // On this yes/no parameter, true is stored as 1 and "No" as 0.
                Assert.True(ParameterUtils.SetParameterValueNonApi(doc, door.LookupParameter("Painted"), true));
                Assert.Equal(1, door.LookupParameter("Painted").AsInteger());
                Assert.True(ParameterUtils.SetParameterValueNonApi(doc, door.LookupParameter("Painted"), "No"));
                Assert.Equal(0, door.LookupParameter("Painted").AsInteger());
                t.Commit();
            }
        }

        [Fact]
        public void ValuesAreCopiedFromTheSourcesInstanceOrType()
        {
            var doc = Model();
            Element source = doc.GetElement(new ElementId(105)), target = doc.GetElement(new ElementId(106));
            using (var t = new Transaction(doc, "copy"))
            {
                t.Start();
                // The source's type parameter goes into the target's own text parameter.
                Assert.True(ParameterUtils.CopyParameterInstanceOrType(target, "Comments", source, "Fire Rating"));
                // "EI30" is the source's Fire Rating, reached through its type because the
                // parameter is not on the instance.
                Assert.Equal("EI30", target.LookupParameter("Comments").AsString());
                // Text into a length is read as the user would write it.
                ParameterUtils.SetParameterValueNonApi(doc, source.LookupParameter("Comments"), "609.6");
                // The text "609.6" is read as millimetres: 609.6 / 304.8 gives 2 feet.
                Assert.True(ParameterUtils.CopyParameterInstanceOrType(target, "Sill Height", source, "Comments"));
                Assert.Equal(2, target.LookupParameter("Sill Height").AsDouble(), 9);
                // A source parameter that doesn't exist returns false instead of throwing.
                Assert.False(ParameterUtils.CopyParameterInstanceOrType(target, "Comments", source, "No Such Parameter"));
                t.Commit();
            }
        }
    }
}
