namespace GalleTor.Revit.Extentions.UniformatClasificationReader
{
    public class GlobalParameters
    {
        /// <summary>
        /// Classification tables in the library folder, one entry a line: code, description, level and,
        /// where the entry belongs to one, the Revit category id, separated by tabs; the CCS table also
        /// holds each entry's GUID after the category.
        /// </summary>
        public static string File_uniformatClassification = "UniformatClassifications.txt";
        public static string File_omniClassClassification = "OmniClassClassifications.txt";
        public static string File_CCSSpaceFunctionClassification = "CCSSpaceFunctionClassification.txt";

        public static string Column_Code = "Code";
        /// <summary>
        /// The category name that leaves the classification picker unfiltered.
        /// </summary>
        public static string All_CategoryName = "<All>";

        /// <summary>
        /// Columns of the CCS table; ID and GUID identify the entry and never become parameters, the
        /// others are also the names of the parameters they are written to.
        /// </summary>
        public static string column_ID = "ID";
        public static string column_GUID = "GUID";
        public static string column_CCSSpaceClassCode = "CCS Space Class Code";
        public static string column_CCSSpaceClassDescription = "CCS Space Class Description";
        public static string column_CCSSpaceMainClassDescription = "CCS Space Main Class";
        public static string column_CCSClassCodeAndDescription = "CCS Space Class";
        public static string column_CCSSubClassCodeAndDescription = "CCS Space Subclass";
    }
}
