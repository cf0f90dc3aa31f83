/*
 * Holds a stored sort list and two key/value filter lists for XML serialization, and tests an
 * element against the RowFilter list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementExtentions.StorageClasses;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    // classes for serialization sort and filter 
    public class SortFilterSerialization2
    {
        public List<string> Sort;
        public List<KeyValue> RowFilter;
        public List<KeyValue> RowFilterGrid;

        public SortFilterSerialization2() { }


        /// <summary>
        /// Returns true only when, for every RowFilter entry, the element's value string for that
        /// key equals the entry's value exactly. An empty list passes every element, and a null
        /// list or any exception gives false after logging.
        /// </summary>
        public bool CheckElement(ElementInfoCS elementInfoA)
        {
            try
            {
                foreach (KeyValue kv in RowFilter)
                {
                    string s = elementInfoA.GetValueString(kv.Key, null);
                    if (s != kv.Value)
                        return false;
                }

                return true;
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  " , ex);
            }

            return false;
        }

    }
}
