/*
 * Contract that holds key-value row filters, a second set of filters for the grid, and sort field
 * names.
 */
using GalleTor.ElementExtentions.StorageClasses;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
    public interface IBidBrowserSort
    {
        List<KeyValue> RowFilter { get; set; }
        List<KeyValue> RowFilterGrid { get; set; }
        List<string> Sort { get; set; }
    }
}
