/*
 * Shared constant names for framing location mark parameters: one overall mark plus separate start
 * and end marks.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public static class FramingLocationGlobalConstants
    {
        public const string FramingLocationMark = "Location Mark";
        public const string FramingStartLocationMark = "Start Location Mark";
        public const string FramingEndLocationMark = "End Location Mark";
    }
}
