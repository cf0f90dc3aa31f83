using Autodesk.Revit.DB;

namespace Tallenex.Revit.Extensions.Forms.GravityPointErrorReport
{
    /// <summary>
    /// One entry of the gravity point report: what happened, to which element (-1 for none), the element that
    /// owns it, what was missing, and the project it belongs to.
    /// </summary>
    public class AssemblyErrorLogItem
    {
        public ReportItemType TypeOfLogItem { get; }
        public int ElementIdInteger { get; }
        public int ParentElementIdInteger { get; }
        public string MissingComponent { get; }

        private readonly string _projectName;

        public AssemblyErrorLogItem(ReportItemType typeOfLogItem, int elementIdInteger, int parentElementIdInteger, string missingComponent, Document document)
        {
            TypeOfLogItem = typeOfLogItem;
            ElementIdInteger = elementIdInteger;
            ParentElementIdInteger = parentElementIdInteger;
            MissingComponent = missingComponent;
            _projectName = document == null ? "" : document.ProjectInformation?.Name ?? document.Title;
        }

        /// <summary>The name in the project information of the element's document; empty for an entry without one.</summary>
        public string GetProjectName()
        {
            return _projectName;
        }
    }
}
