namespace GalleTor.Revit.Extentions.Utilities
{
    public static class TranslationUtilities
    {
        /// <summary>The text of a message code in the string tables; the code itself when none has it.</summary>
        public static string GetMessageText(string code)
        {
            return Ac.Mui.Localization.GetString(code);
        }

        /// <summary>The text of the message code, as GetMessageText.</summary>
        public static string GetString(this string code)
        {
            return GetMessageText(code);
        }
    }
}
