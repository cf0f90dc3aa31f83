/*
 * Width and height of framing types are read and written through BeamUtils, and a type of matching
 * size is looked up within a family. The public static flags are process-wide settings that
 * FamilySymbolUtilities.GetOrCreateFamilyType also reads and sets, so they carry state from one
 * call to the next until something resets them.
 */
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class DimensionManager : IDimensionManager
    {
        /// <summary>
        /// When true, GetOrCreateFamilyType skips its minimum-size check.
        /// </summary>
        public static bool IsMetalFraming = false;

        /// <summary>
        /// When true, callers only search for existing types instead of duplicating new ones, and
        /// the lookup below may also require matching flanges.
        /// </summary>
        public static bool IsCreationOfTypesByDepthDisabled = false;

        /// <summary>
        /// Set once the missing-type warning has been shown, so later calls to
        /// GetOrCreateFamilyType do not show it again.
        /// </summary>
        public static bool ErrorMessageShownDisabledTypeCreation = false;

        /// <summary>
        /// Holds whether the user answered Yes to the missing-type warning.
        /// </summary>
        public static bool ErrorMessageShownDisabledTypeCreationAndContinue = false;

        public static bool CheckAdditionalParametersIfTypeCreationIsDisabled = false;

        /// <summary>
        /// When not null, this element's family, type and mark are added to the missing-type
        /// warning.
        /// </summary>
        public static Element CurrentFrameHost = null;

        public double GetWidthAPI(Element element)
        {
            return BeamUtils.GetB(element);
        }

        public double GetHeightAPI(Element element)
        {
            return BeamUtils.GetH(element);
        }

        public void SetWidthAPI(Element element, double valueAPI)
        {
            BeamUtils.SetBeamB(element, valueAPI);
        }

        public void SetHeightAPI(Element element, double valueAPI)
        {
            BeamUtils.SetBeamH(element, valueAPI);
        }

        /// <summary>
        /// Returns the first type in the family of initialFs whose width and height both match the
        /// required values within DoubleUtilities tolerance, or null. When type creation is
        /// disabled and the additional check is on, a candidate must also match the "bf" and top
        /// flange values of initialFs. For example, a matching 0.5 by 1.0 type with a different bf
        /// is skipped and the search goes on. Any exception, including one raised while reading the
        /// flanges of initialFs, yields null.
        /// </summary>
        public FamilySymbol FindFamilySymbolInFamily(FamilySymbol initialFs, double requiredWidthAPI, double requiredHeightAPI)
        {
            FamilySymbol resultFS = null;

            try
            {
                double baseFlange = ParameterUtils.GetParameterValueAsDoubleNotNullable(initialFs, "bf");
                var topFlange = BeamUtils.GetTF(initialFs);

                foreach (FamilySymbol fs in ElementInfoUtils.Symbols(initialFs.Family))
                {
                    double width = GetWidthAPI(fs);
                    double height = GetHeightAPI(fs);

                    if (DoubleUtilities.IsDoublesEqual(requiredWidthAPI, width) && DoubleUtilities.IsDoublesEqual(requiredHeightAPI, height))
                    {
                        if (!IsCreationOfTypesByDepthDisabled)
                        {
                            resultFS = fs;
                            break;
                        }
                        else
                        {
                            if (CheckAdditionalParametersIfTypeCreationIsDisabled)
                            {
                                var baseFlangeNextType = ParameterUtils.GetParameterValueAsDoubleNotNullable(fs, "bf");

                                if (!DoubleUtilities.IsDoublesEqual(baseFlangeNextType, baseFlange))
                                {
                                    continue;
                                }

                                var topFlangeNextType = BeamUtils.GetTF(fs);

                                if (!DoubleUtilities.IsDoublesEqual(topFlangeNextType, topFlange))
                                {
                                    continue;
                                }

                                resultFS = fs;

                                break;
                            }
                            else
                            {
                                resultFS = fs;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return resultFS;
        }
    }
}
