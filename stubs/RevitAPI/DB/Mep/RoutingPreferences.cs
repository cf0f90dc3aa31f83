// Stand-in for the Revit API (RoutingPreferenceManager, RoutingPreferenceRule, PrimarySizeCriterion, RoutingConditions,
// Segment, PipeSegment, PipeScheduleType, MEPSize and their enums): the rules of an MEP curve type that choose its
// segments and fittings by size, saved with the type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ArgumentOutOfRangeException = Autodesk.Revit.Exceptions.ArgumentOutOfRangeException;

namespace Autodesk.Revit.DB
{
    public enum RoutingPreferenceRuleGroupType
    {
        Undefined = -1, Segments = 0, Elbows = 1, Junctions = 2, Crosses = 3, Transitions = 4, Unions = 5,
        MechanicalJoints = 6, TransitionsRectangularToRound = 7, TransitionsRectangularToOval = 8, TransitionsOvalToRound = 9, Caps = 10,
    }

    public enum PreferredJunctionType { Tee = 0, Tap = 1 }
    public enum JunctionType { Tee = 0, Tap = 1 }
    public enum RoutingPreferenceErrorLevel { None = 0, RoutingPreferenceMissing = 1 }

    public abstract class RoutingCriterionBase
    {
        internal abstract bool Accepts(double size);
        internal abstract XElement Save();
    }

    // Sizes from MinimumSize to MaximumSize, both included.
    public class PrimarySizeCriterion : RoutingCriterionBase
    {
        public PrimarySizeCriterion(double minimumSize, double maximumSize) { MinimumSize = minimumSize; MaximumSize = maximumSize; }
        public double MinimumSize { get; set; }
        public double MaximumSize { get; set; }
        public static PrimarySizeCriterion All() => new PrimarySizeCriterion(0, double.MaxValue);
        public static PrimarySizeCriterion None() => new PrimarySizeCriterion(0, 0);
        internal override bool Accepts(double size) => size >= MinimumSize - 1e-9 && size <= MaximumSize + 1e-9;

        internal override XElement Save() => new XElement("Size",
            new XAttribute("min", MinimumSize.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("max", MaximumSize.ToString("R", CultureInfo.InvariantCulture)));
    }

    public class RoutingPreferenceRule
    {
        internal readonly List<RoutingCriterionBase> criteria = new List<RoutingCriterionBase>();

        public RoutingPreferenceRule(ElementId MEPPartId, string description) { this.MEPPartId = MEPPartId; Description = description; }

        public ElementId MEPPartId { get; internal set; }
        public string Description { get; set; }
        public int NumberOfCriteria => criteria.Count;
        public void AddCriterion(RoutingCriterionBase criterion) => criteria.Add(criterion ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("criterion"));

        public RoutingCriterionBase GetCriterion(int index) =>
            index >= 0 && index < criteria.Count ? criteria[index] : throw new ArgumentOutOfRangeException("The rule has no criterion " + index + ".");

        internal bool Accepts(IEnumerable<double> sizes) => sizes.All(s => criteria.All(c => c.Accepts(s)));
    }

    public class RoutingCondition
    {
        internal readonly double size;
        public RoutingCondition(double size) { this.size = size; }
    }

    public class RoutingConditions
    {
        internal readonly List<RoutingCondition> conditions = new List<RoutingCondition>();
        public RoutingConditions(RoutingPreferenceErrorLevel errorLevel) { PreferenceRuleErrorLevel = errorLevel; }
        public RoutingPreferenceErrorLevel PreferenceRuleErrorLevel { get; set; }
        public void AppendCondition(RoutingCondition condition) => conditions.Add(condition ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("condition"));
    }

    // The rules of each group in order; the first rule whose criteria accept the sizes wins.
    public class RoutingPreferenceManager
    {
        readonly MEPCurveType owner;
        readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> groups = new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();
        PreferredJunctionType junction = PreferredJunctionType.Tee;

        internal RoutingPreferenceManager(MEPCurveType owner) { this.owner = owner; }

        public ElementId OwnerId => owner.Id;

        public PreferredJunctionType PreferredJunctionType
        {
            get => junction;
            set { owner.Document?.CheckModifiable(); junction = value; }
        }

        List<RoutingPreferenceRule> Rules(RoutingPreferenceRuleGroupType groupType) =>
            groups.TryGetValue(groupType, out var list) ? list : groups[groupType] = new List<RoutingPreferenceRule>();

