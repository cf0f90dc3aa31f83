// Stand-in for Revit's file formats: reads and writes the stand-in's plain XML model file, which
// serves for projects (.rvt), families (.rfa) and family templates (.rft) alike. Not part of Revit's API.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    internal static class ModelXml
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        internal static Document Read(string path, Application app, string title)
        {
            if (!File.Exists(path))
                throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file " + path + " does not exist.");
            var doc = FromXml(XElement.Load(path), app, title);
            doc.PathName = Path.GetFullPath(path);
            return doc;
        }

        internal static Document FromXml(XElement x, Application app, string title)
        {
            var doc = new Document(app, (string)x.Attribute("kind") == "Family") { Title = title };
            LoadInto(doc, x);
            return doc;
        }

        internal static void LoadInto(Document doc, XElement x)
        {
            if (x.Attribute("units") != null)
                doc.DisplayUnitSystem = (DisplayUnit)Enum.Parse(typeof(DisplayUnit), (string)x.Attribute("units"));
            if (x.Attribute("category") != null)
                doc.familyCategory = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)x.Attribute("category"));
            var types = typeof(Element).Assembly.GetTypes().Where(t => typeof(Element).IsAssignableFrom(t)).ToDictionary(t => t.Name);
            foreach (var ex in x.Elements("Element"))
            {
                var cls = (string)ex.Attribute("class") ?? "Element";
                if (!types.TryGetValue(cls, out var type))
                    throw new InvalidDataException("Unknown element class " + cls + ".");
                var e = (Element)Activator.CreateInstance(type, true);
                e.Document = doc;
                e.Load(ex);
                doc.elements[e.Id.IntegerValue] = e;
                doc.nextId = Math.Max(doc.nextId, e.Id.IntegerValue + 1);
            }
            doc.ParameterBindings.Load(x.Element("Bindings"));
            var fm = x.Element("FamilyManager");
            if (fm != null && doc.FamilyManager != null)
            {
                doc.FamilyManager.parameters.Clear();
                doc.FamilyManager.types.Clear();
                doc.FamilyManager.Load(fm);
            }
        }

        internal static XElement ToXml(Document doc)
        {
            var x = new XElement("Document", new XAttribute("kind", doc.IsFamilyDocument ? "Family" : "Project"));
            if (doc.IsFamilyDocument)
                x.SetAttributeValue("category", doc.familyCategory);
            if (doc.DisplayUnitSystem != DisplayUnit.METRIC)
                x.SetAttributeValue("units", doc.DisplayUnitSystem);
            foreach (var e in doc.elements.Values)
            {
                var ex = new XElement("Element");
                e.Save(ex);
                x.Add(ex);
            }
            if (doc.FamilyManager != null)
                x.Add(doc.FamilyManager.Save());
            if (doc.ParameterBindings.Size > 0)
                x.Add(doc.ParameterBindings.Save());
            return x;
        }

        internal static XElement SaveParameter(Parameter p)
        {
            var x = new XElement("Param", new XAttribute("name", p.Definition.Name), new XAttribute("storage", p.StorageType));
            if (p.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID)
                x.SetAttributeValue("bip", d.BuiltInParameter);
            if (p.Definition.ParameterType != ParameterType.Invalid)
                x.SetAttributeValue("type", p.Definition.ParameterType);
            if (p.Definition is ExternalDefinition ed)
                x.SetAttributeValue("guid", ed.GUID);
            if (p.IsReadOnly)
                x.SetAttributeValue("readonly", true);
            if (p.value != null)
                x.Add(WriteValue(p.value));
            return x;
        }

        internal static Parameter LoadParameter(Element e, XElement x)
        {
            var name = (string)x.Attribute("name");
            var type = x.Attribute("type") != null ? (ParameterType)Enum.Parse(typeof(ParameterType), (string)x.Attribute("type")) : ParameterType.Invalid;
            Definition def = x.Attribute("guid") != null
                ? new ExternalDefinition(name, type, Guid.Parse((string)x.Attribute("guid")), null)
                : (Definition)new InternalDefinition(name, x.Attribute("bip") != null
                    ? (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), (string)x.Attribute("bip")) : BuiltInParameter.INVALID) { ParameterType = type };
            var storage = (StorageType)Enum.Parse(typeof(StorageType), (string)x.Attribute("storage"));
            var p = new Parameter(e, def, storage) { IsReadOnly = (bool?)x.Attribute("readonly") ?? false };
            p.value = x.IsEmpty && x.Attribute("value") == null ? null : ReadValue(x, storage);
            return p;
        }

        internal static object WriteValue(object v)
        {
            string s = v is double d ? d.ToString("R", C) : v is ElementId id ? id.IntegerValue.ToString(C) : Convert.ToString(v, C);
            return new XAttribute("value", s);
        }

        internal static object ReadValue(XElement x, StorageType storage)
        {
            var s = (string)x.Attribute("value") ?? x.Value;
            switch (storage)
            {
                case StorageType.Double: return double.Parse(s, C);
                case StorageType.Integer: return int.Parse(s, C);
                case StorageType.ElementId: return new ElementId(int.Parse(s, C));
                default: return s;
            }
        }

        internal static XYZ ReadXYZ(XElement x, string prefix = "") =>
            new XYZ((double?)x.Attribute(prefix + "x") ?? 0, (double?)x.Attribute(prefix + "y") ?? 0, (double?)x.Attribute(prefix + "z") ?? 0);

        internal static XElement WriteXYZ(string name, XYZ p, string prefix = "", XElement x = null)
        {
            x = x ?? new XElement(name);
            x.SetAttributeValue(prefix + "x", p.X.ToString("R", C));
            x.SetAttributeValue(prefix + "y", p.Y.ToString("R", C));
            x.SetAttributeValue(prefix + "z", p.Z.ToString("R", C));
            return x;
        }

        internal static Curve ReadCurve(XElement x)
        {
            XYZ p0 = ReadXYZ(x, "start"), p1 = ReadXYZ(x, "end");
            return (string)x.Attribute("kind") == "Arc" ? (Curve)Arc.Create(p0, p1, ReadXYZ(x, "mid")) : Line.CreateBound(p0, p1);
        }

        internal static XElement WriteCurve(Curve c)
        {
            var x = new XElement("Curve", new XAttribute("kind", c is Arc ? "Arc" : "Line"));
            WriteXYZ(null, c.GetEndPoint(0), "start", x);
            WriteXYZ(null, c.GetEndPoint(1), "end", x);
            if (c is Arc) WriteXYZ(null, c.Evaluate(0.5, true), "mid", x);
            return x;
        }
    }
}
