// Part of the Revit API stand-in: project and shared parameters bound to categories (BindingMap,
// InstanceBinding, TypeBinding, CategorySet). Binding a definition gives the elements of those categories
// (or their types) the parameter.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Revit's CategorySet also has Erase, Clear and forward and reverse iterators. This stub has
    /// none of them, so a category stays in the set once it has been inserted.
    /// </summary>
    public class CategorySet : IEnumerable
    {
        internal readonly List<Category> items = new List<Category>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Category category) { if (Contains(category)) return false; items.Add(category); return true; }
        public bool Contains(Category category) => items.Any(c => c.Id == category.Id);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(null) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding() : base(null) { }
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<KeyValuePair<Definition, Binding>> items;
        int index = -1;
        internal DefinitionBindingMapIterator(IEnumerable<KeyValuePair<Definition, Binding>> items) { this.items = items.ToList(); }
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public Definition Key => items[index].Key;
        public object Current => items[index].Value;
    }

    public partial class BindingMap
    {
        readonly Document document;
        /// <summary>
        /// This stub only adds a binding with Insert or replaces one with ReInsert. Revit's
        /// BindingMap also has Remove and Clear, which this stub lacks.
        /// </summary>
        internal readonly List<KeyValuePair<Definition, Binding>> items = new List<KeyValuePair<Definition, Binding>>();
        internal BindingMap(Document document) { this.document = document; }

        public int Size => items.Count;
        public bool Contains(Definition key) => items.Any(i => i.Key.Name == key.Name);
        public Binding get_Item(Definition key) => items.FirstOrDefault(i => i.Key.Name == key.Name).Value;
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(items);

        public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.PG_DATA);

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (Contains(key))
                return false;
            document.CheckModifiable();
            key.ParameterGroup = parameterGroup;
            items.Add(new KeyValuePair<Definition, Binding>(key, item));
            Apply(key, item);
            return true;
        }

        public bool ReInsert(Definition key, Binding item)
        {
            document.CheckModifiable();
            items.RemoveAll(i => i.Key.Name == key.Name);
            items.Add(new KeyValuePair<Definition, Binding>(key, item));
            Apply(key, item);
            return true;
        }

        /// <summary>Gives the bound elements (or, for a type binding, their types) the parameter.</summary>
        internal void Apply(Definition key, Binding item)
        {
            var binding = (ElementBinding)item;
            var ids = new HashSet<int>(binding.Categories.items.Select(c => c.Id.IntegerValue));
            foreach (var e in document.elements.Values.Where(e => ids.Contains((int)e.categoryId) && (e is ElementType) == (binding is TypeBinding)))
                if (e.LookupParameter(key.Name) == null)
                    e.AddParameter(key, FamilyManager.StorageOf(key.ParameterType));
        }

        internal XElement Save() => new XElement("Bindings", items.Select(i => new XElement("Binding",
            new XAttribute("name", i.Key.Name), new XAttribute("type", i.Key.ParameterType), new XAttribute("group", i.Key.ParameterGroup),
            new XAttribute("instance", i.Value is InstanceBinding), (i.Key as ExternalDefinition)?.GUID is System.Guid g ? new XAttribute("guid", g) : null,
            ((ElementBinding)i.Value).Categories.items.Select(c => new XElement("Category", new XAttribute("id", c.Id.IntegerValue))))));

        internal void Load(XElement x)
        {
            items.Clear();
            foreach (var bx in x?.Elements("Binding") ?? Enumerable.Empty<XElement>())
            {
                var name = (string)bx.Attribute("name");
                var type = (ParameterType)System.Enum.Parse(typeof(ParameterType), (string)bx.Attribute("type"));
                Definition def = bx.Attribute("guid") != null
                    ? new ExternalDefinition(name, type, System.Guid.Parse((string)bx.Attribute("guid")), null)
                    : (Definition)new InternalDefinition(name, BuiltInParameter.INVALID) { ParameterType = type };
                def.ParameterGroup = (BuiltInParameterGroup)System.Enum.Parse(typeof(BuiltInParameterGroup), (string)bx.Attribute("group"));
                var cats = new CategorySet();
                foreach (var cx in bx.Elements("Category")) cats.Insert(Category.Get((BuiltInCategory)(int)cx.Attribute("id")));
                items.Add(new KeyValuePair<Definition, Binding>(def, (bool)bx.Attribute("instance") ? (Binding)new InstanceBinding(cats) : new TypeBinding(cats)));
            }
        }
    }

    public partial class Document
    {
        BindingMap bindings;
        public BindingMap ParameterBindings => bindings ?? (bindings = new BindingMap(this));
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
    }
}
