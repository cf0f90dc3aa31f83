using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions
{
    public partial class ElementInfoCS
    {
        /// <summary>What a row stands for besides the element (the cut-opening pair of the row).</summary>
        public object AdditionalData { get; set; }
        /// <summary>The part of AdditionalData the row shows (the pair's cutting or host element).</summary>
        public object AdditionalElement { get; set; }

        /// <summary>The type mark of the element's type, unless one was set.</summary>
        public string TypeMark
        {
            get { return _typeMark ?? (Element == null ? null : Element.Document.GetElement(Element.GetTypeId())?.LookupParameter("Type Mark")?.AsString()); }
            set { _typeMark = value; }
        }
        private string _typeMark;

        /// <summary>
        /// Sets the element and reads its texts when initialize is set; the document's title, when one is given,
        /// is the Document text, and the room is looked for in the linked documents when it has none of its own.
        /// </summary>
        public void Init(Element element, Document document, bool initialize, List<Document> linkedDocuments)
        {
            Element = element;
            if (initialize)
                Initialize();
            if (document != null)
                Document = document.Title;
            if (Room == null && linkedDocuments != null)
            {
                Room = GetRoom(element, linkedDocuments, true);
                RoomName = Room?.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? Room?.Name;
                RoomNumber = Room?.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString();
            }
        }
    }
}
