/*
 * Reads an element's geometry through Revit Options and unwraps GeometryInstance objects. The
 * creation-application overload supplies NewGeometryOptions only when no options are given, then
 * calls the first form. That form sets references, hidden objects and detail level, calls
 * get_Geometry, and logs any exception and returns null. The instance helpers return null for any
 * object that is not a GeometryInstance.
 */
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System;

namespace GalleTor.Geometry
{
    public partial class GeometryObjectUtils
    {
        /// <summary>
        /// The element's geometry read with the given options, or new ones; null on failure.
        /// </summary>
        public static GeometryElement GetGeometryElement(Element element, Options options, bool computeReferences, bool includeNonVisibleObjects, ViewDetailLevel detailLevel)
        {
            try
            {
                // Options passed in are changed in place, so the caller's object keeps these
                // settings after the call.
                Options geometryOptions = options ?? new Options();
                geometryOptions.ComputeReferences = computeReferences;
                geometryOptions.IncludeNonVisibleObjects = includeNonVisibleObjects;
                // A detail level cannot be given together with a view.
                if (geometryOptions.View == null)
                    geometryOptions.DetailLevel = detailLevel;
                return element.get_Geometry(geometryOptions);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetGeometryElement(Element element, Options options, ...) ", e);
            }
            return null;
        }

        public static GeometryElement GetGeometryElement(Element element, Autodesk.Revit.Creation.Application applicationCreate, Options options, bool computeReferences, bool includeNonVisibleObjects, ViewDetailLevel detailLevel)
        {
            return GetGeometryElement(element, options ?? applicationCreate.NewGeometryOptions(), computeReferences, includeNonVisibleObjects, detailLevel);
        }

        public static GeometryElement GetInstanceGeometryElementFromGeometryInstance(GeometryObject geometryObject)
        {
            GeometryInstance instance = geometryObject as GeometryInstance;
            // GetInstanceGeometry gives the geometry already placed by the instance's transform,
            // while GetSymbolGeometry below gives it in the symbol's own coordinates.
            return instance == null ? null : instance.GetInstanceGeometry();
        }

        /// <summary>
        /// The symbol's geometry, with the instance's transform handed out.
        /// </summary>
        public static GeometryElement GetSymbolGeometryElementFromGeometryInstance(GeometryObject geometryObject, ref Transform transform)
        {
            GeometryInstance instance = geometryObject as GeometryInstance;
            if (instance == null)
                return null;
            // The transform is written only for a GeometryInstance. On a null return the caller's
            // ref value is left as it was.
            transform = instance.Transform;
            return instance.GetSymbolGeometry();
        }
    }
}
