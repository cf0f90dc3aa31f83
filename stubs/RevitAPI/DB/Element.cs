// Stand-in for the Revit API (Element, ElementType, Category, Location): elements of the in-memory
// document, each with an id, a category, a type, parameters and a location.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal BuiltInCategory categoryId = BuiltInCategory.INVALID;
        string name = "";

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        // A family has no category of its own, as in Revit; its FamilyCategory is the one of its instances.
        public Category Category => categoryId == BuiltInCategory.INVALID || this is Family ? null : Category.Get(categoryId);
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        Location location;

        public Location Location
        {
            get => location;
            internal set { location = value; if (value != null) value.owner = this; }
        }
        internal ElementId typeId = ElementId.InvalidElementId;

        public virtual string Name
        {
            get => name;
            set { Document?.CheckModifiable(); name = value; }
        }

        public ElementId GetTypeId() => typeId;
        public ParameterSet Parameters => new ParameterSet(parameters);
        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId);
        public Parameter get_Parameter(Guid guid) =>
            parameters.FirstOrDefault(p => p.Definition is ExternalDefinition d && d.GUID == guid);
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();

        /// <summary>Adds a parameter the way Revit's element kinds carry them; not part of Revit's API.</summary>
        internal Parameter AddParameter(Definition definition, StorageType storageType, object value = null)
        {
            var p = new Parameter(this, definition, storageType) { value = value };
            parameters.Add(p);
            return p;
        }

        internal Parameter AddBuiltIn(BuiltInParameter bip, string name, StorageType storageType, object value = null) =>
            get_Parameter(bip) ?? AddParameter(new InternalDefinition(name, bip), storageType, value);

        internal virtual void Save(XElement x)
        {
            x.SetAttributeValue("id", Id.IntegerValue);
            x.SetAttributeValue("class", GetType().Name);
            if (categoryId != BuiltInCategory.INVALID) x.SetAttributeValue("category", categoryId);
            x.SetAttributeValue("name", name);
            if (typeId != ElementId.InvalidElementId) x.SetAttributeValue("type", typeId.IntegerValue);
            if (LevelId != ElementId.InvalidElementId) x.SetAttributeValue("level", LevelId.IntegerValue);
            Location?.Save(x);
            foreach (var p in parameters.Where(p => p.computed == null))
                x.Add(ModelXml.SaveParameter(p));
            SaveModel(x);
        }

        internal virtual void Load(XElement x)
        {
            Id = new ElementId((int)x.Attribute("id"));
            if (x.Attribute("category") != null) categoryId = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)x.Attribute("category"));
            name = (string)x.Attribute("name") ?? "";
            typeId = new ElementId((int?)x.Attribute("type") ?? -1);
            LevelId = new ElementId((int?)x.Attribute("level") ?? -1);
            Location = Location.Read(x);
            foreach (var px in x.Elements("Param"))
                parameters.Add(ModelXml.LoadParameter(this, px));
            LoadModel(x);
        }
    }

    // A system type's family name (such as "Basic Wall") is given in the model file; a family type's is its family's.
    public class ElementType : Element
    {
        string familyName = "";

        public virtual string FamilyName => familyName;

        /// <summary>A copy of the type, with its parameters, under a new name; the name must be free in the type's family.</summary>
        public virtual ElementType Duplicate(string name)
        {
            if (Document.elements.Values.OfType<ElementType>().Any(t => t != this && t.GetType() == GetType() && t.FamilyName == FamilyName && t.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + name + " is already in use.");
            var x = new XElement("Element");
            Save(x);
            var copy = (ElementType)Activator.CreateInstance(GetType(), true);
            copy.Document = Document;
            copy.Load(x);
            Document.Add(copy).Name = name;
            return copy;
        }

        internal override void Save(XElement x) { base.Save(x); if (familyName != "") x.SetAttributeValue("familyName", familyName); }
        internal override void Load(XElement x) { base.Load(x); familyName = (string)x.Attribute("familyName") ?? ""; }
    }

    public class Category
    {
        static readonly Dictionary<BuiltInCategory, string> names = new Dictionary<BuiltInCategory, string>
        {
            { BuiltInCategory.OST_GenericModel, "Generic Models" },
            { BuiltInCategory.OST_MechanicalEquipment, "Mechanical Equipment" },
            { BuiltInCategory.OST_ImportObjectStyles, "Imports in Families" },
            { BuiltInCategory.OST_CLines, "Reference Planes" },
            { BuiltInCategory.OST_ConnectorElem, "Connector Elements" },
        };

        Category(BuiltInCategory id) { Id = new ElementId(id); Name = names.TryGetValue(id, out var n) ? n : id.ToString().Replace("OST_", ""); }

        public ElementId Id { get; }
        public string Name { get; }
        public static Category Get(BuiltInCategory id) => new Category(id);
        public override bool Equals(object obj) => obj is Category c && c.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();

        // Project parameters bind to every category but imports, reference planes and family connectors.
        public CategoryType CategoryType =>
            new[] { BuiltInCategory.OST_Levels, BuiltInCategory.OST_Grids, BuiltInCategory.OST_TextNotes }.Any(c => Id.IntegerValue == (int)c)
                ? CategoryType.Annotation : CategoryType.Model;

        public bool AllowsBoundParameters =>
            !new[] { BuiltInCategory.OST_ImportObjectStyles, BuiltInCategory.OST_CLines, BuiltInCategory.OST_ConnectorElem }.Any(c => Id.IntegerValue == (int)c);

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => new Category(categoryId);
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }

    public class Categories
    {
        // The callers use both get_Item and the indexer, so the indexer has another metadata name.
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[BuiltInCategory categoryId] => Category.Get(categoryId);
        public Category get_Item(BuiltInCategory categoryId) => Category.Get(categoryId);
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public abstract class Location
    {
        internal Element owner;

        internal abstract void Save(XElement x);

        internal static Location Read(XElement x)
        {
            var p = x.Element("Point");
            if (p != null)
                return new LocationPoint(ModelXml.ReadXYZ(p), (double?)p.Attribute("rotation") ?? 0);
            var c = x.Element("Curve");
            return c != null ? new LocationCurve(ModelXml.ReadCurve(c)) : null;
        }

        // Moves the point or the curve by the translation; needs an open transaction.
        public bool Move(XYZ translation)
        {
            if (translation == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("translation");
            var move = Transform.CreateTranslation(translation);
            if (this is LocationPoint point) point.Point = move.OfPoint(point.Point);
            else if (this is LocationCurve curve) curve.Curve = curve.Curve.CreateTransformed(move);
            return true;
        }
    }

    public class LocationPoint : Location
    {
        XYZ point;
        internal LocationPoint(XYZ point, double rotation) { this.point = point; Rotation = rotation; }

        public XYZ Point
        {
            get => point;
            set { owner?.Document?.CheckModifiable(); point = value; }
        }
        public double Rotation { get; internal set; }

        internal override void Save(XElement x)
        {
            var p = ModelXml.WriteXYZ("Point", Point);
            p.SetAttributeValue("rotation", Rotation.ToString("R", CultureInfo.InvariantCulture));
            x.Add(p);
        }
    }

    public class LocationCurve : Location
    {
        Curve curve;
        internal LocationCurve(Curve curve) { this.curve = curve; }

        public Curve Curve
        {
            get => curve;
            set { owner?.Document?.CheckModifiable(); curve = value; }
        }
        internal override void Save(XElement x) => x.Add(ModelXml.WriteCurve(Curve));

        // The walls joined at the end (0 or 1) of a wall's location line (DB/Model/WallJoins.cs).
        public ElementArray get_ElementsAtJoin(int end) => WallUtils.ElementsAtJoin(this, end);
    }
}
