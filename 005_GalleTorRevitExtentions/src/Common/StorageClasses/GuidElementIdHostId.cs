/*
 * Holds a guid string together with a host element id and an element id; the three-argument
 * constructor stores its ductId argument in ElementId.
 */
using System;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.StorageClasses
{
    public class GuidElementIdHostId
    {
        public string Guid;
        public int HostId;
        public int ElementId;
        public GuidElementIdHostId()
        {
        }
        public GuidElementIdHostId(string guid, int hostId, int ductId)
        {
            this.Guid = guid;
            this.HostId = hostId;
            this.ElementId = ductId;
        }
    }
}
