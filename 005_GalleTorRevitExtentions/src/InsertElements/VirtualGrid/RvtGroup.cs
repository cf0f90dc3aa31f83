using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    /// <summary>
    /// Hidden groups kept on their members: a virtual grid's members carry a VGridSchema entity with the grid's
    /// id (GroupID), a group bound to a grid carries a GroupingSchema entity with its own id (Group). Both hold
    /// the space's unique id and the member's data (grid indices, grid info, binding) as XML.
    /// </summary>
    public static class RvtGroup
    {
        public const string INVALID_GROUP_ID = "--INVALID--";
        public const string INVALID_GROUP = "-INVALID_GROUP-";

        public static string GetGroupID(FamilyInstance fi)
        {
            string id = Read(fi, VGridSchema.GetSchema(), GroupingSchema.GroupIDField);
            if (string.IsNullOrEmpty(id))
            {
                id = Read(fi, GroupingSchema.GetSchema(), GroupingSchema.GroupIDField);
            }
            return string.IsNullOrEmpty(id) ? INVALID_GROUP_ID : id;
        }

        public static string GetGroup(FamilyInstance fi)
        {
            string group = Read(fi, GroupingSchema.GetSchema(), GroupingSchema.GroupField);
            return string.IsNullOrEmpty(group) || group == INVALID_GROUP_ID ? INVALID_GROUP : group;
        }

        public static string GetSpaceUniqueId(FamilyInstance fi)
        {
            string uid = Read(fi, VGridSchema.GetSchema(), GroupingSchema.SpaceInfoField);
            return string.IsNullOrEmpty(uid) ? Read(fi, GroupingSchema.GetSchema(), GroupingSchema.SpaceInfoField) : uid;
        }

        /// <summary>The member's data, from whichever of the two entities it carries; null when none.</summary>
        public static MepSchemaSubclass GetData(FamilyInstance fi)
        {
            string xml = Read(fi, VGridSchema.GetSchema(), GroupingSchema.DataField);
            if (string.IsNullOrEmpty(xml))
            {
                xml = Read(fi, GroupingSchema.GetSchema(), GroupingSchema.DataField);
            }
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            return GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(xml, typeof(MepSchemaSubclass)) as MepSchemaSubclass;
        }

        private static string Read(FamilyInstance fi, Schema schema, string field)
        {
            if (fi == null || schema == null || !fi.IsValidObject)
            {
                return null;
            }
            Entity entity = fi.GetEntity(schema);
            return entity != null && entity.IsValid() ? entity.Get<string>(field) : null;
        }

        internal static void Write(FamilyInstance fi, Schema schema, string spaceUid, string groupId, string group, MepSchemaSubclass data)
        {
            Entity entity = new Entity(schema);
            entity.Set<string>(GroupingSchema.SpaceInfoField, spaceUid ?? "");
            entity.Set<string>(GroupingSchema.GroupIDField, groupId ?? "");
            entity.Set<string>(GroupingSchema.GroupField, group ?? "");
            entity.Set<string>(GroupingSchema.DataField, GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(data));
            fi.SetEntity(entity);
        }

        /// <summary>
        /// Writes the member's data again (with new indices and grid info), keeping its schema, space and ids.
        /// </summary>
        internal static void Rewrite(FamilyInstance template, FamilyInstance fi, MepSchemaSubclass data)
        {
            bool grid = !string.IsNullOrEmpty(Read(template, VGridSchema.GetSchema(), GroupingSchema.GroupIDField));
            Schema schema = grid ? VGridSchema.GetSchema() : GroupingSchema.GetSchema();
            Write(fi, schema, Read(template, schema, GroupingSchema.SpaceInfoField), Read(template, schema, GroupingSchema.GroupIDField),
                Read(template, schema, GroupingSchema.GroupField), data);
        }

        /// <summary>
        /// Marks the placed elements as a group bound to a virtual grid: group id groupID (usually none), own
        /// group id groupName, the binding to the grid and the grid's info.
        /// </summary>
        public static void MakeGroupXY(List<InsertedElement> insertedElements, SpatialElement spatialElement, string groupID, GroupToGroupBinding binding, string groupName, VirtualGridManager grid)
        {
            foreach (InsertedElement ie in insertedElements)
            {
                if (ie.Fi != null)
                {
                    MepSchemaSubclass data = new MepSchemaSubclass(ie.X, ie.Y, false, grid != null ? grid.GridInfo : null, new LockedGroupExtendInfo());
                    data.binding = binding;
                    Write(ie.Fi, GroupingSchema.GetSchema(), spatialElement != null ? spatialElement.UniqueId : "", groupID, groupName, data);
                }
            }
        }

        /// <summary>The members of the grid groupID made in the space.</summary>
        public static List<FamilyInstance> GetGroupElementsVG(SpatialElement space, string groupID)
        {
            return Members(space, fi => string.Equals(GetGroupID(fi), groupID, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The members of the bound group groupName made in the space.</summary>
        public static List<FamilyInstance> GetGroupElements(SpatialElement space, string groupName)
        {
            return Members(space, fi => string.Equals(GetGroup(fi), groupName, System.StringComparison.OrdinalIgnoreCase));
        }

        private static List<FamilyInstance> Members(SpatialElement space, System.Func<FamilyInstance, bool> inGroup)
        {
            if (space == null)
            {
                return new List<FamilyInstance>();
            }
            return new FilteredElementCollector(space.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => GetSpaceUniqueId(fi) == space.UniqueId && inGroup(fi)).ToList();
        }

        /// <summary>The members with their stored grid indices and their location points.</summary>
        public static List<InsertedElement> GetGroupElementsXY(List<FamilyInstance> groupElements)
        {
            List<InsertedElement> result = new List<InsertedElement>();
            foreach (FamilyInstance fi in groupElements)
            {
                MepSchemaSubclass data = GetData(fi);
                if (data != null)
                {
                    LocationPoint lp = fi.Location as LocationPoint;
                    result.Add(new InsertedElement(fi, lp != null ? lp.Point : null, data.XIndex, data.YIndex));
                }
            }
            return result;
        }

        /// <summary>
        /// Fits a group to new grid points: members whose point is gone are deleted (deleteOutside), empty points
        /// get a new instance of the template's type with the template's group data (fillEmpty, where the
        /// extend info allows), and all members get the grid info of the manager. The template fi is replaced
        /// by a remaining member when it is deleted.
        /// </summary>
        public static List<InsertedElement> UpdateGroupElementsXYAuto(IElementInsertion insertManager, ref FamilyInstance fi, List<InsertedElement> insertedElements,
            int realSubComponentCount, XYZ[,] coords, Document doc, string vgridId, Level level, bool locked, bool deleteOutside, bool fillEmpty,
            IVirtualGridManager vgManager, bool regenerate)
        {
            FamilyInstance template = fi;
            MepSchemaSubclass templateData = GetData(template);
            VirtualGridInfo gridInfo = vgManager is VirtualGridManager ? ((VirtualGridManager)vgManager).GridInfo : (templateData != null ? templateData.GridInfo : null);
            int nx = coords.GetLength(0), ny = coords.GetLength(1);
            List<InsertedElement> result = new List<InsertedElement>();
            HashSet<string> taken = new HashSet<string>();
            foreach (InsertedElement ie in insertedElements)
            {
                bool onGrid = ie.X >= 1 && ie.Y >= 1 && ie.X <= nx && ie.Y <= ny && coords[ie.X - 1, ie.Y - 1] != null && taken.Add(ie.X + "," + ie.Y);
                if (!onGrid && deleteOutside && !locked)
                {
                    doc.Delete(ie.Fi.Id);
                    continue;
                }
                result.Add(ie);
            }
            if (result.Count == 0 && realSubComponentCount == 0)
            {
                fi = null;
                return result;
            }
            LockedGroupExtendInfo extend = templateData != null && templateData.ExtendInfo != null ? templateData.ExtendInfo : new LockedGroupExtendInfo();
            if ((template == null || !template.IsValidObject) && result.Count > 0)
            {
                template = result[0].Fi;
            }
            if (fillEmpty && template != null && template.IsValidObject && (!locked || extend.ExtendX || extend.ExtendY))
            {
                XYZ[,] missing = new XYZ[nx, ny];
                bool any = false;
                for (int x = 0; x < nx; x++)
                {
                    for (int y = 0; y < ny; y++)
                    {
                        if (coords[x, y] != null && !taken.Contains((x + 1) + "," + (y + 1)))
                        {
                            missing[x, y] = coords[x, y];
                            any = true;
                        }
                    }
                }
                if (any)
                {
                    List<InsertedElement> added = SpecialGrid.PlaceOnCoords(insertManager, doc, missing, template.Symbol, vgManager.Space, level);
                    foreach (InsertedElement ie in added)
                    {
                        result.Add(ie);
                    }
                }
            }
            if (template != null && template.IsValidObject)
            {
                foreach (InsertedElement ie in result)
                {
                    MepSchemaSubclass data = GetData(ie.Fi) ?? new MepSchemaSubclass();
                    data.XIndex = ie.X;
                    data.YIndex = ie.Y;
                    if (gridInfo != null)
                    {
                        data.GridInfo = gridInfo;
                    }
                    if (templateData != null && data.binding == null)
                    {
                        data.binding = templateData.binding;
                        data.ExtendInfo = templateData.ExtendInfo;
                    }
                    Rewrite(template, ie.Fi, data);
                }
            }
            fi = result.Count > 0 ? result[0].Fi : null;
            if (regenerate)
            {
                doc.Regenerate();
            }
            return result;
        }

        /// <summary>The distinct group ids of the elements: the grid id, else the bound group's id.</summary>
        public static List<string> GetUniqueGroupsFromElements(List<FamilyInstance> elements)
        {
            List<string> groups = new List<string>();
            foreach (FamilyInstance fi in elements)
            {
                string id = GetGroupID(fi);
                if (id == INVALID_GROUP_ID)
                {
                    id = GetGroup(fi);
                }
                if (id != INVALID_GROUP && !groups.Contains(id))
                {
                    groups.Add(id);
                }
            }
            return groups;
        }
    }
}
