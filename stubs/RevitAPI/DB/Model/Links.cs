// Stand-in for the Revit API (RevitLinkInstance): a linked model, read from the model file that the link names
// (a path relative to the host model's file) when first asked for, and placed by the link's transform.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public bool IsLinked { get; internal set; }
        // The elements selected in the document's UI (Autodesk.Revit.UI.Selection).
        internal ICollection<ElementId> selection = new List<ElementId>();
    }

    public class RevitLinkInstance : Instance
    {
        internal string file;
        internal Transform transform = Transform.Identity;
        Document linked;

        internal RevitLinkInstance() { categoryId = BuiltInCategory.OST_RvtLinks; }

        /// <summary>The linked document; null when its file can't be found, as for an unloaded link.</summary>
        public Document GetLinkDocument()
        {
            if (linked == null && !string.IsNullOrEmpty(file))
            {
                string path = Path.Combine(Path.GetDirectoryName(Document?.PathName ?? "") ?? "", file.Replace('\\', '/'));
                if (File.Exists(path))
                {
                    linked = ModelXml.Read(path, Document.Application, Path.GetFileNameWithoutExtension(path));
                    linked.IsLinked = true;
                }
            }
            return linked;
        }

        public override Transform GetTransform() => transform;
        public Transform GetTotalTransform() => transform;

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("file", file);
            x.Add(ModelXml.WriteXYZ("Origin", transform.Origin));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            file = (string)x.Attribute("file");
            var origin = x.Element("Origin");
            if (origin != null) transform = Transform.CreateTranslation(ModelXml.ReadXYZ(origin));
        }
    }
}
