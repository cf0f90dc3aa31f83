/*
 * Wraps a single list of curves that form a profile; the constructor stores the caller's list
 * itself rather than copying it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Calculate.Profile
{
    public class SimpleProfileModel
    {
        List<Curve> profile = new List<Curve>();

        public SimpleProfileModel(List<Curve> profile)
        {
            this.profile = profile;
        }
        public List<Curve> Profile
        {
            get { return profile; }
            set { profile = value; }
        }
    }
}
