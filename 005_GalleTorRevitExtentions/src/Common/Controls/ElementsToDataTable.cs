/*
 * Builds or refreshes the element browser's DataTable from a list of element infos.
 * RefillDataTable first splits the elements into those of the first document and the rest, and
 * marks the rest read only. It then resolves each requested parameter name to a ParameterInfo,
 * makes sure the fixed, group-field and parameter columns exist, and fills one row per element
 * through FillRow. A table passed back in has its rows matched by element info, so a refresh
 * updates rows in place; rows whose element is not in the list are left as they are. FillRow keeps
 * each row's two name sets in step with the parameters the element has now.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Global;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Builds the element browser's table: one row per element with its hidden columns (the element info, its id
    /// and unique id, the names of its parameters and of those it lets change), the columns of the chosen field
    /// groups and one text column per parameter.
    /// </summary>
    public class ElementsToDataTable
    {
        public const string ColumnElement = GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid;
        public const string ColumnEditableParameters = GlobalConstantsBid.ZALTEZAElementHIDParameters_ParameterName;
        public const string ColumnAllParameters = GlobalConstantsBid.ZALTEZAElementHID_All_Parameters_ParameterName;
        public const string ColumnUniqueId = GlobalConstantsBid.ColumnName_UNIQUE_ID;
        public const string ColumnId = GlobalConstantsBid.ColumnName_Id;

        /// <summary>The hidden columns, which the grid never shows.</summary>
        public static readonly List<string> HiddenColumns = new List<string> { ColumnElement, ColumnEditableParameters, ColumnAllParameters, ColumnUniqueId };

        /// <summary>
        /// Used only when extracting parameter infos from elements.
        /// </summary>
        private readonly bool _forCloud;

        public ElementsToDataTable(bool forCloud)
        {
            _forCloud = forCloud;
        }

        /// <summary>
        /// The fields of the groups, as the grid's grouping columns: Common the element's own data, Architectural
        /// its room, Host its host, Mechanical its system and space, Assembly its assembly, Costs its BID keynote
        /// and phase.
        /// </summary>
        public static List<ParameterInfo> GetGroupFields(ElementFieldGroups groups)
        {
            // Fields are picked from this full list, so their order follows it and not the order
            // of the flags; Host and Assembly fields are matched by name prefix.
            List<ParameterInfo> all = BidDataBidGroupingConstants.GetInfiniBimParameters(true);
            List<string> common = BidDataBidGroupingConstants.GetBidGroupingCommonParameterInfos().Select(p => p.Name).ToList();
            List<string> mechanical = BidDataBidGroupingConstants.GetBidGroupingMechanicalParameterInfos().Select(p => p.Name).ToList();
            List<string> architectural = new List<string> { GlobalConstantsBid.ColumnName_Department, GlobalConstantsBid.ColumnName_Room_Name,
                GlobalConstantsBid.ColumnName_Room_Number, GlobalConstantsBid.ColumnName_Functionality };
            List<string> costs = new List<string> { GlobalConstantsBid.ColumnName_BID_Keynote, GlobalConstantsBid.ColumnName_BID_Phase };
            return all.Where(p =>
                (groups.HasFlag(ElementFieldGroups.Common) && common.Contains(p.Name)) ||
                (groups.HasFlag(ElementFieldGroups.Architectural) && architectural.Contains(p.Name)) ||
                (groups.HasFlag(ElementFieldGroups.Host) && p.Name.StartsWith("Host ")) ||
                (groups.HasFlag(ElementFieldGroups.Mechanical) && mechanical.Contains(p.Name)) ||
                (groups.HasFlag(ElementFieldGroups.Assembly) && p.Name.StartsWith("Assembly ")) ||
                (groups.HasFlag(ElementFieldGroups.Costs) && costs.Contains(p.Name))).ToList();
        }

        /// <summary>
        /// Fills the table (a new one when dataTable is null, else the given one, whose rows are matched to the
        /// elements and whose missing columns are added) with the elements' group fields and the named
        /// parameters. paramsDatas gets the parameter of each name found on the elements of the current project
        /// (allDocuments[0]), paramsDatasxRef those found only on elements of other (linked) documents, which are
        /// read only. The rooms of the Architectural fields are also looked for in linkedDocuments.
        /// </summary>
        public DataTable RefillDataTable(List<ElementInfoCS> elements, HashSet<string> parameters,
            ref Dictionary<string, ParameterInfo> paramsDatas, ref Dictionary<string, ParameterInfo> paramsDatasxRef,
            List<Document> allDocuments, bool includeTypeParameters, DataTable dataTable, ElementFieldGroups groups,
            List<Document> linkedDocuments)
        {
            // With no documents, current is null and every element counts as its own, so none is
            // marked read only.
            Document current = allDocuments != null && allDocuments.Count > 0 ? allDocuments[0] : null;
            List<ElementInfoCS> own = elements.Where(e => current == null || e.Element.Document == current).ToList();
            List<ElementInfoCS> linked = elements.Except(own).ToList();
            foreach (ElementInfoCS info in linked)
                info.ReadOnly = true;
            // found is the same dictionary as paramsDatas, so the linked lookup skips names
            // already resolved from the own elements. Example: parameters {A, B}, own elements
            // have only A: paramsDatas gets A, and the linked elements are searched for B alone.
            Dictionary<string, ParameterInfo> found = paramsDatas;
            AddParameterInfos(own, parameters, includeTypeParameters, found);
            AddParameterInfos(linked, parameters.Where(p => !found.ContainsKey(p)), includeTypeParameters, paramsDatasxRef);

            DataTable dt = dataTable ?? new DataTable();
            AddColumn(dt, ColumnElement, typeof(ElementInfoCS));
            AddColumn(dt, ColumnEditableParameters, typeof(HashSet<string>));
            AddColumn(dt, ColumnAllParameters, typeof(HashSet<string>));
            AddColumn(dt, ColumnUniqueId, typeof(string));
            AddColumn(dt, ColumnId, typeof(int));
            // Id already has its int column; leaving it out of the fields keeps FillRow from
            // writing a text value into it.
            List<ParameterInfo> fields = GetGroupFields(groups).Where(f => f.Name != ColumnId).ToList();
            foreach (ParameterInfo field in fields)
                AddColumn(dt, field.Name, typeof(string));
            foreach (string name in parameters)
                AddColumn(dt, name, typeof(string));

            // Deleted rows are skipped because reading their values throws; the remaining rows are
            // indexed by element info so a refill reuses them.
            Dictionary<ElementInfoCS, DataRow> rows = dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[ColumnElement] is ElementInfoCS)
                .ToDictionary(r => (ElementInfoCS)r[ColumnElement]);
            // Writing to a read-only column throws, so every flag is lifted for the fill and
            // restored by index afterwards; this also covers the columns added in this call.
            bool[] readOnly = dt.Columns.Cast<DataColumn>().Select(c => c.ReadOnly).ToArray();
            foreach (DataColumn column in dt.Columns) column.ReadOnly = false;
            foreach (ElementInfoCS info in elements)
            {
                DataRow row;
                if (!rows.TryGetValue(info, out row))
                {
                    row = dt.NewRow();
                    dt.Rows.Add(row);
                }
                FillRow(row, info, fields, parameters, paramsDatas, paramsDatasxRef, linkedDocuments);
            }
            for (int i = 0; i < readOnly.Length; i++) dt.Columns[i].ReadOnly = readOnly[i];
            // Leaves every row Unchanged, so later edits are tracked from the filled state.
            dt.AcceptChanges();
            return dt;
        }

        private void AddParameterInfos(List<ElementInfoCS> elements, IEnumerable<string> names, bool includeTypeParameters, Dictionary<string, ParameterInfo> infos)
        {
            // Only names not yet in infos are searched for. An empty list of names or of elements
            // returns before the parameters are extracted. When several extracted infos share a
            // name, the first one is kept.
            List<string> missing = names.Where(n => !infos.ContainsKey(n)).ToList();
            if (missing.Count == 0 || elements.Count == 0) return;
            foreach (ParameterInfo pi in ParameterInfo.ExtractParametersFromElements(elements.Select(e => e.Element).ToList(), includeTypeParameters, _forCloud))
            {
                if (missing.Contains(pi.Name) && !infos.ContainsKey(pi.Name))
                    infos.Add(pi.Name, pi);
            }
        }

        private static void AddColumn(DataTable dt, string name, System.Type type)
        {
            // An existing column of that name keeps its type.
            if (!dt.Columns.Contains(name))
                dt.Columns.Add(name, type);
        }

        private static void FillRow(DataRow row, ElementInfoCS info, List<ParameterInfo> fields, IEnumerable<string> parameters,
            Dictionary<string, ParameterInfo> paramsDatas, Dictionary<string, ParameterInfo> paramsDatasxRef, List<Document> linkedDocuments)
        {
            Element element = info.Element;
            row[ColumnElement] = info;
            row[ColumnUniqueId] = element.UniqueId;
            row[ColumnId] = element.Id.IntegerValue;
            // The room is looked up only when Room Name is among the fields and the info has no
            // room name yet. The result is stored on the info, so later refills skip the lookup.
            if (string.IsNullOrEmpty(info.RoomName) && linkedDocuments != null && fields.Any(f => f.Name == GlobalConstantsBid.ColumnName_Room_Name))
            {
                Autodesk.Revit.DB.Architecture.Room room = ElementInfoCS.GetRoom(element, linkedDocuments, true);
                if (room != null)
                {
                    // Falls back to the room's Name when the room-name parameter is absent.
                    info.RoomName = room.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? room.Name;
                    info.RoomNumber = room.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString();
                }
            }
            foreach (ParameterInfo field in fields)
                row[field.Name] = ElementInfoCS.GetValueString(info, field.Name, null) ?? "";

            // The row's existing sets are reused. Each name is removed from editable first and
            // added back only if it still qualifies. Example: a parameter that became read-only
            // leaves editable but stays in all.
            HashSet<string> editable = row[ColumnEditableParameters] as HashSet<string> ?? new HashSet<string>();
            HashSet<string> all = row[ColumnAllParameters] as HashSet<string> ?? new HashSet<string>();
            foreach (string name in parameters)
            {
                ParameterInfo pi;
                // Lookup order is own documents, then linked ones, else a text placeholder built
                // from the name.
                if (!paramsDatas.TryGetValue(name, out pi) && !paramsDatasxRef.TryGetValue(name, out pi))
                    pi = new ParameterInfo(name, StorageType.String);
                bool instance = pi.Instance;
                // The call may change instance, and the value below is read with the updated flag.
                Parameter parameter = ParameterInfo.GetParameterInstanceOrType(element, pi, ref instance);
                editable.Remove(name);
                if (parameter == null)
                {
                    all.Remove(name);
                    // An element without the parameter shows empty text and drops the name from
                    // both sets.
                    row[name] = "";
                    continue;
                }
                all.Add(name);
                if (!parameter.IsReadOnly && !info.ReadOnly)
                    editable.Add(name);
                row[name] = new ParameterInfo(parameter, instance).Value ?? "";
            }
            row[ColumnEditableParameters] = editable;
            row[ColumnAllParameters] = all;
        }
    }
}
