/*
 * Keeps string settings as named data slots of the current AppDomain through SetData and GetData,
 * so every piece of code running in that domain reads the same value for a key. SetValue and
 * GetValue are the only places that touch the domain; the other methods wrap them with fixed key
 * strings. Most getters fall back to an empty string when a slot was never written. Errors inside
 * these methods are caught and either dropped or written to the debug log.
 */
using System;
using Ac;
using Ac.Products;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.Common
{
    public class ConfigAppDomain
    {



        /// <summary>
        /// Reads the LibraryPathFull slot, which is separate from the LibraryPath slot used by the
        /// setter and getter below. This class has no setter for it, so an unwritten slot returns
        /// an empty string.
        /// </summary>
        public static string GetComponentLibaryPathToMetricOrImperial()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.LibraryPathFull", "").ToString();
        }

        public static void SetComponentLibaryPath(string path)
        {
            try
            {
                SetValue("PelreLiaRevitBidExtentions3G.LibraryPath", path);
            }
            catch (System.Exception ex)
            {

            }
        }

        public static string GetComponentLibaryPath()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.LibraryPath", "").ToString();
        }

        /// <summary>
        /// Uses its own key, so this path and the one kept by SetComponentLibaryPath are stored
        /// independently and may differ.
        /// </summary>
        public static void SetComponentLibaryPathDomain(string path)
        {
            try
            {
                SetValue("GalleTor.Domain.LibraryPath", path);
            }
            catch (System.Exception ex)
            {

            }
        }

        public static string GetComponentLibaryPathDomain()
        {
            try
            {
                string libraryPath = GetValue("GalleTor.Domain.LibraryPath", "").ToString();
                return libraryPath;
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Read-only here: no method in this class writes this key, and an unset slot gives an
        /// empty string.
        /// </summary>
        public static string GetComponentDataFolderPathDomain()
        {
            try
            {
                string libraryPath = GetValue("Ac.Domain.DataFolderPath", "").ToString();
                return libraryPath;
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// SetData replaces any earlier value under the same key. A failure is dropped without
        /// logging, so a caller cannot tell whether the write happened.
        /// </summary>
        public static void SetValue(string code, string value)
        {
            try
            {
                AppDomain.CurrentDomain.SetData(code, value);
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// A missing slot and a failed read both return defaulValue. A stored object is returned
        /// through ToString, so non-string data comes back as its text form.
        /// </summary>
        public static string GetValue(string code, string defaulValue)
        {
            try
            {
                object data = AppDomain.CurrentDomain.GetData(code);
                if (data != null)
                {
                    return data.ToString();
                }
                return defaulValue;
            }
            catch (System.Exception ex)
            {

            }
            return defaulValue;
        }

        /// <summary>
        /// Writes the localization, help address and two product slots, hides the progress cancel
        /// button, then clears the active function.
        /// </summary>
        public static void InitAppDomain(string LocalizationLanguage,
            string ApplicationData_Product3G,
            string ApplicationData_SubProduct3G,
            string HelpURL)
        {
            try
            {
                SetValue("PelreLiaRevitBidExtentions3G.LocalizationLanguage", LocalizationLanguage);
                SetValue("PelreLiaRevitBidExtentions3G.HelpURL", HelpURL);
                SetValue("ApplicationData_Product3G", ApplicationData_Product3G);
                SetValue("ApplicationData_SubProduct3G", ApplicationData_SubProduct3G);

                // If this call throws, the catch logs it and the ActiveFunction reset below is
                // skipped, while the four values above are already stored.
                Ac.Gui.Forms.Progress.HideCancelButton();

                // Resetting to an empty string makes GetActiveFunction return empty until
                // SetActiveFunction is called again.
                SetValue("PelreLiaRevitBidExtentions3G.ActiveFunction", "");
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InitAppDomain ", ex);
            }
        }

        public static void InitAppDomain(string LocalizationLanguage,
            string ApplicationData_Product3G,
            string ApplicationData_SubProduct3G,
            string HelpURL,
            string ComponentDisplayName)
        {
            InitAppDomain(LocalizationLanguage, ApplicationData_Product3G, ApplicationData_SubProduct3G, HelpURL);
            // Runs after the four-argument overload even if that one logged an error, because no
            // exception leaves it.
            SetComponentDisplayName(ComponentDisplayName);
        }

        public static void SetComponentDisplayName(string ComponentDisplayName)
        {
            SetValue("PelreLiaRevitBidExtentions3G.ComponentDisplayName", ComponentDisplayName);
        }

        public static void SetComponentName(string componentName)
        {
            SetValue("PelreLiaRevitBidExtentions3G.ComponentName", componentName);
        }

        public static string GetComponentDisplayName()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.ComponentDisplayName", "").ToString();
        }

        public static void SetActiveFunction(string value)
        {
            SetValue("PelreLiaRevitBidExtentions3G.ActiveFunction", value);
        }

        public static string GetActiveFunction()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.ActiveFunction", "").ToString();
        }

        /// <summary>
        /// Unlike the other fixed-key getters here, an unset slot returns the non-empty default
        /// tools4revit rather than an empty string.
        /// </summary>
        public static string GetComponentName()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.ComponentName", "tools4revit").ToString();
        }

        public static void SetDisplayVersion(string displayVersion)
        {
            SetValue("PelreLiaRevitBidExtentions3G.DisplayVersion", displayVersion);
        }

        public static string GetDisplayVersion()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.DisplayVersion", "").ToString();
        }

        public static void SetComponentProgramDataForlder(string programDataForlder)
        {
            SetValue("PelreLiaRevitBidExtentions3G.ProgramDataForlder", programDataForlder);
        }

        public static string GetComponentProgramDataForlder()
        {
            return GetValue("PelreLiaRevitBidExtentions3G.ProgramDataForlder", "").ToString();
        }

        /// <summary>
        /// Opens the URL stored by InitAppDomain. The check filters only null, and errors from the
        /// launcher are logged rather than thrown.
        /// </summary>
        public static void ShowHelp()
        {
            try
            {
                string helpUrl = GetHelpUrl();
                if (helpUrl != null)
                {
                    Ac.Gui.Controls.HttpLinkLauncher.OpenLink(helpUrl);
                }

            }
            catch (System.Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" ShowHelp()  ", ex);
            }
        }

        /// <summary>
        /// defaultValue is used only when the HelpURL slot is unset or the read fails.
        /// </summary>
        public static string GetHelpUrl(string defaultValue = "")
        {
            string helpurlValue = GetValue("PelreLiaRevitBidExtentions3G.HelpURL", defaultValue);
            return helpurlValue;
        }

        public static void SetComponentLibraryUnitType(string unitType)
        {
            try
            {
                SetValue("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
            }
            catch (System.Exception ex)
            {

            }
        }

        public static string GetComponentLibraryUnitType()
        {
            try
            {
                return GetValue("Ac.RevitTRME.Extentions.LibraryUnitType", "");
            }
            catch (System.Exception ex)
            {

            }
            return "";
        }

        /// <summary>
        /// Builds a slot name from the component's AppGuid parameter, so a value of abc is looked
        /// up under abcHelpUrl. A missing or blank parameter, an empty URL, or any exception (for
        /// example from a null component) yields an empty string.
        /// </summary>
        public static string GetHelpAdress(Component component)
        {
            try
            {
                Parameter param = component.Parameters.Find(x => (x.Key == "AppGuid"));
                if (param != null && !string.IsNullOrWhiteSpace(param.Value))
                {
                    string url = GetValue(param.Value + "HelpUrl", "");
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        return url;
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
            return string.Empty;
        }


        /// <summary>
        /// These keys are mutable fields read on each call, so assigning a new value moves later
        /// reads and writes of the language or vendor value to another slot.
        /// </summary>
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            // A null, empty or whitespace-only code is stored as en, so this method never leaves
            // the slot blank.
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage)) { twoLetterIsoLanguage = "en"; }
            ConfigAppDomain.SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }

        public static string GetDesiredLanguage(string defaultValue)
        {
            return ConfigAppDomain.GetValue(DesiredLanguageDomainKey, defaultValue);
        }


        /// <summary>
        /// Read-only here: this class writes no value under SmartDockVendorDomainKey.
        /// </summary>
        public static string GetDockVendorDomainValue(string defaultValue)
        {
            return ConfigAppDomain.GetValue(SmartDockVendorDomainKey, defaultValue);
        }
    }
}
