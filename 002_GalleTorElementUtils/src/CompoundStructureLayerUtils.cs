/*
 * Reads the thickness of Revit host elements and their types, and the compound structure layers
 * behind it. Floors, ceilings and roofs are measured by summing the widths of their type's layers,
 * while walls use their Width property. The methods swallow exceptions and fall back to null or 0.
 * Callers therefore cannot tell a failure from a layerless or zero-thickness element.
 */
using GalleTor.DebugUtilities;
using GalleTor.Geometry;

using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public class CompoundStructureLayerUtils
    {
        #region TYPE public
        public static CompoundStructure GetCompoundStructure(HostObjAttributes elementType)
        {
            try
            {
                if(elementType != null)
                {
                    return elementType.GetCompoundStructure();
                }
            }
            catch (Exception e)

            {
                // The failure is written to the debug log before falling through to the null
                // return.
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        public static List<CompoundStructureLayer> GetCompoundStructureLayers(HostObjAttributes elementType)
        {
            try
            {
                if (elementType != null)
                {
                    CompoundStructure cs=elementType.GetCompoundStructure();
                    // A type without a compound structure, or a null type, gives null rather than
                    // an empty list. GetThicknessFromLayers relies on its catch to turn that null
                    // into 0.
                    if(cs!=null)
                    return cs.GetLayers().ToList();
                }
            }
            catch (Exception e)
           
            {
                DebugUtils.WriteLine(" aaaa  ", e);
            }

            return null;
        }

        public static double GetThicknessFromLayers(Floor floor)
        {
            try
            {
                // FloorType is a HostObjAttributes, so this call resolves to the layer-summing
                // overload. A null floor throws here and yields 0.
                return GetThicknessFromLayers(floor.FloorType);
            }
            catch
            {

            }

            return 0;
        }

        public static double GetThicknessFromLayers(Ceiling ceiling)
        {
            try
            {
                // The ceiling's type comes from GetHostObjectType. A type that is not
                // HostObjAttributes arrives as null and sums to 0.
                return GetThicknessFromLayers(GetHostObjectType(ceiling));
            }
            catch
            {

            }

            return 0;
        }


        public static double GetThicknessFromLayers(Wall wall)
        {
            try
            {
                // Walls skip the layer sum and use the instance Width instead.
                return wall.Width;
            }
            catch
            {

            }

            return 0;
        }

       

        public static double GetThickness(HostObjAttributes hostType)
        {
            try
            {
                // Floor, roof and ceiling types are measured by their layers; any other type is
                // cast to WallType.
                if (hostType is FloorType || hostType is Autodesk.Revit.DB.RoofType || hostType is CeilingType)
                {
                   return GetThicknessFromLayers(hostType as HostObjAttributes);
                }
                else
                {
                    // A type that is not a WallType becomes null here, so reading Width throws and
                    // the method returns 0.
                    return (hostType as WallType).Width;
                }
                
            }
            catch
            {

            }

            return 0;
        }

        public static double GetThicknessFromLayerss(HostObject host)
        {
            try
            {
                // Dispatch is by instance class. RoofBase reads its RoofType's layers directly.
                // Any other host goes to the Wall overload, where a failed cast gives 0.
                if (host is Floor)
                {
                    return GetThicknessFromLayers(host as Floor);
                }
                else if (host is Ceiling)
                {
                    return GetThicknessFromLayers(host as Ceiling);
                }
                else if (host is RoofBase)
                {
                    return GetThicknessFromLayers(((host as RoofBase).RoofType) as HostObjAttributes);
                }
                else
                {
                    return GetThicknessFromLayers(host as Wall);
                }
               
            }
            catch
            {

            }
            return 0;
        }

        #endregion

        #region UTILITY
        /// <summary>
        /// Important........
        /// CompoundStructureLayer does not have a ref to its parent
        /// so always call from parent like this
        /// layer.GetCompoundStructure() gives null reference error
        ///
        /// floor.FloorType.Layers[0].GetCompoundStructure();
        ///
        /// for Legacy Revit project data
        /// Starting with Revit 2020, the Thickness property has been decommissioned 
        /// and replaced by the Width property => width in feet
        /// </summary>
        public static double GetThicknessFromLayers(HostObjAttributes element)
        {
            double w = 0;
            try
            {
                if (element != null)
                {
                    // When GetCompoundStructureLayers returns null, the foreach throws and the
                    // catch leaves w at 0. Example: layers of 0.05, 0.5 and 0.05 feet sum to 0.6.
                    foreach (CompoundStructureLayer csl in GetCompoundStructureLayers(element))
                    {
                        w += csl.Width;
                    }
                }
              
            }
            catch
            {

            }
            return w;
        }



        #endregion


        #region GEOEMTRY

        public static HostObjAttributes GetHostObjectType(HostObject host)
        {
            // The type lookup is passed a null second argument. The as-cast turns any type that is
            // not HostObjAttributes into null.
            return ElementInfoUtils.GetObjectTypeAsElement(host, null) as HostObjAttributes;
        }


        public static List<Element> GetSweeps(HostObject host, View v)
        {
            var ss = new List<Element>();
            try
            {
                var o = new Options();
                o.View = v;
                var ge_hob = host.get_Geometry(o);
                // Only GeometryInstance items whose Symbol is in the OST_Sweeps category are kept,
                // and it is the Symbol element that is added.
                var gi_s = ge_hob.Where(x => x is GeometryInstance);
                foreach (var gi in gi_s)
                {
                    if (((GeometryInstance)gi).Symbol != null)
                    {
                        if (((GeometryInstance)gi).Symbol.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Sweeps)
                        {
                            ss.Add(((GeometryInstance)gi).Symbol);
                        }
                    }
                }
               
            }
            catch
            {

            }

            // An exception, such as a Symbol without a category, stops the scan and returns
            // whatever was collected up to that point.
            return ss;
        }

        #endregion



    }
}
