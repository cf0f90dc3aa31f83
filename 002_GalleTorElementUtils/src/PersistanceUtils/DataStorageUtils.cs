/*
 * Finds, reads and removes extensible-storage data kept on DataStorage elements for a given
 * schema. Every method scans all DataStorage elements in the document with a class filter and asks
 * each one for its entity under the schema. The read methods return the first match, all matches,
 * or the element that owns the match. The two delete methods remove either the entities alone or
 * the whole elements. The delete methods change the document, so Revit needs an open transaction
 * around them.
 */
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections.Generic;

namespace GalleTor.ElementUtils.PersistanceUtils
{
    public class DataStorageUtils
    {
        /// <summary>
        /// Get the relevant Entity in the Document
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="schema">Entity schema</param>
        /// <returns></returns>
        public static Entity GetSchemaEntity(Document doc, Schema schema)
        {
            // The scan follows whatever order the collector yields. If several DataStorage
            // elements match, the one returned is simply the first the collector reaches.
            FilteredElementCollector catCol = new FilteredElementCollector(doc);
            catCol = catCol.OfClass(typeof(DataStorage));

            foreach (DataStorage ds in catCol)
            {
                Entity ent = ds.GetEntity(schema);
                if (ent != null)
                {
                    if (ent == null || ent.IsValid())
                    {
                        return ent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the relevant Entities in the Document
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="schema">Entity schema</param>
        /// <returns></returns>
        public static List<Entity> GetSchemaEntities(Document doc, Schema schema)
        {
            // The list starts empty and comes back empty when no DataStorage holds a valid entity
            // for the schema, so callers can iterate over it without a null check.
            List<Entity> ents = new List<Entity> ();
            FilteredElementCollector catCol = new FilteredElementCollector(doc);
            catCol = catCol.OfClass(typeof(DataStorage)) ;

            foreach (DataStorage ds in catCol)
            {
                Entity ent = ds.GetEntity(schema);
                if (ent != null)
                {
                    if (ent == null || ent.IsValid())
                        ents.Add(ent);
                }
            }
            return ents;
        }

        /// <summary>
        /// Get the DataStorage holding the relevant Entity in the Document
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="schema">Entity schema</param>
        /// <returns></returns>
        public static DataStorage GetDataStorage(Document doc, Schema schema)
        {
            FilteredElementCollector catCol = new FilteredElementCollector(doc);
            catCol = catCol.OfClass(typeof(DataStorage));

            foreach (DataStorage ds in catCol)
            {
                Entity ent = ds.GetEntity(schema);
                // This returns the element rather than its entity, so callers can edit or delete
                // the storage element itself.
                if (ent != null && ent.IsValid())
                {
                    return ds;
                }
            }
            return null;
        }

        /// <summary>
        /// Delete the relevant Entity in the Document
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="schema">Entity schema</param>
        /// <returns></returns>
        public static Entity DeleteSchemaEntity(Document doc, Schema schema)
        {
            // Only the entities are removed; the DataStorage elements stay in the document. The
            // returned value is null on every path, so the removal is the only result.
            FilteredElementCollector catCol = new FilteredElementCollector(doc);
            catCol = catCol.OfClass(typeof(DataStorage));

            foreach (DataStorage ds in catCol)
            {
                Entity ent = ds.GetEntity(schema);
                if (ent != null)
                {
                    if (ent == null || ent.IsValid())
                    {
                        ds.DeleteEntity(schema);
                    }
                }
            }
            return null;
        }

        public static void DeleteDataStorageElementsForSchema(Document doc, Schema schema)
        {
            try
            {
                FilteredElementCollector catCol = new FilteredElementCollector(doc);
                catCol = catCol.OfClass(typeof(DataStorage));
                // UniqueIds are gathered first and deleted in one call after the scan, so the
                // document stays unchanged while the collector is still being walked.
                List<string> uniqueIdentifiers = new List<string>();
                foreach (DataStorage ds in catCol)
                {
                    // A failure while reading one element is swallowed, so the rest of the scan
                    // still runs.
                    try
                    {
                        Entity ent = ds.GetEntity(schema);
                        if (ent != null && ent.IsValid())
                        {
                            uniqueIdentifiers.Add(ds.UniqueId);
                        }
                    }
                    catch
                    { 
                    }
                }
                // The delete call is skipped when nothing matched. The outer catch hides any
                // failure, so callers get no sign that deletion did not happen.
                if (!CollectionUtils.IsNullOrEmptyIList(uniqueIdentifiers))
                {
                    DocumentUtils.DeleteElements(doc, uniqueIdentifiers);
                }
            }
            catch
            {
            }
        }
    }
}
