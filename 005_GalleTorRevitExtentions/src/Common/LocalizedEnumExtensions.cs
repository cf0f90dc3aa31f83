using System;
using System.Linq;
using Ac.Mui;
using GalleTor.Revit.Extentions.Common.Openings;

namespace GalleTor.Revit.Extentions
{
    public static class LocalizedEnumExtensions
    {
        /// <summary>The caption of an enum value from its Localized attribute; its name when it has none.</summary>
        public static string GetMultilanguageString(this Enum value)
        {
            LocalizedAttribute attribute = value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(LocalizedAttribute), false).OfType<LocalizedAttribute>().FirstOrDefault();
            return attribute != null ? Localization.GetString(attribute.Key, attribute.DefaultText) : value.ToString();
        }

        /// <summary>The message of an exclude reason (GlobalParametersOpenings.GetExcludeReasonMessage).</summary>
        public static string GetMultilanguageString(this ExcludeReason value)
        {
            return GlobalParametersOpenings.GetExcludeReasonMessage(value);
        }
    }
}
