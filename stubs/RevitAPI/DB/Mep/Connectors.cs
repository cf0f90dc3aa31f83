// Stand-in for the Revit API (Connector, ConnectorSet, ConnectorSetIterator, ConnectorManager, ConnectorType): the
// connector graph of MEP curves, fittings and equipment. A connector is a view of its owner: the owner computes
// its frame and size, and both sides of a connection record each other and are saved with the model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 3, Reference = 4, Logical = 8 }

    // What an element that carries connectors tells its connectors; not part of Revit's API.
    internal interface IConnectorOwner
    {
        ConnectorLinks Links { get; }
        int ConnectorCount { get; }
        Transform ConnectorFrame(int index);
        ConnectorType ConnectorKind(int index);
        ConnectorProfileType ConnectorShape(int index);
        Domain ConnectorDomain(int index);
        FlowDirectionType ConnectorFlowDirection(int index);
        double ConnectorFlow(int index);
        // dimension: 0 radius, 1 width, 2 height.
        double GetConnectorSize(int index, int dimension);
        void SetConnectorSize(int index, int dimension, double value);
    }

    // The connections of one element: connector index -> (other element, its connector index).
    internal sealed class ConnectorLinks
    {
        internal readonly List<(int index, ElementId owner, int other)> items = new List<(int, ElementId, int)>();

        internal bool Has(int index, ElementId owner, int other) => items.Contains((index, owner, other));
        internal void Add(int index, ElementId owner, int other) { if (!Has(index, owner, other)) items.Add((index, owner, other)); }
        internal void Remove(int index, ElementId owner, int other) => items.Remove((index, owner, other));

        // Only connections whose other side still exists and records this side are written.
        internal void Save(XElement x, Element self)
        {
            foreach (var (index, owner, other) in items)
                if (self.Document?.GetElement(owner) is IConnectorOwner o && o.Links.Has(other, self.Id, index))
                    x.Add(new XElement("Connection", new XAttribute("connector", index), new XAttribute("owner", owner.IntegerValue), new XAttribute("index", other)));
        }

        internal void Load(XElement x)
        {
            foreach (var cx in x.Elements("Connection"))
                Add((int)cx.Attribute("connector"), new ElementId((int)cx.Attribute("owner")), (int)cx.Attribute("index"));
        }
    }

    public class Connector
    {
        internal Connector(Element owner, int id) { Owner = owner; Id = id; }

        IConnectorOwner Host => (IConnectorOwner)Owner;

        public Element Owner { get; }
        public int Id { get; }
        public ConnectorManager ConnectorManager => ConnectorManager.Of(Owner);
        public ConnectorType ConnectorType => Host.ConnectorKind(Id);
        public ConnectorProfileType Shape => Host.ConnectorShape(Id);
        public Domain Domain => Host.ConnectorDomain(Id);
        public FlowDirectionType Direction => Host.ConnectorFlowDirection(Id);
        public double Flow => Host.ConnectorFlow(Id);

        // Origin at the connector, BasisZ pointing out of the owner, BasisX along the width, BasisY along the height.
        public Transform CoordinateSystem => new Transform(Frame());
        public XYZ Origin => Frame().Origin;

        Transform Frame()
        {
            if (ConnectorType == ConnectorType.Logical)
                throw new InvalidOperationException("A logical connector has no position.");
            return Host.ConnectorFrame(Id);
        }

        public double Radius
        {
            get => Size(0, Shape == ConnectorProfileType.Round);
            set => SetSize(0, Shape == ConnectorProfileType.Round, value);
        }
        public double Width
        {
            get => Size(1, Shape != ConnectorProfileType.Round);
            set => SetSize(1, Shape != ConnectorProfileType.Round, value);
        }
        public double Height
        {
            get => Size(2, Shape != ConnectorProfileType.Round);
            set => SetSize(2, Shape != ConnectorProfileType.Round, value);
        }

        double Size(int dimension, bool fits) =>
            fits ? Host.GetConnectorSize(Id, dimension) : throw new InvalidOperationException("The connector's shape is " + Shape + ".");

        void SetSize(int dimension, bool fits, double value)
        {
            if (!fits) throw new InvalidOperationException("The connector's shape is " + Shape + ".");
            if (!(value > 0)) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The size must be positive.");
            Owner.Document?.CheckModifiable();
            Host.SetConnectorSize(Id, dimension, value);
        }

        // A curve's own system; for an instance, the system of the first curve connected to it.
        public MEPSystem MEPSystem =>
            Owner is MEPCurve curve ? curve.MEPSystem : Owner is MEPSystem system ? system
            : Linked().Select(c => c.Owner).OfType<MEPCurve>().Select(c => c.MEPSystem).FirstOrDefault(s => s != null);

        // The connectors on the other side of this connector's connections.
        public ConnectorSet AllRefs => new ConnectorSet(Linked());
        public bool IsConnected => Linked().Any();
        /// <summary>
        /// A null connector gives false here, where Revit throws ArgumentNullException for a null
        /// argument.
        /// </summary>
        public bool IsConnectedTo(Connector connector) =>
            connector != null && Linked().Any(c => c.Owner.Id == connector.Owner.Id && c.Id == connector.Id);

        internal IEnumerable<Connector> Linked()
        {
            foreach (var (index, owner, other) in Host.Links.items.ToList())
            {
                if (index != Id || !(Owner.Document?.GetElement(owner) is IConnectorOwner o) || !o.Links.Has(other, Owner.Id, Id)) continue;
                var c = ConnectorManager.Of((Element)o)?.Lookup(other);
                if (c != null) yield return c;
            }
        }

        public void ConnectTo(Connector connector)
        {
            if (connector == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            Owner.Document?.CheckModifiable();
            if (connector.Owner.Document != Owner.Document || connector.Owner.Id == Owner.Id)
                throw new InvalidOperationException("A connector connects only to a connector of another element of the same document.");
            if ((ConnectorType & ConnectorType.Physical) == 0 || (connector.ConnectorType & ConnectorType.Physical) == 0)
                throw new InvalidOperationException("Only end and curve connectors can be connected.");
            if (Domain != connector.Domain)
                throw new InvalidOperationException("The connectors belong to different domains (" + Domain + ", " + connector.Domain + ").");
            if (IsConnectedTo(connector))
                throw new InvalidOperationException("The connectors are already connected.");
            Host.Links.Add(Id, connector.Owner.Id, connector.Id);
            connector.Host.Links.Add(connector.Id, Owner.Id, Id);
        }

        public void DisconnectFrom(Connector connector)
        {
            if (connector == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("connector");
            Owner.Document?.CheckModifiable();
            if (!IsConnectedTo(connector))
                throw new InvalidOperationException("The connectors are not connected.");
            Host.Links.Remove(Id, connector.Owner.Id, connector.Id);
            connector.Host.Links.Remove(connector.Id, Owner.Id, Id);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Connector {0} of {1}", Id, Owner.Id);

        // A frame at origin with BasisZ along z; BasisY is the upward direction across z (world Y for a
        // vertical z), BasisX = BasisY × BasisZ. Not part of Revit's API.
        internal static Transform FrameAt(XYZ origin, XYZ z)
        {
            z = z.Normalize();
            XYZ y = XYZ.BasisZ - z * z.Z;
            if (y.GetLength() < 1e-6)
            {
                XYZ x0 = (XYZ.BasisX - z * z.X).Normalize();
                return new Transform(origin, x0, z.CrossProduct(x0), z);
            }
            y = y.Normalize();
            return new Transform(origin, y.CrossProduct(z), y, z);
        }
    }

    public class ConnectorSet : IEnumerable
    {
        readonly List<Connector> items;

        public ConnectorSet() { items = new List<Connector>(); }
        internal ConnectorSet(IEnumerable<Connector> connectors) { items = connectors.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Connector item) => item != null && items.Any(c => c.Owner.Id == item.Owner.Id && c.Id == item.Id);
        public bool Insert(Connector item) { if (item == null || Contains(item)) return false; items.Add(item); return true; }
        public void Clear() => items.Clear();
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ConnectorSetIterator : IEnumerator
    {
        readonly List<Connector> items;
        int position = -1;
        internal ConnectorSetIterator(List<Connector> items) { this.items = items; }
        public object Current => position >= 0 && position < items.Count ? items[position] : throw new InvalidOperationException("The iterator is not on an item.");
        public bool MoveNext() => ++position < items.Count;
        public void Reset() => position = -1;
    }

    public class ConnectorManager
    {
        readonly List<Connector> connectors = new List<Connector>();

        internal ConnectorManager(Element owner) { Owner = owner; }

        public Element Owner { get; }
        public ConnectorSet Connectors => new ConnectorSet(All());
        public ConnectorSet UnusedConnectors => new ConnectorSet(All().Where(c => !c.IsConnected));

        // The connector whose Id is index, or null.
        public Connector Lookup(int index) => index >= 0 && index < ((IConnectorOwner)Owner).ConnectorCount ? Get(index) : null;

        IEnumerable<Connector> All() => Enumerable.Range(0, ((IConnectorOwner)Owner).ConnectorCount).Select(Get).ToList();

        Connector Get(int index)
        {
            while (connectors.Count <= index) connectors.Add(new Connector(Owner, connectors.Count));
            return connectors[index];
        }

        internal static ConnectorManager Of(Element element) =>
            element is MEPCurve curve ? curve.ConnectorManager : element is FamilyInstance fi ? fi.MEPModel?.ConnectorManager
            : element is MEPSystem system ? system.ConnectorManager : null;
    }
}
