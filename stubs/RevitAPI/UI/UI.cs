// Stand-in for the Revit API UI (UIApplication, UIDocument, Selection, IExternalCommand): the
// selection and the user's picks come from the host, in order; with no pick left, a pick throws
// OperationCanceledException, as Escape does in Revit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
        public IDictionary<string, string> JournalData { get; } = new Dictionary<string, string>();
    }

    public partial class UIApplication
    {
        internal readonly Queue<string> picks = new Queue<string>();
        static readonly Dictionary<Autodesk.Revit.ApplicationServices.Application, UIApplication> sessions = new Dictionary<Autodesk.Revit.ApplicationServices.Application, UIApplication>();

        public UIApplication(Autodesk.Revit.ApplicationServices.Application application) { Application = application; sessions[application] = this; Current = this; }

        /// <summary>The running session: the UIApplication made last.</summary>
        internal static UIApplication Current { get; private set; }

        internal static UIApplication Of(Autodesk.Revit.ApplicationServices.Application application) =>
            sessions.TryGetValue(application, out var session) ? session : new UIApplication(application);
        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; internal set; }
        /// <summary>The add-in of the running command, from the manifest.</summary>
        public AddInId ActiveAddInId { get; internal set; }

        internal string NextPick(Func<string, bool> fits)
        {
            if (picks.Count == 0 || !fits(picks.Peek()))
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return picks.Dequeue();
        }

        internal static bool IsPoint(string pick) => pick.Contains(':') && !pick.Contains('@');
    }

    public partial class UIDocument
    {
        /// <summary>A document's UI side in the running session, whose user makes the picks.</summary>
        public UIDocument(Document document) : this(UIApplication.Of(document.Application), document) { }

        internal UIDocument(UIApplication application, Document document)
        {
            Application = application;
            Document = document;
            Selection = new Selection.Selection(this);
        }

        public UIApplication Application { get; }
        public Document Document { get; }
        public Selection.Selection Selection { get; }

        /// <summary>Zooms the active view to the elements; the stand-in has no view to zoom, so it only checks them.</summary>
        public void ShowElements(ICollection<ElementId> elementIds)
        {
            if (elementIds == null || !elementIds.Any(id => Document.GetElement(id) != null))
                throw new Autodesk.Revit.Exceptions.ArgumentException("None of the elements can be shown.");
        }

        /// <summary>Places one instance at each of the host's next pick points, in a transaction of its own.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is open in the document.");
            while (Application.picks.Count > 0 && UIApplication.IsPoint(Application.picks.Peek()))
            {
                var point = Selection.PickPoint();
                Document.InTransaction(() => FamilyInstance.Place(Document, familySymbol, point));
            }
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        readonly UIDocument uiDocument;
        // Kept on the document, so that every UIDocument of it shares the one selection, as in Revit.
        ICollection<ElementId> selected { get => uiDocument.Document.selection; set => uiDocument.Document.selection = value; }

        internal Selection(UIDocument uiDocument) { this.uiDocument = uiDocument; }

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) { selected = elementIds.ToList(); }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, "");

        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);

        /// <summary>Takes the next pick that the filter allows; picks it refuses cannot be made and are passed over.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (true)
            {
                var pick = uiDocument.Application.NextPick(p => !UIApplication.IsPoint(p)).Split('@');
                var element = uiDocument.Document.GetElement(new ElementId(int.Parse(pick[0], CultureInfo.InvariantCulture)))
                    ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The picked element " + pick[0] + " is not in the document.");
                // "id@x:y:z": the element clicked at that point, its GlobalPoint.
                var clicked = pick.Length > 1 ? pick[1].Split(':').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray() : null;
                if (selectionFilter == null || selectionFilter.AllowElement(element))
                    return new Reference(element) { point = clicked == null ? null : new XYZ(clicked[0], clicked[1], clicked[2]) };
            }
        }

        public XYZ PickPoint() => PickPoint("");

        public XYZ PickPoint(string statusPrompt)
        {
            var p = uiDocument.Application.NextPick(UIApplication.IsPoint).Split(':').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new XYZ(p[0], p[1], p[2]);
        }
    }
}
