/*
 * Shared static strings for the data reader: two XML data file names, the first used as the filter
 * SerializationName in DataReaderFormControler, and a parameter type label.
 */
using Autodesk.Revit.DB;
using System.Windows;

namespace GalleTor.Revit.Extentions.Common.Controls.DataReader
{
    public class GlobalParametersDataReader
    {
        public static string XML_ReadDataConfigureFilter_DataFile = "_ReadDataConfigureFilter.xml";
        public static string XML_DataReaderSelectedParameters_DataFile = "DataReaderSelectedParameters.xml";
        public static string parameterTypeOther = "other";
    }
}
