/*
 * Makes a Dictionary control its own XML form through IXmlSerializable. Each entry becomes an item
 * element holding key and value elements, and each part is written by an XmlSerializer for its own
 * type. The caller's serializer writes the outer element: WriteXml emits only the items, while
 * ReadXml consumes the whole element including its end tag. Both directions swallow failures one
 * item at a time and continue with the next.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses
{
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary() { }

        /// <summary>
        /// Returns null, as IXmlSerializable implementations conventionally do.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // This is read before advancing, because an empty element such as <dictionary/> has no
            // end tag and is fully consumed by that single Read.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Any failed item is swallowed. A duplicate key makes Add throw partway through
                // the item, and the rest of that item is then skipped.
                int depth = reader.Depth;
                try
                {
                    reader.ReadStartElement("item");

                    reader.ReadStartElement("key");
                    TKey key = (TKey)keySerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadStartElement("value");
                    TValue value = (TValue)valueSerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    this.Add(key, value);

                    reader.ReadEndElement();
                    reader.MoveToContent();
                }
                catch
                {
                    // Reads back up to the item's starting depth and then skips the rest of that
                    // item, so the loop resumes at the next sibling.
                    while (reader.Depth > depth)
                    {
                        reader.Read();
                    }
                    if (reader.Depth == depth)
                    {
                        reader.Skip();
                    }
                    reader.MoveToContent();
                }
            }
            // Consumes the end tag of the outer element, leaving the reader after the dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                // An exception for one entry is discarded, and the loop moves on to the next key.
                try
                {
                    writer.WriteStartElement("item");

                    writer.WriteStartElement("key");
                    keySerializer.Serialize(writer, key);
                    writer.WriteEndElement();

                    writer.WriteStartElement("value");
                    TValue value = this[key];
                    valueSerializer.Serialize(writer, value);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                catch
                {
                }
            }
        }
    }
}
