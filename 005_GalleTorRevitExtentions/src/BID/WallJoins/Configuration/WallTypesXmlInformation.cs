using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.BID.WallJoins.Configuration
{
    /// <summary>
    /// Per wall type settings of WallTypesJoinsConfiguration.xml: the gap that walls of the type get and
    /// whether they may be unjoined at all. Types that are not listed take the given gap and may be unjoined.
    /// </summary>
    public class WallTypesXmlInformation
    {
        public List<WallTypeJoinInformation> WallTypes { get; set; }

        public WallTypesXmlInformation()
        {
            this.WallTypes = new List<WallTypeJoinInformation>();
        }

        public double GetGapDistanceForType(Wall wall, double defaultGapDistanceInFeet)
        {
            WallTypeJoinInformation info = GetTypeInformation(wall);

            if (info == null || info.GapDistanceInFeet == null)
            {
                return defaultGapDistanceInFeet;
            }

            return info.GapDistanceInFeet.Value;
        }

        public bool GetIfUnjoinIsAllowed(Wall wall)
        {
            WallTypeJoinInformation info = GetTypeInformation(wall);

            return info == null || info.UnjoinAllowed;
        }

        private WallTypeJoinInformation GetTypeInformation(Wall wall)
        {
            string typeName = wall.WallType == null ? null : wall.WallType.Name;

            return this.WallTypes.Find(x => x.TypeName == typeName);
        }
    }

    /// <summary>
    /// One wall type by name; without a gap the global gap is taken.
    /// </summary>
    public class WallTypeJoinInformation
    {
        public string TypeName { get; set; }

        public double? GapDistanceInFeet { get; set; }

        public bool UnjoinAllowed { get; set; }

        public WallTypeJoinInformation()
        {
            this.UnjoinAllowed = true;
        }
    }
}
