/*
 * Gets an extensible storage schema by GUID, or builds it once with four public string fields.
 * VGridSchema uses the same builder with its own GUID, so both entities share the field names that
 * RvtGroup reads and writes.
 */
using System;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas
{
    /// <summary>
    /// The entity on each member of a group of objects bound to a virtual grid; the same fields as VGridSchema.
    /// </summary>
    public static class GroupingSchema
    {
        public static readonly Guid SchemaGuid = new Guid("0C7D3E8A-52B4-4F0B-8A3E-7E4D1B9F6C22");

        public const string SpaceInfoField = "SpaceInfo";
        public const string GroupIDField = "GroupID";
        public const string GroupField = "Group";
        public const string DataField = "Data";

        public static Schema GetSchema()
        {
            return GetOrCreate(SchemaGuid, "t4r_GroupingSchema");
        }

        internal static Schema GetOrCreate(Guid guid, string name)
        {
            // Lookup returns a schema already registered for this GUID, so the schema is built at
            // most once.
            Schema schema = Schema.Lookup(guid);
            if (schema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(guid);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.SetVendorId("NORSATIA");
                builder.SetSchemaName(name);
                // These names and the string type must match the Entity.Get<string> and
                // Set<string> calls in RvtGroup.
                builder.AddSimpleField(SpaceInfoField, typeof(string));
                builder.AddSimpleField(GroupIDField, typeof(string));
                builder.AddSimpleField(GroupField, typeof(string));
                builder.AddSimpleField(DataField, typeof(string));
                schema = builder.Finish();
            }
            return schema;
        }
    }
}
