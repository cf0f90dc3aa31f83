namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// What is kept of an inserted damper in DampersProjectInfoPersistence (as XML): its id, -1 while it has
    /// none, and its UniqueId.
    /// </summary>
    public class DamperInfo
    {
        public int damperID = -1;
        public string damperUID;
    }
}
