using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common.Persistence;

namespace GalleTor.Revit.Extentions.Calculate.Heating
{
    /// <summary>
    /// The radiators inserted under windows, kept on the project information: a row per radiator, Code its
    /// UniqueId, Value the window's UniqueId, LinkInstance the UniqueId of the link the window is in (empty for the
    /// project's own windows).
    /// </summary>
    public class InsertedRadiatorDataPersistence : ProjectInfoPersistence
    {
        public List<DocumentInfo> LinkedDocumentInformationData;

        public static string InsertedRadiator_SchemaName = "InsertedRadiatorDataSchema";
        public static string InsertedRadiator_FieldName = "InsertedRadiatorDataField";
        public static string InsertedRadiator_Documentation = "Schema for radiators inserted under windows";
        public static Guid InsertedRadiator_Persistance_GUID = new Guid("6C1D2E7A-58B4-4F0E-9C3A-2B7E5D41A960");
        public static string LinkInstance_FieldName = "LinkInstance";

        /// <summary>
        /// Reads the stored rows (none at first); on failure an empty, uninitialised instance or null, depending on
        /// initNewOnFailure.
        /// </summary>
        public static InsertedRadiatorDataPersistence Init(Document document, List<DocumentInfo> linkedDocuments, bool initNewOnFailure)
        {
            try
            {
                InsertedRadiatorDataPersistence persistence = new InsertedRadiatorDataPersistence();
                persistence.InitData(document, InsertedRadiator_SchemaName, InsertedRadiator_Persistance_GUID, InsertedRadiator_FieldName, InsertedRadiator_Documentation);
                if (!persistence._dataTable.Columns.Contains(LinkInstance_FieldName))
                    persistence._dataTable.Columns.Add(LinkInstance_FieldName, typeof(string));
                persistence.LinkedDocumentInformationData = linkedDocuments;
                return persistence;
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" InsertedRadiatorDataPersistence.Init  ", e);
            }

            if (initNewOnFailure)
                return new InsertedRadiatorDataPersistence();
            return null;
        }

        /// <summary>The UniqueId of the radiator inserted earlier under the window that is still in the project; null when none is.</summary>
        public string GetRadiatorUid(Element window, DocumentInfo linkedDocument)
        {
            if (_dataTable == null)
                return null;
            string link = LinkUid(linkedDocument);
            return _dataTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r[Value_FieldName]) == window.UniqueId && Convert.ToString(r[LinkInstance_FieldName]) == link)
                .Select(r => Convert.ToString(r[Code_FieldName]))
                .FirstOrDefault(uid => _document.GetElement(uid) != null);
        }

        /// <summary>Records the radiator inserted under the window; a row kept for the radiator before is replaced.</summary>
        public void AddRadiator(FamilyInstance radiator, Element window, DocumentInfo linkedDocument)
        {
            if (_dataTable == null)
                return;
            foreach (DataRow row in _dataTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r[Code_FieldName]) == radiator.UniqueId).ToList())
                row.Delete();
            _dataTable.Rows.Add(radiator.UniqueId, window.UniqueId, LinkUid(linkedDocument));
            _dataTable.AcceptChanges();
        }

        static string LinkUid(DocumentInfo linkedDocument)
        {
            return linkedDocument?.instance?.UniqueId ?? "";
        }
    }
}
