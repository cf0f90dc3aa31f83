using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;
using System;

namespace GalleTor.Geometry
{
    /// <summary>
    /// Boxes of elements and views. A BoundingBoxXYZ keeps Min and Max in the coordinates of its
    /// Transform; an Outline is axis-aligned in model coordinates.
    /// </summary>
    public static class BoundingBoxUtils
    {
        public static BoundingBoxXYZ GetBoundingBox(this Element element, View view = null)
        {
            return element?.get_BoundingBox(view);
        }

        /// <summary>
        /// The model-space outline around the eight corners of the box, so a rotated box gets the
        /// outline of its turned corners; null for no box.
        /// </summary>
        public static Outline GetOutline(this BoundingBoxXYZ box)
        {
            if (box == null)
                return null;
            Transform transform = box.Transform ?? Transform.Identity;
            Outline outline = null;
            foreach (double x in new[] { box.Min.X, box.Max.X })
                foreach (double y in new[] { box.Min.Y, box.Max.Y })
                    foreach (double z in new[] { box.Min.Z, box.Max.Z })
                    {
                        XYZ corner = transform.OfPoint(new XYZ(x, y, z));
                        if (outline == null)
                            outline = new Outline(corner, corner);
                        else
                            outline.AddPoint(corner);
                    }
            return outline;
        }

        /// <summary>
        /// The middle of the box in model coordinates.
        /// </summary>
        public static XYZ GetBoundingBoxMidPoint(BoundingBoxXYZ box)
        {
            Transform transform = box.Transform ?? Transform.Identity;
            return transform.OfPoint((box.Min + box.Max) / 2);
        }

        /// <summary>
        /// Orders two opposite corners so that min holds the smaller and max the larger coordinate on
        /// each axis.
        /// </summary>
        public static void FixBBoxMinMax(ref XYZ min, ref XYZ max)
        {
            XYZ low = PointUtils.GetXYZMin(min, max);
            XYZ high = PointUtils.GetXYZMax(min, max);
            min = low;
            max = high;
        }

        /// <summary>
        /// Stretches the outline along the direction by its own depth in that direction, so it
        /// becomes two times as deep. The direction of an element of a linked document is taken in
        /// the link and turned by the link instance's transform.
        /// </summary>
        public static void ExpandBBoxTwoTimes(ref Outline outline, XYZ direction, Instance instance)
        {
            try
            {
                if (instance != null)
                {
                    direction = instance.GetTransform().OfVector(direction);
                }
                direction = direction.Normalize();
                XYZ size = outline.MaximumPoint - outline.MinimumPoint;
                double depth = Math.Abs(direction.X * size.X) + Math.Abs(direction.Y * size.Y) + Math.Abs(direction.Z * size.Z);
                XYZ shift = direction * depth;
                XYZ min = outline.MinimumPoint;
                XYZ max = outline.MaximumPoint;
                outline.AddPoint(min + shift);
                outline.AddPoint(max + shift);
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" ExpandBBoxTwoTimes(ref Outline outline, XYZ direction, Instance instance) ", e);
            }
        }

        /// <summary>
        /// Grows the box by distance both ways along each of the two directions (in the box's
        /// coordinates); a zero vector adds nothing.
        /// </summary>
        public static void Expand3(this BoundingBoxXYZ box, XYZ direction1, XYZ direction2, double distance)
        {
            foreach (XYZ direction in new[] { direction1, direction2 })
            {
                if (direction == null || direction.IsZeroLength())
                    continue;
                XYZ d = direction.Normalize();
                XYZ grow = new XYZ(Math.Abs(d.X), Math.Abs(d.Y), Math.Abs(d.Z)) * distance;
                box.Min = box.Min - grow;
                box.Max = box.Max + grow;
            }
        }

        /// <summary>
        /// The view's section box; null for no view or when Revit refuses it.
        /// </summary>
        public static BoundingBoxXYZ GetSectionBox(View3D view3D)
        {
            try
            {
                return view3D?.GetSectionBox();
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" GetSectionBox(View3D view3D) ", e);
            }
            return null;
        }

        /// <summary>
        /// Sets and activates the view's section box; a box Revit refuses (too small) leaves the
        /// view as it was.
        /// </summary>
        public static void SetSectionBox(ref View3D view3D, BoundingBoxXYZ box)
        {
            try
            {
                if (view3D != null && box != null)
                {
                    view3D.SetSectionBox(box);
                }
            }
            catch (Exception e)
            {
                DebugUtils.WriteLine(" SetSectionBox(ref View3D view3D, BoundingBoxXYZ box) ", e);
            }
        }
    }
}
