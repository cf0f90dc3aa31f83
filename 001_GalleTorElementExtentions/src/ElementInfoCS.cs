using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;
using GalleTor.Geometry;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// An element as the browsers list it: the texts it is grouped and filtered by (document, phase, level, room,
    /// space, category, family, type, host, system and marks). Each text is read from the model by its Set method,
    /// all at once when the element is given with initialize set; a text that doesn't apply stays empty.
    /// </summary>
    public partial class ElementInfoCS
    {
        public Element Element { get; set; }
        public int Id { get => _id ?? Element?.Id.IntegerValue ?? -1; set => _id = value; }
        private int? _id;

        public string Document { get; set; }
        public string Phase { get; set; }
        public string Level { get; set; }
        public string Department { get; set; }
        public string RoomName { get; set; }
        public string RoomNumber { get; set; }
        public string Category { get; set; }
        public string Family { get; set; }
        public string Type { get; set; }
        /// <summary>"Family : Type", as Revit shows it; empty when neither is known.</summary>
        public string FamilyTypeName => string.IsNullOrEmpty(Family) && string.IsNullOrEmpty(Type) ? "" : Family + " : " + Type;
        /// <summary>The element's id across the open documents (the document's title and the UniqueId).</summary>
        public string FullId => Element?.GetElementUniqueSpecificId();
        /// <summary>The connector profile the element stands for (a type offered for ducts of that shape).</summary>
        public ConnectorProfileType connectorProfileType { get; set; } = ConnectorProfileType.Invalid;
        public string SpaceName { get; set; }
        public string SpaceNumber { get; set; }
        public string ZoneName { get; set; }
        public string Functionality { get; set; }
        public string HostID { get; set; }
        public string HostFamily { get; set; }
        public string HostType { get; set; }
        public string HostMark { get; set; }
        public string Mark { get; set; }
        public string SystemType { get; set; }
        public string SystemName { get; set; }
        public string BID_Keynote { get; set; }
        public string BID_Phase { get; set; }

        public Element HostElement { get; private set; }
        public Space Space { get; private set; }
        public Room Room { get; private set; }

        public ElementInfoCS()
        {
        }

        public ElementInfoCS(Element element, bool initialize)
        {
            Element = element;
            if (initialize)
                Initialize();
        }

        /// <summary>Values a tool attaches to the element by name (a chosen rule, for example).</summary>
        public AdditionalProperties AdditionalProperties { get; } = new AdditionalProperties();

        /// <summary>An element the grid may not change, such as one of a linked document.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Reads every text again from the model.</summary>
        public void Initialize()
        {
            SetDocument(); SetPhase(); SetLevel(); SetRoom(); SetCategory(); SetFamily(); SetSpace(); SetFuncionality();
            SetHostInfo(); SetMark(); SetSystemType(); SetSystemName(); SetBid_KeyNote(); SetBid_Phase();
        }

        /// <summary>
        /// The text of a key: one of the texts above, named as a property or as a column ("Room Name" for RoomName),
        /// else the value of the element's parameter of that name (its type's when the element has none); null when
        /// neither exists.
        /// </summary>
        public static string GetValueString(ElementInfoCS elementInfo, string key, Document document)
        {
            if (elementInfo == null || string.IsNullOrEmpty(key)) return null;
            string name = key.Replace(" ", "");
            System.Reflection.PropertyInfo property = typeof(ElementInfoCS).GetProperties()
                .FirstOrDefault(p => string.Equals(p.Name, name, System.StringComparison.OrdinalIgnoreCase));
            if (property != null && (property.PropertyType == typeof(string) || property.PropertyType == typeof(int)))
                return property.GetValue(elementInfo)?.ToString() ?? "";
            Element element = elementInfo.Element;
            if (element == null) return null;
            Parameter parameter = element.LookupParameter(key);
            if (parameter == null)
            {
                Element type = element.Document.GetElement(element.GetTypeId());
                parameter = type?.LookupParameter(key);
            }
            if (parameter == null) return null;
            return parameter.StorageType == StorageType.String ? parameter.AsString() ?? "" : parameter.AsValueString() ?? "";
        }

        /// <summary>The text of a key of this element, as GetValueString(elementInfo, key, document).</summary>
        public string GetValueString(string key, Document document)
        {
            return GetValueString(this, key, document);
        }

        /// <summary>
        /// The space the element is in, else its room (with roomFirst the room before the space); null when it
        /// is in neither.
        /// </summary>
        public static SpatialElement GetSpatialElement(Element element, bool roomFirst)
        {
            ElementInfoCS info = new ElementInfoCS(element, false);
            info.SetSpace();
            info.SetRoom();
            return roomFirst ? (SpatialElement)info.Room ?? info.Space : (SpatialElement)info.Space ?? info.Room;
        }

        /// <summary>
        /// The infos of the elements that the filter lets in (all without a filter), read at once with initialize, each
        /// then handed to collectAdditionalInfo.
        /// </summary>
        public static List<ElementInfoCS> ConvertElementsToElementInfoCSList(Document document, List<Element> elements, bool initialize, System.Func<Element, bool> filter,
            System.Action<ElementInfoCS> collectAdditionalInfo = null)
        {
            List<ElementInfoCS> infos = elements.Where(e => filter == null || filter(e))
                .Select(e => new ElementInfoCS(e, initialize) { ReadOnly = e.Document.IsLinked }).ToList();
            if (collectAdditionalInfo != null)
                infos.ForEach(collectAdditionalInfo);
            return infos;
        }

        /// <summary>The file name of the element's document.</summary>
        public void SetDocument() => Document = GalleTor.Utilities.InputOutputUtilities.GetFileName(Element.Document.PathName);

        public void SetPhase() => Phase = PhaseUtils.GetPhase(Element)?.Name;

        public void SetLevel() => Level = LevelUtils.GetLevel(Element)?.Name;

        public void SetCategory() => Category = Element.Category?.Name;

        /// <summary>The room at the element: its name, number and department.</summary>
        public void SetRoom()
        {
            Room room = Element is FamilyInstance instance ? instance.Room : Element.Document.GetRoomAtPoint(LocationUtils.GelLocationMiddlePoint(Element));
            Room = room;
            RoomName = room?.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? room?.Name;
            RoomNumber = room?.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString();
            Department = room?.get_Parameter(BuiltInParameter.ROOM_DEPARTMENT)?.AsString();
        }

        /// <summary>The space at the element: its name, number and zone.</summary>
        public void SetSpace()
        {
            Space = Element is FamilyInstance instance ? instance.Space : Element.Document.GetSpaceAtPoint(LocationUtils.GelLocationMiddlePoint(Element));
            SpaceName = Space?.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? Space?.Name;
            SpaceNumber = Space?.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString();
            ZoneName = Space?.get_Parameter(BuiltInParameter.SPACE_ZONE_NAME)?.AsString();
        }

        public void SetFamily()
        {
            string family = null, familyType = null, typeName = null;
            Space space = null;
            ElementInfoUtils.GetFamilyAndTypeInfo(Element, ref family, ref familyType, ref typeName, ref space, false);
            Family = family;
            Type = familyType;
        }

        public void SetFuncionality() => Functionality = Text(Element, "Functionality");

        /// <summary>The host of a hosted instance: its id, family, type and mark.</summary>
        public void SetHostInfo()
        {
            HostElement = (Element as FamilyInstance)?.Host;
            if (HostElement == null)
                return;
            HostID = HostElement.Id.IntegerValue.ToString();
            string family = null, familyType = null, typeName = null;
            Space space = null;
            ElementInfoUtils.GetFamilyAndTypeInfo(HostElement, ref family, ref familyType, ref typeName, ref space, false);
            HostFamily = family;
            HostType = familyType;
            HostMark = HostElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString();
        }

        public void SetMark() => Mark = Element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString();

        /// <summary>The name of the piping or duct system type.</summary>
        public void SetSystemType() =>
            SystemType = (Element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM) ?? Element.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM))?.AsValueString();

        public void SetSystemName() => SystemName = Element.get_Parameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM)?.AsString();

        public void SetBid_KeyNote() => BID_Keynote = Text(Element, "BID_Keynote");

        public void SetBid_Phase() => BID_Phase = Text(Element, "BID_Phase");

        /// <summary>The element's host data (HostElement, HostID, host family, type and mark) only.</summary>
        public static ElementInfoCS GetHostData(Element element)
        {
            ElementInfoCS info = new ElementInfoCS(element, false);
            info.SetHostInfo();
            return info;
        }

        /// <summary>The host of a hosted instance; null for other elements.</summary>
        public static Element GetHostElement(Element element) => (element as FamilyInstance)?.Host;

        /// <summary>
        /// The room at the element: in its own document (unless linkedOnly), else in the first linked document
        /// that has one at the element's point.
        /// </summary>
        public static Room GetRoom(Element element, List<Document> linkedDocuments, bool linkedOnly)
        {
            Room room = linkedOnly ? null : SpatialElementUtils.GetRoom(element, false, false);
            XYZ point = LocationUtils.GelLocationMiddlePoint(element);
            if (room == null && point != null && linkedDocuments != null)
                room = linkedDocuments.Select(d => d.GetRoomAtPoint(point)).FirstOrDefault(r => r != null);
            return room;
        }

        /// <summary>Selects the elements of the document among the given ones, and with showElements shows them.</summary>
        public static void SelectElements(UIDocument uiDocument, IEnumerable<ElementInfoCS> elements, bool showElements)
        {
            List<ElementId> ids = elements.Where(e => e.Element?.Document == uiDocument.Document).Select(e => e.Element.Id).ToList();
            uiDocument.Selection.SetElementIds(ids);
            if (showElements && ids.Count > 0)
                uiDocument.ShowElements(ids);
        }

        /// <summary>
        /// The table elements are chosen from: Index, the Element itself, its family and type names, and
        /// FamilyTypeName, the name shown.
        /// </summary>
        public static System.Data.DataTable GetElementsDataStructure()
        {
            return new System.Data.DataTable()
            {
                Columns =
                    {
                        { "Index", typeof(int) },
                        { "Element", typeof(Element) },
                        "FamilyName",
                        "TypeName",
                        "FamilyTypeName"
                    }
            };
        }

        /// <summary>
        /// The elements as rows of GetElementsDataStructure, indexed from 1; with onlyName the name shown is the
        /// element's own name (materials, rooms), else "family: type".
        /// </summary>
        public static System.Data.DataTable GetElementsData(List<Element> elements, bool onlyName)
        {
            System.Data.DataTable table = GetElementsDataStructure();
            int index = 0;
            foreach (Element element in elements)
            {
                index += 1;
                string familyName = element.GetFamilyName();
                string typeName = element.Name;
                table.Rows.Add(index, element, familyName, typeName,
                    onlyName || string.IsNullOrEmpty(familyName) ? typeName : ElementInfoUtils.GetFamilyAndTypeName(element));
            }
            return table;
        }

        static string Text(Element element, string parameterName)
        {
            Parameter parameter = element.LookupParameter(parameterName);
            return parameter == null ? null : parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
        }
    }
}
