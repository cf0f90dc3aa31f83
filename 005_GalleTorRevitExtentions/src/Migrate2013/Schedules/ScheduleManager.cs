/*
 * Builds or rebuilds a Revit schedule from a grid configuration. Both CreateShedule and
 * UpdateSchedule end in SetFieldsAndFilters. That method empties the definition and adds a field
 * for each requested parameter the category can schedule. It then adds an Equal filter for each
 * element and parameter pair, using that element's current value. Fields are looked up before they
 * are added, so a parameter found in both lists gets one column. New names are made unique against
 * every schedule in the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils.StorageClasses;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// Makes a grid configuration's schedule: a column for each of the parameters, in their order, and a filter
    /// for each parameter of the selected tree node, equal to the value its element has, so that the schedule
    /// lists what the node shows.
    /// </summary>
    public class ScheduleManager
    {
        /// <summary>
        /// The new schedule, named after the configuration (numbered when that name is taken); null when it can't
        /// be made. A modeless grid has no transaction open, so the schedule is made in one of its own.
        /// </summary>
        public ViewSchedule CreateShedule(Document document, ElementId categoryId, List<ElementId> parameterIds,
            List<ElementAndParameter> elementAndParameters, string scheduleName, bool isModeless)
        {
            // Stays null when the caller's transaction is used, and the null-conditional calls
            // below rely on that.
            Transaction transaction = null;
            try
            {
                if (isModeless)
                {
                    transaction = new Transaction(document, Localization.GetString("menuItemCreateUpdateSchedule"));
                    transaction.Start();
                }
                // Any exception from here on is logged and gives a null result.
                ViewSchedule schedule = ViewSchedule.CreateSchedule(document, categoryId);
                if (!string.IsNullOrWhiteSpace(scheduleName))
                {
                    schedule.Name = GetFreeScheduleName(document, scheduleName);
                }
                SetFieldsAndFilters(schedule.Definition, parameterIds, elementAndParameters);
                // Commits only a transaction opened by this method.
                transaction?.Commit();
                return schedule;
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" CreateShedule ", e);
                // Rolls back only a transaction this method started that is still open; with the
                // caller's transaction, the partial changes are left to the caller.
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the schedule's columns and filters anew, and its name when one is given; needs an open transaction.
        /// False when the schedule lists another category.
        /// </summary>
        public bool UpdateSchedule(Document document, ElementId categoryId, List<ElementId> parameterIds,
            List<ElementAndParameter> elementAndParameters, ViewSchedule schedule, string scheduleName)
        {
            // A null schedule or a category mismatch leaves the schedule unchanged.
            if (schedule == null || schedule.Definition.CategoryId != categoryId)
            {
                return false;
            }
            // The name changes only when it differs, so keeping the current name doesn't turn it
            // into a numbered copy of itself.
            if (!string.IsNullOrWhiteSpace(scheduleName) && schedule.Name != scheduleName)
            {
                schedule.Name = GetFreeScheduleName(document, scheduleName);
            }
            SetFieldsAndFilters(schedule.Definition, parameterIds, elementAndParameters);
            return true;
        }

        private static string GetFreeScheduleName(Document document, string name)
        {
            // Gathers the names of every schedule in the document, including the one being
            // renamed.
            List<string> names = new FilteredElementCollector(document).OfClass(typeof(ViewSchedule)).Select(s => s.Name).ToList();
            string free = name;
            // Appends " 1", " 2" and so on until the name is unused: with "Doors" and "Doors 1"
            // taken, the result is "Doors 2".
            for (int i = 1; names.Contains(free); i++)
            {
                free = name + " " + i;
            }
            return free;
        }

        // Parameters a schedule can't show are passed over; so are filters on the parameters a schedule can't filter by.
        private static void SetFieldsAndFilters(ScheduleDefinition definition, List<ElementId> parameterIds, List<ElementAndParameter> elementAndParameters)
        {
            // Starts from an empty definition, so repeated updates don't pile up columns or
            // filters.
            definition.ClearFilters();
            foreach (ScheduleFieldId fieldId in definition.GetFieldOrder())
            {
                definition.RemoveField(fieldId);
            }

            // Fetched once and reused for every field lookup below.
            IList<SchedulableField> schedulableFields = definition.GetSchedulableFields();
            // A null list counts as empty, and the columns follow the order of parameterIds.
            foreach (ElementId parameterId in parameterIds ?? new List<ElementId>())
            {
                GetOrAddField(definition, schedulableFields, parameterId);
            }

            foreach (ElementAndParameter elementAndParameter in elementAndParameters ?? new List<ElementAndParameter>())
            {
                // Pairs without an element, and parameters listed in ScheduleNoFiltersparameters,
                // get no filter.
                if (elementAndParameter.Element == null || GlobalConstantsBid.ScheduleNoFiltersparameters.Contains(elementAndParameter.ParameterId.IntegerValue))
                {
                    continue;
                }
                Parameter parameter = GetParameter(elementAndParameter.Element, elementAndParameter.ParameterId);
                if (parameter == null)
                {
                    continue;
                }
                // Records whether the parameter was already a column before GetOrAddField can add
                // it just to carry the filter.
                bool shown = FindField(definition, elementAndParameter.ParameterId) != null;
                ScheduleField field = GetOrAddField(definition, schedulableFields, elementAndParameter.ParameterId);
                ScheduleFilter filter = field == null ? null : CreateEqualFilter(field.FieldId, parameter);
                if (filter != null)
                {
                    // A column added only for the filter is hidden when the pair asks for it; a
                    // requested column stays visible.
                    if (!shown && elementAndParameter.IsHiddenField)
                    {
                        field.IsHidden = true;
                    }
                    definition.AddFilter(filter);
                }
            }
        }

        /// <summary>
        /// Scans by index and returns the first field with the parameter id, or null.
        /// </summary>
        private static ScheduleField FindField(ScheduleDefinition definition, ElementId parameterId)
        {
            for (int i = 0; i < definition.GetFieldCount(); i++)
            {
                if (definition.GetField(i).ParameterId == parameterId)
                {
                    return definition.GetField(i);
                }
            }
            return null;
        }

        private static ScheduleField GetOrAddField(ScheduleDefinition definition, IList<SchedulableField> schedulableFields, ElementId parameterId)
        {
            ScheduleField field = FindField(definition, parameterId);
            if (field == null)
            {
                // Stays null when the category can't schedule the parameter, and the caller then
                // adds no filter.
                SchedulableField schedulableField = schedulableFields.FirstOrDefault(f => f.ParameterId == parameterId);
                if (schedulableField != null)
                {
                    field = definition.AddField(schedulableField);
                }
            }
            return field;
        }

        // The element's parameter of the id, else its type's.
        private static Parameter GetParameter(Element element, ElementId parameterId)
        {
            // An element with no type gives an invalid type id, so GetElement returns null and the
            // loop skips it.
            Element type = element.Document.GetElement(element.GetTypeId());
            // The instance is searched before its type, so an instance parameter wins over a type
            // parameter with the same id.
            foreach (Element owner in new[] { element, type })
            {
                if (owner == null)
                {
                    continue;
                }
                foreach (Parameter parameter in owner.Parameters)
                {
                    if (parameter.Id == parameterId)
                    {
                        return parameter;
                    }
                }
            }
            return null;
        }

        private static ScheduleFilter CreateEqualFilter(ScheduleFieldId fieldId, Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    // A null string is passed as an empty string.
                    return new ScheduleFilter(fieldId, ScheduleFilterType.Equal, parameter.AsString() ?? "");
                case StorageType.Double:
                    return new ScheduleFilter(fieldId, ScheduleFilterType.Equal, parameter.AsDouble());
                case StorageType.Integer:
                    return new ScheduleFilter(fieldId, ScheduleFilterType.Equal, parameter.AsInteger());
                case StorageType.ElementId:
                    return new ScheduleFilter(fieldId, ScheduleFilterType.Equal, parameter.AsElementId());
                // Storage types with no value give no filter, and the pair is skipped.
                default:
                    return null;
            }
        }
    }
}
