using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using GalleTor.ElementUtils;
using GalleTor.Geometry;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Writes the elevation of hosted elements (hangers on a floor, a roof or a beam) above the level of their host
    /// into a parameter.
    /// </summary>
    public class CalculateElevationFromHostLevelCommand
    {
        public static ToolStripMenuItem GetToolStripItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "menuItemCalcElevationFromHostLevel";
            item.Text = Ac.Mui.Localization.GetString(item.Name, "Calculate Elevation From Host Level");
            return item;
        }

        /// <summary>
        /// The height of each element's location point above its host's level, into the element's length parameter
        /// of that name; the storage type is that of a length (Double), any other writes nothing. Elements without a
        /// host of their document, a host level, a location point or such a writable parameter are passed over.
        /// </summary>
        public static void CalculateElevation(List<Element> elements, string parameterName, StorageType storageType)
        {
            if (storageType != StorageType.Double)
            {
                return;
            }
            foreach (Element element in elements)
            {
                Element host = (element as FamilyInstance)?.Host;
                Level level = host == null ? null : LevelUtils.GetLevel(host);
                XYZ point = LocationUtils.GetLocationPointPoint(element);
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                if (level == null || point == null || parameter == null || parameter.IsReadOnly || parameter.StorageType != storageType
                    || !host.Document.Equals(element.Document))
                {
                    continue;
                }

                parameter.Set(point.Z - level.Elevation);
            }
        }
    }
}
