// Stand-in for the Revit API (Level, LevelType, Phase, PhaseArray, ProjectInfo; Element's UniqueId and
// CreatedPhaseId; Document's Phases and ProjectInformation): the datums and phases of the in-memory model.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    // A level's name is its Name parameter (DATUM_TEXT), as in Revit. The stand-in has no base points, so
    // Elevation and ProjectElevation are both the height above the project origin.
    public partial class Level
    {
        double elevation;

        internal Level() { categoryId = BuiltInCategory.OST_Levels; }

        public double Elevation => elevation;
        public double ProjectElevation => elevation;
        public LevelType LevelType => Document?.GetElement(GetTypeId()) as LevelType;

        public override string Name
        {
            get => get_Parameter(BuiltInParameter.DATUM_TEXT)?.AsString() ?? base.Name;
            set { base.Name = value; AddBuiltIn(BuiltInParameter.DATUM_TEXT, "Name", StorageType.String).value = value; }
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("elevation", elevation.ToString("R", CultureInfo.InvariantCulture));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            elevation = (double?)x.Attribute("elevation") ?? 0;
            AddBuiltIn(BuiltInParameter.DATUM_TEXT, "Name", StorageType.String, base.Name);
        }
    }

    public class LevelType : ElementType { }

    public class Phase : Element { }

    public class PhaseArray : IEnumerable
    {
        readonly List<Phase> items;
        internal PhaseArray(IEnumerable<Phase> phases) { items = phases.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Phase get_Item(int index) => items[index];
        [IndexerName("Items")]
        public Phase this[int index] => items[index];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    // The project's information element; its Name is the project name.
    public class ProjectInfo : Element { }

    public partial class Element
    {
        // The stand-in's unique id is the element id as text: Document.GetElement(string) and the stable
        // representations of references rest on it.
        public string UniqueId => Id.IntegerValue.ToString(CultureInfo.InvariantCulture);

        // The Phase Created parameter, as in Revit; invalid for an element without phases.
        public ElementId CreatedPhaseId
        {
            get => get_Parameter(BuiltInParameter.PHASE_CREATED)?.AsElementId() ?? ElementId.InvalidElementId;
            set
            {
                if (!(Document?.GetElement(value) is Phase))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not the id of a phase of the document.");
                Document.CheckModifiable();
                AddBuiltIn(BuiltInParameter.PHASE_CREATED, "Phase Created", StorageType.ElementId).value = value;
            }
        }
    }

    public partial class Document
    {
        // In the order they were made, the first the oldest.
        public PhaseArray Phases => new PhaseArray(elements.Values.OfType<Phase>());
        public ProjectInfo ProjectInformation => IsFamilyDocument ? null : elements.Values.OfType<ProjectInfo>().FirstOrDefault();

        // The phase new elements are made in: the active view's phase, else the last phase; invalid without phases.
        internal ElementId CurrentPhaseId =>
            GetElement(ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId()) is Phase p ? p.Id
            : elements.Values.OfType<Phase>().LastOrDefault()?.Id ?? ElementId.InvalidElementId;
    }
}
