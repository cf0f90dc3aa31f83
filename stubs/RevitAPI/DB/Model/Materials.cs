// Stand-in for the Revit API (Material, Color): materials with their shading and pattern colours.
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        /// <summary>
        /// Always true in this stub, unlike Revit, where a Color that holds no valid value, such as
        /// an uninitialized one, reports false.
        /// </summary>
        public bool IsValid => true;

        internal Color Copy() => new Color(Red, Green, Blue);
        internal string Text => Red + " " + Green + " " + Blue;

        internal static Color Parse(string text)
        {
            if (text == null) return null;
            var c = text.Split(' ').Select(byte.Parse).ToArray();
            return new Color(c[0], c[1], c[2]);
        }
    }

    // A new material is grey, with black patterns.
    public partial class Material : Element
    {
        Color color = new Color(127, 127, 127), surfacePatternColor = new Color(0, 0, 0), cutPatternColor = new Color(0, 0, 0);

        // The name must be unused among the document's materials.
        public static ElementId Create(Document document, string name)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
            if (string.IsNullOrWhiteSpace(name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The material needs a name.");
            if (document.elements.Values.OfType<Material>().Any(m => m.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name " + name + " is already in use.");
            var material = document.Add(new Material());
            material.Name = name;
            return material.Id;
        }

        public Color Color { get => color.Copy(); set => color = Store(value); }
        public Color SurfacePatternColor { get => surfacePatternColor.Copy(); set => surfacePatternColor = Store(value); }
        public Color CutPatternColor { get => cutPatternColor.Copy(); set => cutPatternColor = Store(value); }

        Color Store(Color value)
        {
            Document?.CheckModifiable();
            return (value ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("value")).Copy();
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("color", color.Text);
            x.SetAttributeValue("surfacePatternColor", surfacePatternColor.Text);
            x.SetAttributeValue("cutPatternColor", cutPatternColor.Text);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            color = Color.Parse((string)x.Attribute("color")) ?? color;
            surfacePatternColor = Color.Parse((string)x.Attribute("surfacePatternColor")) ?? surfacePatternColor;
            cutPatternColor = Color.Parse((string)x.Attribute("cutPatternColor")) ?? cutPatternColor;
        }
    }
}
