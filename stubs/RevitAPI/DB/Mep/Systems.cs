// Stand-in for the Revit API (MEPSystemType, MEPSystem, PipingSystemType, PipingSystem, MechanicalSystemType,
// MechanicalSystem, MEPSystemClassification, InsulationLiningBase): system types and systems as plain elements;
// a curve belongs to the system its model names, and insulation knows its host.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum MEPSystemClassification
    {
        UndefinedSystemClassification = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3, SupplyHydronic = 7, ReturnHydronic = 8,
        DomesticHotWater = 9, DomesticColdWater = 10, Sanitary = 11, Vent = 12, Storm = 13, FireProtectWet = 19, FireProtectDry = 20,
        FireProtectPreaction = 21, FireProtectOther = 22, OtherPipe = 23, Sprinkler = 24,
    }

    public class MEPSystemType : ElementType
    {
        public MEPSystemClassification SystemClassification { get; internal set; }

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("classification", SystemClassification); }

        internal override void Load(XElement x)
        {
            base.Load(x);
            SystemClassification = (MEPSystemClassification)Enum.Parse(typeof(MEPSystemClassification), (string)x.Attribute("classification") ?? "UndefinedSystemClassification");
        }
    }

    // A system's elements are the curves that name it; it has no connectors of its own in the stand-in.
    public class MEPSystem : Element, IConnectorOwner
    {
        readonly ConnectorLinks links = new ConnectorLinks();
        ConnectorManager manager;

        public ConnectorManager ConnectorManager => manager ?? (manager = new ConnectorManager(this));

        /// <summary>
        /// Revit's MEPSystem.Elements gives the system's terminals and equipment, with its pipes or
        /// ducts reached through PipingNetwork or DuctNetwork. In this stub it instead gives the
        /// MEPCurve elements that name this system, and no terminals or equipment.
        /// </summary>
        public ElementSet Elements
        {
            get
            {
                var set = new ElementSet();
                foreach (var curve in Document.elements.Values.OfType<MEPCurve>().Where(c => c.systemId == Id)) set.Insert(curve);
                return set;
            }
        }

        ConnectorLinks IConnectorOwner.Links => links;
        int IConnectorOwner.ConnectorCount => 0;
        Transform IConnectorOwner.ConnectorFrame(int index) => throw new ArgumentOutOfRangeException(nameof(index));
        ConnectorType IConnectorOwner.ConnectorKind(int index) => ConnectorType.Logical;
        ConnectorProfileType IConnectorOwner.ConnectorShape(int index) => ConnectorProfileType.Invalid;
        Domain IConnectorOwner.ConnectorDomain(int index) => Domain.DomainUndefined;
        FlowDirectionType IConnectorOwner.ConnectorFlowDirection(int index) => FlowDirectionType.Bidirectional;
        double IConnectorOwner.ConnectorFlow(int index) => 0;
        double IConnectorOwner.GetConnectorSize(int index, int dimension) => 0;
        void IConnectorOwner.SetConnectorSize(int index, int dimension, double value) { }
    }

    public class InsulationLiningBase : Element
    {
        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;

        // Deleted, moved and copied with its host.
        internal override bool DependsOn(ElementId id) => HostElementId == id;
        internal override void MapIds(Func<ElementId, ElementId> map) { base.MapIds(map); HostElementId = map(HostElementId); }
        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("host", HostElementId.IntegerValue); }
        internal override void Load(XElement x) { base.Load(x); HostElementId = new ElementId((int?)x.Attribute("host") ?? -1); }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystemType : MEPSystemType { }
    public class PipingSystem : MEPSystem { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystemType : MEPSystemType { }
    public class MechanicalSystem : MEPSystem { }
}
