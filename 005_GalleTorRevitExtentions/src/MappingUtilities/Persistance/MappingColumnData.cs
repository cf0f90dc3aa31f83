/*
 * Pairs an extra DataTable column with the mapping entries listed under it; the constructor stores
 * both references as given, without copying or checking for null.
 */
using System.Collections.Generic;
using System.Data;

namespace GalleTor.Revit.Extentions.MappingUtilities.Persistance
{
    public class MappingColumnData
    {
        public DataColumn AdditionalColumn { get; set; }

        public List<MappingElementInfo> ElementsForColumn { get; set; }

        #region ==== Constructors ====

        public MappingColumnData(DataColumn additionalColumn, List<MappingElementInfo> elementsForColumn)
        {
            AdditionalColumn = additionalColumn;
            ElementsForColumn = elementsForColumn;
        }
        #endregion
    }
}
