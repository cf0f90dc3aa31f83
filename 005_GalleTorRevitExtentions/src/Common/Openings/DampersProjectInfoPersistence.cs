/*
 * Keeps fire-damper records in a table stored on the project information element. It reuses the
 * base class's load, edit and write cycle and adds a DamperInfo column that holds each record as
 * XML. Init loads the table and also gathers information about linked documents; InitIfExists does
 * this only when something is already stored. SetDamperInfo, GetDamperInfo and RemoveDamperInfo
 * work on the in-memory table only, so a caller has to call Serialize afterwards for a change to
 * reach the document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.Common.Persistence;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using ExtensibleStorageUtils = GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Rows are keyed by the Code column, which holds a damper's unique id string; Value is left
    /// empty and DamperInfo carries the serialized record.
    /// </summary>
    public class DampersProjectInfoPersistence : GalleTor.Revit.Extentions.Common.Persistence.ProjectInfoPersistence
    {

        /// <summary>
        /// Filled by Init from the link instances in the host document; it stays null on an object
        /// built by the failure path.
        /// </summary>
        public List<DocumentInfo> LinkedDocumentInformationData;

        public static string FireDamper_SchemaName = "CutOpeningFireDamperDataSchema";
        public static string FireDamper_FieldName = "CutOpeningFireDamperDataField";
        public static string FireDamper_Documentation = "Schema for inserted fire dampers and assotia";
        public static Guid FireDamper_Persistance_GUID = new Guid("E2D20935-D4C0-429F-BD52-5D73AA1EA4A9");
        /// <summary>
        /// Extra column on top of the base Code and Value columns; SetDamperInfo relies on it being
        /// third when it adds a row by position.
        /// </summary>
        private static string DamperInfo_FieldName = "DamperInfo";

        public static DampersProjectInfoPersistence Init(Document document, bool initNewOnFailure)
        {
            try
            {
                DampersProjectInfoPersistence damperLocationPersistence = new DampersProjectInfoPersistence();
                damperLocationPersistence.InitData(document, FireDamper_SchemaName, FireDamper_Persistance_GUID, FireDamper_FieldName, FireDamper_Documentation);

                // Fresh tables from the base class have only Code and Value, and stored ones may
                // too, so the column is added before any row is read or written.
                if (!damperLocationPersistence._dataTable.Columns.Contains(DamperInfo_FieldName))
                    damperLocationPersistence._dataTable.Columns.Add(DamperInfo_FieldName, typeof(string));
                

                var collector = new FilteredElementCollector(document);
                var linkedDocuments = collector.OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(Instance)).Cast<RevitLinkInstance>().ToList();

                damperLocationPersistence.LinkedDocumentInformationData = DocumentInfo.GetLinkedDocumentsInformation(document, DocumentUtils.GetLinkedDocumentsFromLinkElements(linkedDocuments, document));

                return damperLocationPersistence;
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
            }

            // Errors are logged, and the caller chooses between null and an empty object. The
            // empty object's table is null, so reads on it return nothing and SetDamperInfo
            // returns at once.
            if (initNewOnFailure)
                return new DampersProjectInfoPersistence();
            return null;
        }

        public static DampersProjectInfoPersistence InitIfExists(Document document)
        {
            try
            {
                var schema = ExtensibleStorageUtils.SchemaUtils.GetOrCreateSchema(FireDamper_SchemaName, FireDamper_Persistance_GUID, FireDamper_FieldName, FireDamper_Documentation);
                // The schema is created if needed, but data is loaded only when the project
                // information element already holds non-blank text in the field. A project with no
                // damper data therefore yields null rather than an empty store, and a failed load
                // also yields null because initNewOnFailure is false.
                if (schema != null && !string.IsNullOrWhiteSpace(ExtensibleStorageUtils.SchemaUtils.GetEntityValueString(schema, document.ProjectInformation, FireDamper_FieldName)))
                {
                    return Init(document, false);
                }
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
            }
               
            return null;

        }

        public void SetDamperInfo(string damperUID, DamperInfo damperInfo)
        {
            if (this._dataTable == null)
                return;
            // The view holds current rows whose Code equals damperUID; null means the view could
            // not be built.
            var view = this.GetDataView(damperUID);
            if (view == null)
                return;
            // Example: for a new uid the view is empty and a row {uid, "", xml} is appended; a
            // second call finds that one row and replaces only its DamperInfo cell. With two or
            // more rows for the same uid nothing is changed.
            if (view.Count == 0)
                _dataTable.Rows.Add(new object[] { damperUID, "",Serializer.SerializeXml(damperInfo)});
            else if (view.Count == 1)
                view[0][DamperInfo_FieldName] = Serializer.SerializeXml(damperInfo);
        }

        public DamperInfo GetDamperInfo(string damperUID)
        {
            DataTable dataTableMain = this.GetDataTableMain();
            if (dataTableMain == null)
                return null;
            foreach (DataRow row in dataTableMain.Rows)
            {
                if (row[Code_FieldName].ToString() == damperUID)
                {
                    DamperInfo damperInfo = null;
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                            damperInfo = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo)) as DamperInfo;
                    }
                    catch
                    { }
                    // Returns the first row whose Code matches, or null both when its cell is
                    // blank and when the XML cannot be read, because the deserialize error is
                    // swallowed.
                    return damperInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Looks a record up by its damperID rather than by the row key, so each row is
        /// deserialized in turn until one matches.
        /// </summary>
        public DamperInfo GetDamperInfo(int openingID)
        {
            DataTable dataTableMain = this.GetDataTableMain();
            if (dataTableMain != null)
            {
                try
                {
                    foreach (DataRow row in dataTableMain.Rows)
                    {
                        DamperInfo damperInfo = null;
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                                damperInfo = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo)) as DamperInfo;
                        }
                        catch
                        { }
                        // A record whose damperID is -1 never matches, so passing -1 always
                        // returns null.
                        if (damperInfo != null && damperInfo.damperID != -1 && damperInfo.damperID == openingID)
                        {
                            return damperInfo;
                        }
                    }
                }
                catch
                { }
            }
            return null;
        }

        /// <summary>
        /// Always returns a list, empty when there is no table; rows with blank or unreadable
        /// DamperInfo are skipped.
        /// </summary>
        public List<DamperInfo> GetAllDamperInfo()
        {
            DataTable dataTableMain = this.GetDataTableMain();
            List<DamperInfo> result = new List<DamperInfo>();
            if (dataTableMain != null)
            {
                try
                {
                    foreach (DataRow row in dataTableMain.Rows)
                    {
                        DamperInfo damperInfo = null;
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                                damperInfo = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo)) as DamperInfo;
                        }
                        catch
                        { }
                        if (damperInfo != null)
                        {
                            result.Add(damperInfo);
                        }
                    }
                }
                catch
                { }
            }
          
            return result;
        }

        public void DeleteElement(Element damper, ref List<string> deletedUids)
        {
            try
            {
                // UniqueId is read before deletion because the element can no longer be queried
                // once it is removed. The id is recorded only when the delete call returns without
                // throwing, for a later RefreshSerialization.
                string id = damper.UniqueId;
                GalleTor.ElementUtils.DocumentUtils.DeleteElement(damper);
                deletedUids.Add(id);
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
            }
        }

        /// <summary>
        /// Removes the row outright instead of marking it deleted; an error on a row, including a
        /// null damperInfo, is swallowed and the scan moves on.
        /// </summary>
        public void RemoveDamperInfo(DamperInfo damperInfo)
        {
            DataTable dataTableMain = this.GetDataTableMain();
            if (dataTableMain != null)
                foreach (DataRow row in dataTableMain.Rows)
                {

                    try
                    {
                        if (row[Code_FieldName].ToString() == damperInfo.damperUID)
                        {
                            dataTableMain.Rows.Remove(row);
                            // Returning right after Remove is required, because continuing the
                            // foreach over a Rows collection that has just changed would throw. As
                            // a result, only the first matching row is removed.
                            return;
                        }
                    }
                    catch
                    { }

                }
        }
    }
}
