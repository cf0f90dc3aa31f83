using System;
using System.Xml.Serialization;

namespace GalleTor.Utilities.SerializationUtils
{
    public static partial class Serializer
    {
        /// <summary>The object read from the XML file; null when it can't be read, unless throwOnError.</summary>
        public static object DeserializeXml(Type type, string fullPath, bool throwOnError)
        {
            if (throwOnError)
            {
                using (var reader = System.Xml.XmlReader.Create(fullPath))
                    return new XmlSerializer(type).Deserialize(reader);
            }
            return DeserializeXmlFromFile(type, fullPath);
        }

        /// <summary>Writes the object as XML to the file, creating its folder.</summary>
        public static void SerializeXmlWithPath(this object serializationObject, string fullPath)
        {
            SerializeXMLToFile(serializationObject, fullPath, new XmlSerializer(serializationObject.GetType()));
        }
    }
}
