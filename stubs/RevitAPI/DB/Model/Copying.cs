// Stand-in for the Revit API (ElementTransformUtils, CopyPasteOptions, IDuplicateTypeNamesHandler,
// DuplicateTypeNamesHandlerArgs, DuplicateTypeAction): moving, rotating and copying elements within a document
// and between documents; the elements that depend on an element go with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        // Deleted, moved and copied with the element of the id: hosted instances, sub components, sketch curves, rebar.
        internal virtual bool DependsOn(ElementId id) => false;

        internal virtual bool CanMove => Location != null || this is Floor;

        internal virtual void TransformBy(Transform transform)
        {
            if (Location is LocationPoint lp)
            {
                lp.Point = transform.OfPoint(lp.Point);
                lp.Rotation += Math.Atan2(transform.BasisX.Y, transform.BasisX.X);
            }
            else if (Location is LocationCurve lc)
                lc.Curve = lc.Curve.CreateTransformed(transform);
            if (this is Floor floor) Sketches.Transform(this, floor.sketch, transform);
        }

        // Points the element's references to other elements through the map: its type, level, ElementId
        // parameter values and entity fields.
        internal virtual void MapIds(Func<ElementId, ElementId> map)
        {
            typeId = map(typeId);
            LevelId = map(LevelId);
            if (this is FamilySymbol symbol) symbol.familyId = map(symbol.familyId);
            foreach (var p in parameters.Where(p => p.value is ElementId)) p.value = map((ElementId)p.value);
            foreach (var entity in entities.Values) entity.MapIds(map);
        }

        // Takes over the state of a fresh copy of this element read from a snapshot, so that a rollback leaves
        // the objects callers hold valid; what pointed back at the copy points at this element.
        internal void Adopt(Element fresh)
        {
            foreach (var f in Fields(GetType())) f.SetValue(this, f.GetValue(fresh));
            foreach (var f in Fields(GetType()))
            {
                var v = f.GetValue(this);
                foreach (var o in v is string ? Enumerable.Empty<object>() : v is IEnumerable items ? items.Cast<object>() : new[] { v })
                    if (o != null && !(o is Element) && !o.GetType().IsValueType && o.GetType().Assembly == typeof(Element).Assembly)
                        foreach (var g in Fields(o.GetType()).Where(g => g.GetValue(o) == fresh)) g.SetValue(o, this);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }

    public enum DuplicateTypeAction { UseDestinationTypes, Abort }

    public interface IDuplicateTypeNamesHandler
    {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }

    // The ids are those of the destination's types whose names the copied types have.
    public class DuplicateTypeNamesHandlerArgs
    {
        readonly Document document;
        readonly List<ElementId> typeIds;
        internal DuplicateTypeNamesHandlerArgs(Document document, IEnumerable<ElementId> typeIds) { this.document = document; this.typeIds = typeIds.ToList(); }
        public Document GetDocument() => document;
        public ICollection<ElementId> GetTypeIds() => typeIds.ToList();
    }

    public class CopyPasteOptions
    {
        IDuplicateTypeNamesHandler handler;
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { this.handler = handler; }
        public IDuplicateTypeNamesHandler GetDuplicateTypeNamesHandler() => handler;
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation) =>
            Apply(document, elementId, Transform.CreateTranslation(translation ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("translation")));

        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle) =>
            Apply(document, elementId, Transform.CreateRotationAtPoint((axis ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("axis")).Direction, angle, axis.Origin));

        static void Apply(Document document, ElementId elementId, Transform transform)
        {
            var e = document.GetElement(elementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.");
            if (!e.CanMove) throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be moved.");
            document.CheckModifiable();
            foreach (var d in new[] { e }.Concat(document.elements.Values.Where(d => d.DependsOn(elementId) && d.CanMove)).ToList())
                d.TransformBy(transform);
        }

        public static ICollection<ElementId> CopyElement(Document document, ElementId elementId, XYZ translation) =>
            CopyElements(document, new List<ElementId> { elementId }, document, Transform.CreateTranslation(translation), null);

        // The copies and what depends on them, moved by the transform. Into another document come also the types,
        // families and materials they use, unless the destination has ones of the same names: same-named types
        // are duplicate types, for the handler (by default the destination's types serve, with a warning).
        // Other references (levels, phases, hosts) go to same-named elements of the destination, else nowhere.
        // The result: the ids of the copies, with the destination's type for a requested duplicate type.
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument,
            Transform transform, CopyPasteOptions options)
        {
            if (sourceDocument == null || destinationDocument == null || elementsToCopy == null || transform == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(sourceDocument == null ? "sourceDocument" : destinationDocument == null ? "destinationDocument" : elementsToCopy == null ? "elementsToCopy" : "transform");
            destinationDocument.CheckModifiable();
            var requested = elementsToCopy.Select(id => sourceDocument.GetElement(id)
                ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " is not in the source document.")).Distinct().ToList();
            if (requested.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException("There are no elements to copy.");
            bool same = sourceDocument == destinationDocument;
            var copy = new List<Element>(requested);
            for (int i = 0; i < copy.Count; i++)
                copy.AddRange(sourceDocument.elements.Values.Where(d => d.DependsOn(copy[i].Id) && !copy.Contains(d)).ToList());
            var map = new Dictionary<ElementId, ElementId>();
            var result = new List<ElementId>();
            if (!same)
            {
                for (int i = 0; i < copy.Count; i++)
                    copy.AddRange(References(copy[i]).Select(sourceDocument.GetElement).Where(r => (r is ElementType || r is Family || r is Material) && !copy.Contains(r)).Distinct().ToList());
                var duplicates = copy.OfType<ElementType>().Where(t => Counterpart(t, destinationDocument) != null).ToList();
                if (duplicates.Count > 0)
                {
                    var destinationIds = duplicates.Select(t => Counterpart(t, destinationDocument).Id).ToList();
                    var action = options?.GetDuplicateTypeNamesHandler()?.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs(destinationDocument, destinationIds))
                        ?? DuplicateTypeAction.UseDestinationTypes;
                    if (action == DuplicateTypeAction.Abort)
                        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The copy was cancelled over duplicate type names.");
                    destinationDocument.PostWarning(BuiltInFailures.CopyPasteFailures.CannotCopyDuplicates,
                        "Duplicate types were not copied; the destination's types are used: " + string.Join(", ", duplicates.Select(t => t.Name)) + ".", destinationIds);
                }
                foreach (var c in copy.Where(c => (c is ElementType || c is Family || c is Material) && Counterpart(c, destinationDocument) != null).ToList())
                {
                    map[c.Id] = Counterpart(c, destinationDocument).Id;
                    copy.Remove(c);
                    if (requested.Contains(c)) result.Add(map[c.Id]);
                }
            }
            var made = new List<(Element from, Element to)>();
            foreach (var c in copy)
            {
                var x = new XElement("Element");
                c.Save(x);
                var n = (Element)Activator.CreateInstance(c.GetType(), true);
                n.Document = destinationDocument;
                n.Load(x);
                destinationDocument.Add(n);
                if (same && n is ElementType) n.Name = UniqueName(n);
                map[c.Id] = n.Id;
                made.Add((c, n));
            }
            ElementId Resolve(ElementId id) =>
                id == null || id.IntegerValue < 0 ? id : map.TryGetValue(id, out var m) ? m : same ? id
                : Counterpart(sourceDocument.GetElement(id), destinationDocument)?.Id ?? ElementId.InvalidElementId;
            foreach (var (_, to) in made) to.MapIds(Resolve);
            if (!transform.IsIdentity)
                foreach (var (_, to) in made.Where(p => p.to.CanMove)) to.TransformBy(transform);
            result.AddRange(made.Where(p => requested.Contains(p.from) || !(p.from is ElementType || p.from is Family || p.from is Material)).Select(p => p.to.Id));
            return result;
        }

        static List<ElementId> References(Element e)
        {
            var ids = new List<ElementId>();
            e.MapIds(id => { if (id != null && id.IntegerValue >= 0) ids.Add(id); return id; });
            return ids;
        }

        // The element of the same class and name in the document (for a symbol, of the same family too).
        static Element Counterpart(Element e, Document document) =>
            e == null ? null : document.elements.Values.FirstOrDefault(d => d.GetType() == e.GetType() && d.Name == e.Name
                && (!(e is FamilySymbol s) || ((FamilySymbol)d).FamilyName == s.FamilyName));

        // "Name 2", "Name 3" … for a type copied within its document.
        static string UniqueName(Element type)
        {
            string stem = type.Name;
            for (int k = 2; ; k++)
                if (!type.Document.elements.Values.Any(d => d != type && d.GetType() == type.GetType() && d.Name == stem + " " + k
                    && (!(type is FamilySymbol s) || ((FamilySymbol)d).familyId == s.familyId)))
                    return stem + " " + k;
        }
    }
}
