// Stand-in for the Revit API (IUpdater, UpdaterRegistry, UpdaterId, AddInId, ChangePriority, ChangeType,
// UpdaterData): updaters registered for the session, each with triggers (a document, an element filter and a
// change type). When a transaction commits, each updater that a trigger matches runs once, in the order of
// registration, inside the transaction before its failures are processed; the changes updaters make trigger
// none. Changes are taken from the transaction's start snapshot: elements new since then were added, those
// gone were deleted (their filter checked on the element as it was), those whose saved form differs were
// modified. A change type "any" matches modified elements only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Only one of Revit's priorities is offered. Revit's ChangePriority has more, such as
    /// Annotations.
    /// </summary>
    public enum ChangePriority { FloorsRoofsStructuralWalls }

    public class AddInId
    {
        internal readonly Guid guid;
        public AddInId(Guid val) { guid = val; }
    }

    public class UpdaterId
    {
        internal readonly Guid addInGuid, guid;

        public UpdaterId(AddInId addInId, Guid updaterGUID)
        {
            addInGuid = (addInId ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("addInId")).guid;
            guid = updaterGUID;
        }

        internal bool Is(UpdaterId other) => other != null && other.addInGuid == addInGuid && other.guid == guid;
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public class ChangeType
    {
        internal enum Kind { Any, Addition, Deletion }
        internal readonly Kind kind;
        internal ChangeType(Kind kind) { this.kind = kind; }
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeType.Kind.Any);
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Kind.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Kind.Deletion);
    }

    public class UpdaterData
    {
        readonly Document document;
        internal readonly SortedSet<ElementId> added = new SortedSet<ElementId>(), modified = new SortedSet<ElementId>(), deleted = new SortedSet<ElementId>();

        internal UpdaterData(Document document) { this.document = document; }

        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
    }

    public static class UpdaterRegistry
    {
        internal class Registered
        {
            internal UpdaterId id;
            internal IUpdater updater;
            internal readonly List<(Document document, ElementFilter filter, ChangeType change)> triggers = new List<(Document, ElementFilter, ChangeType)>();
        }

        internal static readonly List<Registered> registered = new List<Registered>();

        static Registered Find(UpdaterId id) =>
            registered.FirstOrDefault(r => r.id.Is(id ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("id")));

        static Registered Get(UpdaterId id) =>
            Find(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");

        public static bool IsUpdaterRegistered(UpdaterId id) => Find(id) != null;

        /// <summary>
        /// isOptional is ignored here. In Revit it decides whether a document changed by the
        /// updater warns when opened without that updater.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            var id = (updater ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("updater")).GetUpdaterId();
            if (IsUpdaterRegistered(id))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An updater with the same id is already registered.");
            registered.Add(new Registered { id = id, updater = updater });
        }

        public static void UnregisterUpdater(UpdaterId id) => registered.Remove(Get(id));

        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) =>
            Get(id).triggers.Add((document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document"),
                filter ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("filter"),
                change ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("change")));

        public static void RemoveDocumentTriggers(UpdaterId id, Document document) => Get(id).triggers.RemoveAll(t => t.document == document);
    }

    public partial class Transaction
    {
        // Called by Commit while the transaction is still open.
        void RunUpdaters()
        {
            var mine = UpdaterRegistry.registered.Where(r => r.triggers.Any(t => t.document == document)).ToList();
            if (mine.Count == 0) return;
            var before = snapshot.Elements("Element").ToDictionary(x => (int)x.Attribute("id"));
            var after = ModelXml.ToXml(document).Elements("Element").ToDictionary(x => (int)x.Attribute("id"));
            var was = snapshot.Annotation<Document.Snapshotted>().elements;
            var added = after.Keys.Where(id => !before.ContainsKey(id)).ToList();
            var deleted = before.Keys.Where(id => !after.ContainsKey(id)).ToList();
            var modified = after.Keys.Where(id => before.TryGetValue(id, out var x) && !XNode.DeepEquals(x, after[id])).ToList();

            // Updaters run in registration order and GetChangePriority is never called, whereas
            // Revit uses the change priority to order the updaters it runs.
            foreach (var r in mine)
            {
                var data = new UpdaterData(document);
                foreach (var t in r.triggers.Where(t => t.document == document))
                {
                    if (t.change.kind == ChangeType.Kind.Addition) Take(data.added, added, id => document.GetElement(new ElementId(id)), t.filter);
                    if (t.change.kind == ChangeType.Kind.Deletion) Take(data.deleted, deleted, id => was[id], t.filter);
                    if (t.change.kind == ChangeType.Kind.Any) Take(data.modified, modified, id => document.GetElement(new ElementId(id)), t.filter);
                }
                if (data.added.Count + data.modified.Count + data.deleted.Count > 0)
                    r.updater.Execute(data);
            }
        }

        static void Take(SortedSet<ElementId> into, List<int> ids, Func<int, Element> element, ElementFilter filter)
        {
            foreach (var id in ids)
                if (filter.PassesFilter(element(id))) into.Add(new ElementId(id));
        }
    }
}
