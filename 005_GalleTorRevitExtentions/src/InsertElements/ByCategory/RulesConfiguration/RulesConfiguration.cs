using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration
{
    public class RulesConfiguration
    {
        private static readonly List<BuiltInCategory> RelatedCategories = new List<BuiltInCategory>
        {
            BuiltInCategory.OST_Walls, BuiltInCategory.OST_Floors, BuiltInCategory.OST_Ceilings, BuiltInCategory.OST_Roofs,
            BuiltInCategory.OST_Doors, BuiltInCategory.OST_Windows, BuiltInCategory.OST_StructuralColumns,
            BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_StructuralFoundation, BuiltInCategory.OST_PipeCurves,
            BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_DuctFitting,
            BuiltInCategory.OST_CableTray, BuiltInCategory.OST_Conduit, BuiltInCategory.OST_MechanicalEquipment,
            BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_Sprinklers, BuiltInCategory.OST_GenericModel
        };

        /// <summary>The categories a rule can relate to, as rows of Id (the built-in category) and Name, by name.</summary>
        public static DataTable GetRelatedCategories()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            foreach (BuiltInCategory category in RelatedCategories.OrderBy(c => LabelUtils.GetLabelFor(c)))
                table.Rows.Add((int)category, LabelUtils.GetLabelFor(category));
            return table;
        }
    }
}
