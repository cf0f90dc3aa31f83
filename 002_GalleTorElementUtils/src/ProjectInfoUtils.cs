/*
 * Returns the name from a document's project information, or an empty string when there is none or
 * reading it throws, logging the exception.
 */
using Autodesk.Revit.DB;
using System;

namespace GalleTor.ElementUtils
{
    public class ProjectInfoUtils
    {
        public static string GetProjectInformationName(Document document)
        {
            try
            {
                if (document.ProjectInformation != null)
                    return document.ProjectInformation.Name;
            }
            catch (Exception ex)
            {
                DebugUtilities.DebugUtils.WriteLine(" GetProjectInformationName(Document document)  ", ex);
            }
            return "";
        }
    }
}
