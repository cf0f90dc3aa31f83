/*
 * Tests for the type catalog helpers, which map parameter and unit enums to catalog keywords and
 * parse a catalog file into parameters and type names. A second test covers small helpers: a
 * colour from a hex string, the project information name, the category comparer and reflection
 * cloning.
 */
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.ColorUtilities;
using Xunit;

namespace GalleTor.Tests.ElementUtils
{
    public class TypeCatalogAndHelperTests
    {
        [Fact]
        public void CatalogKeywordsAndACatalogFileParsed()
        {
            // Enum values become upper-case words separated by underscores. A text parameter has
            // no display unit.
            Assert.Equal("LENGTH", HelpUtilsForTypeCatalog.GetParameterTypeDescForTypeCatalog(ParameterType.Length));
            Assert.Equal("PIPE_INSULATION_THICKNESS", HelpUtilsForTypeCatalog.GetParameterTypeDescForTypeCatalog(ParameterType.PipeInsulationThickness));
            Assert.Equal("MILLIMETERS", HelpUtilsForTypeCatalog.GetDisplayUnitTypeDescForTypeCatalog(DisplayUnitType.DUT_MILLIMETERS));
            Assert.False(HelpUtilsForTypeCatalog.HasDisplayUnitType(ParameterType.Text));

            // The header gives three parameters in column order, the first in millimetres, and
            // each later row gives one type name.
            var info = TypeCatalogInfo.ExtractParameterNamesAndTypeNamesFromTypeCatalogFile(TestHost.Data("catalog.txt"));
            Assert.Equal(new[] { "Width", "Height", "Comments" }, info.CatalogParameters.Select(p => p.Name));
            Assert.Equal("MILLIMETERS", info.CatalogParameters[0].UnitsDescription);
            Assert.Equal(new[] { "W600", "W800" }, info.Types);

            // A header cell without its trailing "##" is no parameter, and a missing file gives null.
            Assert.Null(TypeCatalogParameter.Create("Name##Text"));
            Assert.Null(TypeCatalogInfo.ExtractParameterNamesAndTypeNamesFromTypeCatalogFile(TestHost.Data("missing.txt")));
        }

        /// <summary>
        /// Text reads a private field, so the clone is checked on a public field and on a private
        /// one.
        /// </summary>
        class Item { public int Number; private string text = "a"; public string Text => text; }

        [Fact]
        public void SmallElementHelpers()
        {
            // The first hex pair is dropped and the rest give the channels: FF is 255, 80 is 128
            // and 00 is 0. A four-digit string gives null.
            var color = RevitColorUtils.GenerateRevitColor("80FF8000");
            Assert.Equal(new byte[] { 255, 128, 0 }, new[] { color.Red, color.Green, color.Blue });
            Assert.Null(RevitColorUtils.GenerateRevitColor("FF80"));

            var doc = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data("elements.xml"));
            Assert.Equal("Office Block", ProjectInfoUtils.GetProjectInformationName(doc));
            var walls = new[] { 11, 12 }.Select(i => doc.GetElement(new ElementId(i)).Category);
            // The two walls' categories compare equal under this comparer, so Distinct leaves a
            // single one.
            Assert.Single(walls.Distinct(new GalleTor.ElementUtils.Comparers.CategoryComparision()));

            var clone = GalleTor.ElementUtils.ReflectionUtils.ReflectionUtils.CloneObject(new Item { Number = 7 });
            Assert.Equal(7, clone.Number);
            Assert.Equal("a", clone.Text);
        }
    }
}
