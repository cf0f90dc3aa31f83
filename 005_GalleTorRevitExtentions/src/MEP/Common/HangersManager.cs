namespace GalleTor.Revit.Extentions.MEP.Common
{
    /// <summary>
    /// The names of the parameters that the smart hanger families carry: the rotation of the connection, and the
    /// distances to the wall and to the deck that they hang from.
    /// </summary>
    public static partial class HangersManager
    {
        public const string ConnectionRotated_ParameterName = "Connection Rotated";
        public const string DistanceToWall_ParameterName = "Distance To Wall";
        public const string DistanceToDeck_ParameterName = "Distance To Deck";
        /// <summary>The rule parameters that choose what a hanger connects to: above it (V) or beside it (H).</summary>
        public const string ConnectionType_V_RuleParameterName = "ConnectionType_V";
        public const string ConnectionType_H_RuleParameterName = "ConnectionType_H";
    }
}
