using System;

namespace GalleTor.Revit.Extentions
{
    /// <summary>The caption of an enum value: a key of the string tables, and the text to show when none has it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedAttribute : Attribute
    {
        public LocalizedAttribute(string key, string defaultText)
        {
            Key = key;
            DefaultText = defaultText;
        }

        public string Key { get; }
        public string DefaultText { get; }
    }
}
