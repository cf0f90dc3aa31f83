/*
 * Bundles three joinery settings into one value: an insulation thickness taken from configuration,
 * an intersection offset tolerance and an auto-join flag. The parameterless constructor leaves
 * them at 0, 0 and false.
 */
namespace GalleTor.Revit.Extentions.CutOpening.HelperClasses
{
    public class JoineryData
    {
        public double InsulationThicknessByConfig;
        public double IntersectionOffsetTollerance;
        public bool AutoJoin;

        public JoineryData()
        { }

        public JoineryData(double insulationThicknessByConfiguration, double intersectionOffsetTollerance,
           bool autoJoin)
        {
            InsulationThicknessByConfig = insulationThicknessByConfiguration;
            IntersectionOffsetTollerance = intersectionOffsetTollerance;
            AutoJoin = autoJoin;
        }
    }
}
