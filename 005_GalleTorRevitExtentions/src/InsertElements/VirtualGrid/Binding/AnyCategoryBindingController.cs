/*
 * Declares an empty binding controller that has only a parameterless constructor. Unlike
 * DefaultBindingController it implements no interface, so creating one has no further effect.
 */
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.InsertElements.Grouping;

using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Revit.NetworkLicense;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas;
using GalleTor.Revit.Extentions.InsertElements;

using GalleTor.ElementExtentions;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;


namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding
{
    public class AnyCategoryBindingController
    {
        public AnyCategoryBindingController()
        {

        }
    }
}
