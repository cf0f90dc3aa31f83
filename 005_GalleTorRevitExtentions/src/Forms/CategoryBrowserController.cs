using System.Text.RegularExpressions;

namespace GalleTor.Revit.Extentions.Forms
{
    public class CategoryBrowserController
    {
        /// <summary>
        /// The text before and after the "WIDTHxHEIGHT" sizes of a type name: "HEA 200x300 mm" gives "HEA " and
        /// " mm". A name without sizes gives two empty texts.
        /// </summary>
        public static void GetPreAndPost(string typeName, out string preCode, out string postCode)
        {
            Match sizes = Regex.Match(typeName ?? "", @"\d+(?:[.,]\d+)?\s*[xX×]\s*\d+(?:[.,]\d+)?");
            preCode = sizes.Success ? typeName.Substring(0, sizes.Index) : "";
            postCode = sizes.Success ? typeName.Substring(sizes.Index + sizes.Length) : "";
        }
    }
}
