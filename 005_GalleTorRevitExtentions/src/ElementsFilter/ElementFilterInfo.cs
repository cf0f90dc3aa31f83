using System.Linq;

namespace GalleTor.Revit.Extentions.ElementsFilter
{
    /// <summary>
    /// A filter of elements by their texts (see ElementInfoCS): each property that is set must match, a null one
    /// matches anything, and Id alone picks one element. Two filters are equal when all their values are.
    /// </summary>
    public class ElementFilterInfo
    {
        public string Id { get; set; }
        public string Document { get; set; }
        public string Phase { get; set; }
        public string Level { get; set; }
        public string Department { get; set; }
        public string RoomName { get; set; }
        public string RoomNumber { get; set; }
        public string Category { get; set; }
        public string Family { get; set; }
        public string Type { get; set; }
        public string SpaceName { get; set; }
        public string SpaceNumber { get; set; }
        public string ZoneName { get; set; }
        public string Functionality { get; set; }
        public string HostID { get; set; }
        public string HostFamily { get; set; }
        public string HostType { get; set; }
        public string HostMark { get; set; }
        public string Mark { get; set; }
        public string SystemType { get; set; }
        public string SystemName { get; set; }
        public string BID_Keynote { get; set; }
        public string BID_Phase { get; set; }

        public ElementFilterInfo Clone() => (ElementFilterInfo)MemberwiseClone();

        string[] Values() => GetType().GetProperties().Select(p => (string)p.GetValue(this, null)).ToArray();

        public override bool Equals(object obj) => obj is ElementFilterInfo other && Values().SequenceEqual(other.Values());

        public override int GetHashCode() => Values().Aggregate(17, (h, v) => h * 31 + (v?.GetHashCode() ?? 0));
    }
}
