// Stand-in for the Revit API (Reference, ElementReferenceType): a reference to an element or to a face or
// edge of its geometry, with Revit's stable representation "uniqueId[:0:INSTANCE:symbolUniqueId]:index:SURFACE".
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ElementReferenceType
    {
        REFERENCE_TYPE_NONE = 0, REFERENCE_TYPE_LINEAR = 1, REFERENCE_TYPE_SURFACE = 2, REFERENCE_TYPE_FOREIGN = 3,
        REFERENCE_TYPE_INSTANCE = 4, REFERENCE_TYPE_CUT_EDGE = 5, REFERENCE_TYPE_MESH = 6, REFERENCE_TYPE_SUBELEMENT = 7
    }

    // The stand-in's unique id of an element is its id as text (see Document.GetElement(string)).
    public class Reference
    {
        // The part after the element's unique id, e.g. "3:SURFACE"; null for a reference to the element itself.
        internal readonly string path;
        internal XYZ point;

        public Reference(Element element) { ElementId = element.Id; }

        internal Reference(ElementId elementId, string path, ElementReferenceType type)
        {
            ElementId = elementId;
            this.path = path;
            ElementReferenceType = type;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public ElementReferenceType ElementReferenceType { get; } = ElementReferenceType.REFERENCE_TYPE_NONE;
        public XYZ GlobalPoint => point;

        public string ConvertToStableRepresentation(Document document) =>
            ElementId.IntegerValue.ToString() + (path == null ? "" : ":" + path);

        public static Reference ParseFromStableRepresentation(Document document, string representation)
        {
            var parts = (representation ?? "").Split(':');
            var element = document.GetElement(parts[0]);
            if (element == null || parts.Length == 2)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The string is not a stable representation of a reference in this document.");
            if (parts.Length == 1)
                return new Reference(element);
            var type = parts.Last() == "SURFACE" ? ElementReferenceType.REFERENCE_TYPE_SURFACE
                : parts.Last() == "LINEAR" ? ElementReferenceType.REFERENCE_TYPE_LINEAR : ElementReferenceType.REFERENCE_TYPE_NONE;
            return new Reference(element.Id, string.Join(":", parts.Skip(1)), type);
        }

        // The same subobject seen through an instance: "0:INSTANCE:symbolId:index:KIND" on the instance.
        internal Reference ThroughInstance(ElementId instanceId) =>
            new Reference(instanceId, "0:INSTANCE:" + ElementId.IntegerValue + ":" + path, ElementReferenceType);

        // The same subobject of a linked document seen from the host: "linkId:0:RVTLINK/elementId:path".
        public Reference CreateLinkReference(RevitLinkInstance linkInstance) =>
            new Reference((linkInstance ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("linkInstance")).Id,
                "0:RVTLINK/" + ElementId.IntegerValue + (path == null ? "" : ":" + path), ElementReferenceType);
    }
}
