/*
 * Defines AttachedToInfo, a property bag recording the category, connection type, id and
 * linked-document flag of what something is attached to. It also holds a static helper for a Revit
 * extensible storage schema with a single string-to-string map field. GetSchema only looks the
 * schema up by its fixed GUID. GetOrCreateSchema builds the schema when the lookup finds nothing.
 * Both helpers log any exception and return null.
 */
using System;
using GalleTor.DebugUtilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using GalleTor.Utilities.SerializationUtils;

namespace GalleTor.Revit.Extentions.MEP.Common.Peristance
{
    public class AttachedToInfo
    {
        /// <summary>
        /// Holds INVALID until the Bic setter assigns a real category.
        /// </summary>
        private BuiltInCategory _bic = BuiltInCategory.INVALID;


        #region ==== Constructors ====
        public AttachedToInfo() 
        {

        } 
        #endregion

        #region ==== Properties ====
        public BuiltInCategory Bic
        {
            get { return _bic; }
            set { _bic = value; }
        }

        public string ConnectionType { get; set; }

        public string UID { get; set; }

        public bool InLinkedDocuments { get; set; }
        #endregion
    }

    public static class InsertedElementDataPersistance
    {
        /// <summary>
        /// Both the lookup and the builder use this GUID. Changing it makes entities stored under
        /// the old schema unreachable through these methods.
        /// </summary>
        private static Guid _schemaGuid = new Guid("D43525CF-670E-4F88-87F5-EC4AC506DAA6");
        private static string _schemaName = "tools4Revit_InsertedElementInfo";
        private static string _documentation = "Schema for SmartHangers/InsertElements Information.";
        /// <summary>
        /// Exposed through FieldName, so callers read and write the map field under the same name
        /// the schema declares.
        /// </summary>
        private static string _fieldName = "InsertedElementData";

        static public string FieldName
        {
            get { return _fieldName; }
        }

        /// <summary>
        /// Builds a schema that any application may read and write, holding one map field keyed and
        /// valued by strings. Its only caller is GetOrCreateSchema, and only after Lookup returned
        /// null.
        /// </summary>
        static private Schema CreateSchema()
        {
            // Create schema builder  
            SchemaBuilder schemaBuilder = new SchemaBuilder(_schemaGuid);

            // Set read access level to be available for all applications
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);

            // Set write access level to be available for all applications
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);

            // Set vendor Id
            schemaBuilder.SetVendorId("AGAC");

            // Set Schema Name 
            schemaBuilder.SetSchemaName(_schemaName);

            // Set documentation of schema
            if (null != _documentation) schemaBuilder.SetDocumentation(_documentation);

            // Create map field builder and set field name and its key and value types
            FieldBuilder fBuilderSpacingIndex =
                schemaBuilder.AddMapField(_fieldName , typeof(string) , typeof(string) );

            // Set documentation
            fBuilderSpacingIndex.SetDocumentation(_documentation);

            // Finish to create a schema  
            Schema schema = schemaBuilder.Finish();
            return schema;
        }

        /// <summary>
        /// Returns null both when no schema is registered and when the lookup throws, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        static public Schema GetSchema()
        {
            try
            {
                Schema schema = Schema.Lookup(_schemaGuid);
                return schema;
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine("  GetSchema()  ", exc);
            }
            return null;
        }

        /// <summary>
        /// Looks the schema up first and creates it only on a miss, so repeated calls return the
        /// same registered schema.
        /// </summary>
        static public Schema GetOrCreateSchema()
        {
            try
            {
                Schema schema = Schema.Lookup(_schemaGuid);
                if (schema == null)
                {
                    schema = CreateSchema();
                }
                return schema;
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine("  GetOrCreateSchema()  ", exc);
            }
            return null;
        }
    }
}
