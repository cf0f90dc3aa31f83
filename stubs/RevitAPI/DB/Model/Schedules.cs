// Stand-in for the Revit API (TableView, ViewSchedule with CreateSchedule and IsValidCategoryForSchedule,
// ScheduleDefinition, SchedulableField, ScheduleField, ScheduleFieldId, ScheduleFieldType, ScheduleFilter,
// ScheduleFilterType): a schedule of one category keeps its fields and filters; the fields it can take are the
// parameters that the category's elements and their types carry in the model, and the count.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    public class TableView : View { }

    // Schedule names are unique among the document's schedules.
    public class ViewSchedule : TableView
    {
        internal ScheduleDefinition definition;

        internal ViewSchedule() { definition = new ScheduleDefinition(this, ElementId.InvalidElementId); }

        public ScheduleDefinition Definition => definition;

        public override string Name
        {
            get => base.Name;
            set
            {
                if (Document != null && Document.elements.Values.OfType<ViewSchedule>().Any(s => s != this && s.Name == value))
                    throw new ArgumentException("Name must be unique.");
                base.Name = value;
            }
        }

        // Categories whose elements a schedule can list; the invalid id stands for a multi-category schedule.
        public static bool IsValidCategoryForSchedule(ElementId categoryId)
        {
            if (categoryId == ElementId.InvalidElementId) return true;
            var category = (BuiltInCategory)categoryId.IntegerValue;
            return Enum.IsDefined(typeof(BuiltInCategory), category) && Category.Get(category).AllowsBoundParameters
                && !new[] { BuiltInCategory.OST_Views, BuiltInCategory.OST_Levels, BuiltInCategory.OST_Grids }.Contains(category);
        }

        // Named after the category ("Doors Schedule"), numbered when that name is taken.
        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (categoryId == null || !IsValidCategoryForSchedule(categoryId))
                throw new ArgumentException("The category cannot be scheduled.");
            var schedule = document.Add(new ViewSchedule());
            schedule.definition = new ScheduleDefinition(schedule, categoryId);
            string name = (categoryId == ElementId.InvalidElementId ? "Multi-Category" : Category.Get((BuiltInCategory)categoryId.IntegerValue).Name) + " Schedule";
            string free = name;
            for (int i = 2; document.elements.Values.OfType<ViewSchedule>().Any(s => s.Name == free); i++) free = name + " " + i;
            schedule.Name = free;
            return schedule;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            definition.Save(x);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            definition = ScheduleDefinition.Load(this, x);
        }
    }

    /// <summary>
    /// Only three of Revit's field types are offered. Revit's ScheduleFieldType also has others,
    /// such as Formula and Percentage.
    /// </summary>
    public enum ScheduleFieldType { Instance = 0, ElementType = 1, Count = 2 }

    /// <summary>
    /// Only two of Revit's filter types are offered. Revit's ScheduleFilterType also has
    /// comparisons such as GreaterThan and LessThan, and text tests such as Contains.
    /// </summary>
    public enum ScheduleFilterType { Equal = 2, NotEqual = 3 }

    public class ScheduleFieldId
    {
        public ScheduleFieldId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public override bool Equals(object obj) => obj is ScheduleFieldId f && f.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(ScheduleFieldId a, ScheduleFieldId b) => a?.IntegerValue == b?.IntegerValue;
        public static bool operator !=(ScheduleFieldId a, ScheduleFieldId b) => !(a == b);
    }

    public class SchedulableField
    {
        public SchedulableField(ScheduleFieldType fieldType, ElementId parameterId) { FieldType = fieldType; ParameterId = parameterId; }
        public ScheduleFieldType FieldType { get; }
        public ElementId ParameterId { get; }
    }

    public class ScheduleField
    {
        internal ScheduleDefinition definition;
        internal ScheduleField(ScheduleDefinition definition, ScheduleFieldId fieldId, ScheduleFieldType fieldType, ElementId parameterId, string heading)
        {
            this.definition = definition;
            FieldId = fieldId;
            FieldType = fieldType;
            ParameterId = parameterId;
            ColumnHeading = heading;
        }

        public ScheduleFieldId FieldId { get; }
        public ScheduleFieldType FieldType { get; }
        public ElementId ParameterId { get; }
        /// <summary>
        /// Setting the heading needs no open transaction here. That differs from IsHidden below and
        /// from Revit, which throws when a document is changed outside a transaction.
        /// </summary>
        public string ColumnHeading { get; set; }
        bool hidden;

        public bool IsHidden
        {
            get => hidden;
            set { definition.schedule.Document?.CheckModifiable(); hidden = value; }
        }

        internal void SetHidden(bool value) => hidden = value;
    }

    // The value is kept as given: text, a number in internal units, an integer or an element id.
    public class ScheduleFilter
    {
        readonly object value;

        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, string value) : this(fieldId, filterType, (object)(value ?? "")) { }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, double value) : this(fieldId, filterType, (object)value) { }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, int value) : this(fieldId, filterType, (object)value) { }
        public ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, ElementId value) : this(fieldId, filterType, (object)value) { }

        ScheduleFilter(ScheduleFieldId fieldId, ScheduleFilterType filterType, object value)
        {
            FieldId = fieldId ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("fieldId");
            FilterType = filterType;
            this.value = value;
        }

        public ScheduleFieldId FieldId { get; }
        public ScheduleFilterType FilterType { get; }
        public bool IsStringValue => value is string;
        public bool IsDoubleValue => value is double;
        public bool IsIntegerValue => value is int;
        public bool IsElementIdValue => value is ElementId;
        public string GetStringValue() => value as string ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter's value is not text.");
        public double GetDoubleValue() => value is double d ? d : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter's value is not a number.");
        public int GetIntegerValue() => value is int i ? i : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter's value is not an integer.");
        public ElementId GetElementIdValue() => value as ElementId ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The filter's value is not an element id.");

        internal object Value => value;
    }

    public class ScheduleDefinition
    {
        internal ViewSchedule schedule;
        readonly List<ScheduleField> fields = new List<ScheduleField>();
        readonly List<ScheduleFilter> filters = new List<ScheduleFilter>();
        int nextFieldId;

        internal ScheduleDefinition(ViewSchedule schedule, ElementId categoryId) { this.schedule = schedule; CategoryId = categoryId; }

        public ElementId CategoryId { get; private set; }

        Document Document => schedule.Document;

        // The instance parameters of the category's elements, the parameters of their types, and the count.
        public IList<SchedulableField> GetSchedulableFields()
        {
            // Fields come only from parameters that elements in the model actually carry. With no
            // element of the category this gives only Count, unlike Revit, which offers the
            // category's parameters whether or not any element has them.
            var elements = Document.elements.Values.Where(e => !(e is ElementType) && e.Category != null
                && (CategoryId == ElementId.InvalidElementId || e.Category.Id == CategoryId)).ToList();
            var result = new List<SchedulableField> { new SchedulableField(ScheduleFieldType.Count, ElementId.InvalidElementId) };
            void AddFrom(IEnumerable<Element> owners, ScheduleFieldType type)
            {
                foreach (var p in owners.SelectMany(e => e.parameters))
                    if (!result.Any(f => f.FieldType == type && f.ParameterId == p.Id))
                        result.Add(new SchedulableField(type, p.Id));
            }
            AddFrom(elements, ScheduleFieldType.Instance);
            AddFrom(elements.Select(e => Document.GetElement(e.GetTypeId())).Where(t => t != null).Distinct(), ScheduleFieldType.ElementType);
            return result;
        }

        public bool IsValidSchedulableField(SchedulableField schedulableField) =>
            schedulableField != null && GetSchedulableFields().Any(f => f.FieldType == schedulableField.FieldType && f.ParameterId == schedulableField.ParameterId);

        // The heading is the parameter's name.
        public ScheduleField AddField(SchedulableField schedulableField)
        {
            if (!IsValidSchedulableField(schedulableField))
                throw new ArgumentException("The field cannot be added to this schedule.");
            Document.CheckModifiable();
            string heading = schedulableField.FieldType == ScheduleFieldType.Count ? "Count"
                : Document.elements.Values.SelectMany(e => e.parameters).FirstOrDefault(p => p.Id == schedulableField.ParameterId)?.Definition.Name ?? "";
            var field = new ScheduleField(this, new ScheduleFieldId(nextFieldId++), schedulableField.FieldType, schedulableField.ParameterId, heading);
            fields.Add(field);
            return field;
        }

        public int GetFieldCount() => fields.Count;
        public ScheduleField GetField(int index) => index >= 0 && index < fields.Count ? fields[index] : throw new ArgumentException("The index is out of range.");
        public ScheduleField GetField(ScheduleFieldId fieldId) => fields.FirstOrDefault(f => f.FieldId == fieldId) ?? throw new ArgumentException("The field is not in the schedule.");
        public IList<ScheduleFieldId> GetFieldOrder() => fields.Select(f => f.FieldId).ToList();

        // The field's filters go with it, as in Revit.
        public void RemoveField(ScheduleFieldId fieldId)
        {
            var field = GetField(fieldId);
            Document.CheckModifiable();
            fields.Remove(field);
            filters.RemoveAll(f => f.FieldId == fieldId);
        }

        public void AddFilter(ScheduleFilter filter)
        {
            if (filter == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("filter");
            GetField(filter.FieldId);
            Document.CheckModifiable();
            filters.Add(filter);
        }

        public int GetFilterCount() => filters.Count;
        public ScheduleFilter GetFilter(int index) => index >= 0 && index < filters.Count ? filters[index] : throw new ArgumentException("The index is out of range.");

        public void ClearFilters()
        {
            Document.CheckModifiable();
            filters.Clear();
        }

        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        // <Schedule category><Field id type parameter heading [hidden]/>…<Filter field type storage value/>…</Schedule>
        internal void Save(XElement x)
        {
            var sx = new XElement("Schedule", new XAttribute("category", CategoryId.IntegerValue));
            foreach (var f in fields)
            {
                var fx = new XElement("Field", new XAttribute("id", f.FieldId.IntegerValue), new XAttribute("type", f.FieldType),
                    new XAttribute("parameter", f.ParameterId.IntegerValue), new XAttribute("heading", f.ColumnHeading ?? ""));
                if (f.IsHidden) fx.SetAttributeValue("hidden", true);
                sx.Add(fx);
            }
            foreach (var f in filters)
                sx.Add(new XElement("Filter", new XAttribute("field", f.FieldId.IntegerValue), new XAttribute("type", f.FilterType),
                    new XAttribute("storage", f.Value.GetType().Name), ModelXml.WriteValue(f.Value)));
            x.Add(sx);
        }

        internal static ScheduleDefinition Load(ViewSchedule schedule, XElement x)
        {
            var sx = x.Element("Schedule");
            var d = new ScheduleDefinition(schedule, new ElementId((int?)sx?.Attribute("category") ?? -1));
            if (sx == null) return d;
            foreach (var fx in sx.Elements("Field"))
            {
                var f = new ScheduleField(d, new ScheduleFieldId((int)fx.Attribute("id")), (ScheduleFieldType)Enum.Parse(typeof(ScheduleFieldType), (string)fx.Attribute("type")),
                    new ElementId((int)fx.Attribute("parameter")), (string)fx.Attribute("heading"));
                f.SetHidden((bool?)fx.Attribute("hidden") ?? false);
                d.fields.Add(f);
                d.nextFieldId = Math.Max(d.nextFieldId, f.FieldId.IntegerValue + 1);
            }
            foreach (var fx in sx.Elements("Filter"))
            {
                var id = new ScheduleFieldId((int)fx.Attribute("field"));
                var type = (ScheduleFilterType)Enum.Parse(typeof(ScheduleFilterType), (string)fx.Attribute("type"));
                string s = (string)fx.Attribute("value");
                switch ((string)fx.Attribute("storage"))
                {
                    case "Double": d.filters.Add(new ScheduleFilter(id, type, double.Parse(s, C))); break;
                    case "Int32": d.filters.Add(new ScheduleFilter(id, type, int.Parse(s, C))); break;
                    case "ElementId": d.filters.Add(new ScheduleFilter(id, type, new ElementId(int.Parse(s, C)))); break;
                    default: d.filters.Add(new ScheduleFilter(id, type, s)); break;
                }
            }
            return d;
        }
    }
}
