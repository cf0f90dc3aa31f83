// Stand-in for the Revit API (View.HideElements and UnhideElements, Element.IsHidden, CanBeHidden and
// get_BoundingBox, the FilteredElementCollector of a view, View3D's section box with its parameter
// VIEWER_MODEL_CLIP_BOX_ACTIVE): each view keeps the ids of the elements hidden in it and shows the other model
// elements that it can draw.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using ArgumentNullException = Autodesk.Revit.Exceptions.ArgumentNullException;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        internal readonly SortedSet<int> hidden = new SortedSet<int>();

        public void HideElements(ICollection<ElementId> elementIdSet)
        {
            var elements = ElementsOf(elementIdSet);
            if (elements.Any(e => !e.CanBeHidden(this)))
                throw new ArgumentException("One or more of the elements cannot be hidden in the view.");
            Document.CheckModifiable();
            foreach (var e in elements) hidden.Add(e.Id.IntegerValue);
        }

        public void UnhideElements(ICollection<ElementId> elementIdSet)
        {
            var elements = ElementsOf(elementIdSet);
            Document.CheckModifiable();
            foreach (var e in elements) hidden.Remove(e.Id.IntegerValue);
        }

        List<Element> ElementsOf(ICollection<ElementId> elementIdSet)
        {
            var elements = (elementIdSet ?? throw new ArgumentNullException("elementIdSet")).Select(Document.GetElement).ToList();
            if (elements.Any(e => e == null))
                throw new ArgumentException("One or more of the ids are not elements of the document.");
            return elements;
        }

        internal bool Shows(Element element) => element.CanBeHidden(this) && !element.IsHidden(this);

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            if (hidden.Count > 0) x.SetAttributeValue("hidden", string.Join(" ", hidden));
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            foreach (var id in ((string)x.Attribute("hidden") ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                hidden.Add(int.Parse(id, CultureInfo.InvariantCulture));
        }
    }

    public partial class Element
    {
        public bool IsHidden(View view) => (view ?? throw new ArgumentNullException("view")).hidden.Contains(Id.IntegerValue);

        // A model element the view can draw: of a category, with a box, neither a type nor a view, and not
        // belonging to another view.
        public bool CanBeHidden(View view)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (view.Document != Document || Category == null || this is ElementType || this is View) return false;
            var ownerView = (this as ImportInstance)?.OwnerViewId ?? (this as FamilyInstance)?.viewId ?? ElementId.InvalidElementId;
            return (ownerView == ElementId.InvalidElementId || ownerView == view.Id) && SolidOverlap.Box(this) != null;
        }

        // The box of the element's geometry in model coordinates, the same in every view; null without geometry.
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            // The view argument is ignored, and a null view gives the same box. Revit returns the
            // model box only for a null view; for a given view it boxes the element's geometry as
            // that view draws it.
            var box = SolidOverlap.Box(this);
            return box == null ? null : new BoundingBoxXYZ { Min = box.MinimumPoint, Max = box.MaximumPoint };
        }
    }

    public partial class FilteredElementCollector
    {
        // The elements the view shows.
        static List<Element> ShownIn(Document document, ElementId viewId)
        {
            var view = document.GetElement(viewId) as View ?? throw new ArgumentException("viewId is not the id of a view.");
            return document.elements.Values.Where(view.Shows).ToList();
        }
    }

    // The section box is kept in the coordinates of its Transform. Until one is set it is the box around what the
    // view shows. Setting a box turns it on.
    public partial class View3D
    {
        BoundingBoxXYZ sectionBox;

        public bool IsSectionBoxActive
        {
            get => get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE).AsInteger() != 0;
            set => get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE).Set(value ? 1 : 0);
        }

        public BoundingBoxXYZ GetSectionBox()
        {
            var box = sectionBox ?? ShownBox();
            return new BoundingBoxXYZ { Min = box.Min, Max = box.Max, Transform = new Transform(box.Transform), Enabled = IsSectionBoxActive };
        }

        public void SetSectionBox(BoundingBoxXYZ boundingBoxXYZ)
        {
            var box = boundingBoxXYZ ?? throw new ArgumentNullException("boundingBoxXYZ");
            XYZ size = box.Max - box.Min;
            if (size.X < GeometryTolerance.ShortCurve || size.Y < GeometryTolerance.ShortCurve || size.Z < GeometryTolerance.ShortCurve)
                throw new ArgumentException("The box is empty or too small for a section box.");
            Document.CheckModifiable();
            sectionBox = new BoundingBoxXYZ { Min = box.Min, Max = box.Max, Transform = new Transform(box.Transform ?? Transform.Identity) };
            IsSectionBoxActive = true;
        }

        BoundingBoxXYZ ShownBox()
        {
            Outline outline = null;
            foreach (var box in Document.elements.Values.Where(Shows).Select(SolidOverlap.Box))
                if (outline == null) outline = new Outline(box.MinimumPoint, box.MaximumPoint);
                else { outline.AddPoint(box.MinimumPoint); outline.AddPoint(box.MaximumPoint); }
            return new BoundingBoxXYZ { Min = outline?.MinimumPoint ?? XYZ.Zero, Max = outline?.MaximumPoint ?? XYZ.Zero };
        }

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            if (sectionBox == null) return;
            var t = sectionBox.Transform;
            x.Add(new XElement("SectionBox", ModelXml.WriteXYZ("Min", sectionBox.Min), ModelXml.WriteXYZ("Max", sectionBox.Max),
                ModelXml.WriteXYZ("Origin", t.Origin), ModelXml.WriteXYZ("BasisX", t.BasisX), ModelXml.WriteXYZ("BasisY", t.BasisY), ModelXml.WriteXYZ("BasisZ", t.BasisZ)));
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            if (get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE) == null)
                AddBuiltIn(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE, "Section Box", StorageType.Integer, 0).Definition.ParameterType = ParameterType.YesNo;
            var b = x.Element("SectionBox");
            if (b == null) return;
            XYZ Read(string name) => ModelXml.ReadXYZ(b.Element(name));
            sectionBox = new BoundingBoxXYZ { Min = Read("Min"), Max = Read("Max"), Transform = new Transform(Read("Origin"), Read("BasisX"), Read("BasisY"), Read("BasisZ")) };
        }
    }
}
