/*
 * Fixed identifiers for the extensible storage schema that holds wall join information on walls.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public class WallJoinsGlobalParameters
    {
        public static string SchemaGuid = "2842CC65-885D-454D-91F5-79B5AACCC518";
        public const string SchemaField = "WallJoinsInformation";
        public const string SchemaName = "WallJoinsSchema";
    }
}
