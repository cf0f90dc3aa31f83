/*
 * Holds the identity of a host element a cut passes through in a form that can be written to XML;
 * the live Revit element in oElement is kept only in memory.
 */
using Autodesk.Revit.DB;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public class HostElement
    {
        public int Id;
        [XmlIgnore]
        public Element oElement;

        public string GUID;
        public int OriginalId = -1;
        public string OriginalGUID;

        public string PairGuid;

        public string RvtFileName;
        public string LinkedDocInstancesGUID;

        public string CutCategoryName;

        public HostElement()
        {
        }

        /// <summary>
        /// Id and OriginalId both start as the element's id, and GUID and OriginalGUID as its
        /// UniqueId; with a null element Id stays 0 and OriginalId stays -1.
        /// </summary>
        public HostElement(Element el)
        {            
            if (el != null)
            {
                try
                {
                    this.OriginalId = el.Id.IntegerValue;
                    this.OriginalGUID = el.UniqueId;
                    this.Id = el.Id.IntegerValue;
                    this.GUID = el.UniqueId;

                    this.oElement = el;
                }
                catch
                {

                }
            }
        }
    }
}