        public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => Rules(groupType).Count;

        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index)
        {
            var rules = Rules(groupType);
            return index >= 0 && index < rules.Count ? rules[index] : throw new ArgumentOutOfRangeException("The group " + groupType + " has no rule " + index + ".");
        }

        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule) => AddRule(groupType, rule, GetNumberOfRules(groupType));

        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule, int index)
        {
            if (rule == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("rule");
            owner.Document?.CheckModifiable();
            var rules = Rules(groupType);
            if (index < 0 || index > rules.Count) throw new ArgumentOutOfRangeException("The index is outside the group's rules.");
            rules.Insert(index, rule);
        }

        public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index)
        {
            GetRule(groupType, index);
            owner.Document?.CheckModifiable();
            Rules(groupType).RemoveAt(index);
        }

        public ElementId GetMEPPartId(RoutingPreferenceRuleGroupType groupType, RoutingConditions conditions) =>
            FindPart(groupType, conditions?.conditions.Select(c => c.size) ?? Enumerable.Empty<double>(), e => true)?.Id ?? ElementId.InvalidElementId;

        // The part of the first rule that accepts the sizes, exists and fits; not part of Revit's API.
        internal Element FindPart(RoutingPreferenceRuleGroupType groupType, IEnumerable<double> sizes, Func<Element, bool> fits) =>
            Rules(groupType).Where(r => r.Accepts(sizes)).Select(r => owner.Document?.GetElement(r.MEPPartId)).FirstOrDefault(e => e != null && fits(e));

        internal void MapIds(Func<ElementId, ElementId> map)
        {
            foreach (var rule in groups.Values.SelectMany(r => r)) rule.MEPPartId = map(rule.MEPPartId);
        }

        internal void Save(XElement x)
        {
            var rx = new XElement("RoutingPreferences", new XAttribute("junction", junction));
            foreach (var g in groups)
                foreach (var r in g.Value)
                    rx.Add(new XElement("Rule", new XAttribute("group", g.Key), new XAttribute("part", r.MEPPartId.IntegerValue),
                        new XAttribute("description", r.Description ?? ""), r.criteria.Select(c => c.Save())));
            x.Add(rx);
        }

        internal void Load(XElement x)
        {
            var rx = x.Element("RoutingPreferences");
            if (rx == null) return;
            junction = (PreferredJunctionType)Enum.Parse(typeof(PreferredJunctionType), (string)rx.Attribute("junction") ?? "Tee");
            foreach (var r in rx.Elements("Rule"))
            {
                var rule = new RoutingPreferenceRule(new ElementId((int)r.Attribute("part")), (string)r.Attribute("description") ?? "");
                foreach (var s in r.Elements("Size"))
                    rule.criteria.Add(new PrimarySizeCriterion((double?)s.Attribute("min") ?? 0, (double?)s.Attribute("max") ?? double.MaxValue));
                Rules((RoutingPreferenceRuleGroupType)Enum.Parse(typeof(RoutingPreferenceRuleGroupType), (string)r.Attribute("group"))).Add(rule);
            }
        }
    }

    public class MEPSize
    {
        public MEPSize(double nominalDiameter, double innerDiameter, double outerDiameter, bool usedInSizeLists, bool usedInSizing)
        {
            NominalDiameter = nominalDiameter; InnerDiameter = innerDiameter; OuterDiameter = outerDiameter;
            UsedInSizeLists = usedInSizeLists; UsedInSizing = usedInSizing;
        }

        public double NominalDiameter { get; }
        public double InnerDiameter { get; }
        public double OuterDiameter { get; }
        public bool UsedInSizeLists { get; }
        public bool UsedInSizing { get; }
    }

    // The sizes of a segment, one per nominal diameter, in ascending order.
    public class Segment : Element
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;
        internal readonly List<MEPSize> sizes = new List<MEPSize>();

        public ElementId MaterialId { get; internal set; } = ElementId.InvalidElementId;
        public ICollection<MEPSize> GetSizes() => sizes.OrderBy(s => s.NominalDiameter).ToList();

        public void AddSize(MEPSize size)
        {
            if (size == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("size");
            Document?.CheckModifiable();
            if (sizes.Any(s => Math.Abs(s.NominalDiameter - size.NominalDiameter) < 1e-9))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The segment already has a size of this nominal diameter.");
            sizes.Add(size);
        }

        public void RemoveSize(double nominalDiameter)
        {
            Document?.CheckModifiable();
            sizes.RemoveAll(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);
        }

        internal override void MapIds(Func<ElementId, ElementId> map) { base.MapIds(map); MaterialId = map(MaterialId); }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (MaterialId != ElementId.InvalidElementId) x.SetAttributeValue("material", MaterialId.IntegerValue);
            foreach (var s in sizes)
                x.Add(new XElement("Size", new XAttribute("nominal", s.NominalDiameter.ToString("R", C)), new XAttribute("inner", s.InnerDiameter.ToString("R", C)),
                    new XAttribute("outer", s.OuterDiameter.ToString("R", C)), new XAttribute("lists", s.UsedInSizeLists), new XAttribute("sizing", s.UsedInSizing)));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            MaterialId = new ElementId((int?)x.Attribute("material") ?? -1);
            foreach (var s in x.Elements("Size"))
            {
                double nominal = (double)s.Attribute("nominal");
                sizes.Add(new MEPSize(nominal, (double?)s.Attribute("inner") ?? nominal, (double?)s.Attribute("outer") ?? nominal,
                    (bool?)s.Attribute("lists") ?? true, (bool?)s.Attribute("sizing") ?? true));
            }
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeScheduleType : ElementType { }

    public class PipeSegment : Segment
    {
        public ElementId ScheduleTypeId { get; internal set; } = ElementId.InvalidElementId;

        internal override void MapIds(System.Func<ElementId, ElementId> map) { base.MapIds(map); ScheduleTypeId = map(ScheduleTypeId); }
        internal override void Save(XElement x) { base.Save(x); if (ScheduleTypeId != ElementId.InvalidElementId) x.SetAttributeValue("schedule", ScheduleTypeId.IntegerValue); }
        internal override void Load(XElement x) { base.Load(x); ScheduleTypeId = new ElementId((int?)x.Attribute("schedule") ?? -1); }
    }
}
