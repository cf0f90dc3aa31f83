/*
 * Reads the grid info, binding, group id and room or space stored on one member of a hidden group,
 * and optionally the other members with their grid indices. Load must run first (through the
 * second constructor or InintAndUpdateRefreshBeforeModifying): every other call relies on Doc, _fi
 * and GridInfo being set there. RefreshVGridIfSpaceChanged and ShowChangeParametersForm both
 * recompute the rectangle, rebuild the grid points and refit the members. UpdateGroup writes the
 * new member ids to the project info, and StoreMembers writes the info and binding back onto each
 * member.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// A hidden group read from one of its members: the grid info, the members with their grid indices, the
    /// space and the binding stored on them. Fits the members to the grid again after its parameters or its
    /// room or space change, and brings the bound group along.
    /// </summary>
    public class VirtualGridManager : IVirtualGridManager
    {
        /// <summary>
        /// The member the manager was loaded from. UpdateGroup replaces it, because
        /// UpdateGroupElementsXYAuto receives it by ref and may hand back a different instance.
        /// </summary>
        private FamilyInstance _fi;
        /// <summary>
        /// When false, Load skips reading the members, so VgElements stays empty and
        /// RealSubComponentCount stays zero.
        /// </summary>
        private bool _loadMembers = true;

        public VirtualGridInfo GridInfo { get; set; }
        public IElementInsertion InsertManager { get; set; }
        public string VGridID { get; private set; }
        public List<InsertedElement> VgElements { get; private set; } = new List<InsertedElement>();
        public SpatialElement Space { get; private set; }
        public GroupToGroupBinding Binding { get; private set; }
        public Document Doc { get; private set; }
        /// <summary>
        /// The member count from the last load or regeneration, passed to UpdateGroupElementsXYAuto
        /// as the current group size.
        /// </summary>
        public int RealSubComponentCount { get; private set; }

        /// <summary>
        /// Does not call Load, so GridInfo stays null until InintAndUpdateRefreshBeforeModifying is
        /// called.
        /// </summary>
        public VirtualGridManager(bool loadMembers)
        {
            _loadMembers = loadMembers;
            InsertManager = new DiffuserInsertManager();
        }

        public VirtualGridManager(FamilyInstance fi, IElementInsertion insertManager, SpatialElement spatialElement, bool loadMembers)
        {
            _loadMembers = loadMembers;
            InsertManager = insertManager;
            Space = spatialElement;
            Load(fi.Document, fi);
        }

        /// <summary>
        /// Always reads the members, whatever the constructor was given.
        /// </summary>
        public void InintAndUpdateRefreshBeforeModifying(Document doc, FamilyInstance fi)
        {
            _loadMembers = true;
            Load(doc, fi);
        }

        private void Load(Document doc, FamilyInstance fi)
        {
            Doc = doc;
            _fi = fi;
            MepSchemaSubclass data = RvtGroup.GetData(fi);
            // When the member carries no data or no grid info, only GridInfo is cleared and the
            // rest keeps its earlier values. Callers detect this case by GridInfo being null.
            if (data == null || data.GridInfo == null)
            {
                GridInfo = null;
                return;
            }
            GridInfo = data.GridInfo;
            Binding = data.binding;
            VGridID = RvtGroup.GetGroupID(fi);
            // If the member has no valid grid id, the group id comes from GetGroup instead, and
            // the members are later read with GetGroupElements rather than GetGroupElementsVG.
            bool grid = VGridID != RvtGroup.INVALID_GROUP_ID;
            if (!grid)
            {
                VGridID = RvtGroup.GetGroup(fi);
            }
            // A space passed to the constructor wins. Otherwise the stored unique id is used, and
            // failing that, the room or space the member stands in.
            if (Space == null)
            {
                Space = doc.GetElement(RvtGroup.GetSpaceUniqueId(fi)) as SpatialElement ?? fi.GetSpatialElement();
            }
            // Only a wall grid whose host is in this document sets the wall host and the vector to
            // the space. CreateGrid needs Doc and Space, which are set above.
            if (GridInfo.WallBased && !GridInfo.HostIsLinked && InsertManager != null)
            {
                InsertManager.WallBased = true;
                InsertManager.Host = doc.GetElement(new ElementId(GridInfo.HostId));
                VirtualGrid vg = CreateGrid();
                InsertManager.VectorToSpace = vg.GetVectorFromWallToSpatialElement();
            }
            if (_loadMembers)
            {
                List<FamilyInstance> members = grid ? RvtGroup.GetGroupElementsVG(Space, VGridID) : RvtGroup.GetGroupElements(Space, VGridID);
                VgElements = RvtGroup.GetGroupElementsXY(members);
                RealSubComponentCount = members.Count;
            }
        }

        /// <summary>
        /// Null for space grids and for linked hosts, because HostId then refers to an element in
        /// another document.
        /// </summary>
        private Wall HostWall
        {
            get { return GridInfo.WallBased && !GridInfo.HostIsLinked ? Doc.GetElement(new ElementId(GridInfo.HostId)) as Wall : null; }
        }

        private VirtualGrid CreateGrid()
        {
            VirtualGrid vg = new VirtualGrid(Doc, Space, HostWall, _fi != null ? _fi.Symbol : null);
            vg.SetInfo(GridInfo);
            return vg;
        }

        /// <summary>
        /// With true, the points of a space grid that fall outside the room or space come back
        /// null.
        /// </summary>
        public XYZ[,] GetCoords()
        {
            return CreateGrid().CalculateCoordinates(true);
        }

        /// <summary>The elevation of a space grid from a member's point: the grid is moved to its height.</summary>
        public void RecalculateDiffuserElevation(XYZ point)
        {
            // On a space grid the origin height is set straight to the point's Z. A wall grid
            // keeps its origin until its rectangle is recalculated.
            VirtualGrid vg = CreateGrid();
            vg.RecalculateDiffuserElevation(point);
            GridInfo.Diffuser_Elevation = vg.Diffuser_Elevation;
            if (!GridInfo.WallBased)
            {
                GridInfo.OriginZ = point.Z;
            }
        }

        /// <summary>Binds the grid to the group of objects placed on it and stores the binding on the members.</summary>
        public void BindToGroup(string groupName)
        {
            // The new binding reaches the members only through StoreMembers.
            Binding = new GroupToGroupBinding(GroupToGroupBindingType.ObjectToPalceHolder, groupName);
            StoreMembers();
        }

        private void StoreMembers()
        {
            // Deleted members are skipped. A member without data gets new data carrying its grid
            // indices.
            foreach (InsertedElement ie in VgElements)
            {
                if (ie.Fi != null && ie.Fi.IsValidObject)
                {
                    MepSchemaSubclass data = RvtGroup.GetData(ie.Fi) ?? new MepSchemaSubclass(ie.X, ie.Y);
                    data.GridInfo = GridInfo;
                    data.binding = Binding;
                    RvtGroup.Rewrite(ie.Fi, ie.Fi, data);
                }
            }
        }

        /// <summary>
        /// The grid's rectangle from its room or space (or wall) as they are now; when it differs from the
        /// stored one, or the member stands in another room or space, the members are fitted to the new grid.
        /// With checkBinding the bound group follows. Returns the member to go on with.
        /// </summary>
        public FamilyInstance RefreshVGridIfSpaceChanged(Document doc, VirtualGridManager vgrid, bool checkBinding)
        {
            // Works on vgrid's state, not this instance's. Without a load it returns the member
            // unchanged.
            if (vgrid.GridInfo == null || vgrid._fi == null)
            {
                return vgrid._fi;
            }
            bool changed = false;
            SpatialElement current = vgrid._fi.GetSpatialElement();
            // A change of room or space counts only when both the old and the current one are
            // known.
            if (current != null && vgrid.Space != null && current.Id != vgrid.Space.Id)
            {
                vgrid.Space = current;
                changed = true;
            }
            // CalculateBoundingRectangle sets Z from the level plus the elevation. The stored Z is
            // put back on space grids so a height set by RecalculateDiffuserElevation survives.
            double originZ = vgrid.GridInfo.OriginZ;
            // The XML round trip makes a separate copy, so Recalculate cannot alter the stored
            // info before the two are compared.
            VirtualGridInfo fresh = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(
                GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(vgrid.GridInfo), typeof(VirtualGridInfo)) as VirtualGridInfo;
            vgrid.Recalculate(fresh);
            if (!fresh.WallBased)
            {
                fresh.OriginZ = originZ;
            }
            // Regenerates when the room or space changed, the origin moved, or a length differs by
            // more than 1e-6 feet. For example, a wall moved 0.5 ft makes Length_X differ by 0.5,
            // so the members are refitted.
            if (changed || !fresh.Origin.IsAlmostEqualTo(vgrid.GridInfo.Origin) || System.Math.Abs(fresh.Length_X - vgrid.GridInfo.Length_X) > 1e-6
                || System.Math.Abs(fresh.Length_Y - vgrid.GridInfo.Length_Y) > 1e-6)
            {
                vgrid.GridInfo = fresh;
                vgrid.UpdateGroup();
            }
            if (checkBinding)
            {
                vgrid.UpdateBinding();
            }
            return vgrid._fi;
        }

        /// <summary>
        /// Fills info's origin, direction and lengths in place. _fi must be set, since its symbol
        /// is read here.
        /// </summary>
        private void Recalculate(VirtualGridInfo info)
        {
            VirtualGrid vg = new VirtualGrid(Doc, Space, HostWall, _fi.Symbol);
            vg.wallEnd = info.WallEnd;
            vg.WallBased = info.WallBased;
            if (info.WallBased)
            {
                vg.CalculateBoundingRectangleWall(Doc, info);
            }
            else
            {
                vg.CalculateBoundingRectangle(Doc, info);
            }
        }

        private void UpdateGroup()
        {
            // The points are computed first, then members are added, removed or reused by
            // UpdateGroupElementsXYAuto and moved onto the points. The new member ids and the
            // reference plane id are then saved in the project info.
            XYZ[,] coords = GetCoords();
            FamilyInstance fi = _fi;
            Level level = LevelUtils.GetLevel(fi);
            VgElements = RvtGroup.UpdateGroupElementsXYAuto(InsertManager, ref fi, VgElements, RealSubComponentCount, coords, Doc, VGridID, level, false, true, true, this, false);
            PlacementGridUtilities.MoveXYElementsToPoints(VgElements, coords, GridInfo.WallBased);
            _fi = fi;
            RealSubComponentCount = VgElements.Count;
            GroupProjectInfoPersistence projectInfo = new GroupProjectInfoPersistence(Doc, true);
            projectInfo.SetGroupIds(VGridID, InsertedElement.ToElementIds(VgElements), GridInfo.ReferencePlaneId);
            projectInfo.Serialize();
        }

        private void UpdateBinding()
        {
            // The binding is checked only when it names a group and the grid's group id is valid.
            if (Binding != null && !string.IsNullOrEmpty(Binding.BindsToGroup) && VGridID != RvtGroup.INVALID_GROUP)
            {
                new DefaultBindingController().CheckBinding(this);
            }
        }

        /// <summary>
        /// Shows the grid's parameters; on OK the grid takes them (and keeps them as defaults when asked), the
        /// members are fitted to it and the bound group follows.
        /// </summary>
        public Result ShowChangeParametersForm(string formCaption = "")
        {
            if (GridInfo == null)
            {
                return Result.Cancelled;
            }
            // The form edits a separate defaults object, so Cancel leaves GridInfo untouched.
            VirtualGridInfoDefaults edited = new VirtualGridInfoDefaults();
            VirtualGridInfo copy = new VirtualGridInfo();
            copy.CopyFrom(GridInfo);
            edited.Throw = copy.Throw;
            edited.Distance_X = copy.Distance_X;
            edited.Distance_Y = copy.Distance_Y;
            edited.Distances_Round_To = copy.Distances_Round_To;
            edited.Min_Distance_From_Wall = copy.Min_Distance_From_Wall;
            edited.Diffuser_Elevation = copy.Diffuser_Elevation;
            edited.MaximumCountX = copy.MaximumCountX;
            edited.MaximumCountY = copy.MaximumCountY;
            using (VirtualGridParametersForm form = new VirtualGridParametersForm(edited, formCaption))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return Result.Cancelled;
                }
                if (form.SaveAsDefaults)
                {
                    if (GridInfo.WallBased)
                    {
                        VirtualGridInfoDefaults.SetVirtualGridDefaultsWall(edited);
                    }
                    else
                    {
                        VirtualGridInfoDefaults.SetVirtualGridDefaultsSpace(edited);
                    }
                }
            }
            // After OK, the order is: take the values, recompute the rectangle, refit the members,
            // write the info on them, then let the bound group follow.
            GridInfo.CopyFrom(edited);
            Recalculate(GridInfo);
            UpdateGroup();
            StoreMembers();
            UpdateBinding();
            return Result.Succeeded;
        }
    }
}
