/*
 * Reads the layer structure of walls, floors/ceilings and roofs into CompoundStructureLayerInfo
 * lists. For walls, floors and roofs it also builds a line through the middle of each layer,
 * offset across the element's thickness. The type-specific GetAllLayers overloads do the geometric
 * work. GetCoreLayers filters their output to layers inside the core boundary, and GetCoreLayer
 * narrows that to one structural layer, which GetCoreLayerCurve and ValidateCoreLayers build on.
 * BindLayersWithParts then assigns Part elements to those layer lines. The static ARC flag is
 * shared state that changes how wall layer lines are built for curved walls, and failures are
 * swallowed so callers get an empty or partial list, null or false instead of an exception.
 */
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils.GeometryUtils;
using System.Windows.Documents;
using System.Linq;

namespace GalleTor.Revit.Extentions.Calculate.Profile
{
    /// <summary>
    /// Zbiór narzędzi dla obiektów modelu opartych o <see cref="Autodesk.Revit.DB.HostObject"/>, posiadających <see cref="Autodesk.Revit.DB.HostObjAttributes"/>.
    /// </summary>
    ///  Ściany i stropy.
    public static class HostObjectProfileUtilities
    {
        /// <summary>
        /// Użycie lini lokalizacyjnej jako lini środka warstwy zamiast środka obrysu ściany.
        /// </summary>
        public static bool ARC = false;
        /// <summary>
        /// Pobranie wierzchniej warstwy rdzenia.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <returns></returns>
        public static CompoundStructureLayerInfo GetCoreLayer(HostObject host)
        {
            // Returns a layer only when the core holds exactly one layer with the Structure
            // function. Zero or several such layers give null, and so do roofs, because
            // GetCoreLayers has no roof branch, and any exception.
            try
            {
                List<CompoundStructureLayerInfo> infos = GetCoreLayers(host);
                if (infos != null && infos.Count > 0)
                {
                    List<CompoundStructureLayerInfo> items = infos.FindAll(x => x.Layer.Function == MaterialFunctionAssignment.Structure);
                    if (items != null && items.Count == 1)
                        return items[0];

                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Pobranie wszytskich warstw rdzenia.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetCoreLayers(HostObject host)
        {
            // The casts make overload resolution pick the typed overload rather than recursing
            // into this one. Walls and floors/ceilings are dispatched; any other HostObject, roofs
            // included, gets the empty list.
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                if (host is Wall)
                    return GetCoreLayers(host as Wall);
                if (host is CeilingAndFloor)
                    return GetCoreLayers(host as CeilingAndFloor);
            }
            catch { }
            return infos;
        }
        /// <summary>
        /// Pobranie wszytskich warstw rdzenia.
        /// </summary>
        /// <param name="wall">Wall</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetCoreLayers(Wall wall)
        {
            // Keeps only the wall layers flagged IsInCoreBoundary, in the order GetAllLayers
            // produced them; a failure part way returns the layers collected so far.
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                List<CompoundStructureLayerInfo> allLayers = GetAllLayers(wall);
                if (allLayers != null && allLayers.Count > 0)
                {
                    foreach (CompoundStructureLayerInfo infoLayer in allLayers)
                        if (infoLayer.IsInCoreBoundary)
                            infos.Add(infoLayer);
                }
            }
            catch { }
            return infos;
        }
        /// <summary>
        /// Pobranie wszytskich warstw rdzenia.
        /// </summary>
        /// <param name="floor">CeilingAndFloor</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetCoreLayers(CeilingAndFloor floor)
        {
            // Same filter as the wall overload, applied to the floor/ceiling layers built by
            // GetAllLayers(CeilingAndFloor).
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                List<CompoundStructureLayerInfo> allLayers = GetAllLayers(floor);
                if (allLayers != null && allLayers.Count > 0)
                {
                    foreach (CompoundStructureLayerInfo infoLayer in allLayers)
                        if (infoLayer.IsInCoreBoundary)
                            infos.Add(infoLayer);
                }
            }
            catch { }
            return infos;
        }

        /// <summary>
        /// Entry point for an arbitrary Element: only HostObjects are measured, through
        /// GetAllLayers(HostObject). Anything else, or null, yields an empty list.
        /// </summary>
        public static List<CompoundStructureLayerInfo> GetAllLayersOfElement(Element host)
        {
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                if (host is HostObject)
                    return GetAllLayers(host as HostObject);

            }
            catch { }
            return infos;
        }



