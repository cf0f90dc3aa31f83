/*
 * Helpers for roofs and other host objects: getting top or bottom faces, taking roofs from the
 * selection or a prompt, ordering them, building a rotation for a pair of directions, and creating
 * footprint roofs. Each method catches its own exceptions. Instead of throwing, it falls back to a
 * partial, unchanged, identity or null result.
 */
using GalleTor.Geometry;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    public class RoofUtilities
    {
        /// <summary>
        /// Face references come from HostObjectUtils and are resolved to geometry on the same host,
        /// keeping only faces with positive area. Faces are appended inside the try, so an
        /// exception part-way returns the faces gathered up to that point.
        /// </summary>
        public static FaceArray GetTopOrBottomFaces(HostObject objRoof, bool top)
        {
            FaceArray faceArray = new FaceArray();
            try
            {
                IList<Reference> list = null;
                if (!top)
                {
                    list = HostObjectUtils.GetBottomFaces(objRoof);
                }
                else
                {
                    list = HostObjectUtils.GetTopFaces(objRoof);
                }
                foreach (Reference current in list)
                {
                    GeometryObject geometryObject = objRoof.GetGeometryObjectFromReference(current);
                    if (geometryObject is Autodesk.Revit.DB.Face)
                    {
                        Autodesk.Revit.DB.Face face = geometryObject as Autodesk.Revit.DB.Face;
                        if (face != null && face.Area > 0.0)
                        {
                            faceArray.Append(face);
                        }
                    }
                }
            }
            catch
            {
            }
            return faceArray;
        }
        public static List<RoofBase> GetSelectedOrPrompt(UIDocument uiDoc)
        {
            // This uses the current selection, filtered by the single integer id in the list. Only
            // when that yields nothing does it prompt for one element in the roof category.
            List<Element> elementsFromSelection = SelectionUtils.GetElementsFromSelection(uiDoc, new List<int>
            {
                -2000035
            });
            if (elementsFromSelection.Count == 0)
            {
                Element element = SelectionUtils.PromptUserToSelectInModel(uiDoc, ObjectType.Element, new SelectionFilter.ElementCategoryFilter(new BuiltInCategory[]
                {
                    BuiltInCategory.OST_Roofs
                }, false, null), "Please select roof", true);
                if (element != null && element != null && element is RoofBase)
                {
                    elementsFromSelection.Add(element);
                }
            }
            // The method returns null, not an empty list, when neither the selection nor the
            // prompt gives an element. Selected elements that are not RoofBase become null entries
            // in the result.
            if (!CollectionUtils.IsNullOrEmptyIList(elementsFromSelection))
            {
                return elementsFromSelection.Select((Element x) => x as RoofBase).ToList<RoofBase>();
            }
            return null;
        }
        public static List<RoofBase> SortByLevelAndId(List<RoofBase> selectedFloors)
        {
            try
            {
                // Roofs are ordered by level elevation, then by integer element id when elevations
                // are equal. ToList runs inside the try, so if any sort key throws, the caller
                // gets the list back in its input order.
                selectedFloors = selectedFloors.OrderBy((RoofBase x) => LevelUtils.GetLevel(x).Elevation).ThenBy((RoofBase y) => y.Id.IntegerValue).ToList<RoofBase>();
            }
            catch
            {
            }
            return selectedFloors;
        }

        public static Transform GetTransformToWallPossiton(XYZ bottomToTopDir, XYZ leftToRightDir)
        {
            try
            {
                double normalizeAngleToLevel = 0.008;

                // The first rotation turns about bottomToTopDir to bring leftToRightDir level with
                // the XY plane. Example: a leftToRightDir that is already horizontal gives an
                // angle of 0 and an identity rotation.
                XYZ leftToRightDir_zOToNormal = PointUtils.GetXYZWithZ(leftToRightDir, 0); //leftToRightDir with Z set to 0
                double angle_ZOLTRToLeftToRight = leftToRightDir.AngleTo(leftToRightDir_zOToNormal);
                // AngleTo gives an unsigned angle, so a rotation by it may turn the wrong way.
                // Each step therefore checks that the inverse maps the vector onto its target
                // within 0.008, and otherwise rebuilds the rotation with the negative angle.
                Transform tunProjectTransform = Transform.CreateRotationAtPoint(bottomToTopDir, angle_ZOLTRToLeftToRight, XYZ.Zero);
                if (!VectorUtils.IsVectorsEqual(tunProjectTransform.Inverse.OfVector(leftToRightDir).Normalize(), leftToRightDir_zOToNormal, normalizeAngleToLevel))
                {
                    tunProjectTransform = Transform.CreateRotationAtPoint(bottomToTopDir, -angle_ZOLTRToLeftToRight, XYZ.Zero);
                }

                XYZ bottomToTopDir_Transformed = tunProjectTransform.Inverse.OfVector(bottomToTopDir).Normalize();
                // The second rotation turns about the already-rotated left-to-right axis to bring
                // the bottom-to-top direction onto the Z axis. If bottomToTopDir is already
                // BasisZ, this angle is 0.
                double angle_btToZ = bottomToTopDir.AngleTo(XYZ.BasisZ);
                XYZ leftToRighttDir_Transformed = tunProjectTransform.Inverse.OfVector(leftToRightDir).Normalize();
                Transform tunProjectTransform_bt = Transform.CreateRotationAtPoint(leftToRighttDir_Transformed, angle_btToZ, XYZ.Zero);
                if (!VectorUtils.IsVectorsEqual(tunProjectTransform_bt.Inverse.OfVector(bottomToTopDir_Transformed).Normalize(), XYZ.BasisZ, normalizeAngleToLevel))
                {
                    tunProjectTransform_bt = Transform.CreateRotationAtPoint(leftToRighttDir_Transformed, -angle_btToZ, XYZ.Zero);
                }

                // The two rotations are combined into a single transform. If any step throws,
                // Identity is returned so callers still get a usable transform.
                tunProjectTransform_bt = tunProjectTransform * tunProjectTransform_bt;
                return tunProjectTransform_bt;
            }
            catch
            {
            }
            return Transform.Identity;
        }

        public static FootPrintRoof NewFootPrintRoof(Document doc, CurveArray footPrint, Level level, RoofType roofType, out ModelCurveArray footPrintToModelCurvesMapping)
        {
            // The out parameter is assigned before the call, so it holds an empty array when
            // creation fails. Creating the roof changes the document and needs an open
            // transaction; any failure returns null.
            footPrintToModelCurvesMapping = new ModelCurveArray();
            try
            {
                return doc.Create.NewFootPrintRoof(footPrint, level, roofType, out footPrintToModelCurvesMapping);
            }
            catch
            {
            }
            return null;
        }
    }
}
