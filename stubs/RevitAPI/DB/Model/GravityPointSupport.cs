// Stand-in for the Revit API (Element.AssemblyInstanceId, AssemblyInstance.AddMemberIds and GetTransform,
// PartUtils.CreateParts and GetAssociatedParts, Part.GetSourceElementIds, LinkElementId, Wall.CurtainGrid and
// CurtainGrid, Truss.Members, PathReinforcement, AreaReinforcement and RebarInSystem, PropertySetElement,
// Material.StructuralAssetId, the faces of a wall carrying its layers' materials, and the unit conversions of
// density, unit weight and force): what weighing elements by their materials needs.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The assembly the element is a member of; InvalidElementId when none.</summary>
        public ElementId AssemblyInstanceId =>
            Document?.elements.Values.OfType<AssemblyInstance>().FirstOrDefault(a => a.HasMember(Id))?.Id ?? ElementId.InvalidElementId;
    }

    // A stand-in assembly has no coordinate system of its own: its transform is the identity.
    public partial class AssemblyInstance
    {
        public void AddMemberIds(ICollection<ElementId> memberIds)
        {
            Document.CheckModifiable();
            foreach (ElementId id in memberIds)
            {
                var e = Document.GetElement(id);
                if (e == null || e is ElementType || e is AssemblyInstance || (e.AssemblyInstanceId != ElementId.InvalidElementId && e.AssemblyInstanceId != Id))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element can't be added to the assembly.");
                if (!this.memberIds.Contains(id)) this.memberIds.Add(id);
            }
        }

        public Transform GetTransform() => Transform.Identity;

        internal bool HasMember(ElementId id) => memberIds.Contains(id);
    }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }

        public ElementId HostElementId { get; }
    }

    // A part of a wall is one layer of it: the layer's slab of the wall's box, its faces carrying the layer's material.
    public partial class Part
    {
        internal ElementId sourceId = ElementId.InvalidElementId;
        internal int layerIndex;

        public ICollection<LinkElementId> GetSourceElementIds() => new List<LinkElementId> { new LinkElementId(sourceId) };

        internal override bool DependsOn(ElementId id) => id == sourceId || base.DependsOn(id);

        internal override List<GeometryObject> BuildGeometry(Options options)
        {
            var wall = Document.GetElement(sourceId) as Wall;
            var curve = (wall?.Location as LocationCurve)?.Curve;
            var layers = wall?.WallType?.GetCompoundStructure()?.GetLayers();
            double height = wall?.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0;
            if (curve == null || layers == null || layerIndex >= layers.Count || !(height > 0)) return new List<GeometryObject>();
            // Layers run from the exterior side (the wall's Orientation) inwards.
            double offset = wall.Width / 2 - layers.Take(layerIndex).Sum(l => l.Width) - layers[layerIndex].Width / 2;
            Curve shifted = curve;
            if (System.Math.Abs(offset) > GeometryTolerance.Vertex)
            {
                shifted = curve.CreateOffset(offset, XYZ.BasisZ);
                if ((shifted.Evaluate(0.5, true) - curve.Evaluate(0.5, true)).DotProduct(wall.Orientation) < 0)
                    shifted = curve.CreateOffset(-offset, XYZ.BasisZ);
            }
            var solid = Solid.Extrude(new[] { CurveLoop.CreateViaThicken(shifted, layers[layerIndex].Width, XYZ.BasisZ) }, XYZ.BasisZ, height);
            foreach (Face face in solid.faces) face.materialId = layers[layerIndex].MaterialId;
            return GeometryOf(options, solid);
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("source", sourceId.IntegerValue);
            x.SetAttributeValue("layer", layerIndex);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            sourceId = new ElementId((int?)x.Attribute("source") ?? -1);
            layerIndex = (int?)x.Attribute("layer") ?? 0;
        }
    }

    public static class PartUtils
    {
        /// <summary>Divides each basic wall into one part per layer of its type.</summary>
        public static void CreateParts(Document hostDocument, ICollection<ElementId> hostIds)
        {
            hostDocument.CheckModifiable();
            foreach (ElementId id in hostIds)
            {
                if (!(hostDocument.GetElement(id) is Wall wall) || wall.WallType?.GetCompoundStructure() == null)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element can't be divided into parts.");
                if (GetAssociatedParts(hostDocument, id, false, false).Count > 0)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element has parts already.");
                int count = wall.WallType.GetCompoundStructure().LayerCount;
                for (int i = 0; i < count; i++)
                {
                    var part = hostDocument.Add(new Part { categoryId = BuiltInCategory.OST_Parts, LevelId = wall.LevelId, sourceId = id, layerIndex = i });
                    part.Name = "Part";
                }
            }
        }

        /// <summary>The parts made from the element (the stand-in divides no part further).</summary>
        public static ICollection<ElementId> GetAssociatedParts(Document hostDocument, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren) =>
            hostDocument.elements.Values.OfType<Part>().Where(p => p.sourceId == elementId).Select(p => p.Id).ToList();
    }

    // A curtain wall's grid holds the panels and mullions hosted by the wall.
    public class CurtainGrid
    {
        readonly Wall wall;

        internal CurtainGrid(Wall wall) { this.wall = wall; }

        public ICollection<ElementId> GetPanelIds() => Hosted(BuiltInCategory.OST_CurtainWallPanels);
        public ICollection<ElementId> GetMullionIds() => Hosted(BuiltInCategory.OST_CurtainWallMullions);

        ICollection<ElementId> Hosted(BuiltInCategory category) =>
            wall.Document.elements.Values.OfType<FamilyInstance>().Where(i => i.Host?.Id == wall.Id && i.Category?.Id.IntegerValue == (int)category).Select(i => i.Id).ToList();
    }

    public partial class Wall
    {
        /// <summary>The grid of a curtain wall; null for other walls.</summary>
        public CurtainGrid CurtainGrid => WallType?.Kind == WallKind.Curtain ? new CurtainGrid(this) : null;

        // The exterior face carries the first layer's material, the interior face the last one's, and the other
        // faces (which Revit splits by layer) the material of the first structure layer.
        internal Solid PaintFaces(Solid solid)
        {
            var layers = WallType?.GetCompoundStructure()?.GetLayers();
            XYZ orientation = Orientation;
            if (layers == null || layers.Count == 0 || orientation == null) return solid;
            var core = layers.FirstOrDefault(l => l.Function == MaterialFunctionAssignment.Structure) ?? layers[0];
            foreach (Face face in solid.faces)
            {
                double side = (face as PlanarFace)?.FaceNormal.DotProduct(orientation) ?? 0;
                face.materialId = side > 1 - 1e-9 ? layers[0].MaterialId : side < -1 + 1e-9 ? layers[layers.Count - 1].MaterialId : core.MaterialId;
            }
            return solid;
        }
    }

    // A material's structural asset is a property set element whose parameters hold the density.
    public class PropertySetElement : Element { }

    public partial class Material
    {
        ElementId structuralAssetId = ElementId.InvalidElementId;

        public ElementId StructuralAssetId => structuralAssetId;

        internal override void SaveModel(XElement x)
        {
            base.SaveModel(x);
            if (structuralAssetId != ElementId.InvalidElementId) x.SetAttributeValue("structuralAsset", structuralAssetId.IntegerValue);
        }

        internal override void LoadModel(XElement x)
        {
            base.LoadModel(x);
            structuralAssetId = new ElementId((int?)x.Attribute("structuralAsset") ?? -1);
        }
    }

    public static partial class UnitUtils
    {
        // kg/ft^3 per kg/m^3, kg/(ft^2 s^2) per kN/m^3 and kg ft/s^2 per N.
        static UnitUtils()
        {
            factors[DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER] = Ft3;
            factors[DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER] = 1000 * Ft * Ft;
            factors[DisplayUnitType.DUT_NEWTONS] = 1 / Ft;
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    using System.Collections.Generic;
    using System.Linq;

    // The truss's members are the instances it hosts.
    public partial class Truss
    {
        public ICollection<ElementId> Members => Document.elements.Values.OfType<FamilyInstance>().Where(i => i.Host?.Id == Id).Select(i => i.Id).ToList();
    }

    // A bar of a path or area reinforcement, belonging to it by its "system" attribute in the model.
    public class RebarInSystem : Element
    {
        public ElementId SystemId { get; internal set; } = ElementId.InvalidElementId;

        internal override void Save(System.Xml.Linq.XElement x) { base.Save(x); x.SetAttributeValue("system", SystemId.IntegerValue); }
        internal override void Load(System.Xml.Linq.XElement x) { base.Load(x); SystemId = new ElementId((int?)x.Attribute("system") ?? -1); }

        internal static IList<ElementId> Of(Element system) =>
            system.Document.elements.Values.OfType<RebarInSystem>().Where(r => r.SystemId == system.Id).Select(r => r.Id).ToList();
    }

    public class PathReinforcement : Element
    {
        public IList<ElementId> GetRebarInSystemIds() => RebarInSystem.Of(this);
    }

    public class AreaReinforcement : Element
    {
        public IList<ElementId> GetRebarInSystemIds() => RebarInSystem.Of(this);
    }
}
