// Stand-in for the Revit API (FamilyUtils): a family loaded in the document can be converted to face-based
// when it is hosted by walls (its family document's hosting, see Family.GetFamilyHostingBehavior); the stand-in
// has no in-place families. Converting, a model edit, sets that hosting to Face; Revit refuses any other family.
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public static class FamilyUtils
    {
        public static bool FamilyCanConvertToFaceHostBased(Document document, ElementId familyId) =>
            (document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document"))
                .GetElement(familyId ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("familyId")) is Family family
            && family.GetFamilyHostingBehavior() == FamilyHostingBehavior.Wall;

        public static void ConvertFamilyToFaceHostBased(Document document, ElementId familyId)
        {
            if (!FamilyCanConvertToFaceHostBased(document, familyId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family cannot be converted to face host based.");
            document.CheckModifiable();
            // A new copy, so that a snapshot sharing the old content keeps it for a rollback.
            var family = (Family)document.GetElement(familyId);
            family.content = new XElement(family.content);
            family.content.Element("FamilyManager").SetAttributeValue("hosting", FamilyHostingBehavior.Face);
        }
    }
}
