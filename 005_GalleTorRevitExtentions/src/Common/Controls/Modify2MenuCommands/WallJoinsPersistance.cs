/*
 * Stores a WallEnds object on a Revit wall through extensible storage, as a schema with a numeric
 * version, the wall id and the end dictionary serialized to an XML string. Writing looks the
 * schema up by its fixed GUID and builds it on first use. Reading and deleting find it by name
 * among schemas with a valid entity on the wall. The XML is written with one Serializer class and
 * read with another, so the two must agree on the format. Setting and deleting an entity change
 * the wall, which Revit allows only inside an open transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Utilities.SerializationUtils;
using GalleTor.Revit.Extentions.BID.WallJoins;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    public class WallJoinsPersistance
    {
        public static void SetWallJoinInformation(Wall wall, WallEnds information)
        {
            SetSchemaEntity(wall, information);
        }

        /// <summary>
        /// Returns null, not an empty WallEnds, when no schema with a valid entity on this wall is
        /// found.
        /// </summary>
        public static WallEnds GetWallJoinInformation(Wall wall)
        {
            WallEnds ret = new WallEnds();
            string schemaName = WallJoinsGlobalParameters.SchemaName;
            Schema schema = SchemaUtils.GetSchemaByNameAndValidEntityByElements(schemaName, new List<Element>() { wall });
            if (schema != null)
            {
                Entity entity = wall.GetEntity(schema);
                if (entity.IsValid())
                {
                    // The display unit given here must suit the UT_Number unit type that
                    // CreateSchema sets on this field.
                    ret.Ver = entity.Get<double>("SchemaVersion", DisplayUnitType.DUT_FIXED);
                    ret.Id = entity.Get<ElementId>("WallId");
                    ret.wallEnds = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(
                        entity.Get<string>("WallEnds"),
                        typeof(GalleTor.Revit.Extentions.Common.FormSettings.SerializableDictionary<GalleTor.Revit.Extentions.BID.WallJoins.Enums.WallEndType,
                        GalleTor.Revit.Extentions.BID.WallJoins.WallEndInformation>)
                        ) as
                    GalleTor.Revit.Extentions.Common.FormSettings.SerializableDictionary<GalleTor.Revit.Extentions.BID.WallJoins.Enums.WallEndType, GalleTor.Revit.Extentions.BID.WallJoins.WallEndInformation>;
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// Any error, including one raised outside a transaction, is swallowed.
        /// </summary>
        public static void DeleteWallJoinsInformation(Wall wall)
        {
            try
            {
                string schemaName = WallJoinsGlobalParameters.SchemaName;
                Schema schema = SchemaUtils.GetSchemaByNameAndValidEntityByElements(schemaName, new List<Element>() { wall });
                if (schema != null)
                    wall.DeleteEntity(schema);
            }
            catch { }
        }

        /// <summary>
        /// Setting an entity replaces any entity of the same schema already on the wall, so writing
        /// again overwrites the previous information.
        /// </summary>
        public static void SetSchemaEntity(Wall wall, WallEnds information)
        {
            Schema schema = CreateAccesSchema(WallJoinsGlobalParameters.SchemaName, new Guid(WallJoinsGlobalParameters.SchemaGuid), information);
            if (schema != null)
            {
                Entity schemaEntity = new Entity(schema);
                schemaEntity.Set<double>("SchemaVersion", information.Ver, DisplayUnitType.DUT_FIXED);
                schemaEntity.Set<ElementId>("WallId", information.Id);
                schemaEntity.Set<string>("WallEnds", GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(information.wallEnds));
                wall.SetEntity(schemaEntity);
            }
        }

        /// <summary>
        /// Schema.Lookup returns a schema already registered in the session under this GUID, so the
        /// fields defined in CreateSchema are fixed once it exists; changing them needs a new GUID.
        /// </summary>
        public static Schema CreateAccesSchema(string schemaName, Guid guid, WallEnds information)
        {
            Schema schema = Schema.Lookup(guid);

            if (schema == null)
                schema = CreateSchema(schemaName, guid, information);

            return schema;
        }

        public static Schema CreateSchema(string SchemaName, Guid guid, WallEnds information)
        {
            SchemaBuilder schemaBuilder = new SchemaBuilder(guid);

            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            // Anyone may read the entity, but only an add-in whose vendor id matches the one set
            // below may write it.
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
            // set vendor id
            schemaBuilder.SetVendorId("AGAC");
            // set fields
            FieldBuilder versionFieldBuild = schemaBuilder.AddSimpleField("SchemaVersion", typeof(double));
            versionFieldBuild.SetUnitType(UnitType.UT_Number);
            schemaBuilder.AddSimpleField("WallId", typeof(ElementId));
            schemaBuilder.AddSimpleField("WallEnds", typeof(string));
            schemaBuilder.SetSchemaName(SchemaName);
            // finish
            Schema schema = schemaBuilder.Finish();
            return schema;
        }
    }
}
