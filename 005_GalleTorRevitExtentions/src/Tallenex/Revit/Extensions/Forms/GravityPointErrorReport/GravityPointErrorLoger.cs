using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Tallenex.Revit.Extensions.Forms.GravityPointErrorReport
{
    /// <summary>
    /// The shared log the gravity point run writes and the report (GravityPointErrorLogerVM) sums up: a created
    /// point, or an element whose mass could not be computed, with what it lacked.
    /// </summary>
    public static class GravityPointErrorLoger
    {
        public static List<AssemblyErrorLogItem> LogItems = new List<AssemblyErrorLogItem>();
        public static string SDCName = "";
        public static List<string> SDCNames = new List<string>();

        public static void Log(ReportItemType typeOfLogItem)
        {
            LogItems.Add(new AssemblyErrorLogItem(typeOfLogItem, -1, -1, "", null));
        }

        /// <summary>An element (problem.Item2) with what it lacks (problem.Item3), and the element that owns it when known.</summary>
        public static void Log<TMissing>(ReportItemType typeOfLogItem, Tuple<ElementId, FamilyInstance, TMissing> problem, Element parentElement)
        {
            Document document = parentElement?.Document ?? problem.Item2?.Document;
            LogItems.Add(new AssemblyErrorLogItem(typeOfLogItem, problem.Item2?.Id.IntegerValue ?? -1,
                parentElement?.Id.IntegerValue ?? -1, problem.Item3.ToString(), document));
        }
    }
}
