// Stand-in for the Revit API (Mechanical.Zone, Mechanical.SpaceSet, Space.Zone and its SPACE_ZONE_NAME parameter,
// Creation.Document.NewZone): HVAC zones of spaces. A space names the zone it is in; a space that names none is in
// the default zone of its phase.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB.Mechanical
{
    /// <summary>
    /// This stub's SpaceSet has only Size, Insert and enumeration, while Revit's SpaceSet also
    /// offers Contains, Erase, Clear, IsEmpty and forward and reverse iterators.
    /// </summary>
    public class SpaceSet : IEnumerable
    {
        internal readonly List<Space> items = new List<Space>();
        public int Size => items.Count;
        public bool Insert(Space space) { if (items.Contains(space)) return false; items.Add(space); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class Space
    {
        internal ElementId zoneId = ElementId.InvalidElementId;

        public Zone Zone => Document?.GetElement(zoneId) as Zone
            ?? Document?.elements.Values.OfType<Zone>().FirstOrDefault(z => z.IsDefaultZone && InPhase(z.ZonePhase));

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            if (zoneId != ElementId.InvalidElementId) x.SetAttributeValue("zone", zoneId.IntegerValue);
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            zoneId = new ElementId((int?)x.Attribute("zone") ?? -1);
            if (get_Parameter(BuiltInParameter.SPACE_ZONE_NAME) != null) return;
            var p = AddBuiltIn(BuiltInParameter.SPACE_ZONE_NAME, "Zone", StorageType.String);
            p.IsReadOnly = true;
            p.computed = () => Zone?.Name;
        }
    }

    public class Zone : Element
    {
        internal bool isDefault;
        internal ElementId phaseId = ElementId.InvalidElementId;

        public bool IsDefaultZone => isDefault;

        public SpaceSet Spaces
        {
            get
            {
                var set = new SpaceSet();
                foreach (var space in Document.elements.Values.OfType<Space>().Where(s => s.Zone == this)) set.Insert(space);
                return set;
            }
        }

        internal Phase ZonePhase => Document?.GetElement(phaseId) as Phase;

        // The spaces leave their zones for this one; they must be in the zone's phase.
        public bool AddSpaces(SpaceSet spaces)
        {
            var added = (spaces ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("spaces")).items;
            if (added.Any(s => !s.InPhase(ZonePhase)))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A space is not in the phase of the zone.");
            Document.CheckModifiable();
            foreach (var space in added) space.zoneId = isDefault ? ElementId.InvalidElementId : Id;
            return true;
        }

        // The spaces go back to the default zone; none can be removed from the default zone itself.
        public bool RemoveSpaces(SpaceSet spaces)
        {
            var removed = (spaces ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("spaces")).items.Where(s => s.zoneId == Id).ToList();
            Document.CheckModifiable();
            foreach (var space in removed) space.zoneId = ElementId.InvalidElementId;
            return removed.Count > 0;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (isDefault) x.SetAttributeValue("default", true);
            if (phaseId != ElementId.InvalidElementId) x.SetAttributeValue("phase", phaseId.IntegerValue);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            isDefault = (bool?)x.Attribute("default") ?? false;
            phaseId = new ElementId((int?)x.Attribute("phase") ?? -1);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;

    public partial class Document
    {
        public Zone NewZone(Level level, Phase phase)
        {
            if (level == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("level");
            if (phase == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("phase");
            var zone = document.Add(new Zone { LevelId = level.Id, phaseId = phase.Id });
            zone.Name = "Zone";
            return zone;
        }
    }
}
