// Stand-in for the Revit API (AssemblyInstance, AssemblyType): an assembly of model elements, of the category that
// names it, with a type of its own, first named "Assembly N"; a type name is unique among the assembly types.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class AssemblyType : ElementType
    {
    }

    public partial class AssemblyInstance : Element
    {
        /// <summary>
        /// Create fills this list, and nothing public here changes it afterwards. Revit's
        /// AssemblyInstance can change its members through AddMemberIds, RemoveMemberIds and
        /// SetMemberIds, which this stub lacks.
        /// </summary>
        readonly List<ElementId> memberIds = new List<ElementId>();

        public ElementId NamingCategoryId => Category?.Id ?? ElementId.InvalidElementId;

        /// <summary>True when the category is the one of a member, as Revit asks of the naming category.</summary>
        public static bool IsValidNamingCategory(Document document, ElementId namingCategory, ICollection<ElementId> assemblyMemberIds) =>
            namingCategory != null && assemblyMemberIds != null &&
            assemblyMemberIds.Select(document.GetElement).Any(e => e?.Category != null && e.Category.Id == namingCategory);

        public static AssemblyInstance Create(Document document, ICollection<ElementId> assemblyMemberIds, ElementId namingCategoryId)
        {
            document.CheckModifiable();
            if (assemblyMemberIds == null || assemblyMemberIds.Count == 0)
                throw new Autodesk.Revit.Exceptions.ArgumentException("There are no elements to assemble.");
            if (assemblyMemberIds.Any(id => document.GetElement(id) == null || document.GetElement(id) is ElementType))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An element can't be a member of an assembly.");
            if (!IsValidNamingCategory(document, namingCategoryId, assemblyMemberIds))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The naming category is not the category of a member.");
            var category = (BuiltInCategory)namingCategoryId.IntegerValue;
            var names = new HashSet<string>(document.elements.Values.OfType<AssemblyType>().Select(t => t.Name));
            int n = 1;
            while (names.Contains("Assembly " + n)) n++;
            var type = document.Add(new AssemblyType { categoryId = category });
            type.Name = "Assembly " + n;
            var instance = document.Add(new AssemblyInstance { categoryId = category, typeId = type.Id });
            instance.memberIds.AddRange(assemblyMemberIds.Distinct());
            return instance;
        }

        public ICollection<ElementId> GetMemberIds() => memberIds.Where(id => Document.GetElement(id) != null).ToList();

        /// <summary>The name of the assembly's type; a name that another assembly type has is refused.</summary>
        public string AssemblyTypeName
        {
            get => Document.GetElement(GetTypeId())?.Name ?? "";
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The name is empty.");
                if (Document.elements.Values.OfType<AssemblyType>().Any(t => t.Id != GetTypeId() && t.Name == value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + value + " is already in use.");
                Document.GetElement(GetTypeId()).Name = value;
            }
        }

        public override string Name
        {
            get => AssemblyTypeName;
            set => AssemblyTypeName = value;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("members", string.Join(",", memberIds.Select(id => id.IntegerValue.ToString(CultureInfo.InvariantCulture))));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            memberIds.AddRange(((string)x.Attribute("members") ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => new ElementId(int.Parse(s, CultureInfo.InvariantCulture))));
        }
    }
}
