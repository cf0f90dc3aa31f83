namespace GalleTor.Revit.Extentions.Common
{
    /// <summary>
    /// The nested classes only group schema name strings, one static SchemaName per class.
    /// </summary>
    public class MySchema
    {
        /// <summary>
        /// Project parameters data
        /// </summary>
        public class ParameterDataManagerSchemaData
        {
            public static string SchemaName = "ParameterDataManager";
        }

        /// <summary>
        /// RVT user parameters values
        /// </summary>
        public class RvtPersistenceSchemaData
        {
            public static string SchemaName = "RvtPersistence";
        }
    }
}
