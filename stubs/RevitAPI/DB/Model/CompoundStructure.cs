// Stand-in for the Revit API (CompoundStructure, CompoundStructureLayer, MaterialFunctionAssignment,
// HostObjAttributes.GetCompoundStructure, Wall.StructuralUsage): the layers of wall, floor, ceiling and roof
// types, kept in the type's model XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum MaterialFunctionAssignment { None = 0, Structure = 1, Substrate = 2, Insulation = 3, Finish1 = 4, Finish2 = 5, Membrane = 100, StructuralDeck = 200 }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer() { }

        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width; Function = function; MaterialId = materialId ?? ElementId.InvalidElementId;
        }

        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public int LayerId { get; internal set; }

        internal CompoundStructureLayer Copy(int id) => new CompoundStructureLayer(Width, Function, MaterialId) { LayerId = id };
    }

    // The layers go from the exterior (a wall's Orientation side) to the interior, or from top to bottom.
    public partial class CompoundStructure
    {
        /// <summary>
        /// This stub's CompoundStructure can only be read. Revit's CompoundStructure also has
        /// setters such as SetLayers and SetLayerWidth and the static
        /// CreateSimpleCompoundStructure, none of which exist here.
        /// </summary>
        readonly List<CompoundStructureLayer> layers;
        internal CompoundStructure(IEnumerable<CompoundStructureLayer> layers) { this.layers = layers.Select((l, i) => l.Copy(i)).ToList(); }

        public int LayerCount => layers.Count;
        public IList<CompoundStructureLayer> GetLayers() => layers.Select(l => l.Copy(l.LayerId)).ToList();
        public double GetWidth() => layers.Sum(l => l.Width);
        public double GetLayerWidth(int layerIdx) => layers[layerIdx].Width;
        public ElementId GetMaterialId(int layerIdx) => layers[layerIdx].MaterialId;
    }

    // A type's layers set its Width (wall) or Default Thickness (floor) parameter, read-only as in Revit; a type
    // without layers has one structure layer as thick as that parameter. Curtain and stacked walls have none.
    public partial class HostObjAttributes
    {
        internal readonly List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();

        BuiltInParameter ThicknessParameter => this is WallType ? BuiltInParameter.WALL_ATTR_WIDTH_PARAM
            : this is FloorType ? BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM : BuiltInParameter.INVALID;

        internal double Thickness => layers.Count > 0 ? layers.Sum(l => l.Width) : get_Parameter(ThicknessParameter)?.AsDouble() ?? 0;

        /// <summary>
        /// Revit's HostObjAttributes also has SetCompoundStructure, which this stub lacks, so the
        /// returned structure cannot be written back to the type.
        /// </summary>
        public CompoundStructure GetCompoundStructure()
        {
            if (this is WallType w && w.Kind != WallKind.Basic) return null;
            if (layers.Count > 0) return new CompoundStructure(layers);
            double t = Thickness;
            return t > 0 ? new CompoundStructure(new[] { new CompoundStructureLayer(t, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId) }) : null;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (layers.Count > 0)
                x.Add(new XElement("Layers", layers.Select(l => new XElement("Layer", new XAttribute("function", l.Function),
                    new XAttribute("width", l.Width.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("material", l.MaterialId.IntegerValue)))));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            foreach (var lx in x.Element("Layers")?.Elements("Layer") ?? Enumerable.Empty<XElement>())
                layers.Add(new CompoundStructureLayer((double)lx.Attribute("width"),
                    (MaterialFunctionAssignment)Enum.Parse(typeof(MaterialFunctionAssignment), (string)lx.Attribute("function") ?? "Structure"),
                    new ElementId((int?)lx.Attribute("material") ?? -1)) { LayerId = layers.Count });
            if (layers.Count == 0 || ThicknessParameter == BuiltInParameter.INVALID) return;
            var p = AddBuiltIn(ThicknessParameter, this is WallType ? "Width" : "Default Thickness", StorageType.Double);
            p.value = layers.Sum(l => l.Width);
            p.IsReadOnly = true;
        }

        internal override void MapIds(Func<ElementId, ElementId> map)
        {
            base.MapIds(map);
            foreach (var l in layers) l.MaterialId = map(l.MaterialId);
        }
    }

    public partial class Wall
    {
        StructuralWallUsage usage;

        public StructuralWallUsage StructuralUsage
        {
            get => usage;
            set { Document?.CheckModifiable(); usage = value; }
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralWallUsage { NonBearing = 0, Bearing = 1, Shear = 2, Combined = 3 }
}
