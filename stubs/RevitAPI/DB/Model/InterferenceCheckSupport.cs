// Stand-in for the Revit API (LabelUtils.GetLabelFor(BuiltInCategory), UIDocument.ShowElements(ElementSet)): a
// category's label is the name its Category gives; showing a set of elements shows their ids.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class LabelUtils
    {
        public static string GetLabelFor(BuiltInCategory builtInCategory) => Category.Get(builtInCategory).Name;
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        public void ShowElements(Autodesk.Revit.DB.ElementSet elements) =>
            ShowElements(elements.Cast<Autodesk.Revit.DB.Element>().Select(e => e.Id).ToList());
    }
}
