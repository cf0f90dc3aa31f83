// Stand-in for the Revit API (Face.MaterialElementId of a family instance's faces): the faces of an instance's
// solid carry the material of its or else its symbol's "Material" parameter (an element id), as a family's
// solid takes the material its material parameter is bound to.
namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        internal void PaintFaces(Solid solid)
        {
            var material = (LookupParameter("Material") ?? Symbol?.LookupParameter("Material"))?.AsElementId();
            if (material == null || material == ElementId.InvalidElementId) return;
            foreach (Face face in solid.faces) face.materialId = material;
        }
    }
}
