/*
 * Reads settings stored as named data on the current AppDomain. GetValue returns the stored
 * object's string form, or the given default when nothing is stored under the code or reading
 * throws. GetComponentLibaryPathDomain applies it to the library path key with an empty default.
 */
using System;

namespace GalleTor.VentmasterImporter.Utilities
{
    public static class ConfigAppDomain
    {
        public static string GetComponentLibaryPathDomain()
        {
            try
            {
                return GetValue("GalleTor.Domain.LibraryPath", "").ToString();
            }
            catch { }

            return "";
        }

        public static string GetValue(string code, string defaulValue)
        {
            try
            {
                object item = AppDomain.CurrentDomain.GetData(code);
                if (item != null)
                {
                    return item.ToString();
                }

                return defaulValue;
            }
            catch { }
            return defaulValue;
        }
    }
}
