/*
 * Stores a wall's split record on the wall itself using Revit extensible storage. The record is
 * one entity with a numeric SchemaVersion field and a WallEndsSplits string field, which holds the
 * per-end dictionary as XML. Writing looks the schema up by its fixed GUID and builds it on first
 * use, while reading and deleting find it by name through SchemaUtils. Setting or deleting an
 * entity changes the element, so those calls need an open transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections.Generic;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Revit.Extentions.Common.FormSettings;
using GalleTor.Utilities.SerializationUtils;
using System;
using GalleTor.Revit.Extentions.BID.WallJoins.Enums;

namespace GalleTor.Revit.Extentions.BID.WallSplits
{
    /// <summary>
    /// Fixed name and GUID of the schema. Writing looks the schema up by this GUID, so entities
    /// already saved under it are only matched while it stays the same.
    /// </summary>
    public static class WallSplitsGlobalParameters
    {
        public const string SchemaField = "WallSplitsInformation";
        public const string SchemaName = "tools4Revit_WallSplitsSchema";
        public static string SchemaGuid = "50FD6FBB-B490-4D92-A9FA-AEA91372C018";

    }

    public class WallSplitPersistance
    {
        public static void SetWallSplitsInformation(Wall wall, WallSplitPersitInformation information)
        {
            SetSchemaEntity(wall, information);
        }

        public static WallSplitPersitInformation GetWallSplitsInformation(Wall wall)
        {
            // Returns null when SchemaUtils finds no schema of that name for this wall, or when
            // the wall has no valid entity. Otherwise returns a record holding the stored version
            // and the deserialized dictionary.
            WallSplitPersitInformation info = new WallSplitPersitInformation();
            string schemaName = WallSplitsGlobalParameters.SchemaName;
            Schema schema = SchemaUtils.GetSchemaByNameAndValidEntityByElements(schemaName, new List<Element>() { wall});

            if (schema != null)
            {
                Entity entity = wall.GetEntity(schema);
                if (entity.IsValid())
                {
                    // The version field was declared with a number unit type, so it is read with a
                    // display unit, the same way SetSchemaEntity writes it.
                    info.SchemaVersion = entity.Get<Double>("SchemaVersion", DisplayUnitType.DUT_GENERAL);
                    // If the XML does not deserialize to the dictionary type, the as-cast leaves
                    // WallEndsSplits null.
                    info.WallEndsSplits = Serializer.DeserializeXml(
                             entity.Get<string>("WallEndsSplits"),
                             typeof(SerializableDictionary<WallEndType, WallSplitPersitInfo>))
                         as SerializableDictionary<WallEndType, WallSplitPersitInfo>;
                    return info;
                }
            }

            return null;
        }

        public static void DeleteWallSplitsInformation(Wall wall)
        {
            // Removes this schema's entity from the wall. A missing schema does nothing, and any
            // exception is swallowed.
            try
            {
                string schemaName = WallSplitsGlobalParameters.SchemaName;
                Schema schema = SchemaUtils.GetSchemaByNameAndValidEntityByElements(schemaName, new List<Element>() { wall });
                if (schema != null)
                {
                    wall.DeleteEntity(schema);
                }
            }catch
            {
            }
        }

        public static void SetSchemaEntity(Wall wall, WallSplitPersitInformation information)
        {
            // Setting a new entity replaces any earlier entity of the same schema on the wall.
            Schema schema = CreateAccesSchema(WallSplitsGlobalParameters.SchemaName,
                new Guid(WallSplitsGlobalParameters.SchemaGuid),
                information);
            if (schema != null)
            {
                Entity entity = new Entity(schema);
                entity.Set("SchemaVersion", information.SchemaVersion, DisplayUnitType.DUT_GENERAL);
                // The whole per-end dictionary is stored as one XML string.
                entity.Set("WallEndsSplits", GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(information.WallEndsSplits));
                wall.SetEntity(entity);
            }
        }

        public static Schema CreateAccesSchema(string schemaName, Guid guid, WallSplitPersitInformation information)
        {
            // Reuses a schema already registered under the GUID, so the schema is built only when
            // the lookup finds none.
            Schema schema = Schema.Lookup(guid);
            if (schema == null)
            {
                schema = CreateSchema(schemaName, guid, information);
            }
            return schema;
        }

        public static Schema CreateSchema(string SchemaName, Guid guid, WallSplitPersitInformation information)
        {
            // Both access levels are public, so any add-in can read and write these entities.
            SchemaBuilder schemaBuilder = new SchemaBuilder(guid);
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetVendorId("NORSATIA");

            FieldBuilder fieldBuilder = schemaBuilder.AddSimpleField("SchemaVersion", typeof(Double));
            // This unit type is the reason the version is written and read with DUT_GENERAL.
            fieldBuilder.SetUnitType(UnitType.UT_Number);

            schemaBuilder.AddSimpleField("WallEndsSplits", typeof(string));

            schemaBuilder.SetSchemaName(SchemaName);

            Schema schema = schemaBuilder.Finish();

            return schema;
        }
    }

}
