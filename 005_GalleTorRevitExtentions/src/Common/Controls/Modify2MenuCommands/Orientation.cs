/*
 * Sixteen compass directions numbered clockwise from 1 for N to 16 for NNW, with INVALID as -1.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public enum Orientation
    {
        N = 1,
        NNE,
        NE,
        ENE,
        E,
        ESE,
        SE,
        SSE,
        S,
        SSW,
        SW,
        WSW,
        W,
        WNW,
        NW,
        NNW,
        INVALID = -1
    };
}
