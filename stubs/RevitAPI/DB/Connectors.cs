// Stand-in for the Revit API (ConnectorElement, ReferencePlane): connectors of a family document
// placed on a reference plane, carrying the connector parameters that Revit gives them.
using System;
using System.Xml.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    public class ReferencePlane : Element
    {
        public XYZ BubbleEnd { get; internal set; }
        public XYZ FreeEnd { get; internal set; }
        public XYZ Normal { get; internal set; }
        public XYZ Direction => (FreeEnd - BubbleEnd).Normalize();
        public Reference GetReference() => new Reference(this);
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, BubbleEnd);

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.Add(ModelXml.WriteXYZ("Bubble", BubbleEnd), ModelXml.WriteXYZ("Free", FreeEnd), ModelXml.WriteXYZ("Normal", Normal));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            BubbleEnd = ModelXml.ReadXYZ(x.Element("Bubble"));
            FreeEnd = ModelXml.ReadXYZ(x.Element("Free"));
            Normal = ModelXml.ReadXYZ(x.Element("Normal"));
        }
    }

    public class ConnectorElement : Element
    {
        public ConnectorProfileType Shape { get; internal set; }
        public XYZ Origin { get; internal set; }
        public XYZ Direction { get; internal set; }
        public Domain Domain { get; internal set; }
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;

        public static ConnectorElement CreateDuctConnector(Document document, DuctSystemType ductSystemType, ConnectorProfileType profileShape, Reference planarFace)
        {
            var c = Create(document, Domain.DomainHvac, profileShape, planarFace);
            c.AddBuiltIn(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, "System Classification", StorageType.Integer, (int)ductSystemType);
            c.AddBuiltIn(BuiltInParameter.RBS_DUCT_FLOW_PARAM, "Flow", StorageType.Double, 0.0);
            c.AddBuiltIn(BuiltInParameter.RBS_DUCT_STATIC_PRESSURE_PARAM, "Pressure Drop", StorageType.Double, 0.0);
            if (profileShape == ConnectorProfileType.Rectangular)
            {
                c.AddBuiltIn(BuiltInParameter.RBS_CONNECTOR_WIDTH_PARAM, "Width", StorageType.Double, 1.0);
                c.AddBuiltIn(BuiltInParameter.RBS_CONNECTOR_HEIGHT_PARAM, "Height", StorageType.Double, 1.0);
            }
            else
                c.AddBuiltIn(BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM, "Diameter", StorageType.Double, 1.0);
            return c;
        }

        public static ConnectorElement CreatePipeConnector(Document document, PipeSystemType pipeSystemType, Reference planarFace)
        {
            var c = Create(document, Domain.DomainPiping, ConnectorProfileType.Round, planarFace);
            c.AddBuiltIn(BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, "System Classification", StorageType.Integer, (int)pipeSystemType);
            c.AddBuiltIn(BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, "Flow Direction", StorageType.Integer, 0);
            c.AddBuiltIn(BuiltInParameter.RBS_PIPE_FLOW_PARAM, "Flow", StorageType.Double, 0.0);
            c.AddBuiltIn(BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM, "Diameter", StorageType.Double, 0.5);
            return c;
        }

        static ConnectorElement Create(Document document, Domain domain, ConnectorProfileType shape, Reference reference)
        {
            if (!document.IsFamilyDocument)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Connectors can only be created in a family document.");
            // Only a reference to a ReferencePlane of this document is accepted, and anything else
            // throws. Revit also accepts a reference to a planar face of the family's geometry.
            if (!(document.GetElement(reference) is ReferencePlane plane))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The reference is not a planar reference of this document.");
            var c = document.Add(new ConnectorElement
            {
                categoryId = BuiltInCategory.OST_ConnectorElem, Domain = domain, Shape = shape, HostId = plane.Id,
                Origin = (plane.BubbleEnd + plane.FreeEnd) / 2, Direction = plane.Normal
            });
            c.AddBuiltIn(BuiltInParameter.RBS_ELEM_DESCRIPTION_PARAM, "Description", StorageType.String, "");
            return c;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("shape", Shape);
            x.SetAttributeValue("domain", Domain);
            x.SetAttributeValue("host", HostId.IntegerValue);
            x.Add(ModelXml.WriteXYZ("Origin", Origin), ModelXml.WriteXYZ("Direction", Direction));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            Shape = (ConnectorProfileType)Enum.Parse(typeof(ConnectorProfileType), (string)x.Attribute("shape"));
            Domain = (Domain)Enum.Parse(typeof(Domain), (string)x.Attribute("domain"));
            HostId = new ElementId((int)x.Attribute("host"));
            Origin = ModelXml.ReadXYZ(x.Element("Origin"));
            Direction = ModelXml.ReadXYZ(x.Element("Direction"));
        }
    }

    public enum Domain { DomainUndefined, DomainHvac, DomainElectrical, DomainPiping, DomainCableTrayConduit }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public abstract class ItemFactoryBase
    {
        internal readonly DB.Document document;
        internal ItemFactoryBase(DB.Document document) { this.document = document; }

        public ReferencePlane NewReferencePlane(XYZ bubbleEnd, XYZ freeEnd, XYZ cutVec, View pView)
        {
            var normal = (freeEnd - bubbleEnd).CrossProduct(cutVec);
            if (normal.IsZeroLength())
                throw new Autodesk.Revit.Exceptions.ArgumentException("The cut vector is parallel to the plane's direction.");
            return document.Add(new ReferencePlane { categoryId = BuiltInCategory.OST_CLines, BubbleEnd = bubbleEnd, FreeEnd = freeEnd, Normal = normal.Normalize() });
        }
    }

    public class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(DB.Document document) : base(document) { }
    }

    public partial class Document : ItemFactoryBase
    {
        internal Document(DB.Document document) : base(document) { }
    }
}
