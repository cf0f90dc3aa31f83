/*
 * Places family instances at the points of a two-dimensional grid. Each instance is either hosted
 * on a ceiling, floor, roof or wall found near its point, or placed unhosted on a level. AddFace
 * and AddNone loop over the coordinate array and hand each non-null point to a per-point method,
 * while AddCeilingSingle, AddFloorSingle and AddRoofSingle narrow the host search to one category
 * before delegating to AddFaceSingle. Host candidates come from the active document and its linked
 * documents, and a vertical line through the point picks the face and point to use. The properties
 * VectorToSpace, WallBased, Host and RPlane steer orientation and wall placement, and some
 * failures are reported through static flags on SpecialGrid while most exceptions are caught and
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using GalleTor.MepUtils;
using GalleTor.ElementUtils.CreateElementUtils;
using GalleTor.DebugUtilities;
using GalleTor.Geometry;
using GalleTor.ElementExtentions;
using Autodesk.Revit.DB.Structure;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// One instance carries the orientation and host settings for a batch, so set the properties
    /// before calling the Add methods.
    /// </summary>
    public class DiffuserInsertManager : IElementInsertion
    {
        private Floor _tmpFloor;
        /// <summary>
        /// Direction toward the served space. When set, it replaces the wall orientation in the
        /// rotations and decides when FlipFamilyInstanceIfNeeded flips an instance.
        /// </summary>
        private XYZ vectorToSpace;
        /// <summary>
        /// Together with a Wall in _host, this enables the extra rotation in AddNone and
        /// AddNoneSingle.
        /// </summary>
        private bool _wallBased;
        private Element _host;
        /// <summary>
        /// When non-null, AddWallSingle skips wall-hosted placement and only shows a message.
        /// </summary>
        private ReferencePlane rPlane;
        public Func<List<FamilyInstance>, bool, Tuple<string, double>> GetThrowNameAndValue;
        public Floor TmpFloor
        {
            get { return _tmpFloor; }
            set { _tmpFloor = value; }
        }
        public XYZ VectorToSpace
        {
            get { return vectorToSpace; }
            set { vectorToSpace = value; }
        }
        public bool WallBased
        {
            get
            {
                return _wallBased;
            }
            set
            {
                _wallBased = value;
            }
        }
        public Element Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
            }
        }
        public ReferencePlane RPlane
        {
            get
            {
                return rPlane;
            }
            set
            {
                rPlane = value;
            }
        }

        #region Methods


        /// <summary>
        /// Replaces insertedElements with a fresh list, then sends each non-null grid point to
        /// AddFaceSingle with 1-based indices and the optional level.
        /// </summary>
        public void AddFace(Document doc, XYZ[,] coords, FamilySymbol fs, ref List<InsertedElement> insertedElements,bool ceilingBottomFace, Level l = null)
        {
            insertedElements = new List<InsertedElement>();
            for (int x = 0; x < coords.GetLength(0); x++)
            {
                for (int y = 0; y < coords.GetLength(1); y++)
                {
                    if (coords[x, y] != null)
                    {
                        // The host search starts 1 unit below the grid point: coords[0,2] at Z 10
                        // gives p1 at Z 9 and grid position (1,3).
                        XYZ p1 = new XYZ(coords[x, y].X, coords[x, y].Y, coords[x, y].Z - 1);// shift down 
                        if (p1 != null)
                        {
                            AddFaceSingle(doc, fs, insertedElements, ceilingBottomFace, doc, coords[x, y], p1, x + 1, y + 1, l);
                        } // p1
                    }
                }
            }
        }

        /// <summary>
        /// Picks the nearest face crossed by a vertical line through p1 among the hosts, creates
        /// the instance in the way the family's hosting behavior needs, and appends it with the
        /// given grid indices. Hosts are looked up in doc, while the instance is created in
        /// document.
        /// </summary>
        public void AddFaceSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Level l = null, List<Element> hosts = null)
        {
            // Without a caller-supplied list, all ceilings, floors and roofs found around p1 with
            // an upDistance of 2 are candidates.
            if (hosts == null)
            {
                hosts = GetHostsAll(doc, p1, 2);
            }
            

            Element host = null;
            XYZ pInsert = null;
            Face fInsert = null;
            // host stays null when no candidate is crossed exactly twice by the vertical line,
            // which sends control to the no-host branch below.
            if (hosts.Count >= 1)
            {
                GetInsertFaceAndPointBottomOrTop(doc, ceilingBottomFace, p1, hosts, ref host, ref pInsert, ref fInsert);
            }
            if (host != null)
            {
                FamilyInstance fi = null;
                // Families with a hosting behavior not listed here, such as wall-hosted ones,
                // match no case, so nothing is created or added.
                FamilyHostingBehavior fhb = HostUtils.GetFamilyHostingBehavior(fs);
                switch (fhb)
                {
                    case FamilyHostingBehavior.Ceiling:
                        if (l == null)
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        }
                        else
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host, l);

                        }
                        break;
                    case FamilyHostingBehavior.Floor:
                        if (l == null)
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        }
                        else
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host, l);
                        }
                        break;
                    case FamilyHostingBehavior.Roof:
                        if (l == null)
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        }
                        else
                        {
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host, l);
                        }
                        // The flip result is assigned to the static flag rather than combined with
                        // it, so the flag reflects the last roof placement.
                        SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL = FlipFamilyInstanceIfNeeded(fi);
                        break;
                    case FamilyHostingBehavior.Face:
                        // A face in a linked document is turned into a link reference through the
                        // link instance showing that document. Any failure leaves fi null, so no
                        // element is recorded.
                        if (host.Document.IsLinked)
                        {
                            try
                            {
                                Reference intRef = fInsert.Reference;
                                RevitLinkInstance linkInstance = DocumentInfo.GetDocumentInstance(doc, host.Document) as RevitLinkInstance;
                                Reference lref = intRef.CreateLinkReference(linkInstance);
                                fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, lref, pInsert, XYZ.Zero, fs);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {                            
                            // For a face in the same document, the face itself is passed with a
                            // zero reference direction.
                            fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, fInsert, pInsert, new XYZ(0, 0, 0), fs);
                        }
                        break;
                }
                if (fi != null)
                {
                    // The stored point is the face hit, not p or p1.
                    insertedElements.Add(new InsertedElement(fi, pInsert, x, y));
                }
            }
            else
            {
                // Only face-based families report a missing host, through a static flag on
                // SpecialGrid.
                if (HostUtils.GetFamilyHostingBehavior(fs) == FamilyHostingBehavior.Face)
                {
                    SpecialGrid.NO_HOST_FOUND_FOR_FACE_BASED = true;
                }
            }
        }
        /// <summary>
        /// Collects non-type ceilings, floors and roofs around p1 through the point-based collector
        /// helper with upDistance, first from doc and then from each linked document. Elements from
        /// links keep their own Document, which AddFaceSingle checks with IsLinked.
        /// </summary>
        public static List<Element> GetHostsAll(Document doc, XYZ p1, double upDistance)
        {
            FilteredElementCollector collector;
            List<Element> hosts = new List<Element>();
            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            bics.Add(BuiltInCategory.OST_Ceilings);
            bics.Add(BuiltInCategory.OST_Floors);
            bics.Add(BuiltInCategory.OST_Roofs);
            ElementMulticategoryFilter elemsFilter = new ElementMulticategoryFilter(bics);
            collector = FilteredElementCollectorUtils.GetFilteredElementCollectorByPoint(doc, p1, upDistance);
            collector = collector.WherePasses(elemsFilter).WhereElementIsNotElementType();
            hosts.AddRange(collector.ToList());
            List<Document> linkedDocuments = DocumentUtils.GetLinkedDocuments(doc);
            foreach (Document linkeddoc in linkedDocuments)
            {
                collector = FilteredElementCollectorUtils.GetFilteredElementCollectorByPoint(linkeddoc, p1, upDistance);
                collector = collector.WherePasses(elemsFilter).WhereElementIsNotElementType();
                hosts.AddRange(collector.ToList());
            }
            return hosts;
        }

        /// <summary>
        /// Same search as GetHostsAll but limited to one category, as used by the per-category Add
        /// methods.
        /// </summary>
        public static List<Element> GetHosts(BuiltInCategory bic, Document doc, XYZ p1, double upDistance)
        {
            FilteredElementCollector collector;
            List<Element> hosts = new List<Element>();
            collector = FilteredElementCollectorUtils.GetFilteredElementCollectorByPoint(doc, p1, upDistance);
            collector = collector.OfCategory(bic).WhereElementIsNotElementType();
            hosts.AddRange(collector.ToList());
            List<Document> linkedDocuments = DocumentUtils.GetLinkedDocuments(doc);
            foreach (Document linkeddoc in linkedDocuments)
            {
                collector = FilteredElementCollectorUtils.GetFilteredElementCollectorByPoint(linkeddoc, p1, upDistance);
                collector = collector.OfCategory(bic).WhereElementIsNotElementType();
                hosts.AddRange(collector.ToList());
            }
            return hosts;
        }

        /// <summary>
        /// Intersects an unbounded vertical line through p1 with each candidate and keeps the hit
        /// closest to p1 across all of them. Only elements hit exactly twice count, and f lists the
        /// faces in the same order as points, so f[i] belongs to points[i].
        /// </summary>
        private static void GetInsertFaceAndPointBottomOrTop(Document doc, bool ceilingBottomFace, XYZ p1, List<Element> ceilings, ref Element host, ref XYZ pInsert, ref Face fInsert)
        {
            foreach (Element e in ceilings)
            {
                List<Face> f = null;
                Line l = LineUtils.NewLineUnbound(p1, XYZ.BasisZ);
                List<XYZ> points;
                points = IntersectionUtils.FindIntersectionsMethod(l, e, ref f, doc.Application);
                if (points.Count == 2)
                {
                    // For a bottom face the lower of the two hits is taken, and for a top face the
                    // higher. Hits at Z 9.5 and 9.8 give 9.5 when ceilingBottomFace is true and
                    // 9.8 otherwise.
                    if (ceilingBottomFace)
                    {
                        if (points[1].Z < points[0].Z)
                        {
                            if ((pInsert == null))
                            {
                                host = e;
                                pInsert = points[1];
                                fInsert = f[1];
                            }
                            else
                            {
                                // A later element replaces the current choice only when its hit is
                                // strictly closer to p1, so on a tie the earlier element in the
                                // list wins.
                                if (p1.DistanceTo(points[1]) < p1.DistanceTo(pInsert))
                                {
                                    host = e;
                                    pInsert = points[1];
                                    fInsert = f[1];
                                }
                            }
                        }
                        else
                        {
                            if ((pInsert == null))
                            {
                                host = e;
                                pInsert = points[0];
                                fInsert = f[0];
                            }
                            else
                            {
                                if (p1.DistanceTo(points[0]) < p1.DistanceTo(pInsert))
                                {
                                    host = e;
                                    pInsert = points[0];
                                    fInsert = f[0];
                                }
                            }
                        }
                    }
                    else
                    {
                        if (points[1].Z > points[0].Z)
                        {
                            if ((pInsert == null))
                            {
                                host = e;
                                pInsert = points[1];
                                fInsert = f[1];
                            }
                            else
                            {
                                if (p1.DistanceTo(points[1]) < p1.DistanceTo(pInsert))
                                {
                                    host = e;
                                    pInsert = points[1];
                                    fInsert = f[1];
                                }
                            }
                        }
                        else
                        {
                            if ((pInsert == null))
                            {
                                host = e;
                                pInsert = points[0];
                                fInsert = f[0];
                            }
                            else
                            {
                                if (p1.DistanceTo(points[0]) < p1.DistanceTo(pInsert))
                                {
                                    host = e;
                                    pInsert = points[0];
                                    fInsert = f[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places unhosted instances on a level at each non-null grid point with 1-based indices,
        /// replacing insertedElements with a fresh list.
        /// </summary>
        public void AddNone(Document doc, XYZ[,] coords, FamilySymbol fs, ref List<InsertedElement> insertedElements, Level l)
        {
            insertedElements = new List<InsertedElement>();
            for (int x = 0; x < coords.GetLength(0); x++)
            {
                for (int y = 0; y < coords.GetLength(1); y++)
                {
                    if (coords[x, y] != null)
                    {
                        XYZ pInsert = new XYZ(coords[x, y].X, coords[x, y].Y, coords[x, y].Z);
                        if (pInsert != null)
                        {
                            if (l == null)
                            {
                                // l is the parameter itself, so the level found by elevation for
                                // the first point is reused for every later point. While none is
                                // found, the point is skipped and the lookup repeats at the next
                                // point.
                                l = GalleTor.ElementUtils.LevelUtils.GetLevelByElevation(pInsert.Z, true, doc);
                            }
                            if (l != null)
                            {
                                FamilyInstance fi = CreateFamilyInstanceUtils.NewFamilyInstance(doc, pInsert, fs, l);
                                // The instance is moved by a zero vector and then its location
                                // point is set to pInsert, so its final position is the grid
                                // point.
                                TransformationUtils.MoveElement(fi, XYZ.Zero, true);
                                ((LocationPoint)fi.Location).Point = pInsert;
                                if (WallBased)
                                {
                                    if (this.Host != null)
                                    {
                                        if (this.Host is Wall)
                                        {
                                            // Any failure in the rotation is caught, leaving the
                                            // instance where it was placed with whatever
                                            // orientation it had.
                                            try
                                            {
                                                Wall wall = this.Host as Wall;
                                                // Turns the instance about an axis along its own
                                                // facing through its location, by the angle measured
                                                // in the plane with normal Z from the wall
                                                // orientation to its facing. A set vectorToSpace
                                                // replaces the wall orientation as the starting
                                                // vector.
                                                double rotateAngle = wall.Orientation.AngleOnPlaneTo(fi.FacingOrientation, XYZ.BasisZ);
                                                if (vectorToSpace != null)
                                                {
                                                    rotateAngle = vectorToSpace.AngleOnPlaneTo(fi.FacingOrientation, XYZ.BasisZ);
                                                }
                                                Line axis = LineUtils.NewLine(LocationUtils.GetLocationPoint(fi).Point, fi.FacingOrientation, true);
                                                TransformationUtils.RotateElement(doc, fi.Id, axis, rotateAngle, true);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                if (fi != null)
                                {
                                    // The recorded point is read back from the instance rather
                                    // than taken from pInsert.
                                    InsertedElement insertedElem = new InsertedElement(fi, LocationUtils.GetLocationPointPoint(fi), x + 1, y + 1);
                                    insertedElements.Add(insertedElem);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        ///  Returns null when the point or the level is missing.
        /// </summary>
        public InsertedElement AddNoneSingle(Document doc, XYZ p, FamilySymbol fs, int x, int y, Level l)
        {
            // Single-point form of AddNone: x and y are stored as passed rather than shifted to
            // 1-based, and no level lookup by elevation is attempted.
            if (p != null)
            {
                XYZ pInsert = new XYZ(p.X, p.Y, p.Z);
                if ((pInsert != null) && (l != null))
                {
                    FamilyInstance fi = CreateFamilyInstanceUtils.NewFamilyInstance(doc, pInsert, fs, l);
                    TransformationUtils.MoveElement(fi, XYZ.Zero, true);
                    ((LocationPoint)fi.Location).Point = pInsert;
                    if (WallBased)
                    {
                        if (this.Host != null)
                        {
                            if (this.Host is Wall)
                            {
                                try
                                {
                                    Wall wall = this.Host as Wall;
                                    XYZ faceOrientation = fi.FacingOrientation.CrossProduct(fi.HandOrientation);
                                    XYZ cross2 = fi.FacingOrientation.CrossProduct(wall.Orientation);
                                    double angle1 = fi.FacingOrientation.AngleTo(XYZ.BasisZ);
                                    double angle2 = fi.FacingOrientation.AngleTo(faceOrientation);
                                    // First rotation: about an axis along the hand direction, by
                                    // the angle from facing to hand measured in the plane with
                                    // normal Z.
                                    double rotateAngle = fi.FacingOrientation.AngleOnPlaneTo(fi.HandOrientation, XYZ.BasisZ);
                                    Line axis = LineUtils.NewLine(LocationUtils.GetLocationPoint(fi).Point, XYZ.BasisZ, false);
                                    Line axis2 = LineUtils.NewLine(LocationUtils.GetLocationPoint(fi).Point, fi.FacingOrientation, false);
                                    Line axis3 = LineUtils.NewLine(LocationUtils.GetLocationPoint(fi).Point, fi.HandOrientation, false);
                                    axis = axis3;
                                    TransformationUtils.RotateElement(doc, fi.Id, axis, rotateAngle, true);
                                    XYZ wallFacingOrientation = wall.Orientation;
                                    // The target direction is the opposite of vectorToSpace when
                                    // it is set, otherwise the wall orientation.
                                    if (vectorToSpace != null)
                                    {
                                        wallFacingOrientation = vectorToSpace.Negate();
                                    }
                                    // Facing and hand are read again after the first rotation. The
                                    // second rotation turns the instance about its facing axis by
                                    // the angle from the facing × target cross product to the hand
                                    // direction.
                                    XYZ cross = fi.FacingOrientation.CrossProduct(wallFacingOrientation);
                                    Line axis2new = LineUtils.NewLine(LocationUtils.GetLocationPoint(fi).Point, fi.FacingOrientation, false);
                                    double rotateAngle2 = cross.AngleOnPlaneTo(fi.HandOrientation, XYZ.BasisZ);
                                    double clickedLinkAngleToWall = cross.AngleTo(wall.Orientation);
                                    TransformationUtils.RotateElement(doc, fi.Id, axis2new, rotateAngle2, true);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (fi != null)
                    {
                        InsertedElement insertedElem = new InsertedElement(fi, LocationUtils.GetLocationPointPoint(fi), x, y);
                        return insertedElem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flips the work plane only if the instance allows it and it is not already flipped, so a
        /// second call has no further effect. Every exception is swallowed.
        /// </summary>
        private static void FlipWorkPlane(FamilyInstance famInstance)
        {
            try
            {
                if ((famInstance != null))
                {
                    if ((famInstance.CanFlipWorkPlane))
                    {
                        if ((!famInstance.IsWorkPlaneFlipped))
                        {
                            try
                            {
                                famInstance.IsWorkPlaneFlipped = true;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Limits hosts to ceilings searched in doc. With an outline, the search distance is the
        /// gap from p1 up to the outline's top plus 1, so top Z 12 and p1 Z 9 give 4; without one
        /// it is 2.
        /// </summary>
        public void AddCeilingSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Level l = null, Outline outLine = null)
        {
            double upDistance = 2;
            if (outLine != null)
            {
                upDistance = (outLine.MaximumPoint.Z) - p1.Z;
                upDistance = upDistance + 1;
            }
            AddFaceSingle(doc, fs, insertedElements, ceilingBottomFace, document, p, p1, x, y, l, GetHosts(BuiltInCategory.OST_Ceilings, doc, p1, upDistance));
        }

        /// <summary>
        /// Limits hosts to floors searched in document. With an outline, the distance is the
        /// outline's minimum Z minus p1.Z minus 1, so minimum Z 0 and p1 Z 9 give -10.
        /// </summary>
        public void AddFloorSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Level l = null, Outline outLine = null)
        {
            double upDistance = 2;
            if (outLine != null)
            {
                upDistance = (outLine.MinimumPoint.Z) - p1.Z;
                upDistance = upDistance - 1;
            }
            AddFaceSingle(doc, fs, insertedElements, ceilingBottomFace, document, p, p1, x, y, l, GetHosts(BuiltInCategory.OST_Floors, document, p1, upDistance));
        }

        /// <summary>
        /// Same as AddCeilingSingle but for roofs, with the search run in document instead of doc.
        /// </summary>
        public void AddRoofSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Level l = null, Outline outLine = null)
        {
            double upDistance = 2;
            if (outLine != null)
            {
                upDistance = (outLine.MaximumPoint.Z) - p1.Z;
                upDistance = upDistance + 1;
            }
            AddFaceSingle(doc, fs, insertedElements, ceilingBottomFace, document, p, p1, x, y, l, GetHosts(BuiltInCategory.OST_Roofs, document, p1, upDistance));
        }

        /// <summary>
        /// Places one instance on hostWall at the point of the wall face nearest p, as found by
        /// VGInsertUtilities, in the way the family's hosting behavior decides. With no wall, a
        /// face-based family falls back to a level-based placement with its work plane flipped.
        /// </summary>
        public void AddWallSingle(Document doc, FamilySymbol fs, List<InsertedElement> insertedElements, bool ceilingBottomFace, Document document, XYZ p, XYZ p1, int x, int y, Wall hostWall, XYZ spatialElementMidPoint, Level l = null, Outline outLine = null)
        {
            Element host = hostWall;
            XYZ pInsert = null;
            Face fInsert = null;
            VGInsertUtilities.GetWallFaceNearestToPoint(p, hostWall, ref pInsert, ref fInsert);
            FamilyInstance fi = null;
            if (host != null)
            {
                FamilyHostingBehavior fhb = HostUtils.GetFamilyHostingBehavior(fs);
                switch (fhb)
                {
                    case FamilyHostingBehavior.Wall:
                        try
                        {
                            // A set RPlane blocks wall-hosted placement, and only the message is
                            // shown.
                            if (RPlane == null)
                            {
                                bool intFound = true; // used to check - if intersection with wall can't be found -
                                // then do not place instance
                                try
                                {
                                    if (hostWall != null)
                                    {
                                        // A horizontal line along the wall orientation through
                                        // pInsert must cross the wall, otherwise nothing is
                                        // placed. An exception in this check leaves intFound true,
                                        // so placement goes ahead.
                                        Line l1 = LineUtils.NewLineUnbound(pInsert, hostWall.Orientation);
                                        List<XYZ> points = IntersectionUtils.FindIntersectionsMethod(l1, hostWall);
                                        if (points.Count == 0)
                                        {
                                            intFound = false;
                                        }
                                    }//can't find intersection with wall
                                }
                                catch
                                {
                                }
                                if (intFound)
                                {
                                    if (l != null)
                                    {
                                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host, l);
                                        if (fi != null)
                                        {
                                            // With a level, the instance is moved by zero, flipped
                                            // toward VectorToSpace when needed, and then relocated
                                            // to p1 rather than pInsert. An impossible flip only
                                            // ever sets the static flag to true here.
                                            TransformationUtils.MoveElement(fi, XYZ.Zero, true);
                                            bool CANT_FLIP_HOST_BASED_SYMBOL_Temp = FlipFamilyInstanceIfNeeded(fi);
                                            if (CANT_FLIP_HOST_BASED_SYMBOL_Temp)
                                            {
                                                SpecialGrid.CANT_FLIP_HOST_BASED_SYMBOL = true;
                                            }
                                            ((LocationPoint)fi.Location).Point = p1;
                                        }
                                    }
                                    else
                                    {
                                        // Without a level, no flip or relocation is done.
                                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                                    }
                                }

                            }
                            else
                            {
                                GalleTor.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1("Can't insert elements on linked wall.\nThis is an Autodesk bug in Revit 2013.\nTo insert elements on linked wall please use 2012 version of Revit and this tool, or wait for bugfix from Autodesk.", System.Windows.Forms.MessageBoxIcon.Asterisk, true, false);
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case FamilyHostingBehavior.Floor:
                        // Floor-, ceiling- and roof-hosted families are created directly on the
                        // wall at pInsert.
                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        break;
                    case FamilyHostingBehavior.Ceiling:
                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        break;
                    case FamilyHostingBehavior.Roof:
                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, pInsert, fs, host);
                        break;
                    case FamilyHostingBehavior.Face:
                        // Same wall-crossing check as the wall-hosted case. The face from
                        // VGInsertUtilities is then used, through a link reference when the wall
                        // lives in a linked document.
                        bool intFound2 = true;
                        try
                        {
                            if (hostWall != null)
                            {
                                Line l1 = LineUtils.NewLineUnbound(pInsert, hostWall.Orientation);
                                List<XYZ> points = IntersectionUtils.FindIntersectionsMethod(l1, hostWall);
                                if (points.Count == 0)
                                {
                                    intFound2 = false;
                                }
                            }
                        } //can't find intersection with wall
                        catch
                        {
                        }


                        if (intFound2)
                        {
                            if (hostWall.Document.IsLinked)
                            {
                                try
                                {
                                    Reference intRef = fInsert.Reference;
                                    RevitLinkInstance linkInstance = DocumentInfo.GetDocumentInstance(doc, hostWall.Document) as RevitLinkInstance;
                                    Reference lref = intRef.CreateLinkReference(linkInstance);
                                    fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, lref, pInsert, XYZ.Zero, fs);
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, fInsert, pInsert, new XYZ(0, 0, 0), fs);
                            }
                        }
                        break;
                }
                // The recorded point is pInsert even where the instance was relocated to p1.
                if (fi != null)
                {
                    insertedElements.Add(new InsertedElement(fi, pInsert, x, y));
                }
            }
            else
            {
                // No wall: only face-based families are placed, at p on the given level or on one
                // found from the elevation of p. Other families produce nothing.
                if (HostUtils.GetFamilyHostingBehavior(fs) == FamilyHostingBehavior.Face)
                {
                    if (l == null)
                    {
                        l = GalleTor.ElementUtils.LevelUtils.GetLevelByElevation(p.Z, true, document);
                    }
                    if (l != null)
                    {
                        fi = CreateFamilyInstanceUtils.NewFamilyInstance(document, p, fs, (Element)l);
                        if (fi != null)
                        {
                            FlipWorkPlane(fi);
                            insertedElements.Add(new InsertedElement(fi, p, x, y));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Flips an instance whose facing is almost exactly opposite VectorToSpace, for example
        /// VectorToSpace (1,0,0) with facing (-1,0,0). Returns true only when such an instance
        /// cannot flip its facing, and false when VectorToSpace is null, the facing differs, or
        /// flipping throws.
        /// </summary>
        private bool FlipFamilyInstanceIfNeeded(FamilyInstance famInstance)
        {
            bool CANT_FLIP_HOST_BASED_SYMBOL_Temp = false;
            try
            {
                if ((famInstance != null))
                {
                    if (VectorToSpace != null)
                    {
                        if ((famInstance.FacingOrientation.IsAlmostEqualTo(VectorToSpace.Negate())))
                        {
                            if ((famInstance.CanFlipFacing))
                            {
                                famInstance.flipFacing();
                            }
                            else
                            {
                                CANT_FLIP_HOST_BASED_SYMBOL_Temp = true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return CANT_FLIP_HOST_BASED_SYMBOL_Temp;
        }
        #endregion
    }
}
