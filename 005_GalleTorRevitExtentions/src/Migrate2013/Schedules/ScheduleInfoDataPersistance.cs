using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// Keeps a schedule's ScheduleInfo as XML text in extensible storage on the schedule.
    /// </summary>
    public static class ScheduleInfoDataPersistance
    {
        private const string SchemaName = "GalleTorScheduleInfo";
        private const string FieldName = "ScheduleInfo";
        private static readonly Guid SchemaGuid = new Guid("900b4e23-7115-49ca-a3a8-7b1370e3084f");

        private static Schema GetSchema()
        {
            return SchemaUtils.GetOrCreateSchema(SchemaName, SchemaGuid, FieldName, "The BID grid configuration a schedule was made from.");
        }

        /// <summary>Needs an open transaction.</summary>
        public static void SetScheduleInfo(ViewSchedule schedule, ScheduleInfo scheduleInfo)
        {
            SchemaUtils.SetSchemaEntity(GetSchema(), schedule, FieldName, Serializer.SerializeXml(scheduleInfo));
        }

        /// <summary>Null when the schedule holds none.</summary>
        public static ScheduleInfo GetScheduleInfo(ViewSchedule schedule)
        {
            string xml = SchemaUtils.GetEntityValueString(GetSchema(), schedule, FieldName);
            return string.IsNullOrEmpty(xml) ? null : GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(xml, typeof(ScheduleInfo)) as ScheduleInfo;
        }

        /// <summary>The schedule that holds the configuration's UID; null for an empty UID or when none does.</summary>
        public static ViewSchedule GetScheduleByExtendedDataScheduleInfo(Document document, string configurationUid)
        {
            if (document == null || string.IsNullOrWhiteSpace(configurationUid))
            {
                return null;
            }
            return new FilteredElementCollector(document).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>()
                .FirstOrDefault(schedule => GetScheduleInfo(schedule)?.ConfigurationUID == configurationUid);
        }
    }
}
