using System.Data;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.UniformatClasificationReader
{
    /// <summary>
    /// An element and the classification row whose values go into its parameters.
    /// </summary>
    public class ElementDataRow
    {
        public Element element;
        public DataRow dataRow;

        public ElementDataRow(Element element, DataRow dataRow)
        {
            this.element = element;
            this.dataRow = dataRow;
        }
    }
}
