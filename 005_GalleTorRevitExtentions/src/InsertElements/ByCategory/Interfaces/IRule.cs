using System.Collections.Generic;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory.Interfaces
{
    /// <summary>
    /// A placement rule: set up with the family type to insert (its chosen rule configuration in its additional
    /// properties) and the elements it is placed by, then run.
    /// </summary>
    public interface IRule
    {
        IRule Init(ElementInfoCS elementInfo4Symbol, List<ElementInfoCS> relatedElements);

        bool Execute();
    }
}
