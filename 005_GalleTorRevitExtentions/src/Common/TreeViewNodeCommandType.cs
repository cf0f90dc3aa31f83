/*
 * Tree node command kinds with explicit values: 1 to 6, DataSource as 10 and Other as 999.
 */
namespace GalleTor.Revit.Extentions.Common
{
    public enum TreeViewNodeCommandType
    {
        Filter = 1,
        GetChildChild = 2,
        GetChildFields = 3,
        GetChildRoomNumbers = 4,
        ShowChildFieldsData = 5,
        NodeDataObject = 6,
        DataSource = 10,
        Other = 999
    }
}
