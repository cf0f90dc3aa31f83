// Stand-in for the Revit API (ExtensibleStorage: Schema, SchemaBuilder, FieldBuilder, Field, Entity, AccessLevel,
// ContainerType; DataStorage; Element.GetEntity/SetEntity/DeleteEntity/GetEntitySchemaGuids): entities kept on
// elements in the model XML, each with its schema's definition, which registers the schema when read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class DataStorage : Element
    {
        public static DataStorage Create(Document document) =>
            (document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document")).Add(new DataStorage());
    }

    public partial class Element
    {
        internal readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        // An entity that is not valid when the element has none of the schema.
        public Entity GetEntity(Schema schema) =>
            entities.TryGetValue((schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema")).GUID, out var e) ? e.Copy() : new Entity();

        /// <summary>
        /// Neither SetEntity nor GetEntity checks the schema's read or write access level here;
        /// Revit refuses vendor- or application-level schemas to other add-ins.
        /// </summary>
        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid()) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            Document?.CheckModifiable();
            entities[entity.SchemaGUID] = entity.Copy();
        }

        public bool DeleteEntity(Schema schema)
        {
            if (schema == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema");
            Document?.CheckModifiable();
            return entities.Remove(schema.GUID);
        }

        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();

        // Element data that the element kinds add to the model XML after the parameters.
        internal virtual void SaveModel(XElement x) { foreach (var e in entities.Values) x.Add(e.Save()); }

        internal virtual void LoadModel(XElement x)
        {
            foreach (var ex in x.Elements("Entity"))
            {
                var e = Entity.Load(ex);
                entities[e.SchemaGUID] = e;
            }
        }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }
    public enum ContainerType { Simple = 0, Array = 1, Map = 2 }

    public class Field
    {
        internal Field(string name, ContainerType container, Type valueType, Type keyType, UnitType unitType, string documentation)
        {
            FieldName = name; ContainerType = container; ValueType = valueType; KeyType = keyType; UnitType = unitType; Documentation = documentation;
        }

        public string FieldName { get; }
        public ContainerType ContainerType { get; }
        public Type ValueType { get; }
        public Type KeyType { get; }
        public UnitType UnitType { get; }
        public string Documentation { get; }
        public Schema Schema { get; internal set; }

        // The type of Get and Set: the value type, IList<value> or IDictionary<key, value>.
        internal Type AccessType => ContainerType == ContainerType.Simple ? ValueType
            : ContainerType == ContainerType.Array ? typeof(IList<>).MakeGenericType(ValueType) : typeof(IDictionary<,>).MakeGenericType(KeyType, ValueType);

        internal bool HasUnits => (ValueType == typeof(double) || ValueType == typeof(float) || ValueType == typeof(XYZ) || ValueType == typeof(UV))
            && UnitType != UnitType.UT_Undefined && UnitType != UnitType.UT_Number && UnitType != UnitType.UT_Custom;
    }

    public class FieldBuilder
    {
        internal readonly string name;
        internal readonly ContainerType container;
        internal readonly Type valueType, keyType;
        internal UnitType unitType = UnitType.UT_Undefined;
        internal string documentation = "";

        internal FieldBuilder(string name, ContainerType container, Type valueType, Type keyType)
        {
            this.name = name; this.container = container; this.valueType = valueType; this.keyType = keyType;
        }

        public FieldBuilder SetDocumentation(string documentation) { this.documentation = documentation ?? ""; return this; }
        public FieldBuilder SetUnitType(UnitType unitType) { this.unitType = unitType; return this; }
    }

    public class SchemaBuilder
    {
        readonly Guid guid;
        readonly List<FieldBuilder> fields = new List<FieldBuilder>();
        string name, vendor = "", documentation = "";
        AccessLevel read = AccessLevel.Public, write = AccessLevel.Public;

        public SchemaBuilder(Guid guid)
        {
            if (guid == Guid.Empty) throw new Autodesk.Revit.Exceptions.ArgumentException("The schema GUID must not be empty.");
            this.guid = guid;
        }

        public SchemaBuilder SetSchemaName(string schemaName) { name = Schema.CheckName(schemaName); return this; }
        public SchemaBuilder SetVendorId(string vendorId) { vendor = vendorId ?? ""; return this; }
        public SchemaBuilder SetDocumentation(string documentation) { this.documentation = documentation ?? ""; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) { read = readAccessLevel; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) { write = writeAccessLevel; return this; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Simple, fieldType, null);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Array, fieldType, null);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(fieldName, ContainerType.Map, valueType, keyType);

        FieldBuilder Add(string fieldName, ContainerType container, Type valueType, Type keyType)
        {
            Schema.CheckName(fieldName);
            if (fields.Any(f => f.name == fieldName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The schema already has a field " + fieldName + ".");
            if (valueType == null || !Schema.valueTypes.ContainsKey(valueType.Name) || Schema.valueTypes[valueType.Name] != valueType)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field type " + valueType + " is not supported.");
            if (container == ContainerType.Map && (keyType == null || !new[] { typeof(bool), typeof(short), typeof(int), typeof(ElementId), typeof(Guid), typeof(string) }.Contains(keyType)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The key type " + keyType + " is not supported.");
            var f = new FieldBuilder(fieldName, container, valueType, keyType);
            fields.Add(f);
            return f;
        }

        // A schema of the same GUID already known is returned when its fields are the same.
        public Schema Finish()
        {
            if (name == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema has no name.");
            if ((read == AccessLevel.Vendor || write == AccessLevel.Vendor) && vendor == "")
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with vendor access needs a vendor id.");
            var schema = new Schema(guid, name, vendor, documentation, read, write,
                fields.Select(f => new Field(f.name, f.container, f.valueType, f.keyType, f.unitType, f.documentation)));
            return Schema.Register(schema);
        }
    }

    // Schemas are known to the session, as in Revit: made by SchemaBuilder.Finish or read with a model.
    public class Schema
    {
        static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();
        /// <summary>
        /// Entity is not in this list, so subentity fields are rejected here, while Revit accepts
        /// Entity as a field type.
        /// </summary>
        internal static readonly Dictionary<string, Type> valueTypes = new[] { typeof(bool), typeof(short), typeof(int), typeof(float), typeof(double),
            typeof(string), typeof(Guid), typeof(ElementId), typeof(XYZ), typeof(UV) }.ToDictionary(t => t.Name);
        readonly List<Field> fields;

        internal Schema(Guid guid, string name, string vendor, string documentation, AccessLevel read, AccessLevel write, IEnumerable<Field> fields)
        {
            GUID = guid; SchemaName = name; VendorId = vendor; Documentation = documentation; ReadAccessLevel = read; WriteAccessLevel = write;
            this.fields = fields.ToList();
            foreach (var f in this.fields) f.Schema = this;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        public string VendorId { get; }
        public string Documentation { get; }
        public AccessLevel ReadAccessLevel { get; }
        public AccessLevel WriteAccessLevel { get; }
        public bool IsValidObject => true;

        public static Schema Lookup(Guid guid) => registry.TryGetValue(guid, out var s) ? s : null;
        public static IList<Schema> ListSchemas() => registry.Values.ToList();
        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);
        public IList<Field> ListFields() => fields.ToList();

        internal static Schema Register(Schema schema)
        {
            if (registry.TryGetValue(schema.GUID, out var known))
            {
                bool alike = known.fields.Count == schema.fields.Count && known.fields.All(f => schema.GetField(f.FieldName) is Field g
                    && g.ContainerType == f.ContainerType && g.ValueType == f.ValueType && g.KeyType == f.KeyType);
                return alike ? known : throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another schema with the GUID " + schema.GUID + " exists.");
            }
            return registry[schema.GUID] = schema;
        }

        // Letters, digits and underscores, starting with a letter.
        internal static string CheckName(string name)
        {
            if (string.IsNullOrEmpty(name) || !char.IsLetter(name[0]) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new Autodesk.Revit.Exceptions.ArgumentException("'" + name + "' is not an acceptable name.");
            return name;
        }
    }

    // Values are kept in Revit's internal units; Get and Set with a display unit convert fields that have units.
    public class Entity
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema"); }

        public Schema Schema { get; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValid() => Schema != null;

        public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(FieldOf(fieldName));
        public FieldType Get<FieldType>(string fieldName, DisplayUnitType unitType) => Get<FieldType>(FieldOf(fieldName), unitType);
        /// <summary>
        /// A field with units can be read and written here without a display unit; Revit requires
        /// the DisplayUnitType overloads for such fields.
        /// </summary>
        public FieldType Get<FieldType>(Field field) => (FieldType)Copy(Read(field, typeof(FieldType)));
        public FieldType Get<FieldType>(Field field, DisplayUnitType unitType) => (FieldType)Scale(Copy(Read(field, typeof(FieldType))), 1 / Factor(field, unitType));

        public void Set<FieldType>(string fieldName, FieldType value) => Set(FieldOf(fieldName), value);
        public void Set<FieldType>(string fieldName, FieldType value, DisplayUnitType unitType) => Set(FieldOf(fieldName), value, unitType);
        public void Set<FieldType>(Field field, FieldType value) => Write(field, typeof(FieldType), value);
        public void Set<FieldType>(Field field, FieldType value, DisplayUnitType unitType) => Write(field, typeof(FieldType), Scale(value, Factor(field, unitType)));

        Field FieldOf(string fieldName) => (Schema ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid."))
            .GetField(fieldName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field " + fieldName + ".");

        Field Check(Field field, Type type)
        {
            if (field == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("field");
            if (field.Schema != Schema) throw new Autodesk.Revit.Exceptions.ArgumentException("The field does not belong to the entity's schema.");
            if (type != field.AccessType) throw new Autodesk.Revit.Exceptions.ArgumentException("The field " + field.FieldName + " holds " + field.AccessType + ", not " + type + ".");
            return field;
        }

        object Read(Field field, Type type) => values.TryGetValue(Check(field, type).FieldName, out var v) ? v : Default(field);

        void Write(Field field, Type type, object value)
        {
            Check(field, type);
            if (value == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("value");
            values[field.FieldName] = Copy(value);
        }

        static double Factor(Field field, DisplayUnitType unitType) => field.HasUnits ? UnitUtils.ConvertToInternalUnits(1, unitType) : 1;

        static object Scale(object v, double f) =>
            f == 1 ? v : v is double d ? d * f : v is float s ? (float)(s * f) : v is XYZ p ? p * f : v is UV uv ? new UV(uv.U * f, uv.V * f)
            : v is IList<double> ds ? ds.Select(x => x * f).ToList() : v is IList<XYZ> ps ? (object)ps.Select(x => x * f).ToList() : v;

        static object Default(Field field)
        {
            if (field.ContainerType == ContainerType.Array) return Activator.CreateInstance(typeof(List<>).MakeGenericType(field.ValueType));
            if (field.ContainerType == ContainerType.Map) return Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
            return DefaultOf(field.ValueType);
        }

        static object DefaultOf(Type t) => t == typeof(string) ? "" : t == typeof(ElementId) ? ElementId.InvalidElementId : t == typeof(XYZ) ? XYZ.Zero
            : t == typeof(UV) ? new UV(0, 0) : Activator.CreateInstance(t);

        // Lists and maps are copied in and out, as Revit's values are.
        static object Copy(object v)
        {
            if (v is string || !(v is IEnumerable)) return v;
            var args = v.GetType().GetInterfaces().Concat(new[] { v.GetType() }).First(i => i.IsGenericType
                && (i.GetGenericTypeDefinition() == typeof(IDictionary<,>) || i.GetGenericTypeDefinition() == typeof(IList<>))).GetGenericArguments();
            return Activator.CreateInstance((args.Length == 2 ? typeof(Dictionary<,>) : typeof(List<>)).MakeGenericType(args), v);
        }

        internal Entity Copy()
        {
            var e = new Entity(Schema);
            foreach (var kv in values) e.values[kv.Key] = Copy(kv.Value);
            return e;
        }

        internal void MapIds(Func<ElementId, ElementId> map)
        {
            foreach (var key in values.Keys.ToList())
                if (values[key] is ElementId id) values[key] = map(id);
                else if (values[key] is List<ElementId> ids) values[key] = ids.Select(map).ToList();
        }

        // <Entity schema name vendor read write><Field name type [container key unit] value | <Item [key] value/>…/>…</Entity>
        internal XElement Save()
        {
            var x = new XElement("Entity", new XAttribute("schema", Schema.GUID), new XAttribute("name", Schema.SchemaName), new XAttribute("vendor", Schema.VendorId),
                new XAttribute("read", Schema.ReadAccessLevel), new XAttribute("write", Schema.WriteAccessLevel));
            foreach (var f in Schema.ListFields())
            {
                var fx = new XElement("Field", new XAttribute("name", f.FieldName), new XAttribute("type", f.ValueType.Name));
                if (f.ContainerType != ContainerType.Simple) fx.SetAttributeValue("container", f.ContainerType);
                if (f.KeyType != null) fx.SetAttributeValue("key", f.KeyType.Name);
                if (f.UnitType != UnitType.UT_Undefined) fx.SetAttributeValue("unit", f.UnitType);
                if (values.TryGetValue(f.FieldName, out var v))
                {
                    if (v is IDictionary map)
                        foreach (DictionaryEntry kv in map) fx.Add(new XElement("Item", new XAttribute("key", Text(kv.Key)), new XAttribute("value", Text(kv.Value))));
                    else if (v is IList list)
                        foreach (var item in list) fx.Add(new XElement("Item", new XAttribute("value", Text(item))));
                    else fx.SetAttributeValue("value", Text(v));
                }
                x.Add(fx);
            }
            return x;
        }

        internal static Entity Load(XElement x)
        {
            Type TypeOf(string name) => name == null ? null : Schema.valueTypes.TryGetValue(name, out var t) ? t
                : throw new System.IO.InvalidDataException("Unknown entity field type " + name + ".");
            var fields = x.Elements("Field").Select(fx => new Field((string)fx.Attribute("name"),
                (ContainerType)Enum.Parse(typeof(ContainerType), (string)fx.Attribute("container") ?? "Simple"), TypeOf((string)fx.Attribute("type")),
                TypeOf((string)fx.Attribute("key")), (UnitType)Enum.Parse(typeof(UnitType), (string)fx.Attribute("unit") ?? "UT_Undefined"), "")).ToList();
            var schema = Schema.Lookup(Guid.Parse((string)x.Attribute("schema"))) ?? Schema.Register(new Schema(Guid.Parse((string)x.Attribute("schema")),
                (string)x.Attribute("name"), (string)x.Attribute("vendor") ?? "", "",
                (AccessLevel)Enum.Parse(typeof(AccessLevel), (string)x.Attribute("read") ?? "Public"),
                (AccessLevel)Enum.Parse(typeof(AccessLevel), (string)x.Attribute("write") ?? "Public"), fields));
            var e = new Entity(schema);
            foreach (var fx in x.Elements("Field"))
            {
                var f = schema.GetField((string)fx.Attribute("name"));
                if (f == null) continue;
                if (f.ContainerType == ContainerType.Simple)
                {
                    if (fx.Attribute("value") != null) e.values[f.FieldName] = Parse((string)fx.Attribute("value"), f.ValueType);
                    continue;
                }
                var container = Default(f);
                foreach (var ix in fx.Elements("Item"))
                    if (container is IDictionary map) map[Parse((string)ix.Attribute("key"), f.KeyType)] = Parse((string)ix.Attribute("value"), f.ValueType);
                    else ((IList)container).Add(Parse((string)ix.Attribute("value"), f.ValueType));
                e.values[f.FieldName] = container;
            }
            return e;
        }

        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        static string Text(object v) =>
            v is double d ? d.ToString("R", C) : v is float f ? f.ToString("R", C) : v is ElementId id ? id.IntegerValue.ToString(C)
            : v is XYZ p ? string.Join(" ", new[] { p.X, p.Y, p.Z }.Select(c => c.ToString("R", C)))
            : v is UV uv ? uv.U.ToString("R", C) + " " + uv.V.ToString("R", C) : Convert.ToString(v, C);

        static object Parse(string s, Type t)
        {
            double[] Numbers() => s.Split(' ').Select(n => double.Parse(n, C)).ToArray();
            if (t == typeof(string)) return s;
            if (t == typeof(ElementId)) return new ElementId(int.Parse(s, C));
            if (t == typeof(Guid)) return Guid.Parse(s);
            if (t == typeof(XYZ)) { var n = Numbers(); return new XYZ(n[0], n[1], n[2]); }
            if (t == typeof(UV)) { var n = Numbers(); return new UV(n[0], n[1]); }
            return Convert.ChangeType(s, t, C);
        }
    }
}
