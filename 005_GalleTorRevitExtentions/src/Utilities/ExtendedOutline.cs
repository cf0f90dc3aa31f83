/*
 * Measures a planar opening from a set of points and builds an identifier for its profile. Width,
 * height and the location point come from sorting PointsInOutline with a direction comparer and
 * projecting the first and last points onto an unbounded line, so each call reorders that shared
 * list. The profile identifier uses an explicitly set value first, then the edge references, then
 * a new GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using GalleTor.Geometry.Comparers;
using System.Xml.Serialization;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class ExtendedOutline
    {
        [XmlIgnore]
        public Outline OutLine;
        [XmlIgnore]
        public List<XYZ> PointsInOutline = new List<XYZ>();
        [XmlIgnore]
        public bool IsDoor;
        [XmlIgnore]
        public Element OpeningElement;
        private string _profileUid;
        [XmlIgnore]
        public List<string> EdgeStableReferences { get; set; }

        public ExtendedOutline() { }
        public ExtendedOutline(Outline outline) { OutLine = outline; }

        /// <summary>
        /// Each extent is the distance between the projections of the first and last sorted points
        /// onto a line through the origin; with projections 0 and 3 apart along heightVec, Height
        /// is 3. An empty PointsInOutline makes First() throw, the exception is swallowed, and both
        /// outputs stay 0.
        /// </summary>
        public void GetWidthAndHeight(ref double Width, ref double Height, XYZ heightVec, XYZ widthVec)
        {
            Width = 0;
            Height = 0;
            try
            {
                //verticals

                var lineBottom = LineUtils.NewLineUnbound(XYZ.Zero, heightVec);
                var comp = new XYZ_ByDirectionComparer(heightVec);
                PointsInOutline.Sort(comp);
                Height = ProjectionUtils.GetPointProjected(lineBottom, PointsInOutline.First()).DistanceTo(ProjectionUtils.GetPointProjected(lineBottom, PointsInOutline.Last()));

                var lineTop = LineUtils.NewLineUnbound(XYZ.Zero, widthVec);
                comp = new XYZ_ByDirectionComparer(widthVec);
                PointsInOutline.Sort(comp);
                Width = ProjectionUtils.GetPointProjected(lineTop, PointsInOutline.First()).DistanceTo(ProjectionUtils.GetPointProjected(lineTop, PointsInOutline.Last()));
            }
            catch { }
        }

        /// <summary>
        /// Uses the first point after sorting by heightVec as the base, then returns the midpoint
        /// of the width-wise extreme points projected onto a line through that base. Returns null
        /// if anything throws, including on an empty list.
        /// </summary>
        public XYZ GetLocationPoint(XYZ heightVec, XYZ widthVec)
        {
            XYZ locPt = null;
            try
            {
                //verticals

                var comp = new XYZ_ByDirectionComparer(heightVec);
                PointsInOutline.Sort(comp);
                var pt = PointsInOutline.First();
                var lineTop = LineUtils.NewLineUnbound(pt, widthVec);
                comp = new XYZ_ByDirectionComparer(widthVec);
                PointsInOutline.Sort(comp);
                locPt = PointUtils.GetMiddlePoint(ProjectionUtils.GetPointProjected(lineTop, PointsInOutline.First()), ProjectionUtils.GetPointProjected(lineTop, PointsInOutline.Last()));
            }
            catch { }
            return locPt;
        }

        public void SetProfileUid(string uid)
        {
            _profileUid = uid;
        }

        public string GenerateProfileUid()
        {
            if (!string.IsNullOrWhiteSpace(_profileUid))
            {
                return _profileUid;
            }

            if (EdgeStableReferences != null && EdgeStableReferences.Any())
            {
                // Sorting before joining makes the result independent of list order, so references
                // b and a give a||b. The GUID fallback is new on every call unless SetProfileUid
                // stores a value.
                return EdgeStableReferences.OrderBy(x => x).Aggregate((x, y) => x + "||" + y);
            }

            var uid = Guid.NewGuid();
            return uid.ToString();
        }
    }
}
