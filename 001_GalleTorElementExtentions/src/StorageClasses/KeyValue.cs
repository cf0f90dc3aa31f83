using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions.StorageClasses
{
    public class KeyValue
    {
        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// An element inserted for another one, such as an opening for the element it cuts.
    /// </summary>
    public class InsertedElementDataItem
    {
        public Element RelatedElement { get; set; }
        public Element InsertedElement { get; set; }
    }
}