        /// <summary>
        /// Pobranie wszytskich warstw obrysu.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetAllLayers(HostObject host)
        {
            // Dispatches by runtime type and, unlike GetCoreLayers, also covers RoofBase. Any
            // other HostObject gets an empty list.
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                if (host is Wall)
                    return GetAllLayers(host as Wall);
                if (host is CeilingAndFloor)
                    return GetAllLayers(host as CeilingAndFloor);
                if (host is RoofBase)
                    return GetAllLayers(host as RoofBase);
            }
            catch { }
            return infos;
        }
        /// <summary>
        /// Pobranie wszytskich warstw obrysu.
        /// </summary>
        /// <param name="wall">Wall</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetAllLayers(Wall wall)
        {
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                // Curtain walls skip the layer walk and get the dummy list built by
                // CompoundStructureLayerInfo from the wall type and instance.
                if (HostObjectUtilities.IsCurtainWall(wall))
                    return CompoundStructureLayerInfo.GetDummyCurtainWallCompoundStructureLayerInfo(wall.WallType, wall);
                CompoundStructure structure1 = wall.WallType.GetCompoundStructure();
                if (structure1 != null)
                {
                    // startCutting turns true at the first core layer. Layers before the core get
                    // valid true, core layers keep the value they find, and every non-core layer
                    // after the first core layer gets false.
                    bool startCutting = false;
                    bool valid = true;
                    IList<CompoundStructureLayer> layers = structure1.GetLayers();
                    // offset accumulates the widths of the layers already walked, measured from
                    // the first layer's side of the wall.
                    double offset = 0.0;
                    if (layers != null)
                    {
                        int index = 0;
                        XYZ bottomToTopVector = HostObjectUtilities.GetHostObjectBottomToTopVector(wall);
                        Curve curve = LocationUtils.GetLocationCurveCurve(wall);
                        foreach (CompoundStructureLayer layer1 in layers)
                        {
                            bool coreLayer = false;


                            if (structure1.IsCoreLayer(layer1.LayerId))
                            {
                                coreLayer = true;
                                startCutting = true;
                            }
                            else if (startCutting)
                                valid = false;
                            else
                                valid = true;
                            double width = layer1.Width;
                            // Signed distance along wall.Orientation from the location curve to
                            // this layer's middle: half the wall width, minus the widths already
                            // used, minus half this layer. Example: a 0.5 wall with layers 0.1,
                            // 0.3 and 0.1 gives +0.2, 0.0 and -0.2, so the first layer sits on the
                            // Orientation side.
                            double num = ((-0.5 * width) - offset) + (wall.Width / 2.0);
                            XYZ translation = wall.Orientation * num;
                            Curve offsetLine;
                            // With ARC set and a curved location, the layer line is the location
                            // curve offset by num, using bottomToTopVector as the reference. The
                            // sign of num is flipped when the mid-curve tangent crossed with that
                            // vector does not point to the wall normal's side, which ties the
                            // offset side to the wall's facing rather than to the arc's direction.
                            if (ARC && !(curve is Line))
                            {
                                XYZ tangetVector = (curve as Arc).GetArcTangetVectorAtPoint(CurveUtils.GetMiddlePointOfCurve(curve));
                                XYZ vect = tangetVector.CrossProduct(bottomToTopVector);
                                if (!VectorUtils.IsVectorPointingToSide(vect, HostObjectUtilities.GetHostObjectNormal(wall), 0.0)) num =-num;
                                offsetLine = curve.CreateOffset(num, bottomToTopVector);
                            }
                            else
                            {
                                // Taken by default, and always for straight walls: both end points
                                // are shifted by translation, giving a bound line parallel to the
                                // location line. For a curved wall with ARC off, this line is the
                                // chord between the shifted ends.
                                offsetLine = LineUtils.NewLineBound(CurveUtils.GetEndPoint(curve, 0) + translation, CurveUtils.GetEndPoint(curve, 1) + translation);
                            }
                            infos.Add(new CompoundStructureLayerInfo(layer1, offsetLine, wall.Width, offset, coreLayer, valid));
                            // LayerIndex records the position in the list, counting from 0.
                            infos.Last().LayerIndex = index++;
                            // offset advances only after the info is built, so each stored offset
                            // is the width of the layers before that layer.
                            offset += width;
                        }
                    }
                }
            }
            catch { }
            return infos;
        }



        /// <summary>
        /// Pobranie wszytskich warstw obrysu.
        /// </summary>
        /// <param name="floor">CeilingAndFloor</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetAllLayers(CeilingAndFloor floor)
        {
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                // Thickness comes from the type's layers through GetThicknessFromLayers. The lines
                // are built from the host origin, normal and framing direction, since there is no
                // location curve.
                HostObjAttributes hostType = floor.GetHostObjectType();
                CompoundStructure structure1 = hostType.GetCompoundStructure();

                if (structure1 != null)
                {
                    bool startCutting = false;
                    bool valid = true;
                    bool custom = false;
                    IList<CompoundStructureLayer> layers = structure1.GetLayers();
                    double offset = 0.0;
                    if (layers != null)
                    {
                        XYZ origin = HostObjectUtilities.GetHostObjectOrigin(floor);
                        XYZ normal = HostObjectUtilities.GetHostObjectNormal(floor);
                        double wallThickness = CompoundStructureLayerUtils.GetThicknessFromLayers(hostType);
                        XYZ direction = HostObjectUtilities.GetHostObjectStartToEndDirectionFraming(floor);
                        // The origin is moved half a thickness against the normal, and num below
                        // adds half a thickness back, so layer middles run from the original
                        // origin downward. Example: thickness 0.3 with layers 0.1 and 0.2 puts the
                        // middles at -0.05 and -0.2 along the normal, spanning 0 to -0.3.
                        origin = origin + normal.Negate() * (wallThickness / 2.0);
                        // The span is a 20-unit line centred on the shifted origin along the
                        // framing direction. Each layer line is a shifted copy of it, so its
                        // length is fixed and does not follow the floor's extent.
                        Curve span = LineUtils.NewLineBound(origin + (direction * -10), origin + (direction * 10));
                        int index = 0;
                        foreach (CompoundStructureLayer layer1 in layers)
                        {
                            // custom carries the core flag passed to CompoundStructureLayerInfo
                            // and is reset for each layer. startCutting and valid follow the same
                            // rule as in the wall overload.
                            custom = false;
                            if (structure1.IsCoreLayer(layer1.LayerId))
                            {
                                custom = true;
                                startCutting = true;
                            }
                            else if (startCutting)
                                valid = false;
                            else
                                valid = true;
                            double width = layer1.Width;
                            double num = ((-0.5 * width) - offset) + (wallThickness / 2.0);
                            XYZ translation = normal * num;
                            Curve offsetLine = LineUtils.NewLineBound(CurveUtils.GetEndPoint(span, 0) + translation, CurveUtils.GetEndPoint(span, 1) + translation);
                            infos.Add(new CompoundStructureLayerInfo(layer1, offsetLine, wallThickness, offset, custom, valid));
                            infos.Last().LayerIndex = index++;
                            offset += width;
                        }
                    }
                }
            }
            catch { }


            return infos;
        }



        /// <summary>
        /// Pobranie wszytskich warstw obrysu.
        /// </summary>
        /// <param name="roofBase">RoofBase</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetAllLayers(RoofBase roofBase)
        {
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();
            try
            {
                // Builds the layer lines the same way as the floor overload, using the roof's
                // origin, normal, framing direction and layer thickness.
                HostObjAttributes hostType = roofBase.GetHostObjectType();
                CompoundStructure structure1 = hostType.GetCompoundStructure();

                if (structure1 != null)
                {
                    bool startCutting = false;
                    bool valid = true;
                    bool custom = false;
                    IList<CompoundStructureLayer> layers = structure1.GetLayers();
                    double offset = 0.0;
                    if (layers != null)
                    {
                        XYZ origin = HostObjectUtilities.GetHostObjectOrigin(roofBase);
                        XYZ normal = HostObjectUtilities.GetHostObjectNormal(roofBase);
                        double wallThickness = CompoundStructureLayerUtils.GetThicknessFromLayers(hostType);
                        XYZ direction = HostObjectUtilities.GetHostObjectStartToEndDirectionFraming(roofBase);
                        origin = origin + normal.Negate() * (wallThickness / 2.0);
                        Curve span = LineUtils.NewLineBound(origin + (direction * -10), origin + (direction * 10));

                        foreach (CompoundStructureLayer layer1 in layers)
                        {
                            custom = false;
                            if (structure1.IsCoreLayer(layer1.LayerId))
                            {
                                custom = true;
                                startCutting = true;
                            }
                            else if (startCutting)
                                valid = false;
                            else
                                valid = true;
                            double width = layer1.Width;
                            double num = ((-0.5 * width) - offset) + (wallThickness / 2.0);
                            XYZ translation = normal * num;
                            Curve offsetLine = LineUtils.NewLineBound(CurveUtils.GetEndPoint(span, 0) + translation, CurveUtils.GetEndPoint(span, 1) + translation);
                            infos.Add(new CompoundStructureLayerInfo(layer1, offsetLine, wallThickness, offset, custom, valid));
                            offset += width;
                        }
                    }
                }
            }
            catch { }


            return infos;
        }

        /// <summary>
        /// Pobranie wszytskich warstw obrysu.
        /// </summary>
        /// <param name="hostType">Typ obiektu <see cref="Autodesk.Revit.DB.HostObjAttributes"/>.</param>
        /// <returns></returns>
        public static List<CompoundStructureLayerInfo> GetAllLayers(HostObjAttributes hostType)
        {
            // Works from a type alone, so there is no geometry. Each info gets a null centre curve
            // and zero width and offset. The core and valid flags and LayerIndex follow the wall
            // overload's rules, and curtain wall types get the dummy list with no wall instance.
            List<CompoundStructureLayerInfo> infos = new List<CompoundStructureLayerInfo>();

            try
            {
                if (HostObjectUtilities.IsCurtainWall(hostType))
                {
                    return CompoundStructureLayerInfo.GetDummyCurtainWallCompoundStructureLayerInfo(hostType as WallType, null);
                }
                CompoundStructure structure = hostType.GetCompoundStructure();
                if (structure != null)
                {
                    bool startCutting = false;
                    bool valid = true;
                    bool coreLayer = false;
                    IList<CompoundStructureLayer> layers = structure.GetLayers();
                    if (layers != null)
                    {
                        int index = 0;
                        foreach (CompoundStructureLayer layer in layers)
                        {
                            coreLayer = false;
                            if (structure.IsCoreLayer(layer.LayerId))
                            {
                                coreLayer = true;
                                startCutting = true;
                            }
                            else if (startCutting)
                                valid = false;
                            else
                                valid = true;
                            infos.Add(new CompoundStructureLayerInfo(layer, null, 0, 0, coreLayer, valid));
                            infos.Last().LayerIndex = index++;
                        }
                    }
                }


            }
            catch { }

            return infos;
        }
        /// <summary>
        /// Pobranie lini warstwy rdzenia.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <returns></returns>
        public static Curve GetCoreLayerCurve(HostObject host)
        {
            // The shorter overloads funnel into the three-out version; the extra outs they receive
            // are discarded.
            double t = 0;
            return GetCoreLayerCurve(host, out t);
        }
        /// <summary>
        /// Pobranie lini warstwy rdzenia.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <param name="width">Szerokość warstwy.</param>
        /// <returns></returns>
        public static Curve GetCoreLayerCurve(HostObject host, out double width)
        {
            width = 0;
            bool flag = false;
            return GetCoreLayerCurve(host, out width, out flag);
        }
        /// <summary>
        /// Pobranie lini warstwy rdzenia.
        /// </summary>
        /// <param name="host">Obiket o obrysie typu <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <param name="width">Szerokość warstwy.</param>
        /// <param name="isCoreStructure">Czy zawiera warstwę rdzenia.</param>
        /// <returns></returns>
        public static Curve GetCoreLayerCurve(HostObject host, out double width, out bool isCoreStructure)
        {
            // The outs start at 0 and false, so callers get defined values when no single
            // structural core layer exists. On success, width is that layer's Width and the curve
            // is its CenterCurve.
            isCoreStructure = false;
            width = 0;
            try
            {
                CompoundStructureLayerInfo info = GetCoreLayer(host);
                if (info != null)
                {
                    width = info.Layer.Width;
                    isCoreStructure = true;
                    return info.CenterCurve;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Sprawdzenie obrysu sciany.
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ValidateCoreLayers(Wall wall, out string message)
        {
            // Applies the same rule as GetCoreLayer but explains each failure. Exactly one
            // Structure layer in the core returns true with an empty message, while several, none,
            // or no core layers set the matching message; an exception returns false and leaves
            // the message empty.
            message = "";
            try
            {
                List<CompoundStructureLayerInfo> infos = GetCoreLayers(wall);
                if (infos != null && infos.Count > 0)
                {
                    List<CompoundStructureLayerInfo> items = infos.FindAll(x => x.Layer.Function == MaterialFunctionAssignment.Structure);
                    if (items != null && items.Count > 0)
                    {
                        if (items.Count > 1)
                            message = (("Found more than 1  structure layer in core boundary of wall."));
                        else if (items.Count == 1)
                            return true;
                    }
                    else
                        message = (("No structure layer found in core boundary of wall."));
                }
                else
                    message = (("Wall has no core layers."));
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Powiązanie przejść ściennych z warstami obrysy.
        /// </summary>
        /// <param name="doc">Aktywny <see cref="Autodesk.Revit.DB.Document"/>.</param>
        /// <param name="allLayers">Lista informacji o warstwach obrysu.</param>
        /// <param name="parts">Lista przejsc ściennych o obrysie <see cref="Autodesk.Revit.DB.HostObject"/>.</param>
        /// <param name="frameHostBottomToTopDirection">Wektro wskazujący kierunek od dolnej do górnej części obrysu.</param>
        /// <returns></returns>
        public static List<Tuple<CompoundStructureLayerInfo, List<Part>>> BindLayersWithParts(Document doc, List<CompoundStructureLayerInfo> allLayers, List<Part> parts, XYZ frameHostBottomToTopDirection)
        {
            // Returns one tuple per layer, in layer order, each holding the parts assigned to it;
            // a part may land in several layers or in none.
            List<Tuple<CompoundStructureLayerInfo, List<Part>>> result = new List<Tuple<CompoundStructureLayerInfo, List<Part>>>();
            try
            {
                // The choice between arc and straight-line testing is made once for the whole
                // list. A single Arc layer line sends every layer through the arc branch.
                bool areThereArcs = (allLayers != null && allLayers.Any(x => x != null && x.CenterCurve is Arc));

                // Centroids come from the first solid of each part. Parts without solids are left
                // out of the straight-line test, but the arc test reads edges and does not use
                // these points.
                List<Tuple<Part, XYZ>> points = new List<Tuple<Part, XYZ>>();
                foreach (Part part in parts)
                {
                    List<Solid> slds = SolidUtilities.GetSolids(part);
                    if (slds != null && slds.Count > 0)
                        points.Add(new Tuple<Part, XYZ>(part, slds[0].ComputeCentroid()));
                }
                if (areThereArcs)
                {

                    foreach (CompoundStructureLayerInfo layer in allLayers)
                    {
                        Tuple<CompoundStructureLayerInfo, List<Part>> item = new Tuple<CompoundStructureLayerInfo, List<Part>>(layer, new List<Part>());

                        // A part joins an arc layer when any of its edges intersects the
                        // cylindrical face built on the layer's arc. The break stops at the first
                        // hit, so a part is added once per layer.
                        CylindricalFace face = HostObjectUtilities.GetCylindricalFaceOnArc(layer.CenterCurve as Arc);
                        if (face != null)
                        {

                            foreach (Part part in parts)
                            {
                                List<Curve> edgeCurves = part.GetEdgesAsCurves().ToList();
                                foreach (Curve edgeCurve in edgeCurves)
                                {
                                    List<XYZ> iPoints = IntersectionUtils.GetIntersections(edgeCurve, face);
                                    if (iPoints != null && iPoints.Any())
                                    {
                                        item.Item2.Add(part);
                                        break;

                                    }
                                }
                            }
                        }

                        result.Add(item);
                    }
                }
                else
                {
                    foreach (CompoundStructureLayerInfo layer in allLayers)
                    {
                        // Each centroid is projected onto a plane through the start of the layer
                        // line, perpendicular to frameHostBottomToTopDirection, so height along
                        // that direction does not affect the test.
                        Plane plane = new Plane(frameHostBottomToTopDirection, CurveUtils.GetEndPoint(layer.CenterCurve, 0));
                        Tuple<CompoundStructureLayerInfo, List<Part>> item = new Tuple<CompoundStructureLayerInfo, List<Part>>(layer, new List<Part>());
                        foreach (Tuple<Part, XYZ> point in points)
                        {
                            XYZ projectedPointOnPlane = ProjectionUtils.PointProjectionOnPlane(plane, point.Item2);
                            if (projectedPointOnPlane != null)
                            {
                                // The layer line is made unbound, so parts lying beyond its ends
                                // are still measured by their perpendicular distance.
                                Curve curve = LineUtils.MakeLineUnbound(layer.CenterCurve as Line);
                                
                                // A part is assigned when that distance is under half the layer
                                // width; for a 0.3 layer, centroids within 0.15 of the line
                                // qualify.
                                if ( Geometry.ProjectionUtils.GetPointProjected(curve, projectedPointOnPlane).DistanceTo(projectedPointOnPlane) < layer.Layer.Width /2)
                                {
                                    item.Item2.Add(point.Item1);
                                }
                            }
                        }
                        result.Add(item);
                    }
                }
            }
            catch { }
            // Any exception, including a null layer or part list, stops processing and returns the
            // tuples built so far.
            return result;
        }
    }
}
