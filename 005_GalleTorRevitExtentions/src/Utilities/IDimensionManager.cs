using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Utilities
{
    /// <summary>How a family type's width and height are read and written (in API units), and how a type of given sizes is found.</summary>
    public interface IDimensionManager
    {
        double GetWidthAPI(Element element);
        double GetHeightAPI(Element element);
        void SetWidthAPI(Element element, double valueAPI);
        void SetHeightAPI(Element element, double valueAPI);
        FamilySymbol FindFamilySymbolInFamily(FamilySymbol initialFs, double requiredWidthAPI, double requiredHeightAPI);
    }
}
