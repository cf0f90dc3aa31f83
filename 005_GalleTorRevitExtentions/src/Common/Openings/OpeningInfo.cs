namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// What the openings browser keeps of an opening in its rows (column OpeningInfo): the id of the opening
    /// element, -1 while it has none.
    /// </summary>
    public class OpeningInfo
    {
        public int openingID = -1;
    }
}
