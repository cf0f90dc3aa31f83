using System;
using System.ComponentModel;
using System.Linq;

namespace GalleTor.Utilities
{
    public static class EnumHelper
    {
        /// <summary>The text of an enum value's Description attribute; its name when it has none.</summary>
        public static string GetDescription(this Enum value)
        {
            DescriptionAttribute attribute = value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
