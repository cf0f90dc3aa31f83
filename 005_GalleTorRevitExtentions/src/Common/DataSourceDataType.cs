/*
 * Kinds of data source, with Undefined as 0 and DataSet as 1.
 */
namespace GalleTor.Revit.Extentions.Common
{
    public enum DataSourceDataType
    {
        Undefined = 0,
        DataSet = 1
    }
}
