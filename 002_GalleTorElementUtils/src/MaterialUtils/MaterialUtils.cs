/*
 * Creates Revit materials with a red display colour and reads a framing instance's structural
 * material. Both methods resolve ids through CollectorUtils.GetElement and return null instead of
 * throwing.
 */
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.MaterialUtils
{
    public static class MaterialUtils
    {
        /// <summary>
        /// Создать материал
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Material CreateMaterial(Document doc, string name)
        {
            Material material = null;
            // Any exception from creating, fetching or colouring the material is swallowed, so
            // callers get null (or a partly coloured material) and must check it.
            try
            {
                ElementId materialId = Material.Create(doc, name);
                material = CollectorUtils.GetElement(doc, materialId) as Material;
                if (material != null)
                {
                    // Pure red (255, 0, 0) is written to the base, cut pattern and surface pattern
                    // colours, so all three display settings show the same colour.
                    Color c = new Color(255, 0, 0);
                    material.Color = c;
                    material.CutPatternColor = c;
                    material.SurfacePatternColor = c;
                }
            }
            catch
            {
            }
            return material;
        }

        /// <summary>
        /// Получить основной материал для экземпляра несущего каркаса
        /// </summary>
        /// <param name="beam"></param>
        /// <returns></returns>
        public static Material GetStructuralMaterial(FamilyInstance beam)
        {
            // A null instance gives null. Otherwise the result is whatever GetElement finds for
            // StructuralMaterialId, cast to Material, with exceptions also turned into null.
            if (beam != null && beam.StructuralMaterialId != null)
            {
                try
                {
                    return (CollectorUtils.GetElement(beam.Document, beam.StructuralMaterialId) as Material);
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }
    }
}
