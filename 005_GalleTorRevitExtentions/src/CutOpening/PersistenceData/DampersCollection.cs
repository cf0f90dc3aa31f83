using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.ElementUtils.PersistanceUtils;
using SerializationUtils = GalleTor.Utilities.SerializationUtils;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>
    /// The damper pairs of a document, kept as XML in one string field of an extensible-storage entity on a
    /// DataStorage element, as the structural openings' pairs are (StructuralElementPairCollection).
    /// </summary>
    public class DampersCollection
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningDampersDataSchema";
        [XmlIgnore]
        public static string FieldName = "CutOpeningDampersDataField";
        [XmlIgnore]
        public static string Schema_Documentation = "Schema for fire dampers and their cutting elements";
        [XmlIgnore]
        public static string Schema_GUID = "4C0E6F5A-2B7D-4E19-9A43-7D5B1C3E8F20";

        public List<ElementPair> ElementPairs = new List<ElementPair>();

        /// <summary>The stored pairs; null when none are stored or they can't be read.</summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            Entity entity = DataStorageUtils.GetSchemaEntity(doc, GetOrCreateSchema());
            if (entity == null || !entity.IsValid())
                return null;
            var stored = SerializationUtils.Serializer.DeserializeXml(entity.Get<string>(FieldName), typeof(DampersCollection)) as DampersCollection;
            return stored?.ElementPairs;
        }

        /// <summary>
        /// Merges the pairs into the stored ones by PairGuid (StructuralElementPairCollection.UpdateElementPairEntries)
        /// and rewrites them; inside an open transaction.
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            var existingPairs = ReadElementPairCollectionForDocument(doc);
            StructuralElementPairCollection.UpdateElementPairEntries(elementPairs, ref existingPairs);
            var collection = new DampersCollection { ElementPairs = existingPairs ?? new List<ElementPair>() };

            Schema schema = GetOrCreateSchema();
            DataStorage storage = null;
            foreach (DataStorage ds in new FilteredElementCollector(doc).OfClass(typeof(DataStorage)))
            {
                Entity existing = ds.GetEntity(schema);
                if (existing != null && existing.IsValid())
                {
                    storage = ds;
                    break;
                }
            }
            if (storage == null)
                storage = DataStorage.Create(doc);
            var entity = new Entity(schema);
            entity.Set<string>(FieldName, Utilities.Serializer.SerializeXml(collection));
            storage.SetEntity(entity);
        }

        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }
    }
}
