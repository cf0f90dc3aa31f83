using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>A damper's changes since it was inserted, as the dampers' tree groups them.</summary>
    public class DamperInfoWithChanges
    {
        public List<ElementChangeType> ElementChangeTypeList = new List<ElementChangeType>();

        /// <summary>True when a change of the list is a real change (ElementChangeTypeUtils.IsChangedChangeType).</summary>
        public bool ChangesExist()
        {
            return ElementChangeTypeList.Exists(ElementChangeTypeUtils.IsChangedChangeType);
        }
    }
}
