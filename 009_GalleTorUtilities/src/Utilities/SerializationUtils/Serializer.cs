/*
 * Writes objects as XML through a serializer the caller supplies, either to a file or to a string,
 * and reads them back by type from a string or a file. Both readers catch every exception, pass it
 * to DebugUtils.WriteLine and return null, so callers test for null instead of catching.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GalleTor.Utilities.SerializationUtils
{
    /// <summary>
    /// XML serialization to and from strings and files. A read that fails gives null.
    /// </summary>
    public static partial class Serializer
    {
        public static void SerializeXMLToFile(object serializationObject, string fileName, XmlSerializer serializer)
        {
            // GetFullPath comes first because GetDirectoryName of a bare name such as "a.xml" is
            // empty, and CreateDirectory throws on an empty path.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            // Passing false overwrites an existing file instead of appending to it. Encoding.UTF8
            // writes a byte order mark.
            using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
                serializer.Serialize(writer, serializationObject);
        }

        public static string SerializeXmlToString(object serializationObject, XmlSerializer serializer)
        {
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, serializationObject);
                // StringWriter reports UTF-16 as its encoding, so the XML declaration in the
                // returned string names utf-16.
                return writer.ToString();
            }
        }

        public static object DeserializeXml(string xml, Type type)
        {
            try
            {
                using (var reader = new StringReader(xml))
                    return new XmlSerializer(type).Deserialize(reader);
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" DeserializeXml(string xml, Type type) ", e);
                return null;
            }
        }

        public static object DeserializeXmlFromFile(Type type, string fileName)
        {
            try
            {
                // A missing file, a bad path and malformed or mismatched XML all throw here or in
                // Deserialize, and each ends in the catch below.
                using (var reader = XmlReader.Create(fileName))
                    return new XmlSerializer(type).Deserialize(reader);
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" DeserializeXmlFromFile(Type type, string fileName) ", e);
                return null;
            }
        }

        /// <summary>The object read from the XML file, as DeserializeXmlFromFile.</summary>
        public static object DeserializeXml(Type type, string fileName)
        {
            return DeserializeXmlFromFile(type, fileName);
        }
    }
}
