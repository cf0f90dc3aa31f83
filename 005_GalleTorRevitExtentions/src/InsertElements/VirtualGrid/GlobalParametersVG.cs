namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Names and limits of the virtual grid: the type parameter that marks a generic model family as a grid
    /// mark for diffusers or sprinklers, and the largest number of points along X or Y.
    /// </summary>
    public static class GlobalParametersVG
    {
        public const string VirtualGridSubComponentParameter = "VirtualGridSubComponent";
        public const string VirtualGridSubComponentParameterValue = "Diffuser";
        public const string VirtualGridSubComponentParameterValueSprinkler = "Sprinkler";
        public const int VirtualGridMaxXYCount = 100;
    }
}
