/*
 * Extends the partial SystemManager with a constructor for its private GetSectionResult, which
 * stores a last element id and a section drop, and with the public ConnectionStatus enum of
 * connection states.
 */
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Revit.ExcelReader;
using GalleTor.ElementExtentions;
using GalleTor.MepUtils;

using GalleTor.Revit.Extentions.MEP.Common;

namespace GalleTor.Revit.Extentions.MEP.CompleteSystemElementsWalker
{
    public partial class SystemManager
    {
        private partial class GetSectionResult
        {
            public GetSectionResult(ElementId lastId, double sectionDrop)
            {
                this.lastId = lastId; this.sectionDrop = sectionDrop;
            }
        };
       
        public enum ConnectionStatus
        {
            /// <summary>
            /// Empty is the first member, so it is the enum's default value (zero).
            /// </summary>
            Empty,
            ConnectedToFittingWithDistribution,
            ConnectedToFittingWithRange,
            ConnectedToClosingFitting,
            EndingFitting
        };        
    }
}
