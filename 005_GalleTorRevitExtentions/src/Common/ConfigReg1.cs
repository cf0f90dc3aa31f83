/*
 * Reads and writes string settings as named values under the current user's registry key
 * Software\Ac\RevitExtentions\LastValues, creating that key when it is absent. Failures never
 * reach the caller: reads fall back to the supplied default and writes are logged.
 */
using Microsoft.Win32;
using System;
using GalleTor.DebugUtilities;


namespace GalleTor.Revit.Extentions.Common
{
    ///<summary>Provides access to application settings using the registry</summary>
    public class ConfigReg1
    {
        private static string softwareName = @"Software\Ac\RevitExtentions";

        public static string GetValue(string name, string defaultValue)
        {
            try
            {
                string registryAddress = softwareName + @"\LastValues";
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryAddress);

                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(registryAddress);
                }

                // The as-cast returns null both for a missing value and for a value stored with a
                // non-string kind such as DWORD, so either case yields defaultValue.
                string parameterValue = key.GetValue(name) as string;

                return parameterValue ?? defaultValue;
            }
            catch
            {
            }

            return defaultValue;
        }

        /// <summary>
        /// Opens the key for writing, or creates it; an error is only logged.
        /// </summary>
        public static void SetValue(string name, string value)
        {
            try
            {
                string registryAddress = softwareName + @"\LastValues";
                // Opened with write access. Without the true flag, SetValue on the key would throw
                // and only the log entry would remain.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryAddress, true);
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(registryAddress);
                }
                key.SetValue(name, value, RegistryValueKind.String);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(e);
            }
        }
    }
}
