/*
 * Gathers Solid geometry from elements into a list owned by the caller. A transform can be kept
 * with each solid. When the recursive flag is set, it also descends into a FamilyInstance's
 * subcomponents, and each level appends to the same list through the ref parameter.
 */
using System;
using System.Collections.Generic;
using GalleTor.DebugUtilities;
using GalleTor.Geometry;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.GeometryUtils
{
    public static class SolidExtensionUtils
    {
        /// <summary>
        /// A null list is replaced by a new one, and every recursion level adds to that same list.
        /// Subcomponent ids are resolved through the element's document, and the same recursive
        /// flag is passed down, so nesting is followed to any depth.
        /// </summary>
        public static void GetSolidsAndTransforms(Element element, ref List<Tuple<Transform, Solid>> solids,
            bool recursive, Options opt = null)
        {
            if (solids == null)
                solids = new List<Tuple<Transform, Solid>>();

            var list = element.GetSolidsAndTransforms(opt);

            foreach (var t in list) solids.Add(t);
            if (recursive)
            {
                var instance = element as FamilyInstance;
                {
                    if (instance != null)
                    {
                        var subs = instance.GetSubComponents();
                        if (subs != null)
                            foreach (var e in subs) GetSolidsAndTransforms(element.Document.GetElement(e), ref solids, recursive);
                    }
                }
            }
        }

        /// <summary>
        /// Appends solids and, when recursive, recurses into subcomponents. An element that is
        /// not a FamilyInstance has no subcomponents to recurse into.
        /// </summary>
        public static void GetSolids(Element element, ref List<Solid> solids, bool recursive)
        {
            if (solids == null)
                solids = new List<Solid>();

            var mysolids = element.GetSolids();

            foreach (var t in mysolids) solids.Add(t);
            if (recursive)
            {
                var instance = element as FamilyInstance;
                // The null-conditional operator turns a non-FamilyInstance into null subs, which
                // ends the recursion for that element.
                var subs = instance?.GetSubComponents();
                if (subs != null && subs.Count > 0)
                    foreach (var e in subs)
                        GetSolids(element.Document.GetElement(e), ref solids, recursive);
            }
        }
    }
}
