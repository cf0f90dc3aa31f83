namespace GalleTor.Revit.Extentions.Utilities.InterferenceCheck
{
    /// <summary>The fields of the interference check's rules and the names of the shape's size parameters.</summary>
    public static class InterferenceCheckConstants
    {
        public const string Guid_FieldName = "Guid";
        public const string RuleName_FieldName = "RuleName";
        public const string RelatedCategory_FieldName = "RelatedCategory";
        public const string InsertFamilyType_FieldName = "InsertFamilyType";
        public const string RelatedCategory1_FieldName = "RelatedCategory1";
        public const string Shape_FieldName = "Shape";
        public const string Active_FieldName = "Active";
        public const string RuleParameterSet_FieldName = "RuleParameterSet";

        public const string Width_ParameterName = "Width";
        public const string Height_ParameterName = "Height";
        public const string Depth_ParameterName = "Depth";
        public const string Radius_ParameterName = "Radius";
    }
}
