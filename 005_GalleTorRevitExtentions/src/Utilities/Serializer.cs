/*
 * Wraps XmlSerializer construction for three calls: one writes an object's XML to a file, and two
 * return the XML as a string. Each call builds the serializer first. If that construction throws
 * an ExternalException, the call records a serialization error, shows a localized message box, and
 * skips the shared serialization helper.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Serialization;
using Ac.Mui;
using GalleTor.Utilities.SerializationUtils;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class Serializer
    {
        /// <summary>
        /// The serializer is keyed on the object's runtime type, so a null object throws a
        /// NullReferenceException at GetType, which this catch does not handle.
        /// </summary>
        public static void SerializeXml(object oSerializationObject, string sFileName)
        {
            XmlSerializer mySerializer=null;
            try
            {
                mySerializer=new XmlSerializer(oSerializationObject.GetType());
            }
            catch (ExternalException)//COMException
            {
                GlobalErrorHandler.SetLastSerializationError();
                    // friendly message because of COMException
                MessageBoxUtilities.ShowTextError(Ac.Mui.Localization.GetString("message055"));
                // With no return value, failure here is visible only through the recorded error
                // and the message.
                return;
            }
            GalleTor.Utilities.SerializationUtils.Serializer.SerializeXMLToFile(oSerializationObject, sFileName, mySerializer);
        }
        
        public static string SerializeXml(object oSerializationObject)
        {
            XmlSerializer mySerializer = null;
            try
            {
                mySerializer = new XmlSerializer(oSerializationObject.GetType());
            }
            catch (ExternalException)//COMException
            {
                GlobalErrorHandler.SetLastSerializationError();
                // friendly message because of COMException
                MessageBoxUtilities.ShowTextError(Ac.Mui.Localization.GetString("message055"));
                // An empty string stands for failure, so callers should check for it before
                // parsing.
                return string.Empty;
            }
            return GalleTor.Utilities.SerializationUtils.Serializer.SerializeXmlToString(oSerializationObject, mySerializer);

        }

        /// <summary>
        /// T sets the serializer's root type instead of the object's runtime type.
        /// </summary>
        public static string SerializeXml<T>(object oSerializationObject)
        {
            XmlSerializer mySerializer = null;
            try
            {
                mySerializer = new XmlSerializer(typeof(T));
            }
            catch (ExternalException)//COMException
            {
                GlobalErrorHandler.SetLastSerializationError();
                // friendly message because of COMException
                MessageBoxUtilities.ShowTextError(Ac.Mui.Localization.GetString("message055"));
                return string.Empty;
            }
            return GalleTor.Utilities.SerializationUtils.Serializer.SerializeXmlToString(oSerializationObject, mySerializer);

        }
    }
}
