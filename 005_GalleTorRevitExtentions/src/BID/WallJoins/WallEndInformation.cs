using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    /// <summary>
    /// One end of a wall as it was before it was shortened or lengthened at a join: its original point,
    /// the gap it was given and the walls it was joined to.
    /// </summary>
    public class WallEndInformation
    {
        /// <summary>
        /// X, Y and Z of the end before the change; null when the end was not moved (the through wall of a T).
        /// </summary>
        public double[] OriginalEndPoint { get; set; }

        public WallEndType EndType { get; set; }

        public bool Shortened { get; set; }

        public bool Lengthened { get; set; }

        public double GapDistance { get; set; }

        public List<IdWallEndType> JoinsTo { get; set; }

        public WallEndInformation()
        {
            this.JoinsTo = new List<IdWallEndType>();
        }

        public WallEndInformation(XYZ originalEndPoint, WallEndType endType, bool shortened, bool lengthened, double gapDistance) : this()
        {
            if (originalEndPoint != null)
            {
                this.OriginalEndPoint = new double[] { originalEndPoint.X, originalEndPoint.Y, originalEndPoint.Z };
            }
            this.EndType = endType;
            this.Shortened = shortened;
            this.Lengthened = lengthened;
            this.GapDistance = gapDistance;
        }

        public void AddJoiningWall(IdWallEndType idWallEndType)
        {
            this.JoinsTo.Add(idWallEndType);
        }

        /// <summary>
        /// Puts the end of the wall back on its original point; needs an open transaction.
        /// </summary>
        public void RestoreOriginal(ElementId wallId, UIApplication uiApp, WallEndType endType)
        {
            if (this.OriginalEndPoint == null || !WallUtilities.IsWallEndValid(endType))
            {
                return;
            }

            Wall wall = WallUtilities.GetWall(wallId, uiApp);
            LocationCurve lc = wall == null ? null : LocationUtils.GetLocationCurve(wall);

            if (lc == null || !(lc.Curve is Line))
            {
                return;
            }

            XYZ originalPoint = new XYZ(this.OriginalEndPoint[0], this.OriginalEndPoint[1], this.OriginalEndPoint[2]);

            if (endType == WallEndType.Start)
            {
                lc.Curve = LineUtils.NewLineBound(originalPoint, CurveUtils.GetEndPoint(lc.Curve, (int)WallEndType.End));
            }
            else
            {
                lc.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(lc.Curve, (int)WallEndType.Start), originalPoint);
            }
        }

        /// <summary>
        /// True when this end was shortened and a wall it was joined to was shortened at the joined end as well.
        /// </summary>
        public bool IsShorthenedAndConnectingShorthenedToo(Document doc)
        {
            if (!this.Shortened)
            {
                return false;
            }

            foreach (IdWallEndType idWallEndType in this.JoinsTo)
            {
                Wall wall = idWallEndType.GetWall(doc);
                if (wall == null)
                {
                    continue;
                }

                WallEnds wallEnds = Common.Controls.Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                WallEndInformation joinedEnd;
                if (wallEnds != null && wallEnds.wallEnds != null && wallEnds.wallEnds.TryGetValue(idWallEndType.EndType, out joinedEnd)
                    && joinedEnd != null && joinedEnd.Shortened)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
