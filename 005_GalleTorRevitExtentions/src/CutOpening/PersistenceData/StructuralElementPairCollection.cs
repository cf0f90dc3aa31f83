/*
 * Stores the list of element pairs for structural openings inside the Revit document, as one XML
 * string in an extensible storage field on a DataStorage element. SaveElementPairs reads the
 * stored list, merges the new pairs into it by PairGuid and writes the whole list back, so each
 * save rewrites the complete collection. Reading locates the entity through DataStorageUtils,
 * while writing searches DataStorage elements itself and creates one when none carries the schema.
 * Writing changes the document, so Revit requires it to run inside an open transaction.
 */
using System.Collections.Generic;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Xml.Serialization;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.ElementUtils.PersistanceUtils;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using SerializationUtils = GalleTor.Utilities.SerializationUtils;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    public class StructuralElementPairCollection
    {
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningStructuralOpeningsDataSchema";

        [XmlIgnore]
        public static string FieldName = "CutOpeningStructuralOpeningsDataField";
        [XmlIgnore]
        public static string Schema_Documentation = "Schema for structural Openings and accosiated Element Support";
        /// <summary>
        /// Reads and writes look up the schema by this GUID, so data saved under another GUID would
        /// not be found.
        /// </summary>
        [XmlIgnore]
        public static string Schema_GUID = "757CC49F-1D88-42C9-B2FE-C5C208EF94E1";

        List<ElementPair> _elementPairs;
        /// <summary>
        /// Never returns null: a missing list is replaced by a new empty one on first access.
        /// </summary>
        public List<ElementPair> ElementPairs
        {
            get
            {
                if (_elementPairs == null)
                {
                    _elementPairs = new List<ElementPair>();
                }

                return _elementPairs;
            }
            set
            {
                _elementPairs = value;
            }
        }

        public StructuralElementPairCollection()
        {
        }

        public StructuralElementPairCollection(List<ElementPair> elementPairs)
        {
            this.ElementPairs = elementPairs;
        }

        /// <summary>
        /// If nothing was stored yet, the incoming list itself becomes the stored list; an empty
        /// result is still written, storing an empty collection.
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            var existingPairs = ReadElementPairCollectionForDocument(doc);

            UpdateElementPairEntries(elementPairs, ref existingPairs);

            if(CollectionUtils.IsNullOrEmptyIList(existingPairs))
            {
                existingPairs = new List<ElementPair>();
            }


            var StructuralElementPairCollection = new StructuralElementPairCollection(existingPairs);

            StructuralElementPairCollection.WriteElementPairCollectionForDocument(doc);
        }

        /// <summary>
        /// Matches pairs by PairGuid ignoring case: Delete removes every match, otherwise a match
        /// is replaced in place and an unmatched pair appended. Example: existing A, B with
        /// incoming changed B, C marked Delete, and D gives A, changed B, D. A null or empty
        /// incoming list leaves existingPairs untouched.
        /// </summary>
        public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                if (existingPairs == null)
                {
                    existingPairs = elementPairs;
                }
                else
                {
                    foreach (var pair in elementPairs)
                    {
                        if (pair.PairStateType == Common.Openings.ElementChangeType.Delete)
                        {
                            existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                        }
                        else
                        {
                            var index = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());

                            if (index > -1)
                            {
                                existingPairs[index] = pair;
                            }
                            else
                            {
                                existingPairs.Add(pair);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps pairs marked Delete and pairs whose element still exists with a valid id; a null
        /// item, or one whose check throws, is dropped, and the result is never null.
        /// </summary>
        public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck)
        {
            var checkedElementPairs = new List<ElementPair>();

            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
            {
                foreach (var item in elementPairsForCheck)
                {
                    try
                    {
                        if (item != null)
                        {
                            if (item.PairStateType == Common.Openings.ElementChangeType.Delete || (item.oElement != null && item.oElement.Id != ElementId.InvalidElementId))
                            {
                                checkedElementPairs.Add(item);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return checkedElementPairs;
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no valid entity or the XML cannot be
        /// read; UpdateElementPairEntries treats that null as nothing stored yet.
        /// </summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            try
            {
                var settingsEntity = GetSchemaEntity(doc);
                if (settingsEntity != null && settingsEntity.IsValid())
                {
                    var pairsStorage = SerializationUtils.Serializer.DeserializeXml(settingsEntity.Get<string>(StructuralElementPairCollection.FieldName).ToString(), typeof(StructuralElementPairCollection)) as StructuralElementPairCollection;

                    if (pairsStorage != null)
                        return pairsStorage.ElementPairs;

                }
            }
            catch
            {
            }

            return null;
        }

        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName
                                                 , Schema_Documentation);
        }

        /// <summary>
        /// Reuses the DataStorage that already carries this schema, otherwise creates a new one,
        /// then sets a fresh entity on it, replacing that schema's earlier value on the element.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            var settingsDataStorage = this.GetSettingsDataStorage(doc);

            if (settingsDataStorage == null)
                settingsDataStorage = DataStorage.Create(doc);

            var entity = new Entity(GetOrCreateSchema());


            entity.Set<string>(FieldName, Utilities.Serializer.SerializeXml(this));

            settingsDataStorage.SetEntity(entity);
        }

        private DataStorage GetSettingsDataStorage(Document doc)
        {
            var collector = new FilteredElementCollector(doc);

            var settingsStorageCollector = collector.OfClass(typeof(DataStorage));

            foreach (DataStorage ds in settingsStorageCollector)
            {
                // Elements without data for the schema give an entity that is not valid, so they
                // are skipped; the first match is returned.
                var entity = ds.GetEntity(GetOrCreateSchema());

                if (entity != null && (entity == null || entity.IsValid()) && entity.SchemaGUID.ToString().ToLower() == Schema_GUID.ToString().ToLower())
                {
                    return ds;
                }
            }

            return null;

        }

        /// <summary>
        /// Returns null only when no schema could be obtained; otherwise the lookup is left to
        /// DataStorageUtils.
        /// </summary>
        public static Entity GetSchemaEntity(Document doc)
        {
            var schema = GetOrCreateSchema();

            if (schema != null)
            {

                return DataStorageUtils.GetSchemaEntity(doc, schema);
            }

            return null;
        }

    }
}
