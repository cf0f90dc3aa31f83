/*
 * Looks up a text description for a Revit display unit type, preferring an entry from a list of
 * DUT pairs over the type-catalog helper's text. CreateDefaultMap fills that list by asking the
 * same helper about every value of the enum.
 */
using System;
using System.Collections.Generic;

namespace GalleTor.ElementUtils
{
    public class DisplayUnitTypeDescriptionMap
    {
        public List<DUT> MapingInfo { get; set; }

        #region          Constructors
        public DisplayUnitTypeDescriptionMap()
        {
        }
        public DisplayUnitTypeDescriptionMap(List<DUT> mapValues)
        {
            MapingInfo = mapValues;
        }
        #endregion
        public string GetDescription(Autodesk.Revit.DB.DisplayUnitType dut)
        {
            string desc = HelpUtilsForTypeCatalog.GetDisplayUnitTypeDescForTypeCatalog(dut);
            // A null or empty list keeps the helper's text; when several entries share one unit
            // type, Find returns the first.
            if (!GalleTor.Utilities.CollectionUtils.IsNullOrEmptyIList(MapingInfo))
            {
                var map = MapingInfo.Find(x => x.Dut == dut);
                if (map != null)
                    desc = map.Desc;
            }
            return desc;
        }
        public static DisplayUnitTypeDescriptionMap CreateDefaultMap()
        {
            DisplayUnitTypeDescriptionMap map = null;
            List<DUT> values = new List<DUT>();
            string helpInfo;
            foreach (object dut in Enum.GetValues(typeof(Autodesk.Revit.DB.DisplayUnitType)))
            {
                // Values the helper throws on are skipped, as are those with blank text, so the
                // map holds only usable descriptions.
                try
                {
                    if (dut != null)
                    {

                        helpInfo = HelpUtilsForTypeCatalog.GetDisplayUnitTypeDescForTypeCatalog((Autodesk.Revit.DB.DisplayUnitType)dut);
                        if (!String.IsNullOrWhiteSpace(helpInfo))
                        {
                            values.Add(new DUT(helpInfo, (Autodesk.Revit.DB.DisplayUnitType)dut));
                        }
                    }
                }
                catch { }
            }
            // Returns null, not an empty map, when no value produced a description.
            if (!GalleTor.Utilities.CollectionUtils.IsNullOrEmptyIList(values))
            {
                map = new DisplayUnitTypeDescriptionMap(values);
            } return map;
        }

    }
}
