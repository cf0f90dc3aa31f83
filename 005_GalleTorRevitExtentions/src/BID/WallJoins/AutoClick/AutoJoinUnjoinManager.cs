using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalleTor.Revit.Extentions.BID.WallJoins.Configuration;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallJoins.AutoClick
{
    /// <summary>
    /// Click modes: the user picks a wall and then a point near the end to change, again and again until
    /// Escape. Shorten cuts the end back from the wall it joins, Lengthen stretches it through that wall,
    /// Reverse turns a stored change into the other one. With walls given, only those can be picked.
    /// </summary>
    public class AutoJoinUnjoinManager
    {
        private UIApplication _uiApp;
        private List<Wall> _walls;

        public AutoJoinUnjoinManager(UIApplication uiApp, List<Wall> walls)
        {
            this._uiApp = uiApp;
            this._walls = walls ?? new List<Wall>();
        }

        public void StartShorten()
        {
            double gap = WallJoinsConfiguration.GetConfiguration().GapDistanceInFeet;

            Start((manager, wall, endType) => manager.ClickOnWallShorthen(wall, endType, gap));
        }

        public void StartLengthen()
        {
            double gap = WallJoinsConfiguration.GetConfiguration().GapDistanceInFeet;

            Start((manager, wall, endType) => manager.ClickOnWallLengthen(wall, endType, gap));
        }

        public void StartReverse()
        {
            Start((manager, wall, endType) => manager.ClickOnWallReverse(wall, endType));
        }

        private void Start(System.Action<WallJoinsManager, Wall, WallEndType> onClick)
        {
            WallJoinsManager wallJoinsManager = new WallJoinsManager(this._uiApp);
            UIDocument uiDoc = this._uiApp.ActiveUIDocument;

            while (true)
            {
                Wall wall;
                XYZ point;

                try
                {
                    Reference reference = uiDoc.Selection.PickObject(ObjectType.Element, new WallPickFilter(this._walls), Localization.GetString("promptPickWall"));
                    wall = uiDoc.Document.GetElement(reference) as Wall;
                    point = uiDoc.Selection.PickPoint(Localization.GetString("promptPickWallEnd"));
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return;
                }

                onClick(wallJoinsManager, wall, WallUtilities.GetWallEndFromClickedPoint(wall, point));
            }
        }

        private class WallPickFilter : ISelectionFilter
        {
            private List<Wall> _walls;

            public WallPickFilter(List<Wall> walls)
            {
                this._walls = walls;
            }

            public bool AllowElement(Element elem)
            {
                return elem is Wall && (this._walls.Count == 0 || this._walls.Exists(x => x.Id == elem.Id));
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return true;
            }
        }
    }
}
