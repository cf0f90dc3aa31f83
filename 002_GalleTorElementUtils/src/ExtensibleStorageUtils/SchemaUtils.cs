using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace GalleTor.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// A schema of one text field, and its value on an element.
    /// </summary>
    public static class SchemaUtils
    {
        /// <summary>The schema with this guid; built with one public string field when it doesn't exist yet.</summary>
        public static Schema GetOrCreateSchema(string schemaName, Guid schemaGuid, string fieldName, string documentation)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema != null)
                return schema;
            SchemaBuilder builder = new SchemaBuilder(schemaGuid);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetSchemaName(schemaName);
            builder.SetDocumentation(documentation);
            builder.AddSimpleField(fieldName, typeof(string));
            return builder.Finish();
        }

        /// <summary>The text the element holds in the field; null when the schema is null or the element has no entity of it.</summary>
        public static string GetEntityValueString(Schema schema, Element element, string fieldName)
        {
            if (schema == null || element == null)
                return null;
            Entity entity = element.GetEntity(schema);
            return entity != null && entity.IsValid() ? entity.Get<string>(fieldName) : null;
        }

        /// <summary>Stores the text in the element's entity of the schema; needs an open transaction.</summary>
        public static void SetSchemaEntity(Schema schema, Element element, string fieldName, string value)
        {
            Entity entity = new Entity(schema);
            entity.Set<string>(fieldName, value);
            element.SetEntity(entity);
        }

        /// <summary>The schema of this name of which one of the elements holds a valid entity; null when none does.</summary>
        public static Schema GetSchemaByNameAndValidEntityByElements(string schemaName, List<Element> elements)
        {
            foreach (Schema schema in Schema.ListSchemas())
            {
                if (schema.SchemaName != schemaName)
                    continue;
                foreach (Element element in elements)
                {
                    if (element == null)
                        continue;
                    Entity entity = element.GetEntity(schema);
                    if (entity != null && entity.IsValid())
                        return schema;
                }
            }
            return null;
        }
    }
}
