/*
 * Creates a reference plane between two points, using the global Z axis as the cut vector, and
 * returns null when creation fails.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    public static class ReferencePlaneUtilities
    {
        public static ReferencePlane CreateReferencePlane(Document doc, XYZ start, XYZ end)
        {
            try
            {
                // Needs an open transaction on doc; any exception thrown here is swallowed,
                // yielding null.
                var referencePlane = doc.Create.NewReferencePlane(start, end, XYZ.BasisZ, null);

                if (referencePlane != null)
                {
                    return referencePlane;
                }
            }
            catch (Exception)
            {
                
            }

            return null;
        } // CreateReferencePlane(Document doc, XYZ start, XYZ end)
    }//class ReferencePlaneUtilities
}// namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
