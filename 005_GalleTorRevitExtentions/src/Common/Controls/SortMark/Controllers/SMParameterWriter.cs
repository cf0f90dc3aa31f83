/*
 * Writes a value back to an element parameter found by its internal name, looking first on the
 * instance and then on the element's type. DBNull clears the parameter with a null string; any
 * other value is converted to the parameter's storage type.
 */
using System;

using Autodesk.Revit.DB;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;

using Microsoft.VisualBasic;


namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers
{
    public class SMParameterWriter
    {
        public static void SetParameterValueFromDBValue(Element element, SMParameter param, object value)
        {
            var dbParam = element.GetParameter(param.InternalName);
            // Exceptions from the type lookup are ignored, which leaves no parameter, so nothing
            // is written.
            if (dbParam == null)
            {
                try
                {
                    dbParam = element.GetObjectTypeAsElement().GetParameter(param.InternalName);
                }
                catch { }                
            }

            if (dbParam != null)
            {
                if (Information.IsDBNull(value))
                {
                    dbParam.Set(System.Convert.ToString(null));
                    return;
                }
                // Only integer, double and string storage is written. Other storage types leave
                // the parameter unchanged.
                switch (dbParam.StorageType)
                {
                    case StorageType.Integer:
                        dbParam.Set(System.Convert.ToInt32(value));
                        break;
                    case StorageType.Double:
                        dbParam.Set(System.Convert.ToDouble(value));
                        break;
                    case StorageType.String:
                        dbParam.Set(System.Convert.ToString(value));
                        break;
                }
            }
        }
    }
}
