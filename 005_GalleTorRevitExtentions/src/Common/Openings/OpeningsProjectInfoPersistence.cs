using System;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// The openings' data of a project, kept as Code/Value rows in extensible storage on its project information
    /// (as the dampers' DampersProjectInfoPersistence).
    /// </summary>
    public class OpeningsProjectInfoPersistence : GalleTor.Revit.Extentions.Common.Persistence.ProjectInfoPersistence
    {
        public static string Openings_SchemaName = "CutOpeningOpeningsDataSchema";
        public static string Openings_FieldName = "CutOpeningOpeningsDataField";
        public static string Openings_Documentation = "Schema for inserted openings";
        public static Guid Openings_Persistance_GUID = new Guid("DDD9E1D1-BE7B-4AD8-A5F6-FB16384BBD9C");

        /// <summary>The stored data of the document; on failure an empty instance, or null unless initNewOnFailure.</summary>
        public static OpeningsProjectInfoPersistence Init(Document document, bool initNewOnFailure)
        {
            try
            {
                OpeningsProjectInfoPersistence persistence = new OpeningsProjectInfoPersistence();
                persistence.InitData(document, Openings_SchemaName, Openings_Persistance_GUID, Openings_FieldName, Openings_Documentation);
                if (persistence._dataTable != null)
                    return persistence;
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" OpeningsProjectInfoPersistence.Init(Document document, bool initNewOnFailure) ", e);
            }
            return initNewOnFailure ? new OpeningsProjectInfoPersistence() : null;
        }
    }
}
