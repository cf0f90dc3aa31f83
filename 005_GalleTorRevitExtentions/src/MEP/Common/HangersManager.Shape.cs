/*
 * Finds the section shape of an MEP element by reading its connectors, whether the element is an
 * MEP curve or a family instance with an MEP model.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.MEP.Common
{
    public static partial class HangersManager
    {
        /// <summary>The section shape of the element's first end connector; Invalid when it has none.</summary>
        public static ConnectorProfileType GetShape(Element element)
        {
            // Curves hold their connector manager directly, while family instances reach it
            // through MEPModel; any other element leaves the manager null.
            ConnectorManager manager = (element as MEPCurve)?.ConnectorManager ?? (element as FamilyInstance)?.MEPModel?.ConnectorManager;
            if (manager != null)
            {
                foreach (Connector connector in manager.Connectors)
                {
                    // Connectors of other types are skipped, so the first End connector in
                    // enumeration order decides the shape.
                    if (connector.ConnectorType == ConnectorType.End)
                        return connector.Shape;
                }
            }
            return ConnectorProfileType.Invalid;
        }
    }
}
