/*
 * Runs startup-style health checks for the add-in, mostly by catching any exception, logging it
 * and reporting failure instead of throwing. HaveGlobalErrors writes and deletes a small test XML
 * file, then compares the current time with the last serialization error that
 * SetLastSerializationError recorded. That timestamp is a static field shared by every caller. The
 * other checks test whether a document's project information can be read and whether the running
 * product type is MEP or Structure.
 */
using System;
using GalleTor.Revit.Extentions.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;



using GalleTor.DebugUtilities;


namespace GalleTor.Revit.Extentions.Utilities
{
    public class GlobalErrorHandler
    {
        /// <summary>
        /// Starts far in the past, so HaveGlobalErrors reports no error until
        /// SetLastSerializationError has been called at least once.
        /// </summary>
        private static DateTime LastSerializationError = new DateTime(2000, 1, 1);
 
        public static void SetLastSerializationError()
        {
            LastSerializationError = DateTime.Now;
        }

        public class TestSerialization
        {
            public DateTime RunTime;

            public TestSerialization()
            {

            }

            public TestSerialization(DateTime RunTime)
            {
                this.RunTime = RunTime;
            }
        }

        public static bool HaveGlobalErrors()
        {
            try
            {
                // A throwaway object gives the XML serialization path a real write-and-delete
                // round trip; any exception from it lands in the catch below.
                var o = new TestSerialization(DateTime.Now);
                ApplicationData.SerializeXml(o, "_TestSerialization");
                ApplicationData.DeleteFile("_TestSerialization");

                var timeSpan = DateTime.Now - LastSerializationError;
                // Days counts only whole days, so an error recorded 23 hours ago gives Days = 0
                // and the method returns true (errors present); 25 hours ago gives 1 and returns
                // false.
                if (timeSpan.Days > 0)
                    return false;
                return true;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" CheckErrors()  ", e);
            }

            // Reached only when the test write or delete threw, so a failing file round trip
            // counts as a global error.
            return true;
        }

        /// <summary>
        /// Returns false both when ProjectInformation is null and when reading it throws, but shows
        /// the localized message only in the null case and only if showMessage is set.
        /// </summary>
        public static bool IsProjectInformationAccesibile(Document document, bool showMessage)
        {
            try
            {
                //failed to resolve projectinformation object for m_doc
                if (document.ProjectInformation == null)
                {
                    if (showMessage)
                    {
                        MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("messageProjectInfoDataNotAccessible"));
                    }
                    
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" RegenerateDocument(Document document)  ", e);
            }

            return false;
        }

        public static bool IsApplicationMepSupported(Autodesk.Revit.ApplicationServices.Application application)
        {
            // Only the MEP and Structure product types return true; every other product type gives
            // false.
            if (application.Product == Autodesk.Revit.ApplicationServices.ProductType.MEP
                || application.Product == Autodesk.Revit.ApplicationServices.ProductType.Structure)
                return true;

            return false;
        }

        

    }
}
