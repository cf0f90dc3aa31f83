/*
 * Holds a column's name, unit type name and units as public fields, set through the three-argument
 * constructor or assigned directly.
 */
namespace GalleTor.Revit.Extentions.Common
{
    public class ColumnInfo
    {
        public string ColumnName;
        public string UnitTypeName;
        public string Units;

        public ColumnInfo()
        {
            
        }

        public ColumnInfo(string columnName, string unitTypeName, string units)
        {
            this.ColumnName = columnName;
            this.UnitTypeName = unitTypeName;
            this.Units = units;
        }
    }
}
