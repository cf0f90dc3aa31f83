/*
 * Turns off Revit wall joins at chosen wall ends and leaves a measured gap instead: one wall of
 * each connection is trimmed back from the neighbour's side face, and the other is stretched onto
 * that face. Public entry points take gap and shortening settings from WallJoinsConfiguration and
 * per-type overrides from an XML file loaded in the constructor. They ask WallConnections which
 * walls meet, then send each end-to-end or T connection to a handler that unjoins the ends,
 * rebuilds the location lines and stores WallEnds records through WallJoinsPersistance for the
 * later restore, reverse and gap-change methods. ProceedEndToEndJT reads the _uiApp and
 * _selectedWalls fields, which DisallowWallJoinsToSelected sets before any connection is
 * processed. Geometry edits need an open Revit transaction: ClickOnWallShorthen,
 * ClickOnWallLengthen and the two list-based gap-change methods open their own, and the other
 * entry points open none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.Revit.Extentions.BID.WallJoins.Configuration;
using GalleTor.Revit.Extentions.BID.WallJoins;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;
using GalleTor.Revit.Extentions.BID.WallJoins.AutoClick;
using GalleTor.Revit.Extentions.Common.Controls;
using Modify2MenuCommands = GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;

using GalleTor.Geometry;

using AcUtils = GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.BID.WallJoins
{
    /// <summary>
    /// Holds the per-type configuration, plus the application and selection from the latest batch
    /// call. The private handlers read these fields instead of receiving them as arguments, so the
    /// values they see depend on which public method ran last.
    /// </summary>
    public class WallJoinsManager
    {
        private const short _defaultGapDistanceToUndefinedInFeets = 0;

        /// <summary>
        /// Set by the constructor and replaced on every DisallowWallJoinsToSelected call. The
        /// geometry helpers, TryToDo, the reverse path and the gap-change methods all take the
        /// application or its active document from here.
        /// </summary>
        private UIApplication _uiApp;
        /// <summary>
        /// Only DisallowWallJoinsToSelected assigns this, and only ProceedEndToEndJT reads it, to
        /// decide which wall of an unmatched pair counts as selected. It stays null until the first
        /// batch call.
        /// </summary>
        private List<Wall> _selectedWalls;

        /// <summary>
        /// Per-wall-type rules: whether a type may be unjoined, and its own gap distance. It is not
        /// null after construction, because InitalizeTypeConfig falls back to a newly constructed
        /// instance.
        /// </summary>
        private WallTypesXmlInformation _wallTypesConfig;

        private Wall _userClickedWall;

        /// <summary>
        /// File name handed to ApplicationData.DeserializeXml. Because it is static and writable, a
        /// change made before construction alters which file every later instance loads.
        /// </summary>
        public static string wallTypesXmlFileName = "WallTypesJoinsConfiguration.xml";

        public WallJoinsManager(UIApplication uiApp)
        {
            this._uiApp = uiApp;

            // The types configuration is loaded only here, so edits to the XML file after
            // construction are not seen by this instance.
            InitalizeTypeConfig();
        }

        private void InitalizeTypeConfig()
        {
            // Any exception from deserialization is absorbed and leaves the field null, so the
            // check below supplies a default. A result of another type also ends up null through
            // the as cast.
            try
            {
                this._wallTypesConfig = AcUtils.ApplicationData.DeserializeXml(typeof(WallTypesXmlInformation), WallJoinsManager.wallTypesXmlFileName) as WallTypesXmlInformation;
            }
            catch
            {

            }

            if (this._wallTypesConfig == null)
            {
                // A default instance keeps later calls such as GetIfUnjoinIsAllowed from meeting a
                // null configuration.
                this._wallTypesConfig = new WallTypesXmlInformation();
            }
        }

        //----------------------------------------------------------------//
        /// <summary>
        /// We remove all joins to any walls from selection
        /// Use only form configuration
        /// </summary>
        /// <param name="selectedWalls"></param>
        /// <param name="uiApp"></param>
        public void AllowWallJoinsToSelectedFormConfig(List<Wall> selectedWalls, UIApplication uiApp)
        {
            // Restores the stored original ends wall by wall. A wall with no persisted record is
            // passed over, and this method re-allows no join for it.
            foreach (var wall in selectedWalls)
            {
                // The record is the one the disallow handlers below write through
                // SetWallJoinInformation; null means nothing is stored for this wall.
                var existingWallEnds = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                if (existingWallEnds != null)
                {
                    try
                    {
                        // The lookup works as a presence test: if reading the Start entry throws,
                        // control jumps to the empty catch and the restore for that end is
                        // skipped. Each end has its own try, so a missing Start entry does not
                        // stop the End restore.
                        var test = existingWallEnds.wallEnds[WallEndType.Start];

                        // Any exception raised inside the restore is swallowed by the same catch.
                        existingWallEnds.ResoreToOriginalState(WallEndType.Start, uiApp, wall);

                    }
                    catch (Exception)
                    {

                    }

                    try
                    {
                        var test = existingWallEnds.wallEnds[WallEndType.End];

                        existingWallEnds.ResoreToOriginalState(WallEndType.End, uiApp, wall);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        //----------------------------------------------------------------//
        /// <summary>
        /// We remove all Joins coming and conecting to the selected walls
        /// Use Configuration. 
        /// This menu menitions not an injunction of the fuction buat to shorten all selected walls by a giwn value;
        /// </summary>
        /// <param name="selectedWalls"></param>
        /// <param name="uiApp"></param>
        public void DisallowWallJoinsToSelectedFormConfig(List<Wall> selectedWalls, UIApplication uiApp)
        {
            //1. Get the values from configuration
            var wjc = WallJoinsConfiguration.GetConfiguration();

            // Passing false keeps the configured global gap for end-to-end connections. T
            // connections still take their gap from the types configuration in ProceedTJT, and
            // both kinds check unjoin permission by wall type.
            DisallowWallJoinsToSelected(selectedWalls, uiApp, wjc.GapDistanceInFeet, wjc.ShorteringType, false);
        }

        /// <summary>
        /// Same as the form-config variant, except that the end-to-end handler also replaces the
        /// global gap with the gap of the wall type being shortened. The global value stays as the
        /// fallback.
        /// </summary>
        public void DisallowWallJoinsToSelectedFormTypesConfig(List<Wall> selectedWalls, UIApplication uiApp)
        {
            //1. Get the values from configuration
            var wjc = WallJoinsConfiguration.GetConfiguration();

            DisallowWallJoinsToSelected(selectedWalls, uiApp, wjc.GapDistanceInFeet, wjc.ShorteringType, true);
        }

        /// <summary>
        /// Finds every connection of the selected walls at the ends named by shorteningType, then
        /// trims or extends each pair. The connection list is filled completely before any geometry
        /// changes, so the edits do not affect which connections are found.
        /// </summary>
        private void DisallowWallJoinsToSelected(List<Wall> selectedWalls, UIApplication uiApp, double gapDistanceInFeet, WallShorteningType shorteningType, 
            bool useTypeConfig = false)
        {
            // Both fields must be set before the action loop, because ProceedEndToEndJT reads
            // _selectedWalls and the geometry helpers receive _uiApp.
            this._uiApp = uiApp;
            this._selectedWalls = selectedWalls;

            //2. Investigate
            List<WallsToConnectJoin> wallConnections = new List<WallsToConnectJoin>();

            // Each wall appends to the same list through ref. A shorteningType other than the
            // three handled here adds nothing, which leads to the fallback at the end of the
            // method.
            foreach (var wall in selectedWalls)
            {
                switch (shorteningType)
                {
                    case WallShorteningType.AtStartPoint:
                        {
                            WallConnections.InvestigateWallsConnectionsOneEnd(ref wallConnections, wall, WallEndType.Start);
                        }
                        break;
                    case WallShorteningType.AtEndPoint:
                        {
                            WallConnections.InvestigateWallsConnectionsOneEnd(ref wallConnections, wall, WallEndType.End);
                        }
                        break;
                    case WallShorteningType.AtBothEnds:
                        {
                            // Both ends are examined in one call, which also receives the whole
                            // selection.
                            WallConnections.InvestigateWallsConnections22(ref wallConnections, wall, selectedWalls);
                        }
                        break;
                }
            }
             
                        
            //3. Actions
            foreach (WallsToConnectJoin wtc in wallConnections)
            {
                // Each connection has its own try. A failure on one pair, such as a curved wall
                // whose location curve is not a Line, leaves edits already made in place and lets
                // the loop go on to the next pair.
                try
                {
                    switch (wtc.connectionType)
                    {
                        case WallConnectionType.EndToEnd:
                            {
                                // End-to-end pairs get the full settings, including whether
                                // per-type gaps apply.
                                ProceedEndToEndJT(wtc, gapDistanceInFeet, shorteningType, useTypeConfig);
                            }
                            break;
                        case WallConnectionType.TType:
                            {
                                // T connections receive only the gap; ProceedTJT looks up the
                                // per-type gap and unjoin permission itself.
                                ProceedTJT(wtc, gapDistanceInFeet);
                            }
                            break;
                    }
                }
                catch
                {

                }
            }

            //4. Desable simple joins nevertheless of connections
            if (wallConnections.Count == 0)
            {
                // When no connection is found, the selected walls still get their joins disallowed
                // through WallUtilities, with no trimming and no stored records.
                WallUtilities.DisallowWallJoinsToWalls(selectedWalls);
            }
        }
        /// <summary>
        /// Handles two walls meeting end to end: it decides which one is cut back by the gap and
        /// which is stretched to the other's face, moves both location lines and stores a record of
        /// each original end. Wall0 is shortened when its end matches shorteningType, Wall1 when
        /// its end does, and otherwise membership in the selection decides.
        /// </summary>
        private void ProceedEndToEndJT(WallsToConnectJoin wtc,
            double gapDistanceInFeet, WallShorteningType shorteningType,
            bool useTypeConfig = false)
        {
            //We have two subcases
            //1. Case when we have a valid end at least on one wall
            //  * in this cse we proceed with giving the gap distance to the wall with the smaller end, so we need to store the
            //      information about how much it was shortened and we need to calculate the point for the gap distance
            //2. Case when there are no valid ant-overide walls (for example two walls intersecting each other)
            //  * in this case we see which wall will we shorten. If walls are not of the same category, we shorten the smaller one
            //  * if they are of the same categry, we shorthen the one that is better placed. We have to store the information
            //    about the shorthened one (The same case as with the 1st wall)

            bool isWall0UnjoinFromTypesConfigAllowed = IsUnjoinAllowedFromTypesConfig(wtc.Wall0);
            bool isWall1UnjoinFromTypesConfigAllowed = IsUnjoinAllowedFromTypesConfig(wtc.Wall1);

            // If neither wall type permits unjoining, the pair is left as found: joins, geometry
            // and records are untouched.
            if (!isWall0UnjoinFromTypesConfigAllowed && !isWall1UnjoinFromTypesConfigAllowed)
            {
                return;
            }

            // Only a wall whose type allows it loses its join at the connecting end. A wall of a
            // type that forbids unjoining keeps its join even though the other wall moves.
            if (isWall0UnjoinFromTypesConfigAllowed)
            {
                WallUtilities.DisallowWallJoinAtEnd(wtc.Wall0, wtc.Wall0EndType);
            }

            if (isWall1UnjoinFromTypesConfigAllowed)
            {
                WallUtilities.DisallowWallJoinAtEnd(wtc.Wall1, wtc.Wall1EndType);
            }

            // Existing records are loaded first so the new end information is added to what is
            // already stored; a wall without a record gets a fresh WallEnds.
            WallEnds wallEndsOfWall0 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall0);
            WallEnds wallEndsOfWall1 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall1);

            if (wallEndsOfWall0 == null)
            {
                wallEndsOfWall0 = new WallEnds(wtc.Wall0);
            }

            if (wallEndsOfWall1 == null)
            {
                wallEndsOfWall1 = new WallEnds(wtc.Wall1);
            }

            // These stay null for a wall whose type forbids unjoining, and a null here means
            // nothing is persisted for that wall below.
            WallEndInformation wallNewWall0EndInfo = null;
            WallEndInformation wallNewWall1EndInfo = null;

            // The enum values are compared as integers: Wall0 is the wall to shorten when the
            // numeric value of its connecting end equals that of shorteningType.
            if ((int)wtc.Wall0EndType == (int)shorteningType)
            {
                //There are two types of walls: Type where there ir already a gap between walls
                if (useTypeConfig)
                {
                    // With type config on, the gap becomes the one set for Wall0's type. It stays
                    // at the passed value if the lookup throws.
                    gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall0, gapDistanceInFeet);
                }

                if(isWall0UnjoinFromTypesConfigAllowed)

                {
                    // The record is built before MakeWallShorter runs, so it captures the end
                    // point of the untouched location line. The flag pair (true, false) marks a
                    // shortened end throughout this class, and its lengthened partner gets (false,
                    // true).
                    wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                        (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, true, false, gapDistanceInFeet);

                    // MakeWallShorter moves the start of the line when the end's integer value
                    // equals that of this AtStartPoint argument, and moves the end otherwise.
                    MakeWallShorter(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                }

                if (isWall1UnjoinFromTypesConfigAllowed) //For converting type1 walls (for example) we don't have to shorthen the other wall
                {
                    wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                        (int)wtc.Wall1EndType),
                       wtc.Wall1EndType, false, true, gapDistanceInFeet);

                    // Wall1 is stretched onto the face of Wall0 that lies farther from Wall1's
                    // kept end. No gap argument is passed, so its end lands exactly on that face,
                    // while its record still stores the same gap.
                    MakeWallLonger(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType); //takes by its start point always
                }
            }
            else if ((int)wtc.Wall1EndType == (int)shorteningType)
            {
                // Mirror of the branch above with the roles swapped: Wall1's type supplies the
                // gap, Wall1 is cut back and Wall0 is stretched.
                if (useTypeConfig)
                {
                    gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall1, gapDistanceInFeet);
                }

                if (isWall1UnjoinFromTypesConfigAllowed)
                {
                    wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                       (int)wtc.Wall1EndType),
                     wtc.Wall1EndType, true, false, gapDistanceInFeet);

                    MakeWallShorter(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                }

                if(isWall0UnjoinFromTypesConfigAllowed)
                {
                    wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                        (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, false, true, gapDistanceInFeet);
                    MakeWallLonger(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType); //takes by its start point always
                }
            }
            else
            {
                // Neither end matched the shortening type, so the walls are ranked by membership
                // in the selection instead.
                bool isWall0Master = false;
                bool isWall1Master = false;
                bool isBothWallMaster = false;

                // A wall counts as selected when exactly one entry in _selectedWalls has its Id; a
                // wall listed twice would not count.
                isWall0Master = _selectedWalls.FindAll(x => x.Id == wtc.Wall0.Id).Count == 1;
                isWall1Master = _selectedWalls.FindAll(x => x.Id == wtc.Wall1.Id).Count == 1;

                // When both walls are selected, Wall0 takes precedence: it is shortened below, and
                // the Wall1 part falls to its lengthen branch.
                isBothWallMaster = isWall0Master == true && isWall1Master == true ? true : false;

                if (isWall0Master)
                {
                    if (useTypeConfig)
                    {
                        gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall0, gapDistanceInFeet);
                    }

                    if (isWall0UnjoinFromTypesConfigAllowed)
                    {
                        wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                            (int)wtc.Wall0EndType),
                            wtc.Wall0EndType, true, false, gapDistanceInFeet);

                        MakeWallShorter(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                    }
                }
                else
                {
                    if (isWall0UnjoinFromTypesConfigAllowed)
                    {
                        // An unselected Wall0 is stretched onto the other wall instead, and its
                        // record stores a gap of 0 rather than the configured value.
                        wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                            (int)wtc.Wall0EndType),
                            wtc.Wall0EndType, false, true, 0);

                        MakeWallLonger(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType); //takes by its start point always
                    }
                }

                // Wall1 is shortened only when it alone is selected. If neither wall is selected,
                // both fall to their lengthen branches and each is stretched onto the other's
                // face.
                if (isWall1Master && !isBothWallMaster)
                {
                    if (useTypeConfig)
                    {
                        gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall1, gapDistanceInFeet);
                    }

                    if (isWall1UnjoinFromTypesConfigAllowed) //For converting type1 walls (for example) we don't have to shorthen the other wall
                    {
                        wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                            (int)wtc.Wall1EndType),
                           wtc.Wall1EndType, true, false, gapDistanceInFeet);

                        MakeWallShorter(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                    }
                }
                else
                {
                    if (isWall1UnjoinFromTypesConfigAllowed) //For converting type1 walls (for example) we don't have to shorthen the other wall
                    {
                        wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                    (int)wtc.Wall1EndType),
                    wtc.Wall1EndType, false, true, 0);

                        MakeWallLonger(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType); //takes by its start point always
                    }
                }
            }

            //Setting new data
            if (wallNewWall0EndInfo != null)
            {
                // Each new end record names the partner wall's Id and end, then is added to that
                // wall's WallEnds and written back onto the wall.
                wallNewWall0EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall1.Id, wtc.Wall1EndType));

                wallEndsOfWall0.AddWallEndInformation(wallNewWall0EndInfo);

                // Persisting comes after the geometry edits. If MakeWallShorter or MakeWallLonger
                // throws, control leaves before this point: a wall already moved stays moved and
                // neither record is written.
                Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.Wall0, wallEndsOfWall0);
            }

            if (wallNewWall1EndInfo != null)
            {

                wallNewWall1EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall0.Id, wtc.Wall0EndType));

                wallEndsOfWall1.AddWallEndInformation(wallNewWall1EndInfo);

                Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.Wall1, wallEndsOfWall1);
            }
        }
        //----------------------------------------------------------------//
        private double GetGapDistanceFromTypesConfig(Wall wall, double defaultGapDistanceInFeet)
        {
            // Any exception from the type lookup leaves the fallback value in place.
            try
            {
                defaultGapDistanceInFeet = _wallTypesConfig.GetGapDistanceForType(wall, defaultGapDistanceInFeet);
            }
            catch
            {

            }

            return defaultGapDistanceInFeet;
        }
        //----------------------------------------------------------------//
        private bool IsUnjoinAllowedFromTypesConfig(Wall wall)
        {
            // Unlike the gap lookup, this call has no try, so an exception here reaches the
            // caller.
            return _wallTypesConfig.GetIfUnjoinIsAllowed(wall);
        }
        //----------------------------------------------------------------//
        private void ProceedTJT(WallsToConnectJoin wtc, double gapDistanceInFeet)
        {
            // The gap is looked up for the stem wall's type (TTypeJoiner) with the passed value as
            // fallback, whichever entry point led here.
            gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.TTypeJoiner, gapDistanceInFeet);

            bool isTypesUnjoinAllowed = IsUnjoinAllowedFromTypesConfig(wtc.TTypeJoiner);

            //If we allow unjoin, we proceed, if not we skpi it
            if (!isTypesUnjoinAllowed)
            {
                // A stem wall whose type forbids unjoining leaves both walls untouched, including
                // their joins.
                return;
            }

            // Joins are disallowed at every valid end of both connection walls before the stem is
            // moved.
            DissableWallJoinsAtEnds(wtc);

            // The LocationCurve itself is fetched, so assigning its Curve below moves the wall in
            // the document.
            LocationCurve wallTtypeLocCurve = LocationUtils.GetLocationCurve(wtc.TTypeJoiner);

            Plane planeFaceO;
            Plane planeFaceI;

            // The through wall's two side faces become planes. The stem line is intersected with
            // both, so the trim can stop at the face met first when coming from the stem's far
            // end.
            WallUtilities.GetWallSideFacesPlanes(wtc.TTypeJoinsTo, out planeFaceO, out planeFaceI);

            //We calculate intersecion points of the T-wall one end wall and planes
           XYZ intersectionPointFaceO = IntersectionUtils.LinePlaneIntersection(planeFaceO.Normal, planeFaceO.Origin, 
               CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
               CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType) + (wallTtypeLocCurve.Curve as Line).Direction * 100);

            // The same two-point line, through the stem's connecting end and a point 100 feet
            // along Direction, is intersected with the other face plane.
            XYZ intersectionPointFaceI = IntersectionUtils.LinePlaneIntersection(planeFaceI.Normal, planeFaceI.Origin, 
                CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType) + (wallTtypeLocCurve.Curve as Line).Direction * 100);

            WallEnds wallEndsOfT = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall0);
            WallEnds wallEndsOfTypeTwall = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall1);

            if (wallEndsOfT == null)
            {
                wallEndsOfT = new WallEnds(wtc.Wall0);
            }

            if (wallEndsOfTypeTwall == null)
            {
                wallEndsOfTypeTwall = new WallEnds(wtc.Wall1);
            }

            WallEndInformation wallNewTWall0EndInfo;
            WallEndInformation wallNewTypeTWall1EndInfo;

            // New end of the stem: the chosen face hit, shifted back along the stem by the gap.
            XYZ endPointOfWalltToType;

            // For a stem that connects at its start, distances are measured to its End point, and
            // the hit nearer that far end is kept. Example: stem (-0.5,0)-(10,0), faces at x=-0.5
            // and x=0.5, gap 0.1. The distances are 10.5 and 9.5, so x=0.5 is chosen and the start
            // moves to (0.6,0).
            if (wtc.Wall0EndType == WallEndType.Start)
            {
                //We need the distance from any of the T-junctions ens to its other one
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));

                // Equal distances fall to the else branch and pick the second face.
                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                    // Direction runs from start to end, so adding the gap pulls the new start away
                    // from the face toward the stem's own end. A gap of 0 leaves it on the face.
                    endPointOfWalltToType = intersectionPointFaceO + (wallTtypeLocCurve.Curve as Line).Direction * gapDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                    endPointOfWalltToType = intersectionPointFaceI + (wallTtypeLocCurve.Curve as Line).Direction * gapDistanceInFeet;
                }

                // Built before the curve is replaced, so it keeps the stem's original connecting
                // point.
                wallNewTWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, true, false, gapDistanceInFeet);

                // The through wall is not moved, so its record carries no point and a gap of -1,
                // with both flags false.
                wallNewTypeTWall1EndInfo = new WallEndInformation(null,
                         wtc.Wall1EndType, false, false, -1);

                    // Replacing the location line with a bound line from the gapped point to the
                    // unchanged End is what shortens the stem in the model.
                    wallTtypeLocCurve.Curve = LineUtils.NewLineBound(endPointOfWalltToType, CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));
                
            }
            else
            {
                //We need the distance from any of the T-junctions ens to its other one
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start));

                // Mirror for a stem that connects at its end. Distances are taken to the Start
                // point, and the gap is applied along the negated direction, so the new end sits
                // the gap distance short of the near face.
                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                    endPointOfWalltToType = intersectionPointFaceO + (wallTtypeLocCurve.Curve as Line).Direction.Negate() * gapDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                    endPointOfWalltToType = intersectionPointFaceI + (wallTtypeLocCurve.Curve as Line).Direction.Negate() * gapDistanceInFeet;
                }

                wallNewTWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, true, false, gapDistanceInFeet);

                wallNewTypeTWall1EndInfo = new WallEndInformation(null,
                        wtc.Wall1EndType, false, false, -1);

               // The Start point is kept and the gapped point becomes the new end.
               wallTtypeLocCurve.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start), endPointOfWalltToType);
                
            }


            // Each record is linked to the partner wall's Id and end before it is added and
            // persisted.
            wallNewTWall0EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall1.Id, wtc.Wall1EndType));
            wallNewTypeTWall1EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall0.Id, wtc.Wall0EndType));

            wallEndsOfT.AddWallEndInformation(wallNewTWall0EndInfo);
            wallEndsOfTypeTwall.AddWallEndInformation(wallNewTypeTWall1EndInfo);

            // Persisting comes last, after the stem's location line has already been replaced.
            Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.TTypeJoiner, wallEndsOfT);
            Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.TTypeJoinsTo, wallEndsOfTypeTwall);
        }
        //----------------------------------------------------------------//
        private static void DissableWallJoinsAtEnds(WallsToConnectJoin wtc)
        {
            // Ends that IsWallEndValid rejects are skipped, so only accepted ends are passed, as
            // integers, to the Revit WallUtils call.
            if (WallUtilities.IsWallEndValid(wtc.Wall0EndType))
            {
                WallUtils.DisallowWallJoinAtEnd(wtc.Wall0, (int)wtc.Wall0EndType);
            }

            if (WallUtilities.IsWallEndValid(wtc.Wall1EndType))
            {
                WallUtils.DisallowWallJoinAtEnd(wtc.Wall1, (int)wtc.Wall1EndType);
            }
        }
        //----------------------------------------------------------------//
        private static void EnableWallJoinsAtEnds(WallsToConnectJoin wtc)
        {
            // Counterpart of DissableWallJoinsAtEnds: it re-allows joins at each valid end of both
            // walls through the Revit API.
            if (WallUtilities.IsWallEndValid(wtc.Wall0EndType))
            {
                WallUtils.AllowWallJoinAtEnd(wtc.Wall0, (int)wtc.Wall0EndType);
            }

            if (WallUtilities.IsWallEndValid(wtc.Wall1EndType))
            {
                WallUtils.AllowWallJoinAtEnd(wtc.Wall1, (int)wtc.Wall1EndType);
            }
        }
        //----------------------------------------------------------------//
        private void MakeWallShorter(UIApplication uiApp, Wall wallToMakeShorter, Wall wallToMakeShoerterFrom, int wallToMakeShorterEnd,
            double gabDistanceInFeet=0,
            WallShorteningType shorteningType = WallShorteningType.AtStartPoint)
        {
            // Trims wallToMakeShorter at the given end so it stops the gap distance short of the
            // nearer side face of wallToMakeShoerterFrom. The end index is compared with
            // shorteningType, which callers pass as AtStartPoint, to decide whether the start or
            // the end of the line moves.
            LocationCurve wallToMakeShorterLocCurve = LocationUtils.GetLocationCurve(wallToMakeShorter);

            Plane planeFaceO;
            Plane planeFaceI;

            // The other wall's side-face planes bound where the trimmed wall may end.
            WallUtilities.GetWallSideFacesPlanes(wallToMakeShoerterFrom, out planeFaceO, out planeFaceI);

            //We calculate intersecion points of the T-wall one end wall and planes
            XYZ intersectionPointFaceO = IntersectionUtils.LinePlaneIntersection(planeFaceO.Normal,
                planeFaceO.Origin, 
                CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, wallToMakeShorterEnd),
                CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, wallToMakeShorterEnd) +
                (wallToMakeShorterLocCurve.Curve as Line).Direction * 100);

            // Both hits use the line through the chosen end and a point 100 feet along Direction.
            // Direction is read from the curve cast to Line, so a curved wall throws here.
            XYZ intersectionPointFaceI = IntersectionUtils.LinePlaneIntersection(planeFaceI.Normal, planeFaceI.Origin,
                    CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, wallToMakeShorterEnd),
                    CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, wallToMakeShorterEnd)
                    + (wallToMakeShorterLocCurve.Curve as Line).Direction * 100);

            XYZ endPointOfWalltToType;

            // Example for a start end: wall (-0.5,0)-(10,0), other wall's faces at x=-0.5 and
            // x=0.5, gap 0.2. The distances to (10,0) are 10.5 and 9.5, so the x=0.5 hit is used
            // and the new start is (0.7,0).
            if (wallToMakeShorterEnd == (int)shorteningType)
            {
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.End));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.End));

                // Keeping the hit nearer the kept end means the wall stops at the first face it
                // meets when coming from that end.
                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO + (wallToMakeShorterLocCurve.Curve as Line).Direction * gabDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI + (wallToMakeShorterLocCurve.Curve as Line).Direction * gabDistanceInFeet;
                }

                // Assigning the new bound line changes the wall in the document, which Revit
                // allows only inside an open transaction.
                wallToMakeShorterLocCurve.Curve = LineUtils.NewLineBound(endPointOfWalltToType, CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.End));
            }
            else
            {
                // End-end case: distances are measured to the kept Start point, and the gap is
                // applied against Direction, so the new end sits short of the face.
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.Start));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.Start));

                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO + (wallToMakeShorterLocCurve.Curve as Line).Direction.Negate() * gabDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI + (wallToMakeShorterLocCurve.Curve as Line).Direction.Negate() * gabDistanceInFeet;
                }

                wallToMakeShorterLocCurve.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(wallToMakeShorterLocCurve.Curve, (int)WallEndType.Start), endPointOfWalltToType);
            }
        }
        //----------------------------------------------------------------//
         private void MakeWallLonger(UIApplication uiApp, Wall wallToMakeLonger, Wall wallToMakeLongerFrom, int wallToMakeLongerEnd,
            double gabDistanceInFeet=0)
        {
            // Stretches wallToMakeLonger at the given end onto the farther side face of
            // wallToMakeLongerFrom, so its end reaches across the other wall. Unlike
            // MakeWallShorter, no gap offset is applied, and the branch is chosen by comparing the
            // end with Start directly.
            LocationCurve wallToMakeLongerLocCurve = LocationUtils.GetLocationCurve(wallToMakeLonger);

            Plane planeFaceO;
            Plane planeFaceI;

            WallUtilities.GetWallSideFacesPlanes(wallToMakeLongerFrom, out planeFaceO, out planeFaceI);

            //We calculate intersecion points of the T-wall one end wall and planes
            XYZ intersectionPointFaceO = IntersectionUtils.LinePlaneIntersection(planeFaceO.Normal,
                planeFaceO.Origin, 
                CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, wallToMakeLongerEnd),
                CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, wallToMakeLongerEnd) + (wallToMakeLongerLocCurve.Curve as Line).Direction * 100);

            XYZ intersectionPointFaceI = IntersectionUtils.LinePlaneIntersection(planeFaceI.Normal, planeFaceI.Origin,
                    CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, wallToMakeLongerEnd),
                    CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, wallToMakeLongerEnd)
                    + (wallToMakeLongerLocCurve.Curve as Line).Direction * 100);

            XYZ endPointOfWalltToType;

            if (wallToMakeLongerEnd == (int)WallEndType.Start)
            {
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.End));

                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.End));

                // The test is the reverse of MakeWallShorter's: face O is chosen when face I's hit
                // is nearer the kept end, that is, when O is farther. Equal distances choose face
                // I.
                if (planeOfTOtherDistanceToWallLocCurvePointEnd < planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                }

                wallToMakeLongerLocCurve.Curve = LineUtils.NewLineBound(endPointOfWalltToType, CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.End));
            }
            else
            {
                // Example for an end end: wall (0,0)-(9,0), faces at x=9.5 and x=10.5. The
                // distances to (0,0) are 9.5 and 10.5, so the farther hit wins and the line
                // becomes (0,0)-(10.5,0).
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.Start));

                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.Start));

                if (planeOfTOtherDistanceToWallLocCurvePointEnd < planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                }

                wallToMakeLongerLocCurve.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(wallToMakeLongerLocCurve.Curve, (int)WallEndType.Start), endPointOfWalltToType);
            }
        }
        //----------------------------------------------------------------//
        /// <summary>
        /// Use this metod to allow any walls be joined with any other one, simply calls the api wal util leave it as it is
        /// </summary>
        /// <param name="walls"></param>
        public void AllowWallJoinsOnlyIntersections(List<Wall> walls)
        {
            // Calls the Revit API directly on both ends of each wall. Stored WallEnds records and
            // wall geometry are left as they are, and a failure on one wall is ignored so the rest
            // still get their joins back.
            foreach (var item in walls)
            {
                try
                {
                    WallUtils.AllowWallJoinAtEnd(item, (int)WallEndType.Start);
                    WallUtils.AllowWallJoinAtEnd(item, (int)WallEndType.End);
                }
                catch
                {
                }
            }
        }
        //----------------------------------------------------------------//
        public void ClickJoinsLenthen(List<Wall> selectedWalls, UIApplication uiApp)
        {
            // Each click command builds a fresh AutoJoinUnjoinManager over the selection and
            // starts one mode; only the application and the walls are handed over from here.
            var autoJoinUnjoinManager = new AutoJoinUnjoinManager(uiApp, selectedWalls);

            autoJoinUnjoinManager.StartLengthen();
        }
        //----------------------------------------------------------------//
        public void ClickJoinsShorten(List<Wall> selectedWalls, UIApplication uiApp)
        {
            var autoJoinUnjoinManager = new AutoJoinUnjoinManager(uiApp, selectedWalls);

            autoJoinUnjoinManager.StartShorten();
        }
        //----------------------------------------------------------------//
        public void ClickJoinsReverse(List<Wall> selectedWalls, UIApplication uiApp)
        {
            var autoJoinUnjoinManager = new AutoJoinUnjoinManager(uiApp, selectedWalls);

            autoJoinUnjoinManager.StartReverse();
        }
        //----------------------------------------------------------------//
        internal void ClickOnWallShorthen(Wall wall, WallEndType endType, double gapDistance)
        {
            // Starts as true, so an exception inside the transaction counts as success and skips
            // the fallback below.
            bool isShorthened = true;

            // A transaction on the clicked wall's document wraps the one-end disallow so its
            // geometry edits can be applied. It is committed even when the call throws, since the
            // catch swallows the exception.
            Transaction trTemp = new Transaction(wall.Document, "aa");

            trTemp.Start();
            try
            {
                // Returns false only when that end of the wall has no connection at all, because
                // fromUser defaults to true.
                isShorthened = DisallowWallJoinsToOneEnd(wall, gapDistance, WallShorteningType.ShorthenOneEnd, endType);
            }
            catch
            {

            }
            trTemp.Commit();

            // With nothing connected, an end separated earlier is shortened through its stored
            // record instead, provided the wall type allows unjoining. The call passes a gap of 0,
            // not gapDistance.
            if (!isShorthened)
            {
                bool isTypeConfigProvidingUnjoin = IsUnjoinAllowedFromTypesConfig(wall);

                if (isTypeConfigProvidingUnjoin)
                {
                    // This call runs after Commit, outside the transaction opened above.
                    TryToDo(wall, 0, WallShorteningType.ShorthenOneEnd, endType);    
                }
            }
        }
        //----------------------------------------------------------------//
        internal void ClickOnWallLengthen(Wall wall, WallEndType endType, double gapDistance)
        {
            // Same flow as ClickOnWallShorthen, but with LenthenOneEnd, which makes Wall1 the wall
            // cut back and Wall0 the wall stretched in the end-to-end handler.
            bool isShorthened = true;

            Transaction trTemp = new Transaction(wall.Document, "aa");

            trTemp.Start();
            try
            {
                isShorthened = DisallowWallJoinsToOneEnd(wall, gapDistance, WallShorteningType.LenthenOneEnd, endType);
            }
            catch
            {

            }
            trTemp.Commit();

            if (!isShorthened)
            {
                bool isTypeConfigProvidingUnjoin = IsUnjoinAllowedFromTypesConfig(wall);

                if (isTypeConfigProvidingUnjoin)
                {
                    TryToDo(wall, 0, WallShorteningType.LenthenOneEnd, endType);
                }
            }
        }
        //----------------------------------------------------------------//
        internal void ClickOnWallReverse(Wall wall, WallEndType endType)
        {
            //1. Get the values from configuration
            var wjc = WallJoinsConfiguration.GetConfiguration();

            // The gap comes from the global configuration, but only the wall and end reach
            // WallEnds.Reverse on the stored record. No transaction is opened here.
            bool isTypeConfigProvidingUnjoin = IsUnjoinAllowedFromTypesConfig(wall);

            if (isTypeConfigProvidingUnjoin)
            {
                DisallowWallJoinsToOneEndReverse(wall, wjc.GapDistanceInFeet, WallShorteningType.ShorthenOneEnd, endType);
            }
        }
        //----------------------------------------------------------------//
        public bool DisallowWallJoinsToOneEnd(Wall wall, double gapDistanceInFeet, WallShorteningType shorteningType, WallEndType endType,
            bool fromUser = true, bool useTypeConfig = true)
        {
            // Public one-end variant used by the click handlers. It looks at one end of one wall
            // and reports whether any connection was found there.
            List<WallsToConnectJoin> wallConnections = new List<WallsToConnectJoin>();

            //1.We take the end point and see where is it connected
            WallConnections.InvestigateWallsConnectionsOneEnd(ref wallConnections, wall, endType);

            //2. Unjoin all types in all cases
            bool isTypeConfigProvidingUnjoin = IsUnjoinAllowedFromTypesConfig(wall);

            // The clicked end is unjoined whenever its type allows, before and regardless of any
            // connections, so it stays unjoined even when the method returns false.
            if (isTypeConfigProvidingUnjoin)
            {
                WallUtilities.DisallowWallJoinAtEnd(wall, endType);
            }

            //3. Investigate
            foreach (WallsToConnectJoin wtc in wallConnections)
            {
                // Failures are swallowed per connection, so the return value reflects only whether
                // connections were found, not whether they were processed.
                try
                {
                    switch (wtc.connectionType)
                    {
                        case WallConnectionType.EndToEnd:
                            {
                                ProceedEndToEndJT_OneEnd(wtc, gapDistanceInFeet, shorteningType,  useTypeConfig);
                            }
                            break;
                        case WallConnectionType.TType:
                            {
                                // In the one-end path the T case checks the stem wall's unjoin
                                // flag, as ProceedTJT does.
                                ProceedTJT2(wtc, gapDistanceInFeet);
                            }
                            break;
                    }
                }
                catch
                {

                }
            }

            // The result is false only for a user click on an end with no connections; a call with
            // fromUser false returns true even then.
            if (wallConnections.Count == 0 && fromUser)
            {
                return false;
            }

            return true;
        }
        //----------------------------------------------------------------//
        private void TryToDo(Wall wall, double gapDistanceInFeet, WallShorteningType shorteningType, WallEndType endType)
        {
               // Works on the stored record of a wall separated earlier; a wall with no record is
               // left alone.
               WallEnds wallEndsOfWall0 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                if (wallEndsOfWall0 == null)
                {
                    return;


                }

                // The record adjusts its own end by the gap for the given mode, using the
                // instance's _uiApp.
                wallEndsOfWall0.LengthenOrShorthenAlreadyDisjoined(gapDistanceInFeet, shorteningType, endType, _uiApp);
        }
        //----------------------------------------------------------------//
        private void DisallowWallJoinsToOneEndReverse(Wall wall, double gapDistanceInFeet, WallShorteningType shorteningType, WallEndType endType)
        {
            //Just try to do reverse
            ProceedEndToEndJT_OneEndReverse(wall, gapDistanceInFeet, shorteningType, endType);
        }
        //----------------------------------------------------------------//
        private void ProceedEndToEndJT_OneEnd(WallsToConnectJoin wtc,
            double gapDistanceInFeet, WallShorteningType shorteningType, 
            bool useTypeConfig)
        {
            //We have two subcases
            //1. Case when we have a valid end at least on one wall
            //  * in this cse we proceed with giving the gap distance to the wall with the smaller end, so we need to store the
            //      information about how much it was shortened and we need to calculate the point for the gap distance
            //2. Case when there are no valid ant-overide walls (for example two walls intersecting each other)
            //  * in this case we see which wall will we shorten. If walls are not of the same category, we shorten the smaller one
            //  * if they are of the same categry, we shorthen the one that is better placed. We have to store the information
            //    about the shorthened one (The same case as with the 1st wall)

            bool isWall0UnjoinFromTypesConfigAllowed = IsUnjoinAllowedFromTypesConfig(wtc.Wall0);
            bool isWall1UnjoinFromTypesConfigAllowed = IsUnjoinAllowedFromTypesConfig(wtc.Wall1);

            if (!isWall0UnjoinFromTypesConfigAllowed && !isWall1UnjoinFromTypesConfigAllowed)
            {
                return;
            }

            WallEnds wallEndsOfWall0 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall0);
            WallEnds wallEndsOfWall1 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall1);

            if (wallEndsOfWall0 == null)
            {
                wallEndsOfWall0 = new WallEnds(wtc.Wall0);
            }

            if (wallEndsOfWall1 == null)
            {
                wallEndsOfWall1 = new WallEnds(wtc.Wall1);
            }

            WallEndInformation wallNewWall0EndInfo = null;
            WallEndInformation wallNewWall1EndInfo = null;

            // The roles are set by the click mode, not by matching end types. ShorthenOneEnd cuts
            // Wall0 back by the gap of Wall0's type and stretches Wall1; LenthenOneEnd cuts Wall1
            // back by the gap of Wall1's type and stretches Wall0. Any other mode changes no
            // geometry and stores nothing, though joins are still disallowed below.
            switch (shorteningType)
            {
                case WallShorteningType.ShorthenOneEnd:
                    {
                        if (useTypeConfig)
                        {
                            gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall0, gapDistanceInFeet);
                        }

                        if (isWall0UnjoinFromTypesConfigAllowed)
                        {
                            wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                                                (int)wtc.Wall0EndType),
                                                wtc.Wall0EndType, true, false, gapDistanceInFeet);

                            MakeWallShorter(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                        }

                        if (isWall1UnjoinFromTypesConfigAllowed)
                        {
                            wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                               (int)wtc.Wall1EndType),
                               wtc.Wall1EndType, false, true, gapDistanceInFeet);

                            // Here the stretched wall's record keeps the full gap, whereas the
                            // unselected-wall path of ProceedEndToEndJT stores 0.
                            MakeWallLonger(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType); //takes by its start point always
                        }

                    }
                    break;
                case WallShorteningType.LenthenOneEnd:
                    {
                        if (useTypeConfig)
                        {
                            gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.Wall1, gapDistanceInFeet);
                        }

                        if (isWall1UnjoinFromTypesConfigAllowed)
                        {
                            wallNewWall1EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall1),
                               (int)wtc.Wall1EndType),
                             wtc.Wall1EndType, true, false, gapDistanceInFeet);

                            MakeWallShorter(_uiApp, wtc.Wall1, wtc.Wall0, (int)wtc.Wall1EndType, gapDistanceInFeet, WallShorteningType.AtStartPoint); //takes by its start point always
                        }

                        if (isWall0UnjoinFromTypesConfigAllowed)
                        {
                            wallNewWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(LocationUtils.GetLocationCurveCurve(wtc.Wall0),
                                (int)wtc.Wall0EndType),
                                wtc.Wall0EndType, false, true, gapDistanceInFeet);
                            MakeWallLonger(_uiApp, wtc.Wall0, wtc.Wall1, (int)wtc.Wall0EndType); //takes by its start point always
                        }
                    }
                    break;
            }

            //Unjoin - we need to leave the desigionvariables out of the method IsAllowed....
            if (isWall0UnjoinFromTypesConfigAllowed)
            {
                // Unlike ProceedEndToEndJT, this path disallows joins after the location lines
                // have moved.
                WallUtilities.DisallowWallJoinAtEnd(wtc.Wall0, wtc.Wall0EndType);
            }

            if (isWall1UnjoinFromTypesConfigAllowed)
            {
                WallUtilities.DisallowWallJoinAtEnd(wtc.Wall1, wtc.Wall1EndType);
            }

            //Setting new data
            if (wallNewWall0EndInfo != null)
            {
                // If a geometry call above threw, control does not reach this point: neither wall
                // gets a record, and a wall already moved stays moved.
                wallNewWall0EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall1.Id, wtc.Wall1EndType));

                wallEndsOfWall0.AddWallEndInformation(wallNewWall0EndInfo);

                Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.Wall0, wallEndsOfWall0);
            }

            if (wallNewWall1EndInfo != null)
            {

                wallNewWall1EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall0.Id, wtc.Wall0EndType));

                wallEndsOfWall1.AddWallEndInformation(wallNewWall1EndInfo);

                Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.Wall1, wallEndsOfWall1);
            }
        }
        //----------------------------------------------------------------//
        private void ProceedEndToEndJT_OneEndReverse(Wall wall,
            double gapDistanceInFeet, WallShorteningType shorteningType,
            WallEndType endType)
        {
            // Reverse needs a stored record; a wall with none is ignored.
            WallEnds wallEndsOfWall0 = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

            if (wallEndsOfWall0 == null)
            {
                return;
            }

            wallEndsOfWall0.Reverse(endType, _uiApp, false);
        }
        //----------------------------------------------------------------//
        private void ProceedTJT2(WallsToConnectJoin wtc, double gapDistanceInFeet)
        {
                // T handling for the one-end path uses the same face-trimming geometry as
                // ProceedTJT but does not call DissableWallJoinsAtEnds. In
                // DisallowWallJoinsToOneEnd, the clicked end has already been unjoined before this
                // runs.
                gapDistanceInFeet = GetGapDistanceFromTypesConfig(wtc.TTypeJoiner, gapDistanceInFeet);

            if (!IsUnjoinAllowedFromTypesConfig(wtc.TTypeJoiner))
            {
                return;
            }

            LocationCurve wallTtypeLocCurve = LocationUtils.GetLocationCurve(wtc.TTypeJoiner);

            Plane planeFaceO;
            Plane planeFaceI;

            // Side faces of the through wall; the stem is cut back from the one nearer its far
            // end.
            WallUtilities.GetWallSideFacesPlanes(wtc.TTypeJoinsTo, out planeFaceO, out planeFaceI);

            //We calculate intersecion points of the T-wall one end wall and planes
           XYZ intersectionPointFaceO = IntersectionUtils.LinePlaneIntersection(planeFaceO.Normal, planeFaceO.Origin, 
               CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
               CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType) + (wallTtypeLocCurve.Curve as Line).Direction * 100);

            XYZ intersectionPointFaceI = IntersectionUtils.LinePlaneIntersection(planeFaceI.Normal, planeFaceI.Origin, 
                CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType) + (wallTtypeLocCurve.Curve as Line).Direction * 100);

            WallEnds wallEndsOfT = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall0);
            WallEnds wallEndsOfTypeTwall = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wtc.Wall1);

            if (wallEndsOfT == null)
            {
                wallEndsOfT = new WallEnds(wtc.Wall0);
            }

            if (wallEndsOfTypeTwall == null)
            {
                wallEndsOfTypeTwall = new WallEnds(wtc.Wall1);
            }

            WallEndInformation wallNewTWall0EndInfo;
            WallEndInformation wallNewTypeTWall1EndInfo;

            XYZ endPointOfWalltToType;

            // Stem connecting at its start: measure to End, keep the nearer face hit and step back
            // by the gap along Direction.
            if (wtc.Wall0EndType == WallEndType.Start)
            {
                //We need the distance from any of the T-junctions ens to its other one
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));

                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                    endPointOfWalltToType = intersectionPointFaceO + (wallTtypeLocCurve.Curve as Line).Direction * gapDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                    endPointOfWalltToType = intersectionPointFaceI + (wallTtypeLocCurve.Curve as Line).Direction * gapDistanceInFeet;
                }

                wallNewTWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, true, false, gapDistanceInFeet);

                // The through wall's record again has no point and a gap of -1.
                wallNewTypeTWall1EndInfo = new WallEndInformation(null,
                         wtc.Wall1EndType, false, false, -1);


                wallTtypeLocCurve.Curve = LineUtils.NewLineBound(endPointOfWalltToType, CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.End));
            }
            else
            {
                //We need the distance from any of the T-junctions ens to its other one
                double planeOfTDistanceToWallLocCurvePointEnd = intersectionPointFaceO.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start));

                //Now we examinate which walls will be shorted
                double planeOfTOtherDistanceToWallLocCurvePointEnd = intersectionPointFaceI.DistanceTo(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start));

                // Stem connecting at its end: measure to Start and step back against Direction.
                if (planeOfTOtherDistanceToWallLocCurvePointEnd > planeOfTDistanceToWallLocCurvePointEnd) //The side of T which is goning out more o the wall is gone to 0
                {
                    endPointOfWalltToType = intersectionPointFaceO;
                    endPointOfWalltToType = intersectionPointFaceO + (wallTtypeLocCurve.Curve as Line).Direction.Negate() * gapDistanceInFeet;
                }
                else
                {
                    endPointOfWalltToType = intersectionPointFaceI;
                    endPointOfWalltToType = intersectionPointFaceI + (wallTtypeLocCurve.Curve as Line).Direction.Negate() * gapDistanceInFeet;
                }

                wallNewTWall0EndInfo = new WallEndInformation(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)wtc.Wall0EndType),
                        wtc.Wall0EndType, true, false, gapDistanceInFeet);

                wallNewTypeTWall1EndInfo = new WallEndInformation(null,
                        wtc.Wall1EndType, false, false, -1);


                wallTtypeLocCurve.Curve = LineUtils.NewLineBound(CurveUtils.GetEndPoint(wallTtypeLocCurve.Curve, (int)WallEndType.Start), endPointOfWalltToType);
            }


            wallNewTWall0EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall1.Id, wtc.Wall1EndType));

            wallEndsOfT.AddWallEndInformation(wallNewTWall0EndInfo);

            Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.TTypeJoiner, wallEndsOfT);

            wallNewTypeTWall1EndInfo.AddJoiningWall(new IdWallEndType(wtc.Wall0.Id, wtc.Wall0EndType));

            wallEndsOfT.AddWallEndInformation(wallNewTWall0EndInfo);
            wallEndsOfTypeTwall.AddWallEndInformation(wallNewTypeTWall1EndInfo);

            Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.TTypeJoiner, wallEndsOfT);
            Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wtc.TTypeJoinsTo, wallEndsOfTypeTwall);
        }
        //----------------------------------------------------------------//
        public void ChangeGapDistanceFromConfig(List<Wall> selectedWalls)
        {
            //1. Get the values from configuration
            WallJoinsConfiguration wjc = WallJoinsConfiguration.GetConfiguration();

            // One Transaction object on the active document is started and committed once for each
            // wall that has a record. Walls without a record are skipped without opening it.
            Transaction trTemp = new Transaction(_uiApp.ActiveUIDocument.Document, "aa");

            foreach (var wall in selectedWalls)
            {
                WallEnds wallEndsOfWall = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                if (wallEndsOfWall != null)
                {
                    trTemp.Start();
                    try
                    {
                        // Every selected wall gets the same global gap at both ends, applied
                        // through its stored record, which is then written back.
                        wallEndsOfWall.ChangeGapDistanceBothEnds(wjc.GapDistanceInFeet, _uiApp);

                        Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wall, wallEndsOfWall);
                    }
                    finally
                    {
                        // Commit sits in finally, so a failure still commits what was changed for
                        // that wall. The exception then leaves the loop, and the remaining walls
                        // are not processed.
                        trTemp.Commit();
                    }
                }
            }
        }
        //----------------------------------------------------------------//
        public void ChangeGapDistanceFromTYPEConfig(List<Wall> selectedWalls)
        {
            //1. Get the values from configuration
            WallJoinsConfiguration wjc = WallJoinsConfiguration.GetConfiguration();

            Transaction trTemp = new Transaction(_uiApp.ActiveUIDocument.Document, "aa");

            foreach (var wall in selectedWalls)
            {
                WallEnds wallEndsOfWall = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                if (wallEndsOfWall != null)
                {
                    trTemp.Start();
                    try
                    {
                        // Per-type gap with the global gap as fallback. Unlike
                        // GetGapDistanceFromTypesConfig this call has no catch, so a lookup
                        // exception commits through finally and ends the loop.
                        double gap = _wallTypesConfig.GetGapDistanceForType(wall, wjc.GapDistanceInFeet);

                        wallEndsOfWall.ChangeGapDistanceBothEnds(gap, _uiApp);

                        Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wall, wallEndsOfWall);
                    }
                    finally
                    {
                        trTemp.Commit();
                    }
                }
            }
        }
        //----------------------------------------------------------------//
        public void ChangeGapDistanceFromConfigClick(Wall wall, double gap)
        {
            // Single-wall gap change for the click flow. It opens no transaction, and a wall
            // without a record is left as it is.
            WallEnds wallEndsOfWall = Modify2MenuCommands.WallJoinsPersistance.GetWallJoinInformation(wall);

                if (wallEndsOfWall != null)
                {
                        wallEndsOfWall.ChangeGapDistanceBothEnds(gap, _uiApp);
                        Modify2MenuCommands.WallJoinsPersistance.SetWallJoinInformation(wall, wallEndsOfWall);
                }
        }
        //----------------------------------------------------------------//
    }
}
