/*
 * Stores a MappingInfo as XML in one row of the data table kept by ProjectInfoPersistence, with
 * CodeID as the row key. InitPersistance creates an instance and hands the schema and field names
 * to InitData. InitIfExists does the same only when the project information already holds a
 * non-blank value in the named field. SetOpeningInfo adds or overwrites the row, and
 * GetMappingInfo reads it back and deserializes it.
 */
using System;
using GalleTor.Revit.Extentions.Common.Persistence;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using GalleTor.Utilities.SerializationUtils;
using System.Data;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.MappingUtilities.Persistance
{
    public class MappingProjectInfoPersistance : ProjectInfoPersistence
    {
        #region ==== consts ====
        public string Mapping_SchemaName = "CutOpeningMappingDataSchema";
        public string Mapping_FieldName = "CutOpeningMappingDataField";
        public string Mapping_Documentation = "Schema for CutOpening element types mapping";
        public Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");
        /// <summary>
        /// SetOpeningInfo and GetMappingInfo both find the row by this key, so changing it detaches
        /// any mapping already stored.
        /// </summary>
        public string CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";
        #endregion

        #region ==== Methods Static ====
        public static MappingProjectInfoPersistance InitPersistance(Document document,
        string Mapping_SchemaName,
        string Mapping_FieldName,
        string Mapping_Documentation,
        Guid Mapping_Persistance_GUID)
        {
            try
            {
                MappingProjectInfoPersistance persistance = new MappingProjectInfoPersistance();
                // InitData takes the GUID before the field name and documentation, unlike this
                // method's parameter order.
                persistance.InitData(document, Mapping_SchemaName, Mapping_Persistance_GUID, Mapping_FieldName, Mapping_Documentation);
                return persistance;
            }
            catch
            { }
            return null;
        }

        public static MappingProjectInfoPersistance InitIfExists(Document document,
            string Mapping_SchemaName,
            string Mapping_FieldName,
            string Mapping_Documentation,
            Guid Mapping_Persistance_GUID)
        {
            try
            {
                // The schema is created here if it is missing, but an instance comes back only
                // when stored text already exists. Otherwise the result is null.
                var schema = SchemaUtils.GetOrCreateSchema(
                                        Mapping_SchemaName,
                                        Mapping_Persistance_GUID,
                                        Mapping_FieldName,
                                        Mapping_Documentation);

                if (schema != null)
                {
                    var formState = SchemaUtils
                        .GetEntityValueString(schema, document.ProjectInformation, Mapping_FieldName);

                    if (!string.IsNullOrWhiteSpace(formState))
                    {
                        return MappingProjectInfoPersistance.InitPersistance(document,
                                Mapping_SchemaName,
                                Mapping_FieldName,
                                Mapping_Documentation,
                                Mapping_Persistance_GUID);

                    }
                }
            }
            catch (Exception exc)
            {
                DebugUtils.WriteLine(" aaaa  ", exc);
            }
            return null;
        }
        #endregion
        public void SetOpeningInfo(MappingInfo mappingInfo)
        {
            // Returns without writing when the base table is not loaded or no view is available
            // for CodeID.
            if (_dataTable == null)
                return;

            DataView dv = GetDataView(CodeID);
            if (dv == null)
                return;

            // With no row yet, a row of code and serialized XML is added, so the table's first two
            // columns must be code then value.
            if (dv.Count == 0)
            {
                _dataTable.Rows.Add(new object[] { CodeID, GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(mappingInfo) });
                return;
            }

            // Exactly one row is overwritten in place. With more than one row carrying CodeID,
            // nothing is written.
            if (dv.Count == 1)
            {
                dv[0][Value_FieldName] = GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(mappingInfo);
            }

        }

        public MappingInfo GetMappingInfo()
        {
            DataTable dataTable = GetDataTableMain();

            foreach (DataRow row in dataTable.Rows)
            {
                // Only the first row with CodeID is used. A blank value or failed deserialization
                // returns null without looking at later rows.
                if (row[Code_FieldName].ToString() == CodeID)
                {
                    MappingInfo mappingInfo = null;

                    try
                    {
                        if (!string.IsNullOrWhiteSpace(row[Value_FieldName].ToString()))
                        {
                            mappingInfo =
                                    GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(row[Value_FieldName].ToString(), typeof(MappingInfo)) as MappingInfo;
                        }
                    }
                    catch
                    { }

                    return mappingInfo;
                }
            }
            return null;
        }
    }
}
