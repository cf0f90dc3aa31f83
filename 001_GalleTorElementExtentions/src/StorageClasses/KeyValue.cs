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

        /// <summary>A copy of the list with copies of its pairs; an empty one for null.</summary>
        public static System.Collections.Generic.List<KeyValue> Clone(System.Collections.Generic.List<KeyValue> list)
        {
            var copy = new System.Collections.Generic.List<KeyValue>();
            if (list != null)
                foreach (KeyValue keyValue in list)
                    copy.Add(new KeyValue(keyValue.Key, keyValue.Value));
            return copy;
        }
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
