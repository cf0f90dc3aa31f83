using System;
using System.IO;
using System.Xml.Serialization;

using Autodesk.Revit.DB;

using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.ElementData
{
    /// <summary>
    /// Named texts kept on one element, as XML in one of its text parameters. Sort &amp; Mark keeps each
    /// category's and mark's last run here (SMLastSortData).
    /// </summary>
    [Serializable]
    public class SMElementData : SerializableDictionary<string, string>
    {
        public SMElementData() { }

        /// <summary>
        /// Null when the element has no such text parameter, or it is empty or no data.
        /// </summary>
        public static SMElementData Load(Element element, string parameterName)
        {
            Parameter parameter = element.GetParameter(parameterName);
            if (parameter == null || parameter.StorageType != StorageType.String)
                return null;

            string text = parameter.AsString();
            if (string.IsNullOrEmpty(text))
                return null;

            try
            {
                using (StringReader reader = new StringReader(text))
                {
                    return new XmlSerializer(typeof(SMElementData)).Deserialize(reader) as SMElementData;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// An element without a writable text parameter of that name keeps nothing.
        /// </summary>
        public void Save(Element element, string parameterName)
        {
            Parameter parameter = element.GetParameter(parameterName);
            if (parameter == null || parameter.StorageType != StorageType.String || parameter.IsReadOnly)
                return;

            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(SMElementData)).Serialize(writer, this);
                parameter.Set(writer.ToString());
            }
        }
    }
}
