using System.Drawing;

namespace GalleTor.Revit.Extentions
{
    /// <summary>
    /// The back colours of the data grids' cells, by what the cell holds.
    /// </summary>
    public static class GlobalColorValues
    {
        /// <summary>A column the rows are grouped by (the light yellow of the element browser's group columns).</summary>
        public static readonly Color GroupingParameter = Color.FromArgb(255, 255, 255, 128);
        public static readonly Color Color_readOnlyValue = Color.FromArgb(230, 230, 230);
        /// <summary>The element has no parameter of the column.</summary>
        public static readonly Color Color_noParameter = Color.FromArgb(190, 190, 190);
        public static readonly Color Color_sharedParameter = Color.FromArgb(214, 240, 214);
        public static readonly Color Color_typeParameter = Color.FromArgb(214, 228, 250);
        /// <summary>A schedule cannot show the parameter.</summary>
        public static readonly Color Color_NotSchedulableField = Color.FromArgb(250, 214, 214);
        /// <summary>A schedule shows the parameter but cannot filter by it.</summary>
        public static readonly Color NotFilterableSchedulaleFieldColor = Color.FromArgb(250, 230, 200);
        /// <summary>The rows of the openings' grids by their change: deleted, unchanged, new, moved, resized.</summary>
        public static readonly Color Red = Color.FromArgb(250, 200, 200);
        public static readonly Color ResultColor = Color.White;
        public static readonly Color VirtualRowColor = Color.FromArgb(214, 240, 214);
        public static readonly Color Changed = Color.FromArgb(255, 230, 180);
        public static readonly Color SoftBlue = Color.FromArgb(214, 228, 250);
    }
}
