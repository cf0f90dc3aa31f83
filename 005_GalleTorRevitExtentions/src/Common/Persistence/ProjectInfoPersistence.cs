/*
 * Stores a small table of string records on a Revit document's project information element through
 * extensible storage. InitData or InitDataIfExists must run first: it records the schema details
 * and reads the single string field. That field is either deserialized as an XML DataSet or
 * replaced by an empty DataSet named Data, holding a Main table with Code and Value columns.
 * Callers edit the Main table in memory, finding rows by Code through GetDataView, and Serialize
 * writes the whole DataSet back as XML and regenerates the document. RefreshSerialization drops
 * the rows of deleted elements' unique ids and then serializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using ExtensibleStorageUtils = GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementUtils; 

namespace GalleTor.Revit.Extentions.Common.Persistence
{
    public class ProjectInfoPersistence
    {
        public static string Code_FieldName = "Code";
        public static string Value_FieldName = "Value";
        public static string Main_TableName = "Main";
        public static string DataSet_Name = "Data";

        protected Document _document;
        protected Element _schemaElement;
        protected Schema _schema;
        protected DataSet _dataSet;
        /// <summary>
        /// The Main table of _dataSet. It stays null if the stored data had no Main table or
        /// loading failed, in which case GetDataTableMain returns null and Serialize skips writing
        /// unless forced.
        /// </summary>
        protected DataTable _dataTable;

        protected String _schemaName;
        protected Guid _schemaGuid;
        protected String _schemaFieldName;
        protected String _schemaDocumentation;


        public void InitData(Document document, string schemaName, Guid schemaGuid, String schemaFieldName, String schemaDocumentation)
        {
            try
            {
                _schemaName = schemaName;
                _schemaGuid = schemaGuid;
                _schemaFieldName = schemaFieldName;
                _schemaDocumentation = schemaDocumentation;

                _document = document;
                // All data lives on the project information element, so each schema has one store
                // per document.
                _schemaElement = document.ProjectInformation;

                // Unlike InitDataIfExists, this registers the schema when it is missing, so a
                // project that never stored data still loads.
                _schema = ExtensibleStorageUtils.SchemaUtils.GetOrCreateSchema(schemaName, schemaGuid, schemaFieldName, schemaDocumentation);
                var data = ExtensibleStorageUtils.SchemaUtils.GetEntityValueString(_schema, _schemaElement, schemaFieldName); 

                // No stored text, including the empty string written by Serialize(true), starts a
                // fresh table; stored tables keep whatever columns they were saved with.
                if (string.IsNullOrEmpty(data))
                {
                    this._dataSet = new DataSet(DataSet_Name);
                    this._dataTable = new DataTable(Main_TableName);
                    this._dataTable.Columns.Add(Code_FieldName);
                    this._dataTable.Columns.Add(Value_FieldName);
                    this._dataSet.Tables.Add(this._dataTable);
                }
                else
                {
                    this._dataSet = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(data, typeof(DataSet)) as DataSet;
                    // If the XML has no Main table, _dataTable keeps its previous value, which is
                    // null on a new object.
                    if (_dataSet.Tables.Contains(Main_TableName))
                        this._dataTable = _dataSet.Tables[Main_TableName];
                }
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine("   Init(Document document, string schemaName, Guid schemaGuid, string schemaFieldName, string schemaDocumentation)  ", e);
            }
        }

        public void InitDataIfExists(Document document, string schemaName, Guid schemaGuid, String schemaFieldName, String schemaDocumentation)
        {
            try
            {
                _schemaName = schemaName;
                _schemaGuid = schemaGuid;
                _schemaFieldName = schemaFieldName;
                _schemaDocumentation = schemaDocumentation;

                _document = document;
                _schemaElement = document.ProjectInformation;

                // Schema.Lookup returns null when no schema with this GUID is registered; it does
                // not create one.
                _schema = Schema.Lookup(schemaGuid);
                var data = ExtensibleStorageUtils.SchemaUtils.GetEntityValueString(_schema, _schemaElement, schemaFieldName);
             
                if (string.IsNullOrEmpty(data))
                {
                    this._dataSet = new DataSet(DataSet_Name);
                    this._dataTable = new DataTable(Main_TableName);
                    this._dataTable.Columns.Add(Code_FieldName);
                    this._dataTable.Columns.Add(Value_FieldName);
                    this._dataSet.Tables.Add(this._dataTable);
                }
                else
                {
                    this._dataSet = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(data, typeof(DataSet)) as DataSet;
                    if (_dataSet.Tables.Contains(Main_TableName))
                        this._dataTable = _dataSet.Tables[Main_TableName];
                }
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine("   Init(Document document, string schemaName, Guid schemaGuid, string schemaFieldName, string schemaDocumentation)  ", e);
            }
        }

        protected DataView GetDataView(String CodeId)
        {
            try
            {
                // DataViewRowState.CurrentRows leaves out rows already marked deleted, so a uid
                // handled earlier in RefreshSerialization is not found again.
                DataView dataView = new DataView(_dataTable, DataSetUtilities.GetString4RowFilter(Code_FieldName, CodeId), "", DataViewRowState.CurrentRows);
                return dataView;
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetDataView(string CodeId)  ", e);
            }
            return null;
        }

        /// <summary>
        /// Writes the whole DataSet as one XML string into the schema field, replacing what was
        /// stored before.
        /// </summary>
        public void Serialize(bool forceNullSerialization=false)
        {
            try
            {
                if (_schema != null && _dataSet != null && _dataTable != null)
                {
                    var data = Serializer.SerializeXml(_dataSet);

                    ExtensibleStorageUtils.SchemaUtils.SetSchemaEntity(_schema, _schemaElement, _schemaFieldName, data);
                    DocumentRefreshUtils.RegenerateDocument(_document);
                }
                else if (forceNullSerialization) 
                {
                    // Reached only when the schema, data set or table is missing; writing an empty
                    // string makes the next InitData start with a fresh table.
                    ExtensibleStorageUtils.SchemaUtils.SetSchemaEntity(_schema, _schemaElement, _schemaFieldName,"" );
                    DocumentRefreshUtils.RegenerateDocument(_document);
                }
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" Serialize()  ", e);
            }
        }

        /// <summary>
        /// Returns the live Main table rather than a copy, so edits made to it reach the next
        /// Serialize.
        /// </summary>
        public DataTable GetDataTableMain()
        {
            try
            {
                return _dataTable;
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetDataTableMain()  ", e);
            }
            return null;
        }

        public void DeleteElement(Element radiator, ref List<string> deletedUids)
        {
            try
            {
                string id = radiator.UniqueId;
                DocumentUtils.DeleteElement(radiator);
         
                deletedUids.Add(id);
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
            }
        }

        public void RefreshSerialization(List<string> deletedUids)
        {
            try
            {
                foreach (var id in deletedUids)
                {
                    var view = GetDataView(id);
                    // Only a single matching row is removed; an id with no row or several rows
                    // leaves the table unchanged.
                    if (view.Count == 1)
                    { 
                        view[0].Delete();
                    }
                }
                // AcceptChanges commits the Delete marks before the table is written. Serialize
                // then writes the document even when no row matched.
                _dataTable.AcceptChanges();
                Serialize();
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", e);
            }
        }
    }
}
