// Stand-in for the Revit API (Family, FamilySymbol, FamilyInstance, FamilyManager, FamilyParameter,
// FamilyType): a loaded family keeps its family document, and each family type becomes a symbol.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Family : Element
    {
        internal XElement content;
        internal string name;

        public override string Name { get => name ?? base.Name; set { base.Name = value; name = value; } }
        public Category FamilyCategory => categoryId == BuiltInCategory.INVALID ? null : Category.Get(categoryId);
        public ISet<ElementId> GetFamilySymbolIds() =>
            new SortedSet<ElementId>(Document.elements.Values.OfType<FamilySymbol>().Where(s => s.familyId == Id).Select(s => s.Id));

        /// <summary>Takes the family document in, with one symbol per family type.</summary>
        internal void Reload(Document source, bool overwriteParameterValues)
        {
            content = ModelXml.ToXml(source);
            categoryId = source.familyCategory;
            var fm = source.FamilyManager;
            var types = fm.types.Count > 0 ? fm.types : new List<FamilyType> { new FamilyType(fm, Name) };
            foreach (var type in types)
            {
                // A family's unnamed default type loads as a symbol named after the family.
                string symbolName = string.IsNullOrWhiteSpace(type.Name) ? Name : type.Name;
                var symbol = Document.elements.Values.OfType<FamilySymbol>().FirstOrDefault(s => s.familyId == Id && s.Name == symbolName);
                bool isNew = symbol == null;
                if (isNew)
                {
                    symbol = Document.Add(new FamilySymbol { familyId = Id, categoryId = categoryId });
                    symbol.Name = symbolName;
                }
                foreach (var fp in fm.parameters.Where(p => !p.IsInstance))
                {
                    var p = symbol.LookupParameter(fp.Definition.Name) ?? symbol.AddParameter(fp.Definition, fp.StorageType);
                    if (isNew || overwriteParameterValues)
                        p.value = type.Get(fp);
                }
            }
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            if (content != null) x.Add(new XElement("FamilyDocument", content));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            content = x.Element("FamilyDocument")?.Elements().FirstOrDefault();
        }
    }

    public class FamilySymbol : ElementType
    {
        internal ElementId familyId = ElementId.InvalidElementId;
        public Family Family => Document.GetElement(familyId) as Family;
        public override string FamilyName => Family?.Name;
        /// <summary>
        /// IsActive starts true and nothing in this stub sets it false, unlike Revit, where a
        /// symbol that has been loaded but not placed stays inactive until Activate is called.
        /// </summary>
        public bool IsActive { get; private set; } = true;
        public void Activate() { IsActive = true; }

        internal override void Save(XElement x) { base.Save(x); x.SetAttributeValue("family", familyId.IntegerValue); }
        internal override void Load(XElement x) { base.Load(x); familyId = new ElementId((int)x.Attribute("family")); }
    }

    public partial class FamilyInstance : Instance
    {
        public FamilySymbol Symbol => Document.GetElement(GetTypeId()) as FamilySymbol;

        internal static FamilyInstance Place(Document doc, FamilySymbol symbol, XYZ point)
        {
            var instance = doc.Add(new FamilyInstance { categoryId = symbol.categoryId, typeId = symbol.Id });
            instance.Name = symbol.Name;
            instance.Location = new LocationPoint(point, 0);
            if (symbol.Family?.content == null) { doc.ParameterBindings.ApplyTo(instance); return instance; }
            var familyDoc = ModelXml.FromXml(new XElement(symbol.Family.content), null, symbol.FamilyName);
            var type = familyDoc.FamilyManager.types.FirstOrDefault(t => t.Name == symbol.Name) ?? familyDoc.FamilyManager.types.FirstOrDefault(t => string.IsNullOrWhiteSpace(t.Name));
            foreach (var fp in familyDoc.FamilyManager.parameters.Where(p => p.IsInstance))
                instance.AddParameter(fp.Definition, fp.StorageType, type?.Get(fp));
            doc.ParameterBindings.ApplyTo(instance);
            return instance;
        }
    }

    public class FamilyParameter
    {
        internal FamilyParameter(Definition definition, StorageType storageType, bool isInstance)
        {
            Definition = definition;
            StorageType = storageType;
            IsInstance = isInstance;
        }

        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsInstance { get; }
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? Guid.Empty;
        internal readonly List<Parameter> associated = new List<Parameter>();
        public ParameterSet AssociatedParameters => new ParameterSet(associated);
        public string Formula { get; internal set; }
        public bool IsDeterminedByFormula => !string.IsNullOrEmpty(Formula);
        public DisplayUnitType DisplayUnitType => StorageType == StorageType.Double && Definition.DisplayUnits != DisplayUnitType.DUT_UNDEFINED
            ? Definition.DisplayUnits : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no display unit.");
    }

    public class FamilyParameterSet : IEnumerable<FamilyParameter>
    {
        readonly List<FamilyParameter> items;
        internal FamilyParameterSet(IEnumerable<FamilyParameter> parameters) { items = parameters.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator<FamilyParameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class FamilyType
    {
        readonly FamilyManager manager;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal FamilyType(FamilyManager manager, string name) { this.manager = manager; Name = name; }

        public string Name { get; internal set; }
        internal object Get(FamilyParameter fp) => values.TryGetValue(fp.Definition.Name, out var v) ? v : null;
        public bool HasValue(FamilyParameter fp) => Get(fp) != null;
        public double? AsDouble(FamilyParameter fp) => Get(fp) is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter fp) => Get(fp) is int i ? i : (int?)null;
        public string AsString(FamilyParameter fp) => Get(fp) as string;
        public ElementId AsElementId(FamilyParameter fp) => Get(fp) as ElementId;
    }

    public class FamilyTypeSet : IEnumerable<FamilyType>
    {
        readonly List<FamilyType> items;
        internal FamilyTypeSet(IEnumerable<FamilyType> types) { items = types.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator<FamilyType> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class FamilyManager
    {
        readonly Document document;
        internal readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        internal readonly List<FamilyType> types = new List<FamilyType>();
        internal FamilyHostingBehavior hosting;
        FamilyType current;

        internal FamilyManager(Document document) { this.document = document; }

        public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);
        public IList<FamilyParameter> GetParameters() => parameters.ToList();
        public FamilyTypeSet Types => new FamilyTypeSet(types);
        public FamilyType CurrentType { get => current ?? types.FirstOrDefault(); set => current = value; }
        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition.Name == definition.Name);

        internal static StorageType StorageOf(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Text: case ParameterType.URL: return StorageType.String;
                case ParameterType.Integer: case ParameterType.YesNo: return StorageType.Integer;
                case ParameterType.Material: case ParameterType.FamilyType: return StorageType.ElementId;
                default: return StorageType.Double;
            }
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance) =>
            Add(familyDefinition, parameterGroup, isInstance);

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance) =>
            Add(new InternalDefinition(parameterName, BuiltInParameter.INVALID) { ParameterType = parameterType }, parameterGroup, isInstance);

        internal FamilyParameter Add(Definition definition, BuiltInParameterGroup group, bool isInstance)
        {
            document.CheckModifiable();
            if (get_Parameter(definition.Name) != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A parameter named " + definition.Name + " already exists.");
            definition.ParameterGroup = group;
            var fp = new FamilyParameter(definition, StorageOf(definition.ParameterType), isInstance);
            parameters.Add(fp);
            return fp;
        }

        public FamilyType NewType(string typeName)
        {
            document.CheckModifiable();
            if (types.Any(t => t.Name == typeName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The type name is in use.");
            var type = new FamilyType(this, typeName);
            if (CurrentType != null)
                foreach (var kv in CurrentType.values) type.values[kv.Key] = kv.Value;
            types.Add(type);
            current = type;
            return type;
        }

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, value);
        // A number parameter takes a whole number too, as Parameter.Set(int) does.
        public void Set(FamilyParameter familyParameter, int value)
        {
            if (familyParameter.StorageType == StorageType.Double) SetValue(familyParameter, StorageType.Double, (double)value);
            else SetValue(familyParameter, StorageType.Integer, value);
        }
        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, value);
        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, StorageType.ElementId, value);

        /// <summary>
        /// This stub stores the value even when the parameter has a Formula, unlike Revit, whose
        /// FamilyManager.Set throws for a parameter that is determined by a formula.
        /// </summary>
        void SetValue(FamilyParameter fp, StorageType type, object value)
        {
            document.CheckModifiable();
            if (fp.StorageType != type)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The value does not fit the parameter's storage type " + fp.StorageType + ".");
            if (CurrentType == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("There is no current type.");
            CurrentType.values[fp.Definition.Name] = value;
            foreach (var p in fp.associated)
                p.value = value;
            Recalculate(CurrentType);
        }

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            document.CheckModifiable();
            foreach (var fp in parameters) fp.associated.Remove(elementParameter);
            if (familyParameter == null)
                return;
            if (elementParameter.StorageType != familyParameter.StorageType)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The parameters have different storage types.");
            familyParameter.associated.Add(elementParameter);
            var v = CurrentType?.Get(familyParameter);
            if (v != null) elementParameter.value = v;
        }

        public FamilyParameter GetAssociatedFamilyParameter(Parameter elementParameter) =>
            parameters.FirstOrDefault(fp => fp.associated.Contains(elementParameter));

        internal XElement Save()
        {
            var x = new XElement("FamilyManager");
            if (hosting != FamilyHostingBehavior.None) x.SetAttributeValue("hosting", hosting);
            foreach (var fp in parameters)
            {
                var px = new XElement("FamilyParameter", new XAttribute("name", fp.Definition.Name), new XAttribute("type", fp.Definition.ParameterType),
                    new XAttribute("group", fp.Definition.ParameterGroup), new XAttribute("instance", fp.IsInstance));
                if (fp.IsShared) px.SetAttributeValue("guid", fp.GUID);
                if (fp.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID) px.SetAttributeValue("bip", d.BuiltInParameter);
                if (fp.IsDeterminedByFormula) px.SetAttributeValue("formula", fp.Formula);
                foreach (var p in fp.associated)
                    px.Add(new XElement("Associated", new XAttribute("element", p.Element.Id.IntegerValue), new XAttribute("parameter", p.Definition.Name)));
                x.Add(px);
            }
            foreach (var t in types)
                x.Add(new XElement("FamilyType", new XAttribute("name", t.Name), new XAttribute("current", t == CurrentType),
                    t.values.Where(kv => kv.Value != null).Select(kv => new XElement("Value", new XAttribute("name", kv.Key), ModelXml.WriteValue(kv.Value)))));
            return x;
        }

        internal void Load(XElement x)
        {
            hosting = (FamilyHostingBehavior)Enum.Parse(typeof(FamilyHostingBehavior), (string)x.Attribute("hosting") ?? "None");
            foreach (var px in x.Elements("FamilyParameter"))
            {
                var name = (string)px.Attribute("name");
                var type = (ParameterType)Enum.Parse(typeof(ParameterType), (string)px.Attribute("type"));
                Definition def = px.Attribute("guid") != null
                    ? new ExternalDefinition(name, type, Guid.Parse((string)px.Attribute("guid")), null)
                    : (Definition)new InternalDefinition(name, px.Attribute("bip") != null
                        ? (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), (string)px.Attribute("bip")) : BuiltInParameter.INVALID) { ParameterType = type };
                def.ParameterGroup = (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), (string)px.Attribute("group") ?? "INVALID");
                var fp = new FamilyParameter(def, StorageOf(type), (bool?)px.Attribute("instance") ?? false) { Formula = (string)px.Attribute("formula") };
                foreach (var a in px.Elements("Associated"))
                {
                    var p = document.GetElement(new ElementId((int)a.Attribute("element")))?.LookupParameter((string)a.Attribute("parameter"));
                    if (p != null) fp.associated.Add(p);
                }
                parameters.Add(fp);
            }
            foreach (var tx in x.Elements("FamilyType"))
            {
                var t = new FamilyType(this, (string)tx.Attribute("name"));
                foreach (var vx in tx.Elements("Value"))
                {
                    var fp = get_Parameter((string)vx.Attribute("name"));
                    if (fp != null) t.values[fp.Definition.Name] = ModelXml.ReadValue(vx, fp.StorageType);
                }
                types.Add(t);
                if ((bool?)tx.Attribute("current") == true) current = t;
            }
        }
    }
}
