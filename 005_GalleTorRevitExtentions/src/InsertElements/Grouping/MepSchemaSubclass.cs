/*
 * Stores a pair of x and y indices, a lock flag, a VirtualGridInfo, a LockedGroupExtendInfo and a
 * public GroupToGroupBinding field. It has no behaviour beyond getting and setting these values;
 * the properties read and write the backing fields directly with no checks.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;

using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;


using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Utilities;

using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding;



using Autodesk.Revit.DB.ExtensibleStorage;
using GalleTor.Revit.UnitUtilities;

namespace GalleTor.Revit.Extentions.InsertElements.Grouping
{
    public class MepSchemaSubclass
    {
        /// <summary>
        /// -1 marks an index that has not been assigned; the parameterless constructor leaves both
        /// indices at -1.
        /// </summary>
        int _xIndex = -1;
        int _yIndex = -1;


        bool _locked = false;

        /// <summary>
        /// Exposed as a bare field with no property, and neither constructor sets it, so it stays
        /// null until assigned directly.
        /// </summary>
        public GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding.GroupToGroupBinding binding;

        GalleTor.Revit.Extentions.InsertElements.VirtualGrid.VirtualGridInfo _gridInfo;
        GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas.LockedGroupExtendInfo _extendInfo;

        public GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas.LockedGroupExtendInfo ExtendInfo
        {
            get { return _extendInfo; }
            set { _extendInfo = value; }
        }
        public GalleTor.Revit.Extentions.InsertElements.VirtualGrid.VirtualGridInfo GridInfo
        {
            get { return _gridInfo; }
            set { _gridInfo = value; }
        }


        public int XIndex
        {
            get { return _xIndex; }
            set { _xIndex = value; }
        }
        public int YIndex
        {
            get { return _yIndex; }
            set { _yIndex = value; }
        }
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }
        /// <summary>
        /// Leaves the defaults: both indices -1, unlocked, and grid and extend info null.
        /// </summary>
        public MepSchemaSubclass() { }

        /// <summary>
        /// The indices are stored exactly as given with no range check. The optional arguments
        /// default to unlocked with no grid or extend info.
        /// </summary>
        public MepSchemaSubclass(int x, int y, bool locked = false, GalleTor.Revit.Extentions.InsertElements.VirtualGrid.VirtualGridInfo gridInfo = null, GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas.LockedGroupExtendInfo extendInfo = null)
        {

            _xIndex = x;
            _yIndex = y;

            _locked = locked;
            _gridInfo = gridInfo;
            _extendInfo = extendInfo;
        }

    }
}
