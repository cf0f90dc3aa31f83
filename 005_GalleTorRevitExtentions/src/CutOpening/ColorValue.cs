using System.Drawing;

namespace GalleTor.Revit.Extentions.CutOpening
{
    /// <summary>A legend entry: a row colour, its caption and a description.</summary>
    public class ColorValue
    {
        public Color Color;
        public string Caption;
        public string Description;

        public ColorValue(Color color, string caption, string description)
        {
            Color = color;
            Caption = caption;
            Description = description;
        }
    }
}
