using System;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// What a schedule keeps of the grid configuration it was made from: the configuration's UID, by which the
    /// schedule is found again.
    /// </summary>
    [Serializable]
    public class ScheduleInfo
    {
        public string ConfigurationUID { get; set; }

        public ScheduleInfo()
        {
        }

        public ScheduleInfo(string configurationUid)
        {
            ConfigurationUID = configurationUid;
        }

        /// <summary>Stores this info on the schedule; needs an open transaction.</summary>
        public void PersistOn(ViewSchedule schedule)
        {
            ScheduleInfoDataPersistance.SetScheduleInfo(schedule, this);
        }
    }
}
