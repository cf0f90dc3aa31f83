// Stand-in for the Revit API (ViewDrafting, ViewFamilyType, ViewFamily, View.Scale and ViewName, DetailCurve,
// DetailLine, TextNote, TextNoteType, TextAlignFlags, Group, GroupType, LinearArray, ArrayAnchorMember,
// Creation.Document.NewDetailCurve and NewGroup, FilteredElementCollector.OwnedByView): drafting views with detail
// lines and text notes, and groups of elements that are deleted and moved with their group.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily { Invalid = 0, Drafting = 108 }

    public enum ArrayAnchorMember { Second, Last }

    /// <summary>
    /// Only the horizontal flags are present here; Revit's TextAlignFlags also has top, middle and
    /// bottom flags.
    /// </summary>
    [Flags]
    public enum TextAlignFlags { TEF_ALIGN_LEFT = 64, TEF_ALIGN_CENTER = 128, TEF_ALIGN_RIGHT = 256 }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get; internal set; }

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("viewFamily", ViewFamily); }
        internal override void Load(XElement x) { base.Load(x); ViewFamily = (ViewFamily)Enum.Parse(typeof(ViewFamily), (string)x.Attribute("viewFamily") ?? "Invalid"); }
    }

    // The scale is the view's VIEW_SCALE parameter, 1:100 when the model gives none.
    public partial class View
    {
        public int Scale
        {
            get => get_Parameter(BuiltInParameter.VIEW_SCALE)?.AsInteger() ?? 100;
            set
            {
                if (value < 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("value");
                (get_Parameter(BuiltInParameter.VIEW_SCALE) ?? AddBuiltIn(BuiltInParameter.VIEW_SCALE, "View Scale", StorageType.Integer)).Set(value);
            }
        }

        public string ViewName
        {
            get => Name;
            set
            {
                if (Document.elements.Values.OfType<View>().Any(v => v != this && v.Name == value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + value + " is already in use.");
                Name = value;
            }
        }
    }

    public class ViewDrafting : View
    {
        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
        {
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType type) || type.ViewFamily != ViewFamily.Drafting)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view family type is not a drafting one.");
            var view = document.Add(new ViewDrafting { categoryId = BuiltInCategory.OST_Views, typeId = type.Id });
            int n = 1;
            while (document.elements.Values.OfType<View>().Any(v => v.Name == "Drafting " + n)) n++;
            view.Name = "Drafting " + n;
            return view;
        }
    }

    public class DetailCurve : CurveElement, IGroupMember
    {
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;
        ElementId IGroupMember.GroupId { get => GroupId; set => GroupId = value; }

        internal override bool DependsOn(ElementId id) => id == GroupId;
        internal override void Save(XElement x) { base.Save(x); Drafting.Save(x, OwnerViewId, GroupId); }
        internal override void Load(XElement x) { base.Load(x); OwnerViewId = Drafting.LoadView(x); GroupId = Drafting.LoadGroup(x); }
    }

    public class DetailLine : DetailCurve { }

    public class TextNoteType : ElementType { }

    // A note's position is its location point: the top of its text box, at the side or middle that its alignment says.
    public class TextNote : Element, IGroupMember
    {
        string text = "";
        double width;

        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;
        ElementId IGroupMember.GroupId { get => GroupId; set => GroupId = value; }
        public XYZ Coord => (Location as LocationPoint)?.Point;
        public TextNoteType TextNoteType => Document?.GetElement(GetTypeId()) as TextNoteType;

        public string Text
        {
            get => text;
            set { Document?.CheckModifiable(); text = value ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("value"); }
        }

        /// <summary>The width of the text box on paper, in feet.</summary>
        public double Width
        {
            get => width;
            set
            {
                if (!(value > 0)) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("value");
                Document?.CheckModifiable();
                width = value;
            }
        }

        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, ElementId typeId)
        {
            if (!(document.GetElement(viewId) is View))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view does not exist in the document.");
            if (!(document.GetElement(typeId) is TextNoteType))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The type is not a text note type.");
            if (position == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("position");
            var note = document.Add(new TextNote { categoryId = BuiltInCategory.OST_TextNotes, typeId = typeId, OwnerViewId = viewId });
            note.Text = text;
            note.Width = width;
            note.Location = new LocationPoint(position, 0);
            note.AddBuiltIn(BuiltInParameter.TEXT_ALIGN_HORZ, "Horizontal Align", StorageType.Integer, (int)TextAlignFlags.TEF_ALIGN_LEFT);
            return note;
        }

        internal override bool DependsOn(ElementId id) => id == GroupId;

        internal override void Save(XElement x)
        {
            base.Save(x);
            Drafting.Save(x, OwnerViewId, GroupId);
            x.SetAttributeValue("text", text);
            x.SetAttributeValue("width", width.ToString("R", CultureInfo.InvariantCulture));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            OwnerViewId = Drafting.LoadView(x);
            GroupId = Drafting.LoadGroup(x);
            text = (string)x.Attribute("text") ?? "";
            width = (double?)x.Attribute("width") ?? 0;
        }
    }

    public class GroupType : ElementType { }

    // The members belong to the group: deleting or moving the group deletes or moves them. The group's location is
    // the middle of its members' extents. The stand-in groups detail curves and text notes.
    public class Group : Element
    {
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public GroupType GroupType => Document?.GetElement(GetTypeId()) as GroupType;

        public override string Name
        {
            get => GroupType?.Name ?? base.Name;
            set => base.Name = value;
        }

        public IList<ElementId> GetMemberIds() => Document.elements.Values.OfType<IGroupMember>().Where(m => m.GroupId == Id).Select(m => ((Element)m).Id).ToList();

        internal override void Save(XElement x) { base.Save(x); Drafting.Save(x, OwnerViewId, ElementId.InvalidElementId); }
        internal override void Load(XElement x) { base.Load(x); OwnerViewId = Drafting.LoadView(x); }
    }

    // An element that can belong to a group; not part of Revit's API.
    internal interface IGroupMember
    {
        ElementId GroupId { get; set; }
    }

    public static class LinearArray
    {
        /// <summary>Copies the element count - 1 times along the translation, which leads to the second member or, with
        /// ArrayAnchorMember.Last, to the last one; the copies are not tied to each other. The copies' ids are returned.</summary>
        public static ICollection<ElementId> ArrayWithoutAssociate(Document aDoc, View dBView, ElementId id, int count, XYZ translationToAnchorMember, ArrayAnchorMember anchorMember)
        {
            var element = aDoc.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.");
            if (count < 2) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("count");
            var owner = Drafting.OwnerView(element);
            if (owner != ElementId.InvalidElementId && (dBView == null || dBView.Id != owner))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A view-specific element is arrayed in its own view.");
            XYZ step = anchorMember == ArrayAnchorMember.Second ? translationToAnchorMember : translationToAnchorMember / (count - 1);
            var ids = new List<ElementId>();
            for (int i = 1; i < count; i++)
                ids.AddRange(ElementTransformUtils.CopyElement(aDoc, id, step * i));
            return ids;
        }
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector OwnedByView(ElementId viewId) => Where(e => Drafting.OwnerView(e) == viewId);
    }

    // The view that a view-specific element belongs to; not part of Revit's API.
    internal static class Drafting
    {
        internal static ElementId OwnerView(Element e) =>
            e is ImportInstance i ? i.OwnerViewId : e is DetailCurve d ? d.OwnerViewId : e is TextNote t ? t.OwnerViewId : e is Group g ? g.OwnerViewId : ElementId.InvalidElementId;

        internal static void Save(XElement x, ElementId view, ElementId group)
        {
            if (view != ElementId.InvalidElementId) x.SetAttributeValue("view", view.IntegerValue);
            if (group != ElementId.InvalidElementId) x.SetAttributeValue("group", group.IntegerValue);
        }

        internal static ElementId LoadView(XElement x) => new ElementId((int?)x.Attribute("view") ?? -1);
        internal static ElementId LoadGroup(XElement x) => new ElementId((int?)x.Attribute("group") ?? -1);

        internal static IEnumerable<XYZ> Points(Element e) =>
            e.Location is LocationPoint p ? new[] { p.Point } : e.Location is LocationCurve c ? new[] { c.Curve.GetEndPoint(0), c.Curve.GetEndPoint(1) } : new XYZ[0];
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>A detail line (a detail curve for other curves) in the plane of the view, which may not be a 3D view.</summary>
        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            if (view == null || view is View3D)
                throw new Autodesk.Revit.Exceptions.ArgumentException("Detail curves are drawn in a 2D view.");
            if (geometryCurve == null || !geometryCurve.IsBound)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve must be bound.");
            if (new[] { geometryCurve.GetEndPoint(0), geometryCurve.GetEndPoint(1) }.Any(p => Math.Abs((p - view.Origin).DotProduct(view.ViewDirection)) > GeometryTolerance.Vertex))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve is not in the plane of the view.");
            var curve = document.Add(geometryCurve is Line ? new DetailLine() : new DetailCurve());
            curve.categoryId = BuiltInCategory.OST_Lines;
            curve.OwnerViewId = view.Id;
            curve.Location = new LocationCurve(geometryCurve.Clone());
            return curve;
        }

        /// <summary>A group of the elements: a detail group of view-specific elements of one view, else a model group,
        /// with a new group type named "Detail Group n" or "Group n".</summary>
        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            var items = (elementIds ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementIds")).Distinct()
                .Select(id => document.GetElement(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " is not in the document.")).ToList();
            if (items.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException("There are no elements to group.");
            // Only detail curves and text notes can be grouped in this stub, and any other element
            // throws; Revit also groups model elements such as walls.
            if (items.Any(e => !(e is IGroupMember member) || member.GroupId != ElementId.InvalidElementId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An element is already in a group, or can't be grouped.");
            var views = items.Select(Drafting.OwnerView).Distinct().ToList();
            if (views.Count > 1)
                throw new Autodesk.Revit.Exceptions.ArgumentException("Elements of different views, or view-specific and model elements, can't be grouped together.");
            bool detail = views[0] != ElementId.InvalidElementId;
            string stem = detail ? "Detail Group " : "Group ";
            int n = 1;
            while (document.elements.Values.OfType<GroupType>().Any(t => t.Name == stem + n)) n++;
            var type = document.Add(new GroupType { categoryId = detail ? BuiltInCategory.OST_IOSDetailGroups : BuiltInCategory.OST_IOSModelGroups });
            type.Name = stem + n;
            var group = document.Add(new Group { categoryId = type.categoryId, typeId = type.Id, OwnerViewId = views[0] });
            foreach (IGroupMember member in items)
                member.GroupId = group.Id;
            var points = items.SelectMany(Drafting.Points).ToList();
            group.Location = new LocationPoint(points.Count == 0 ? XYZ.Zero : new XYZ(
                (points.Min(p => p.X) + points.Max(p => p.X)) / 2, (points.Min(p => p.Y) + points.Max(p => p.Y)) / 2, (points.Min(p => p.Z) + points.Max(p => p.Z)) / 2), 0);
            return group;
        }
    }
}
